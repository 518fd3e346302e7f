/*
 * Repeatedly spawns active copies of m_obj at this object's x and y, with z set to -1, while it
 * runs. When m_putWhenMove is set, the spawn counter pauses on any tick where the object moved
 * less than 0.01.
 */
using UnityEngine;

public class autoPutScript : MonoBehaviour
{
	public GameObject m_obj;
	
	private int m_t;
	
	public int m_time = 3;

	public bool m_putWhenMove = true;

	private Vector3 m_lastPos;

	public void setObj(GameObject c_obj, int c_time = 3, bool c_putWhenMove = true){
		m_obj = c_obj;
		this.m_time = c_time;
		this.m_putWhenMove = c_putWhenMove;
		m_lastPos = this.gameObject.transform.position;
	}
	
	private void FixedUpdate()
	{
		if(m_putWhenMove && Vector3.Distance(m_lastPos, this.gameObject.transform.position)<0.01){
			this.m_lastPos = this.gameObject.transform.position;
			return;
		}
		if(m_obj==null){
			return;
		}
		// The spawn fires once m_t passes m_time. With m_time 3, it fires on the fifth counted
		// tick and then every fourth tick, because m_t restarts at 0 and is incremented right
		// away.
		if(m_t > m_time){
			var obj = (GameObject)Instantiate(m_obj, new Vector3(transform.position.x, transform.position.y, -1), transform.rotation);
			obj.SetActive(true);
			m_t = 0;
		}
		m_t ++;
		
		this.m_lastPos = this.gameObject.transform.position;
	}
}
