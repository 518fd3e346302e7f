/*
 * Shows a short note: showText makes the label opaque and active for a number of frames held in
 * m_timer. After that, Update fades the text and the background together and then deactivates the
 * object. An m_timer of -1 means idle.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UINoteLabelScript : MonoBehaviour {
	public GameObject m_text;
	private int m_timer = -1;
	// Use this for initialization
	void Start () {
	
	}
	public void showText (string c_str, int c_time) {
		Text t = m_text.GetComponent<Text>();
		t.color = new Color(0,0,0,1);
		Image img = this.gameObject.GetComponent<Image>();
		img.color = new Color(0.7f,0.7f,0.7f,1.0f);
		t.text = c_str;
		m_timer = c_time;
		this.gameObject.SetActive(true);
	}
	// Update is called once per frame
	void Update () {
		// A positive timer counts down once per frame, a negative one holds, and zero fades.
		// Passing 0 fades at once, and a negative c_time keeps the note shown.
		if (m_timer > 0) {
			m_timer --;
		} else if (m_timer < 0) {
		} else {
			Text t = m_text.GetComponent<Text>();
			Color c = t.color;
			// At 0.05 per frame, full alpha reaches the 0.01 floor after about 20 frames.
			c.a -= 0.05f;
			if (c.a <= 0.01f) {
				c.a = 0.0f;
				m_timer = -1;
				this.gameObject.SetActive(false);
			}
			t.color = c;

			Image img = this.gameObject.GetComponent<Image>();
			c = img.color;
			c.a -= 0.05f;
			if (c.a <= 0.01f) {
				c.a = 0.0f;
				m_timer = -1;
				this.gameObject.SetActive(false);
			}
			img.color = c;
		}
	}
}
