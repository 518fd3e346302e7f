/*
 * Moves its object toward m_dest each frame, by a step of m_speed along the x-y line or, when
 * m_speed is 0, by halving the gap; once within one step it removes this component, or the whole
 * object if m_autoDel is set.
 */
using UnityEngine;

public class ObjMoveToScript : MonoBehaviour {
	
	public Vector3 m_dest = new Vector3();
	public float m_speed = 0;
	public bool m_autoDel = false;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 t_curPos = this.gameObject.transform.position;
		float t_useSpeed = m_speed;
		// The floor only sets the arrival radius, so speed 0 can finish.
		if(t_useSpeed < 0.001f){
			t_useSpeed = 0.001f;
		}
		if(Vector3.Distance(t_curPos, m_dest) > t_useSpeed){
			if(m_speed != 0){
				float t_angle = GDataClassScript.Instance.getLineAngle(transform.position.x, transform.position.y, m_dest.x, m_dest.y);
				Vector2 t_pos = GDataClassScript.Instance.getLinePosByAngle(m_speed, t_angle);
				this.gameObject.transform.position += new Vector3(t_pos.x, t_pos.y, 0);
			}else{
				// Speed 0 halves the gap each frame, z included.
				this.gameObject.transform.position = Vector3.Lerp(t_curPos, m_dest, 0.5f);
			}
		}else{
			if(m_autoDel){
				Destroy(this.gameObject);
			}else{
				Destroy(this);
			}
		}
	}
}
