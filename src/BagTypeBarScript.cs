/*
 * Builds a horizontal row of category tabs inside m_content and makes the bag and store views list
 * only the chosen category. Start sizes the tabs and calls relist, which rebuilds all five tabs
 * from the "UIBagTab" resource, selects the first, and passes an empty group to both views. A
 * click arrives in onButtonDown with the tab object. The tab's ButtonInfoScript carries its
 * position (m_buttonIndex) and group string (m_buttonID). These drive the highlight colours and
 * the Relist call on each view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BagTypeBarScript : MonoBehaviour
{
	public List<GameObject> m_list;
	public GameObject m_content;
	public ResManagerScript m_resManager;
	public BagScript m_bagInfo;
	public BagScript m_storeInfo;
	/// <summary>
	/// Holds the m_buttonIndex of the highlighted tab; updateButtonColor compares every tab against
	/// it.
	/// </summary>
	private int m_curIndex = 0;
	private float m_cellHeight = 190;
	void Start ()
	{
		// Screen.width and 8 are both integers, so the division truncates before the float
		// conversion, e.g. 1001 / 8 gives 125.
		m_cellHeight = UnityEngine.Screen.width / 8;
		relist ();
	}

	public void relist ()
	{
		clearAll ();
		if (this.m_list == null) {
			this.m_list = new List<GameObject> ();
		}

		// The tab order fixes indexes 0 to 4; the group string is what Relist receives, with "All"
		// sending an empty string.
		this.addCell ("All", string.Empty);
		this.addCell ("Equip", "equip");
		this.addCell ("Food", "food");
		this.addCell ("Items", "item");
		this.addCell ("Other", "other");

		this.m_curIndex = 0;
		this.updateButtonColor ();

		this.reloadButtons (string.Empty);
	}

	void Update ()
	{
	
	}

	private void clearAll ()
	{
		if (this.m_list == null) {
			this.m_list = new List<GameObject> ();
		}
		this.m_list.Clear ();

		RectTransform[] objs;
		// GetComponentsInChildren also returns m_content's own RectTransform, so the container is
		// skipped and only its children are destroyed.
		objs = this.m_content.GetComponentsInChildren <RectTransform> ();
		foreach (RectTransform item in objs) {
			GameObject obj = item.gameObject;
			if (obj && obj != this.m_content) {
				Destroy (obj);
			}
		}
	}

	private void updateButtonColor ()
	{
		ButtonInfoScript[] objs;
		// Searches under this object rather than m_content, so every ButtonInfoScript below the
		// bar is recoloured; the selected tab gets one colour pair, the rest get a fully
		// transparent background.
		objs = this.gameObject.GetComponentsInChildren <ButtonInfoScript> ();
		foreach (ButtonInfoScript item in objs) {
			GameObject obj = item.gameObject;
			if (obj && obj != this.gameObject) {
				if (this.m_curIndex == item.m_buttonIndex) {
					obj.GetComponent<Image> ().color = new Color (0f, 0f, 0f, 0.235294122f);
					obj.GetComponentInChildren<Text> ().color = new Color (0.784313738f, 0.784313738f, 0.784313738f, 1f);
				} else {
					obj.GetComponent<Image> ().color = new Color (0.266666681f, 0.266666681f, 0.266666681f, 0f);
					obj.GetComponentInChildren<Text> ().color = new Color (0.0784313753f, 0.0784313753f, 0.0784313753f, 1f);
				}
			}
		}
	}

	public void onButtonDown (GameObject c_obj)
	{
		GameObject obj = c_obj;
		ButtonInfoScript info = obj.GetComponent<ButtonInfoScript> ();
		this.m_curIndex = info.m_buttonIndex;
		this.updateButtonColor ();
		this.reloadButtons (info.m_buttonID);
	}

	private void reloadButtons (string c_type)
	{
		// Either view may be unassigned; each one present is relisted with the same group.
		if (this.m_bagInfo) {
			this.m_bagInfo.Relist (c_type);
		}
		if (this.m_storeInfo) {
			this.m_storeInfo.Relist (c_type);
		}
	}

	private void addCell (string str, string c_group)
	{
		GameObject obj = (GameObject)UnityEngine.Resources.Load ("UIBagTab");
		obj = (GameObject)Instantiate (obj);
		obj.transform.parent = m_content.transform;

		RectTransform c_trans = obj.GetComponent<RectTransform> ();

		// Tabs sit side by side along x: with a cell width of 125, the third tab (two already in
		// the list) starts at 250.
		c_trans.anchoredPosition = new Vector3 (this.m_list.Count * this.m_cellHeight, 0, 0);
		c_trans.sizeDelta = new Vector2 (this.m_cellHeight, m_content.GetComponent<RectTransform> ().sizeDelta.y);

		obj.GetComponentInChildren<Text> ().fontSize = (int)(m_content.GetComponent<RectTransform> ().sizeDelta.y * 0.5f);
		obj.GetComponentInChildren<Text> ().text = str;

		// Widens the content to fit all cells so far, e.g. 125 * 3 = 375 after the third tab.
		m_content.GetComponent<RectTransform> ().sizeDelta 
			= new Vector2 (this.m_cellHeight * (m_list.Count + 1), m_content.GetComponent<RectTransform> ().sizeDelta.y);	
		// Uses the count before Add, so the index equals the tab's position in m_list.
		obj.AddComponent<ButtonInfoScript> ().m_buttonIndex = this.m_list.Count;
		obj.GetComponent<ButtonInfoScript> ().m_buttonID = c_group;

		// Resets scale because assigning transform.parent keeps world scale, which the parent's
		// scale would otherwise distort.
		obj.transform.localScale = new Vector3 (1, 1, 1);
		obj.AddComponent<TableViewCellClickScript> ().m_msgReceiver = this.gameObject;

		this.m_list.Add (obj);
	}
}
