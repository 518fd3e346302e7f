using UnityEngine;

/// <summary>
/// Fades this object's sprite out over m_hideTime frames, then removes itself and leaves the
/// sprite transparent. The mirror of AutoShowScript.
/// </summary>
public class AutoHideScript : MonoBehaviour {

    protected SpriteRenderer m_r = null;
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

        // Alpha is 1 - m_t / m_hideTime, e.g. 30 takes 1/30 more off each frame. The tint is
        // forced to white.
        if(m_r) {
            m_r.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - (float)m_t / (float)m_hideTime);
        }
        if(m_t >= m_hideTime) {
            onHidden();
        }
        m_t++;
	}

    // The end of the fade: the sprite is left transparent and this script removes itself.
    protected virtual void onHidden() {
        if(m_r) {
            m_r.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }
        Destroy(this);
    }

    public void setTime(int c_time) {
        m_hideTime = c_time;
        m_t = 0;
    }
}
