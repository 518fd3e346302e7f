/*
 * Does the same job for a SpriteRenderer. setProgress builds an unparented GameObject whose sprite
 * is a crop of this sprite's texture, with a width proportional to the value. Update pins it to
 * the left edge of this sprite and hides both renderers after showTime frames. showThis and
 * hideThis toggle only the overlay.
 */
using UnityEngine;
using System.IO;

public class ProgressUIScript : MonoBehaviour
{

	GameObject m_obj;
	SpriteRenderer m_sr;
	SpriteRenderer m_objSr;
	public float m_value = 0.5f;

	int showTime = -1;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (showTime == 0) {
			return;
		}

		if (m_sr == null) {
			m_sr = GetComponent<SpriteRenderer>();
		}

		if(m_obj) {
			// Moving half the sprite's width left puts the overlay's left-middle pivot at this
			// sprite's left edge; a z of -9 draws it in front.
			m_obj.transform.position = transform.position+new Vector3(m_sr.bounds.size.x/2*-1,0,-9);
		}

		if (showTime >= 0) {
			showTime --;
			if (showTime == 0) {
				m_sr.enabled = false;
				if(m_obj) {
					if(m_objSr == null) {
						m_objSr = m_obj.GetComponent<SpriteRenderer>();
					}
					m_objSr.enabled = false;
				}

			}
		}
	}

	/// <param name="c_time">显示时间.</param>
	public void setProgress(float c_value,int c_time = 30) {
		m_value = c_value;
		showTime = c_time;
		if (m_value < 0) {
			m_value = 0f;
		}
		if (m_value > 1) {
			m_value = 1f;
		}
		if (m_sr == null) {
			m_sr = GetComponent<SpriteRenderer>();
		}
		m_sr.enabled = true;


		if (m_obj == null) {
			m_obj = new GameObject();//创建新名字的进度条
			m_objSr = m_obj.AddComponent<SpriteRenderer>();
		}
		if (m_objSr == null) {
			m_objSr = m_obj.GetComponent<SpriteRenderer>();
		}
		Rect temRect = m_sr.sprite.textureRect;
		temRect.y -=temRect.height;
		temRect.width =temRect.width*m_value;
		// Unlike the canvas version, a sprite is created even when the width is zero.
		m_objSr.sprite = Sprite.Create(m_sr.sprite.texture,temRect, new Vector2(0f, 0.5f));;
		m_obj.transform.position = transform.position+new Vector3(m_sr.bounds.size.x/2*-1,0,-9);
		// A fixed world scale of 8, since the overlay has no parent to inherit scale from.
		m_obj.transform.localScale = new Vector3(8,8,1);
		m_objSr.enabled = true;

	}

	public void showThis() {
		//显示这个血条时调用
		if (m_obj == null) {
			return;
		}
		if (m_objSr == null) {
			m_objSr = m_obj.GetComponent<SpriteRenderer>();
		}
		m_objSr.enabled = true;
	}

	public void hideThis() {
		//隐藏这个血条时调用
		if (m_obj == null) {
			return;
		}
		if (m_objSr == null) {
			m_objSr = m_obj.GetComponent<SpriteRenderer>();
		}
		m_objSr.enabled = false;
	}

	void OnDestroy() {
		if (m_obj) {
			Destroy(m_obj);
		}
	}
}
