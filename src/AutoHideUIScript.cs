using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Waits m_timer frames, then fades the alpha of every Image and Text on this object and its
/// children down to m_dest, then removes itself, or the whole object when m_delWhenHide is set.
/// The fading-out mirror of AutoShowForUI.
/// </summary>
public class AutoHideUIScript : MonoBehaviour {

    public float m_speed = 0.02f;
    public float m_dest = 0.5f;
    /// <summary>
    /// Frames to wait before the fade starts, e.g. 160 keeps a note readable for about 2.7
    /// seconds at 60 frames a second.
    /// </summary>
    public int m_timer = 160;
    public bool m_delWhenHide = false;

	// Update is called once per frame
	void Update () {
        if(m_timer > 0) {
            m_timer--;
            return;
        }

        // Stays 0 only when every component has reached m_dest this frame.
        int l_needContinue = 0;
        Image[] l_imgComponents = gameObject.GetComponentsInChildren<Image>();
        foreach(Image l_imgComponent in l_imgComponents) {
            Color l_color = l_imgComponent.color;
            // Alpha falls by m_speed per frame; e.g. 0.02 from 1 reaches 0.5 after 25 frames.
            l_color.a -= m_speed;

            // An alpha already below m_dest is raised to m_dest at once.
            if(l_color.a <= m_dest) {
                l_color.a = m_dest;
            } else {
                l_needContinue = 1;
            }

            l_imgComponent.color = new Color(l_color.r, l_color.g, l_color.b, l_color.a);
        }

        Text[] l_textComponents = gameObject.GetComponentsInChildren<Text>();
        foreach(Text l_textComponent in l_textComponents) {
            Color l_color = l_textComponent.color;
            l_color.a -= m_speed;

            if(l_color.a <= m_dest) {
                l_color.a = m_dest;
            } else {
                l_needContinue = 1;
            }

            l_textComponent.color = new Color(l_color.r, l_color.g, l_color.b, l_color.a);
        }

        if(l_needContinue == 0) {
            if(m_delWhenHide) {
                Destroy(gameObject);
            } else {
                Destroy(this);
            }
        }
	}

    public void setTime(float c_speed, float c_dest) {
        m_speed = c_speed;
        m_dest = c_dest;
    }
}
