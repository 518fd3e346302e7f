/*
 * Fills a scroll content object with one UIMessageRow for each dictionary, showing its "username"
 * and "str" values. setList clears the content and then calls addRow for each entry in order.
 * addRow uses m_pos as the row index and m_cellHeight as the spacing, stacking rows downward and
 * growing the content to fit them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class UIMessageListScript : MonoBehaviour {
	public GameObject m_content;
	public List<Dictionary<string,string>> m_list;
	private int m_pos;
	public float m_cellHeight = 190;
	// Use this for initialization
	void Start () {
	
	}

	public void setList (List<Dictionary<string,string>> c_list) {
		// A null list leaves the previous rows and m_list untouched.
		if (c_list==null) return;

		m_list = c_list;
		// GetComponentsInChildren also returns m_content's own RectTransform, hence the self
		// check; every deeper descendant is destroyed too.
		RectTransform[] objs = this.m_content.GetComponentsInChildren<RectTransform>();
		foreach (RectTransform obj in objs) {
			GameObject o = obj.gameObject;
			if (o && o!=this.m_content) {
				GameObject.Destroy(o);
			}
		}
		m_pos = 0;
		foreach (var map in m_list) {
			addRow(map);
		}
	}

	void addRow (Dictionary<string,string> c_dict) {
		string str = string.Empty;
		string username = string.Empty;
		// A missing key makes TryGetValue set the out value to null, so that label shows nothing.
		c_dict.TryGetValue("str",out str);
		c_dict.TryGetValue("username",out username);

		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("UIMessageRow"));
		obj.transform.parent = m_content.transform;
		GDataClassScript.Instance.handleUI(obj);			
		RectTransform t = obj.GetComponent<RectTransform>();
		// With the default 190, the third row (m_pos 2) sits at y = -380, and both labels get font
		// size 38.
		t.anchoredPosition = new Vector2(0,(-m_pos)*m_cellHeight);
		t.sizeDelta = new Vector2(m_content.GetComponent<RectTransform>().sizeDelta.x,m_cellHeight);

		Text[] txts = obj.GetComponentsInChildren<Text>();
		foreach (Text txt in txts) {
			if (txt.gameObject.name == "Player") {
				txt.text = username;
				txt.fontSize = (int)(m_cellHeight*0.2f);
			}
			if (txt.gameObject.name == "Msg") {
				txt.text = str;
				txt.fontSize = (int)(m_cellHeight*0.2f);
			}
		}
		// The height counts one spare row: three messages give 190 × 4 = 760. It is worked out
		// from the whole list each time, so every row sets the same value.
		m_content.GetComponent<RectTransform>().sizeDelta = new Vector2(m_content.GetComponent<RectTransform>().sizeDelta.x,m_cellHeight*(m_list.Count+1));
		m_pos ++;
	}
}
