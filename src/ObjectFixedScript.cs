/*
 * Keeps its object at m_target's position plus m_addr every physics tick; nothing moves while the
 * target is unset or destroyed.
 */
using UnityEngine;

public class ObjectFixedScript : MonoBehaviour {

	public GameObject m_target = null;
	public Vector3 m_addr = new Vector3(0, 0, 0);

	// Use this for initialization
	void Start () {
	
	}
	
	public void setFixedObj(GameObject c_obj, Vector3 c_posAddr){
		m_target = c_obj;
		m_addr = c_posAddr;
	}

	void FixedUpdate () {
		if (m_target) {
			this.gameObject.transform.position = m_target.transform.position + m_addr;
		}
	}
}
