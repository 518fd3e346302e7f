using UnityEngine;

public class AutoScaleScript : MonoBehaviour {

    public float m_speed = 6.0f;
    public float m_addr = 0.1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
	
        // Growth slows by m_addr each step; with the defaults it stops after about 60 steps. Z
        // scale never changes.
        gameObject.transform.localScale = gameObject.transform.localScale + new Vector3(m_speed, m_speed, 0.0f);

        m_speed -= m_addr;
        if(m_speed <= 0.0f) {
            m_speed = 0.0f;
        }

	}
}
