/*
 * Draws a progress bar on a UI Image by cloning this GameObject into an overlay child whose width
 * and sprite crop follow a value from 0 to 1. setProgress or setProgressNow must run first,
 * because they find the Image, create the clone, and set m_proRect and m_rect, which Update then
 * reads. Update waits m_waitTime frames and then eases m_value toward m_targetValue, resizing and
 * re-cropping the overlay on each step. It also counts showTime down and hides both images when it
 * reaches zero, and OnDestroy removes the clone.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class ProgressUIForCanvasScript : MonoBehaviour
{

	GameObject m_obj;
	Image m_sr;
	Image m_objSr;
	public RectTransform m_rect;
	public RectTransform m_proRect;


	/// <summary>
	/// Number of frames Update skips before easing begins, counted down by one per frame.
	/// </summary>
	int m_waitTime = 0;//进度条动画等待进度


	public float m_value = 0.5f;//初始进度
	public float m_targetValue = 0.5f;//目标进度


	/// <summary>
	/// A value of -1 means the bar never hides itself, a positive value is the number of frames
	/// left on screen, and 0 means the bar is hidden and Update returns at once.
	/// </summary>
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




		if (m_waitTime > 0) {
			m_waitTime --;
			return;
		}


		if (m_targetValue != m_value) {
			// Once the gap is under 0.01 the value snaps exactly to the target, which ends the
			// easing.
			if (Mathf.Abs(m_targetValue - m_value) < 0.01f) {
				m_value = m_targetValue;
				//血条长度已经到达
				m_proRect.sizeDelta = new Vector2(m_rect.sizeDelta.x*m_value,m_rect.sizeDelta.y);
				
				//设置背景上被覆盖的面积
				Rect temRect = m_sr.sprite.textureRect;
				// Shifts the source crop down by one full height before trimming its width to the
				// value fraction.
				temRect.y -=temRect.height;
				temRect.width =temRect.width*m_value;
				if (temRect.width > 0) {//如果进度不为0，显示血条，否则直接隐藏血条部分
					m_objSr.sprite = Sprite.Create(m_sr.sprite.texture,temRect, new Vector2(0f, 0.5f));//设置新的背景位置
				} else {
					m_objSr.sprite = null;
				}
			} else {
				//动态变化目标
				if (m_targetValue > m_value) {
					// Each frame moves 20% of the remaining gap, but at least 0.01. For example,
					// going from 0.5 to 1.0 gives 0.6, then 0.68, and so on. The step never
					// exceeds the gap, because a gap of 0.01 or more is always at least the
					// minimum step.
					float delta = (m_targetValue - m_value) * 0.2f;
					if (delta < 0.01f) delta = 0.01f;
					m_value += delta;
				} else {
					float delta = (m_value - m_targetValue) * 0.2f;
					if (delta < 0.01f) delta = 0.01f;
					m_value -= delta;
				}
				m_proRect.sizeDelta = new Vector2(m_rect.sizeDelta.x*m_value,m_rect.sizeDelta.y);
				
				//设置背景上被覆盖的面积
				Rect temRect = m_sr.sprite.textureRect;
				temRect.y -=temRect.height;
				temRect.width =temRect.width*m_value;
				if (temRect.width > 0) {//如果进度不为0，显示血条，否则直接隐藏血条部分
					m_objSr.sprite = Sprite.Create(m_sr.sprite.texture,temRect, new Vector2(0f, 0.5f));//设置新的背景位置
				} else {
					m_objSr.sprite = null;
				}
			}
		}

		if (m_sr == null) {
			m_sr = GetComponent<Image>();
		}

		if(m_obj) {
			// Keeps the clone at this bar's position every frame.
			m_obj.GetComponent<RectTransform>().position = GetComponent<RectTransform>().position;
		}

		if (showTime >= 0) {
			showTime --;
			if (showTime == 0) {
				m_sr.enabled = false;
				if(m_obj) {
					if(m_objSr == null) {
						m_objSr = m_obj.GetComponent<Image>();
					}
					m_objSr.enabled = false;
				}

			}
		}
	}

	/// <param name="c_time">显示时间.</param>
	public void setProgress(float c_value,int c_time = 30,int c_waitTime=0) {
		int user = 0;
		m_waitTime = c_waitTime;
		// When both values still equal 0.5, the starting state, the first call jumps straight to
		// c_value, and later calls animate from the current value. Clamping applies to m_value
		// only.
		if (m_value == 0.5f && m_targetValue == 0.5f) {
			user = 1;
		}
		if (user == 1) {
			m_value = c_value;
		}
		m_targetValue = c_value;
		showTime = c_time;
		if (m_value < 0) {
			m_value = 0f;
		}
		if (m_value > 1) {
			m_value = 1f;
		}
		if (m_sr == null) {
			m_sr = GetComponent<Image>();
		}
		m_sr.enabled = true;

		if (m_obj == null) {
			// Instantiate copies this script as well, so the copy's script is destroyed to keep
			// the clone from driving a bar of its own.
			m_obj = Instantiate(gameObject);
			m_obj.transform.parent =  gameObject.transform.parent;
			Destroy(m_obj.GetComponent<ProgressUIForCanvasScript>());
		}

		if (m_objSr == null) {
			m_objSr = m_obj.GetComponent<Image>();
		}

		//设置背景上被覆盖的面积
		Rect temRect = m_sr.sprite.textureRect;
		temRect.y -=temRect.height;
		temRect.width =temRect.width*m_value;
		if (temRect.width > 0) {//如果进度不为0，显示血条，否则直接隐藏血条部分
			m_objSr.sprite = Sprite.Create(m_sr.sprite.texture,temRect, new Vector2(0f, 0.5f));//设置新的背景位置
		} else {
			m_objSr.sprite = null;
		}


		// Reparenting under this object lets anchoredPosition zero and the copied pivot line the
		// overlay up with the bar.
		m_obj.transform.parent = transform;
		RectTransform temrect = m_obj.GetComponent<RectTransform>();
		RectTransform pRect = GetComponent<RectTransform>();
		m_proRect = temrect;//设置血条参数
		m_rect = pRect;
		
		temrect.pivot = pRect.pivot;
		temrect.anchoredPosition = new Vector2(0,0);
		temrect.localScale = new Vector3(1f,1f,1f);
		// The width is the full width times the value; for example, 200 at 0.25 gives 50.
		temrect.sizeDelta = new Vector2(pRect.sizeDelta.x*m_value,pRect.sizeDelta.y);

		m_objSr.enabled = true;

	}


	/// <summary>
	/// Sets both the current and target values, so no easing follows. It leaves m_waitTime as it
	/// was.
	/// </summary>
	public void setProgressNow(float c_value,int c_time = 30) {
		//瞬间变化血条进度函数
		m_value = c_value;
		m_targetValue = c_value;
		showTime = c_time;
		if (m_value < 0) {
			m_value = 0f;
		}
		if (m_value > 1) {
			m_value = 1f;
		}
		if (m_sr == null) {
			m_sr = GetComponent<Image>();
		}
		m_sr.enabled = true;
		
		if (m_obj == null) {
			m_obj = Instantiate(gameObject);
			m_obj.transform.parent =  gameObject.transform.parent;
			Destroy(m_obj.GetComponent<ProgressUIForCanvasScript>());
		}
		
		if (m_objSr == null) {
			m_objSr = m_obj.GetComponent<Image>();
		}
		//设置背景上被覆盖的面积
		Rect temRect = m_sr.sprite.textureRect;
		temRect.y -=temRect.height;
		temRect.width =temRect.width*m_value;
		if (temRect.width > 0) {//如果进度不为0，显示血条，否则直接隐藏血条部分
			m_objSr.sprite = Sprite.Create(m_sr.sprite.texture,temRect, new Vector2(0f, 0.5f));//设置新的背景位置
		} else {
			m_objSr.sprite = null;
		}
		m_obj.transform.parent = transform;
		RectTransform temrect = m_obj.GetComponent<RectTransform>();
		RectTransform pRect = GetComponent<RectTransform>();
		m_proRect = temrect;//设置血条参数
		m_rect = pRect;
		
		temrect.pivot = pRect.pivot;
		temrect.anchoredPosition = new Vector2(0,0);
		temrect.localScale = new Vector3(1f,1f,1f);
		temrect.sizeDelta = new Vector2(pRect.sizeDelta.x*m_value,pRect.sizeDelta.y);
		
		m_objSr.enabled = true;
	}


	/// <summary>
	/// The clone is a separate child object, so it is destroyed along with this script.
	/// </summary>
	void OnDestroy() {
		if (m_obj) {
			Destroy(m_obj);
		}
	}
}
