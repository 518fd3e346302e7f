/*
 * Runs a quick-use toolbar of up to m_max item lids held in m_list and stored in PlayerPrefs under
 * "ToolBarItem" plus an index, with the selection under "ToolBarItemSel". Start clears the
 * children and calls load, which passes the saved lids through tryAdd's category filter; Relist
 * then builds one button per slot. A click reaches onButtonDown, which selects the button's lid
 * and calls useLid to equip, apply, craft, cast or throw it, using GDataClassScript's item lists
 * and MapEditor's scene objects. Counted items lose one unit per use and leave m_list when none
 * remain.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class UIToolBarScript : MonoBehaviour {
	public ResManagerScript m_rm;
	public List<string> m_list;
	public float m_size = 50;		//主图标大小
	public int m_max = 14;			//一屏最多图标数
	public float m_border = 8;		//图标留白
	public float m_planeBorder = 0;	//工具条留白
	public int m_mode = 0;			//工具条模式 0 底栏 1角落条
	/// <summary>
	/// Lid of the selected slot. Relist gives the matching slot the UIToolBarButtonSel prefab; an
	/// empty string selects none.
	/// </summary>
	public string m_curLid = string.Empty;
	// Use this for initialization
	void Start () {
		RectTransform[] objs = this.gameObject.GetComponentsInChildren<RectTransform>();
		foreach (RectTransform obj in objs) {
			GameObject o = obj.gameObject;
			if (o && o!=this.gameObject) {
				GameObject.Destroy(o);
			}
		}
		load();

		PlayerScript player = PlayerScript.getPlayerInfo();
	}
	public void load () {
		if (m_list == null) {
			m_list = new List<string>();
		}		
		GameObject obj = GameObject.Find("Player");
		PlayerScript player = null;
		if (obj) {
			player = obj.GetComponent<PlayerScript>();
		}

		// Reads exactly m_max keys. An unset key returns an empty string and is skipped.
		for (int i=0;i<m_max;i++) {
			string k = PlayerPrefs.GetString("ToolBarItem"+i.ToString());
			if (m_curLid.Length <= 0 && player) {
				if (player.isEquip(k)) {
					m_curLid = k;
				}
			}
			if (k!=null && k.Length > 0) {
				tryAdd(k);
			}
		}
		// This runs after the loop, so the saved selection overrides any lid picked by the equip
		// check or by tryAdd.
		m_curLid = PlayerPrefs.GetString("ToolBarItemSel");
		Relist();
	}
	public void save () {
		if (m_list == null) {
			m_list = new List<string>();
		}

		PlayerPrefs.SetString("ToolBarItemSel",m_curLid);
		for (int i=0;i<m_list.Count;i++) {
			PlayerPrefs.SetString("ToolBarItem"+i.ToString(),m_list[i]);
		}
	}
	public void tryAdd (string c_index) {
		if (m_list == null) {
			m_list = new List<string>();
		}		
		// A lid already in the list is not added again; the bar is only redrawn.
		foreach (var l in m_list) {
			if (l == c_index) {//如果已经存储
				Relist();
				return;
			}
		}

		{
			// The lookup tries the true overload first, then the default one. A lid found by
			// neither is ignored.
			var item = GDataClassScript.Instance.getItemInfoBySceneLid(c_index,true);//id sceneLid itemcategory type num
			if (item == null) {
				item = GDataClassScript.Instance.getItemInfoBySceneLid(c_index);//id sceneLid itemcategory type num
			}
			if (item == null) return;

			string lid = null;
			item.TryGetValue("itemid",out lid);
			string ct;
			item.TryGetValue("itemcategory",out ct);
			string ctp;
			item.TryGetValue("itemtype",out ctp);
			string type;
			item.TryGetValue("type",out type);		
			// Only these pass: equip items of type weapon, torch, axe, sword or gun; item entries
			// of type grenade or helper; every skill; and all food. addToLast applies no such
			// filter.
			if ((ct == "equip" && (ctp == "weapon" || ctp == "torch" || ctp == "axe" || ctp == "sword" || ctp == "gun"))
			    || (ct == "item" && (ctp == "grenade" || ctp == "helper")) || ct == "skill" || ct == "food") {
				// Example with m_max 14: at 13 entries the lid is appended to make 14; at 14 the
				// entry at index 0 is dropped first, so the count stays 14. The first lid added to
				// an empty list becomes the selection. Nothing is redrawn here after an add.
				if (m_list.Count < m_max) {
					m_list.Add(c_index);
					if (m_list.Count == 1) {
						m_curLid = c_index;
					}
				} else {
					m_list.RemoveAt(0);
					m_list.Add(c_index);
				}
			}
		}
	}

	/// <summary>
	/// Moves an existing lid to the end, or appends a new one, dropping index 0 when the list is
	/// full. It redraws in both cases.
	/// </summary>
	public void addToLast (string c_index) {
		foreach (var l in m_list) {
			if (l == c_index) {//如果已经存储
				m_list.Remove(c_index);
				m_list.Add(c_index);
				Relist();
				return;
			}
		}
		if (m_list.Count >= m_max) {
			m_list.RemoveAt(0);
		}
		m_list.Add(c_index);
		Relist();
	}

	public void onButtonDown (GameObject c_obj) {
		GameObject btn = c_obj;
		ButtonInfoScript bn = btn.GetComponent<ButtonInfoScript>();
		if (bn) {
			// m_buttonID is the lid that Relist assigned. The highlight is redrawn before useLid,
			// so it moves even when useLid returns early.
			m_curLid = bn.m_buttonID;
			Relist();

			useLid(m_curLid,true,true);
		}
	}
	/// <summary>
	/// Acts according to itemcategory. Equip items return after equipping. Counted ("m") food and
	/// item entries lose one unit at the end of their branch.
	/// </summary>
	public void useLid (string c_lid, bool c_equipOnly = false, bool c_showNote = false) {
		var item = GDataClassScript.Instance.getItemInfoBySceneLid(c_lid,true);//id sceneLid itemcategory type num
		if (item == null) {
			item = GDataClassScript.Instance.getItemInfoBySceneLid(c_lid);//id sceneLid itemcategory type num
		}
		if (item == null) return;
		string lid = null;
		item.TryGetValue("itemid",out lid);
		string ct;
		item.TryGetValue("itemcategory",out ct);
		string ctp;
		item.TryGetValue("itemtype",out ctp);
		string type;
		item.TryGetValue("type",out type);					
		Debug.Log("item catetory: "+ct);
		if (ct == "equip") {
			{
				AutoMapShowScript map = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
				if (map) {
					PlayerScript player = map.m_player.GetComponent<PlayerScript>();
					// An item that is already equipped is left alone. Otherwise its entry moves
					// from m_sceneItemList to m_itemList, and the entry for the lid returned by
					// setupItem moves the other way.
					if (!player.isEquip(item["sceneLid"].ToString())) {
						GDataClassScript.Instance.m_itemList.Add(item);
						GDataClassScript.Instance.m_sceneItemList.Remove(item);
						string itemLid = player.setupItem(null,item["sceneLid"].ToString());
						var findItem = GDataClassScript.Instance.getItemInfoBySceneLid(itemLid);
						if (findItem!=null) {
							GDataClassScript.Instance.m_sceneItemList.Add(findItem);
							GDataClassScript.Instance.m_itemList.Remove(findItem);
						}
					}
				}
			}
			return;
		} else {
			// In corner mode (m_mode 1), a call with c_equipOnly stops here for non-equip items,
			// after an optional note asking the player to press A.
			if (m_mode == 1 && c_equipOnly) {
					if (c_showNote) {
						GDataClassScript.Instance.showNote("按A键使用这个道具");
					}				
				return;
			}
		}


		if (ct == "food") {
			if (ct == "food") {
				AutoMapShowScript map = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
				if (map) {
					PlayerScript player = map.m_player.GetComponent<PlayerScript>();
					// The food object is built from its itemid, and its RewardCommonScript
					// supplies the effect passed to the player.
					GameObject g = m_rm.makeObjectByLid(lid);
					if (g) {
						player.useItme(g.GetComponent<RewardCommonScript>());
						player.updateInfo();
						Relist();
					}
				}
			}
			if (type == "m") {
				GDataClassScript.Instance.removeItem(lid,1,true);
				// Example: with one unit left, removal leaves 0, so the lid leaves the bar.
				if (GDataClassScript.Instance.getItemCount(lid,true)<=0){
					m_list.Remove(c_lid);
				}
				Relist();
			}
		}
		if (ct == "drawing") {
			AutoMapShowScript map = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
			if (map) {
				// resList is parsed as a JSON array of objects, each with an "item" lid and a
				// required "count".
				string str = m_rm.getString(m_rm.getIndexByLid(lid),"resList");
				JsonData json = JsonMapper.ToObject(str);
				for (int i=0;i<json.Count;i++) {
					JsonData d = json[i];
					// Every requirement is checked before anything is removed. For example, a need
					// of 3 with 2 held shows the note and consumes nothing.
					if (GDataClassScript.Instance.getItemCount(d["item"].ToString(),true)<(int)d["count"]) {
						GDataClassScript.Instance.showNote("资源不够，需要先取得足够的资源才能制造此物品");
						return;
					}
				}
				Vector2 pos = map.getPlayerTiledPos();
				// A negative tile coordinate aborts before any resource is taken.
				if (pos.x<0 || pos.y<0) {
					return;
				}
				for (int i=0;i<json.Count;i++) {
					JsonData d = json[i];
					GDataClassScript.Instance.removeItem(d["item"].ToString(),(int)d["count"],true);
				}
				if (pos.x>=0 && pos.y >=0) {
					// The crafted lid is placed through putAndMoveItemToScene. The return skips
					// the single-unit removal below.
					map.putAndMoveItemToScene(lid);
					return;
				}
			}
			if (type == "m") {
				GDataClassScript.Instance.removeItem(lid,1,true);
				if (GDataClassScript.Instance.getItemCount(lid,true)<=0){
					m_list.Remove(c_lid);
				}
				Relist();
			}
		}
		if (ct == "skill") {
			AutoMapShowScript map = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
			if (map) {
				// Only sceneAttack skills act here, and skills are never consumed.
				if (ctp == "sceneAttack") {
					map.selectSceneItem(lid);
				}
			}
		}
		if (ct == "item") {
			if (ctp == "grenade") {
					// Each use spawns eight copies, while the removal below takes one unit.
					for (int i=0;i<8;i++) {
						GameObject obj = ResManagerScript.getGameObjectByLid(lid);
						if (obj) {
							obj.tag = "slug";
							GameObject.Destroy(obj.GetComponent<RewardCommonScript>());
							obj.layer = LayerMask.NameToLayer("playerSlug");
							obj.transform.position = GameObject.Find("Player").transform.position;
							obj.SetActive(true);
						}
						Rigidbody2D rbd = obj.GetComponent<Rigidbody2D>();
						if (rbd) {
							rbd.mass = 0.2f;
							rbd.angularDrag = 0.05f;
							rbd.gravityScale = 2.0f;
							// The int overload of Random.Range excludes its upper bound, giving 60
							// to 119 and 40 to 139. The force is applied just off this toolbar's
							// own transform position.
							Vector2 v = GDataClassScript.Instance.getLinePosByAngle(Random.Range(60,120),Random.Range(40,140));
							rbd.AddForceAtPosition(v,
							                       new Vector2(this.transform.position.x+0.01f,this.transform.position.y+0.01f),ForceMode2D.Force);
						}
						SimGroundScript ground = obj.AddComponent<SimGroundScript>();
						if (ground) {
							ground.setLen(8,0);
							ground.loadShadow();
						}
					}
			}
			if (ctp == "helper") {
				{
					GameObject obj = ResManagerScript.getGameObjectByLid(lid);
					if (obj) {
						obj.tag = "dust";
						GameObject.Destroy(obj.GetComponent<RewardCommonScript>());
						obj.layer = LayerMask.NameToLayer("dust");
						obj.transform.position = GameObject.Find("Player").transform.position;
						ObjectFixedScript fix = obj.AddComponent<ObjectFixedScript>();
						// The helper is pinned to Player with an offset of 0.8 upward.
						fix.setFixedObj(GameObject.Find("Player"),new Vector3(0,0.8f,0));
						obj.SetActive(true);
					}
				}
			}
			if (type == "m") {
				GDataClassScript.Instance.removeItem(lid,1,true);
				if (GDataClassScript.Instance.getItemCount(lid,true)<=0){
					m_list.Remove(c_lid);
				}
				Relist();
			}
		}
	}
	public void Relist (bool c_save=false) {
		// Every descendant is destroyed. Destroy takes effect at the end of the frame, so the old
		// buttons still exist while the new ones are created.
		RectTransform[] objs = this.gameObject.GetComponentsInChildren<RectTransform>();
		foreach (RectTransform obj in objs) {
			GameObject o = obj.gameObject;
			if (o && o!=this.gameObject) {
				GameObject.Destroy(o);
			}
		}

		// With a null list the bar stays empty and keeps its size.
		if (m_list == null) return;
		//创建背景和物品
		RectTransform r = this.gameObject.GetComponent<RectTransform>();
		// Example: height 66, m_border 8 and m_planeBorder 0 give 50-unit icons. px starts at 8
		// and advances 58 per slot.
		float itemBorder = r.sizeDelta.y - m_border*2 - m_planeBorder*2;	//图标大小 
		float bigSize = itemBorder*0.5f;	//当前图标大小 
		float px = m_border+m_planeBorder;
		float py = -m_border-m_planeBorder;
		int count = m_list.Count;

		// The first pass drops lids that neither lookup finds. The i-- makes the entry shifted
		// into slot i get checked too.
		for (int i=0;i<m_list.Count;i++) {
			string lidStr = m_list[i];
			Debug.Log("save loc tool :ToolBarItem"+i.ToString()+" "+lidStr);
			var item = GDataClassScript.Instance.getItemInfoBySceneLid(lidStr,true);//id sceneLid itemcategory type num
			if (item == null) {
				item = GDataClassScript.Instance.getItemInfoBySceneLid(lidStr,false);//id sceneLid itemcategory type num
			}
			if (item == null) {
				m_list.RemoveAt(i);
				i--;
			}
		}
		// Always builds m_max buttons. Slots past the list stay blank, with no click handler.
		for (int i=0;i<m_max;i++) {
			string l = string.Empty;
			if (i < m_list.Count) {
				l = m_list[i];
			}

			GameObject obj = null;
			if (m_curLid.Length > 0 && m_curLid==l) {
				obj = (GameObject)GameObject.Instantiate(Resources.Load("UIToolBarButtonSel"));
			} else {
				obj = (GameObject)GameObject.Instantiate(Resources.Load("UIToolBarButton"));
			}

			obj.transform.parent = this.gameObject.transform;			
			ButtonInfoScript btn = obj.GetComponent<ButtonInfoScript>();
			RectTransform rct = obj.GetComponent<RectTransform>();
			rct.anchoredPosition = new Vector2(px,py);
			rct.sizeDelta = new Vector2(itemBorder,itemBorder);
			rct.localScale = new Vector3(1,1,1);
			px += itemBorder+m_border;
			if (i>=m_list.Count){
				btn.m_image.GetComponent<Image>().sprite = null;
				btn.m_bottomText.GetComponent<Text>().text = string.Empty;
			}else{
				if (GDataClassScript.Instance.m_itemList == null){
					btn.m_image.GetComponent<Image>().sprite = null;
					btn.m_bottomText.GetComponent<Text>().text = string.Empty;
					continue;
				}
				var item = GDataClassScript.Instance.getItemInfoBySceneLid(l,true);//id sceneLid itemcategory type num
				if (item == null) {
					item = GDataClassScript.Instance.getItemInfoBySceneLid(l,false);//id sceneLid itemcategory type num
				}
				if (item == null) {
					m_list.RemoveAt(i);
					i--;
					continue;
				}

				string lid = null;
				item.TryGetValue("itemid",out lid);
				string type;
				item.TryGetValue("type",out type);
				if (m_rm == null) {
					m_rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
				}
				btn.m_buttonID = l;
				Image img = btn.m_image.GetComponent<Image>();
				// The icon comes from getIconInResUseInfo, with getIconInRes as the fallback.
				img.sprite = m_rm.getIconInResUseInfo(lid);
				if (img.sprite == null) {
					img.sprite = m_rm.getIconInRes(lid);
				}
				img.enabled = true;
				// Counted items show their stock; other items show no number.
				if (type == "m") {
					btn.m_bottomText.GetComponent<Text>().text = GDataClassScript.Instance.getItemCount(lid,true).ToString();
				} else {
					btn.m_bottomText.GetComponent<Text>().text = string.Empty;
				}	
				// Only filled slots get a click handler, and its receiver is this toolbar.
				obj.AddComponent<TableViewCellClickScript>().m_msgReceiver = this.gameObject;
			}
		}

		// Example: 14 × 50 + 8 × 15 + 0 = 820 wide and 50 + 16 = 66 high. The height matches the
		// one the icon size was derived from, so repeated Relist calls keep the same icon size.
		r.sizeDelta = new Vector2(itemBorder*m_max + m_border*(m_max+1) + m_planeBorder*2,
		                          itemBorder+m_border*2 + m_planeBorder*2);
		// The list is written only when asked. tryAdd and useLid redraw without saving.
		if (c_save) {
			save();
		}
	}
}
