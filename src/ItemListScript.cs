/*
 * Builds a scrollable shop list under m_content from the lids in m_list, one row per lid, and
 * tracks which row is selected. Relist destroys every existing row, then instantiates a row prefab
 * per lid. It fills each row's icon and bottom label from the ResManagerScript found on
 * "MapEditor", and lays out the row's item icons through the static showInfo. onButtonClick stores
 * the clicked row's lid and index and rebuilds, so the selected prefab moves to that row.
 * onButtonGet opens the buy dialog for m_curLid, and addItem appends a lid and rebuilds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ItemListScript : MonoBehaviour
{

    public GameObject m_content;
    public ResManagerScript m_rm;
    public GameObject m_ui;
    public UIToolBarScript m_toolbar;

    /// <summary>
    /// Index into m_list of the selected row; Relist compares it with each row index to pick the
    /// selected prefab and refresh m_curLid.
    /// </summary>
    public int m_curItem;
    public List<string> m_list;

	public string m_curLid = string.Empty;

    void Start()
    {
                
    }

	/// <summary>
	/// Reads the "resList" JSON array of the entry for c_lid and adds one icon per element to
	/// c_obj, left to right; each element needs "item" and "count". The label is the localized
	/// reward name plus the count in parentheses, or the count alone when no reward info is found.
	/// Icons are 300 wide and placed 330 apart, so with c_startx 190 they sit at x 190, 520 and 850
	/// with a 30 gap. c_starty is negated, so 100 gives y -100.
	/// </summary>
	public static void showInfo(string c_lid, GameObject c_obj, float c_startx, float c_starty) 
	{
		ResManagerScript tRm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
		string str = tRm.getString(tRm.getIndexByLid(c_lid), "resList");	
		Debug.Log(str);
		LitJson.JsonData tJd = LitJson.JsonMapper.ToObject(str);
		Debug.Log(tJd.ToJson());

		float tx = c_startx;
		float ty = c_starty;
		if (tJd != null && tJd.Count >= 0)
		{
			for (int i = 0; i < tJd.Count; ++i)
			{
				LitJson.JsonData t = tJd[i];
				var objInfo = (GameObject)Resources.Load("UIBagItemInfoIcon");
				objInfo = (GameObject)Instantiate(objInfo);
				str = string.Empty;
				if (tRm.getRewardInfo(t["item"].ToString()))
				{
					str = (GDataClassScript.Instance.getStr(tRm.getRewardInfo(t["item"].ToString()).m_name) + "(" + t["count"].ToString() + ")");
				}
				else
				{
					str = t["count"].ToString();
				}
				objInfo.GetComponentInChildren<Text>().text = str;
				// Falls back to the plain resource icon when the use-info lookup yields no sprite.
				objInfo.GetComponentInChildren<Image>().sprite = tRm.getIconInResUseInfo(t["item"].ToString());
				if (objInfo.GetComponentInChildren<Image>().sprite == null)
				{
					objInfo.GetComponentInChildren<Image>().sprite = tRm.getIconInRes(t["item"].ToString());
				}
				objInfo.transform.parent = c_obj.transform;
				objInfo.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
				RectTransform tRtI = objInfo.GetComponent<RectTransform>();
                tRtI.anchoredPosition = new Vector2(tx, ty * -1);
                tRtI.sizeDelta = new Vector2(300, 60);
				tx += 330;
			}
		}
    }

    public void Relist()
    {
        // The result includes m_content's own RectTransform, so the check below keeps the
        // container and destroys only the rows under it.
        RectTransform[] items = m_content.GetComponentsInChildren<RectTransform>();
        foreach (var item in items)
        {
            GameObject go = item.gameObject;
            if (go && go!=m_content)
            {
                Destroy(go);
            }
        }

		GameObject.Find ("ShopCoinsText").GetComponent<Text> ().text = GDataClassScript.Instance.m_coinsCount.ToString();

        // Returning here leaves the list empty but the coin count still refreshed.
        if (m_list == null) return;


        RectTransform tRt = m_content.GetComponent<RectTransform>();
        // Resets the scroll to the top before rebuilding.
        tRt.anchoredPosition = new Vector2(0,0);
        float tTopSpace = 10.0f;
        float tWidth = tRt.sizeDelta.x - tTopSpace * 2;
        float tHalfWidth = tWidth * 0.5f;
		float tSpace = 4.0f;
        // Rows are 190 high and step 194 down from y -14. With 3 lids they start at -14, -208 and
        // -402, and tY ends at -596. The content height set after the loop is then 596 + 190 + 4 =
        // 790.
        float tY = -1 * tSpace - tTopSpace;

        if (m_rm == null)
        {
			m_rm = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
		}

        for (int i = 0; i < m_list.Count; i++)
        {
            Dictionary<string, string> info = m_rm.getInfoByLid(m_list[i]);
            string tClassId;
            info.TryGetValue("itemid", out tClassId);
			// The row id used below is the lid itself.
			tClassId = m_list[i];

            GameObject tObjButton = null;
            if (m_curItem == i)
            {
                tObjButton = (GameObject)Resources.Load("UIItemListButtonSelPre");
            }
            else
            { 
                tObjButton = (GameObject)Resources.Load("UIItemListButtonPre");
            }

			// Only the selected row updates m_curLid, so when m_curItem is outside the list it
			// keeps its last value.
			if (m_curItem == i) 
			{
				m_curLid = tClassId;
			}

            tObjButton = (GameObject)Instantiate(tObjButton);
            tObjButton.transform.parent = m_content.transform;
            RectTransform tRtButon = tObjButton.GetComponent<RectTransform>();
            tRtButon.anchoredPosition = new Vector2(0, tY);
			tRtButon.sizeDelta = new Vector2(tWidth, 190);
			tRtButon.localScale = new Vector2(1.0f, 1.0f);

			showInfo(tClassId, tObjButton, 190.0f, 100.0f);

			ButtonInfoScript bis = tObjButton.GetComponent<ButtonInfoScript>();

			if (bis) {
				bis.m_buttonID = tClassId;
			}

			Image img = bis.m_image.GetComponent<Image> ();
			img.sprite = m_rm.getIconInResUseInfo (tClassId);
			if (img.sprite == null) 
			{
				img.sprite = m_rm.getIconInRes (tClassId);
			}

			ResManagerScript rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
			RewardCommonScript rew = rm.getRewardInfo(tClassId);
			// The reward name is set first; an "itemName" in the entry's "rewardInfo" JSON, when
			// present, replaces it.
			if (rew)
			{
				if (bis.m_bottomText)
				{
					bis.m_bottomText.GetComponent<Text> ().text = GDataClassScript.Instance.getStr( rew.m_name );
				}
			}
			LitJson.JsonData jRewardInfo = rm.getJson(rm.getIndexByLid(tClassId), "rewardInfo");
			if (jRewardInfo != null && ((IDictionary)jRewardInfo).Contains("itemName") && (bis.m_bottomText))
			{
				bis.m_bottomText.GetComponent<Text> ().text = jRewardInfo["itemName"].ToString();
			}


            bis.m_buttonIndex = i;


			tY -= 190 + tSpace;

            // Every rebuild creates new rows, each with its own click handler pointing back at
            // this object.
            tObjButton.AddComponent<TableViewCellClickScript>().m_msgReceiver = this.gameObject;
        }

        tRt.sizeDelta = new Vector2(tRt.sizeDelta.x, (tY - 190 - tSpace) * -1);


    }

    /// <summary>
    /// Records the clicked row's lid and index, then rebuilds the list so the selected prefab
    /// follows the click.
    /// </summary>
    public void onButtonClick(GameObject c_obj)
    {
		m_curLid = c_obj.GetComponent<ButtonInfoScript>().m_buttonID;
		m_curItem = c_obj.GetComponent<ButtonInfoScript>().m_buttonIndex;
        Relist();
		Debug.Log("onButtonClick " + c_obj.GetComponent<ButtonInfoScript>().m_buttonID);
    }


	/// <summary>
	/// Opens the buy dialog under m_ui for the selected lid; nothing happens when the "BuyItemDlg"
	/// prefab can't be loaded.
	/// </summary>
	public void onButtonGet()
    {
        var objDlg = (GameObject)Resources.Load ("BuyItemDlg");
        if (objDlg)
        {
            Debug.Log("onButtonGet " + m_curLid);
            objDlg = (GameObject)Instantiate(objDlg);
            objDlg.transform.parent = m_ui.transform;
			
			GDataClassScript.Instance.handleUI(objDlg);

            RectTransform tRt = objDlg.GetComponent<RectTransform>();

            tRt.anchoredPosition = new Vector2(0,0);
            objDlg.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            objDlg.GetComponentInChildren<BuyItemScript>().setLid(m_curLid);

            // The dialog receives the OnDeleteThisScript found on this object or its parents.
            objDlg.GetComponentInChildren<BuyItemScript>().m_delScript = base.gameObject.GetComponentInParent<OnDeleteThisScript>();
		
        }
    }

    /// <summary>
    /// Creates the list on first use and accepts the same lid more than once; every call rebuilds
    /// all rows.
    /// </summary>
    public void addItem(string c_lid)
    {
        if (m_list == null)
        {
            m_list = new List<string>();
        }

        m_list.Add(c_lid);
        Relist();
    }
}
