/*
 * Throws a UI element in an arc. Each frame, anchoredPosition moves by m_speed and m_speed.y drops
 * by m_g, which is picked from 0.7 to 1.2 at start. The first time it reaches its start height,
 * the vertical speed flips and halves, e.g. -20 becomes 10. After that it falls freely.
 */
using UnityEngine;

public class SimGroundForUIScript : MonoBehaviour {
	public Vector2 m_speed = new Vector2 (5, 13);
	private RectTransform m_rect;
	private Vector2 m_startPos;
	public float m_g = 1;
	private int m_count = 0;

	// Use this for initialization
	void Start () {
		if (m_rect == null) {
			m_rect = this.gameObject.GetComponent<RectTransform> ();
		}
		m_startPos = m_rect.anchoredPosition;
		m_g = Random.Range (7, 13) / 10f;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_rect == null) {
			m_rect = this.gameObject.GetComponent<RectTransform> ();
		}
		m_rect.anchoredPosition = new Vector2 (m_rect.anchoredPosition.x + m_speed.x, m_rect.anchoredPosition.y + m_speed.y);
		m_speed.y -= m_g;
		if (m_rect.anchoredPosition.y <= m_startPos.y && m_count == 0) {
			m_speed.y *= -0.5f;
			m_count ++;
		}
	}
}
