/*
 * Fades in every Image and Text under this object by raising their alpha each frame until each
 * reaches m_dest. It then removes itself and sends onGameObjectShowed with m_tag to m_recvObject.
 * setTime can zero those alphas first, sets the step and the target, and activates the object so
 * the fade runs. When m_showThis is false, both methods leave the object's own Image or Text
 * untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoShowForUI : MonoBehaviour {

    Image m_r = null;
    public float m_speed = 0.01f;
    public float m_dest = 1.0f;
    public bool m_showThis = true;
    public GameObject m_recvObject = null;
    public string m_tag = string.Empty;

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if(m_r == null) {
            m_r = GetComponent<Image>();
        }

        // Set to 1 when any graphic is still below m_dest this frame; if it stays 0, the fade is
        // over.
        int l_needContinue = 0;
        Image[] l_imgComponents = gameObject.GetComponentsInChildren<Image>();
        foreach(Image l_imgComponent in l_imgComponents) {
            GameObject l_childObj = l_imgComponent.gameObject;
            if(l_childObj == null) {
                continue;
            }
            
            if(!m_showThis && l_childObj == this.gameObject) {
                continue;
            }
            
            Color l_color = l_imgComponent.color;
            l_color.a += m_speed;
            
            // With m_speed 0.01 starting from alpha 0, a graphic needs about 100 frames. An
            // overshoot such as 0.995 to 1.005 is clamped to m_dest, and a graphic already above
            // m_dest is pulled down to it.
            if(l_color.a >= m_dest) {
                l_color.a = m_dest;
            } else {
                l_needContinue = 1;
            }

            l_imgComponent.color = new Color(l_color.r, l_color.g, l_color.b, l_color.a);
            continue;
        }

        Text[] l_textComponents = gameObject.GetComponentsInChildren<Text>();
        foreach(Text l_textComponent in l_textComponents) {
            GameObject l_childObj = l_textComponent.gameObject;
            if(l_childObj == null) {
                continue;
            }

            if(!m_showThis && l_childObj == this.gameObject) {
                continue;
            }

            Color l_color = l_textComponent.color;
            l_color.a += m_speed;

            if(l_color.a >= m_dest) {
                l_color.a = m_dest;
            } else {
                l_needContinue = 1;
            }

            l_textComponent.color = new Color(l_color.r, l_color.g, l_color.b, l_color.a);
            continue;
        }

        // Destroy removes only this component, at the end of the frame, so the message below still
        // goes out. DontRequireReceiver keeps SendMessage from raising an error when no handler
        // exists.
        if(l_needContinue == 0) {
            Destroy(this);

            if(m_recvObject) {
                m_recvObject.SendMessage("onGameObjectShowed", m_tag, SendMessageOptions.DontRequireReceiver);
            }
        }
	}

    /// <summary>
    /// With c_clear true, every affected alpha restarts at 0. With false, the fade continues from
    /// the current alphas.
    /// </summary>
    public void setTime(float c_speed, float c_dest = 1.0f, bool c_clear = true) {
        if(c_clear) {
            {
                Image[] l_imgComponents = gameObject.GetComponentsInChildren<Image>();
                foreach(Image l_imgComponent in l_imgComponents) {
                    GameObject l_childObj = l_imgComponent.gameObject;
                    if(l_childObj == null) {
                        continue;
                    }

                    if(!m_showThis && l_childObj == this.gameObject) {
                        continue;
                    }

                    Color l_color = l_imgComponent.color;
                    l_imgComponent.color = new Color(l_color.r, l_color.g, l_color.b, 0.0f);
                    continue;
                }
            }

            {
                Text[] l_textComponents = gameObject.GetComponentsInChildren<Text>();
                foreach(Text l_textComponent in l_textComponents) {
                    GameObject l_childObj = l_textComponent.gameObject;
                    if(l_childObj == null) {
                        continue;
                    }

                    if(!m_showThis && l_childObj == this.gameObject) {
                        continue;
                    }

                    Color l_color = l_textComponent.color;
                    l_textComponent.color = new Color(l_color.r, l_color.g, l_color.b, 0.0f);
                    continue;
                }
            }
        }

        m_speed = c_speed;
        m_dest = c_dest;
        // Activating the object lets Update run. With c_speed at 0, graphics below m_dest never
        // reach it, and the fade does not end.
        gameObject.SetActive(true);
    }
}
