using UnityEngine;

public class AutoRotateScript : MonoBehaviour {

	public Vector3 m_angle;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        
        // Runs in FixedUpdate, so m_angle is applied once per physics step, not per rendered
        // frame.
        gameObject.transform.Rotate(m_angle);

	}
}
