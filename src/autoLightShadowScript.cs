/*
 * Fades a sprite by its distance to the "Player" object. At or within m_minLen it keeps its
 * starting colour, at or beyond m_maxLen it is fully transparent, and in between its alpha drops
 * linearly.
 */
using UnityEngine;

public class autoLightShadowScript : MonoBehaviour
{
	SpriteRenderer m_r = null;

	GameObject m_player = null;
	public float m_minLen = 5;
	public float m_maxLen = 10;

	Color m_startColor = new Color(0,0,0,0);

	// Use this for initialization
	void Start ()
	{
		if(m_r == null)
		{
			m_r = gameObject.GetComponent<SpriteRenderer>();
		}

		m_startColor = m_r.color;
	}

	void FixedUpdate()
	{
		if(m_r == null)
		{
			m_r = gameObject.GetComponent<SpriteRenderer>();
		}

		if(m_player == null)
		{
			// The lookup repeats every physics step until a "Player" object is found.
			m_player = GameObject.Find("Player");
		}

		if(m_player)
		{
			float l = GDataClassScript.Instance.getLineLen(transform.position.x, transform.position.y, m_player.transform.position.x, m_player.transform.position.y);

			if(l <= m_minLen)
			{
				m_r.color = m_startColor;
			}
			else if(l >= m_maxLen)
			{
				m_r.color = new Color(m_startColor.r, m_startColor.g, m_startColor.b, 0);
			}
			else
			{
				// Example: m_minLen 5, m_maxLen 10, starting alpha 1 and a distance of 7.5 give
				// alpha 0.5.
				float a = (1 - (l - m_minLen) / (m_maxLen - m_minLen))*m_startColor.a;

				if(a > m_startColor.a) a = m_startColor.a;
				if(a < 0) a = 0;
				m_r.color = new Color(m_startColor.r, m_startColor.g, m_startColor.b, a);
			}
		}
	}
}
