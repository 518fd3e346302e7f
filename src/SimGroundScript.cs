/*
 * Fakes a floor at m_groundHeight for a Rigidbody2D. While the body is falling at or below that
 * height, it bounces with its vertical speed scaled by m_r. Once a bounce would be 0.3 or slower,
 * it stops, sends onDroppedOnGround to its own components and loses its Rigidbody2D. setLen or
 * setHeight sets the height, and loadShadow adds a shadow that follows at that height and is
 * destroyed with this object.
 */
using UnityEngine;

public class SimGroundScript : MonoBehaviour {
	public float m_groundHeight;
	private GameObject m_shadowObj = null;
	public float m_r = 0.5f;
	public float m_len = 1;
	public Vector3 m_posAddr = new Vector3 (0, -0.5f, 0);
	public Vector3 m_sizeRate = new Vector3 (8, 8, 8);

	// Use this for initialization
	void Start () {
	}

	public void setLen(float c_len = 1, float c_r = 0.5f) {
		m_len = c_len;
		m_r = c_r;
		// The height is the current y plus the y offset that GDataClassScript's getLinePosByAngle
		// gives for a random length of 0.40 to 0.99 times c_len and a random angle from 0 to 359.
		m_groundHeight = this.gameObject.transform.position.y+GDataClassScript.Instance.getLinePosByAngle (Random.Range (40, 100)/100f*m_len, Random.Range(0, 360)).y;
	}

	public void setHeight(float c_h, float c_r = 0.5f) {
		m_groundHeight = c_h;
		m_r = c_r;
	}

	public void loadShadow() {
		GameObject g=(GameObject)Resources.Load ("Shadow");
		g = Instantiate (g);
		g.transform.position = this.transform.position;
		m_shadowObj = g;
	}

	void OnDestroy() {
		if (m_shadowObj) {
			Destroy (m_shadowObj);
		}
	}

	void FixedUpdate () {
		if (m_shadowObj) {
			m_shadowObj.transform.position = new Vector3 (this.transform.position.x, m_groundHeight, this.transform.position.z)+m_posAddr;
			// The shadow shrinks with the height h above ground as (4 - h) / 4 * 0.6, so h 0 gives
			// 0.6 and h 2 gives 0.3. From h 4 upward the scale is held at 0.01.
			float scale = (4 - (this.transform.position.y - m_groundHeight)) / 4f*1 * 0.6f;
			if (scale < 0) {
				scale = 0.01f;
			}
			m_shadowObj.transform.localScale = new Vector3(scale*m_sizeRate.x, scale*m_sizeRate.y, m_sizeRate.z);
		}
		Rigidbody2D rb = this.gameObject.GetComponent<Rigidbody2D>();
		if (rb) {
			if (rb.velocity.y < 0) {
				if (this.gameObject.transform.position.y <= m_groundHeight&&rb) {
					Vector2 v = rb.velocity;
					// For example, v.y -2 with m_r 0.5 bounces up at 1, while v.y -0.5 would give
					// 0.25, so the body lands instead.
					if (Mathf.Abs(v.y*m_r) > 0.3f) {
						v.y *= m_r*-1;
						if (Mathf.Abs(v.y) < 0.3) {
							this.gameObject.SendMessage("onDroppedOnGround", SendMessageOptions.DontRequireReceiver);
							rb.isKinematic = true;
							Destroy(rb); 
						}
						rb.velocity = v;
					} else {
						this.gameObject.SendMessage ("onDroppedOnGround", SendMessageOptions.DontRequireReceiver);
						rb.isKinematic = true;
						Destroy (rb); 
					}
				}
			}
		}
	}
}
