/*
 * Fades the SpriteRenderer's material from transparent to opaque white over m_hideTime frames,
 * then forces full opacity and removes itself. setTime restarts the fade with a new length.
 */
using UnityEngine;

public class AutoShowScript : MonoBehaviour {

    SpriteRenderer m_r = null;
    public int m_hideTime = 50;
    int m_t = 50;

	// Use this for initialization
	void Start () {
        m_t = 0;
	}
	
	// Update is called once per frame
	void Update () {
        if(m_r == null) {
            m_r = GetComponent<SpriteRenderer>();
        }

        // With m_hideTime 50, frame 25 gives alpha 0.5.
        m_r.material.color = new Color(1.0f, 1.0f, 1.0f, (float)m_t / (float)m_hideTime);
        if(m_t >= m_hideTime) {
            m_r.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Destroy(this);
        }
        m_t++;
	}

    public void setTime(int c_time) {
        m_hideTime = c_time;
        m_t = 0;
    }
}
