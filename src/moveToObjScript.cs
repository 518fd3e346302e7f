/*
 * Moves this object toward m_dest every frame, keeping its own z. A non-zero m_speed moves a fixed
 * step along the line to the target; an m_speed of 0 moves half the remaining distance each frame.
 * On arrival it destroys the whole object when m_autoDel is set, or else only this component; a
 * missing target destroys the object.
 */
using UnityEngine;
using LitJson;

public class moveToObjScript : MonoBehaviour
{
	public GameObject m_dest;
	public float m_speed;
	public float m_len = 0.001f;
	public bool m_autoDel = false;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_dest == null)
		{
			Destroy(gameObject);
			return;
		}

		Vector3 l_pos = gameObject.transform.position;
		float l_speed = m_speed;

		// Arrival distance is the larger of m_speed and m_len, so with m_speed 0 the halving ends
		// once the object is within 0.001.
		if(l_speed < m_len)
		{
			l_speed = m_len;
		}

		if(Vector3.Distance(l_pos, new Vector3(m_dest.transform.position.x, m_dest.transform.position.y, l_pos.z)) > l_speed)
		{
			if(m_speed != 0)
			{
				float l_ang =	GDataClassScript.Instance.getLineAngle(transform.position.x, transform.position.y, 
				                                                             m_dest.transform.position.x, m_dest.transform.position.y);
			
				Vector2 l_add = GDataClassScript.Instance.getLinePosByAngle(m_speed, l_ang);

				gameObject.transform.position += new Vector3(l_add.x, l_add.y, 0);
			}
			else
			{
				gameObject.transform.position = Vector3.Lerp(l_pos, new Vector3(m_dest.transform.position.x, m_dest.transform.position.y, l_pos.z), 0.5f);
			}
		}
		else
		{	
			if(m_autoDel == true)
			{
				Destroy(gameObject);
			}
			else
			{
				Destroy(this);
			}
		}
	}
}
