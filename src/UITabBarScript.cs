/*
 * Switches tabs: the clicked button's ButtonInfoScript names the page to show in m_obj. The six
 * m_page fields are the pages that get hidden first.
 */
using UnityEngine;
using UnityEngine.UI;


public class UITabBarScript : MonoBehaviour {
	public GameObject m_page1;
	public GameObject m_page2;
	public GameObject m_page3;
	public GameObject m_page4;
	public GameObject m_page5;
	public GameObject m_page6;
	// Use this for initialization
	void Start () {
	
	}

	public void onButtonDown (GameObject c_obj) {
		// Every tab label under this bar is dimmed to dark grey, including the clicked one, which
		// is lit again at the end. If the clicked object has no ButtonInfoScript, only this
		// dimming happens.
		ButtonInfoScript[] objs = this.gameObject.GetComponentsInChildren<ButtonInfoScript>();
		foreach (var obj in objs) {
			obj.gameObject.GetComponentInChildren<Text>().color = new Color(0,0,0,0.8f);
		}

		ButtonInfoScript btn = c_obj.GetComponent<ButtonInfoScript>();
		if (btn) {
			Debug.Log(btn.m_buttonID);

			if (m_page1) {
				m_page1.SetActive(false);
			}
			if (m_page2) {
				m_page2.SetActive(false);
			}
			if (m_page3) {
				m_page3.SetActive(false);
			}
			if (m_page4) {
				m_page4.SetActive(false);
			}
			if (m_page5) {
				m_page5.SetActive(false);
			}
			if (m_page6) {
				m_page6.SetActive(false);
			}

			// m_obj is shown even when it is not one of the six fields. onPageShow is sent with
			// DontRequireReceiver, so pages without that method are not an error.
			btn.m_obj.SetActive(true);
			btn.m_obj.SendMessage("onPageShow",SendMessageOptions.DontRequireReceiver);
			BagScript bag = btn.m_obj.GetComponentInChildren<BagScript>();
			if (bag) {
				bag.Relist(bag.m_category);
			}

			GDataClassScript.Instance.handleUI(btn.m_obj);	

			btn.gameObject.GetComponentInChildren<Text>().color = new Color(1,1,1,0.8f);
		}
	}
}
