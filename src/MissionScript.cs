/*
 * Keeps the mission list as a JSON array in PlayerPrefs under "missionListStr" and builds a
 * vertical list of tab cells from it. The static addMisson appends a mission at most once per lid.
 * It checks both the stored array and a per-mission "mission"+lid marker, which later becomes
 * "added", "deleted" or "complete". The static runMisson advances progress on a matching mission
 * and pops up a small animated tab. onButtonClick pays a finished mission's gems and coins into
 * GDataClassScript, then deleteMisson removes it and Relist rebuilds the cells. Every method
 * re-reads and re-parses the stored string, so PlayerPrefs holds the only mission state.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

using UnityEngine.UI;

public class MissionScript : MonoBehaviour
{
	/// <summary>
	/// Parent under which Relist places the cells; Relist also resizes its height so all cells fit.
	/// </summary>
	public GameObject m_content;

	public List<JsonData> m_list;

	/// <summary>
	/// Cells made by the last Relist, kept so the next Relist can destroy them before rebuilding.
	/// </summary>
	public List<GameObject> m_objList;

	// Use this for initialization
	void Start ()
	{
		m_list = new List<JsonData>();
		// Builds the cells from whatever missions are already saved when the scene starts.
		Relist();
	}

	/// <summary>
	/// c_obj's ButtonInfoScript carries the mission lid that Relist put in m_buttonID. A click only
	/// pays out when that mission's targetGeted has reached targetCount; otherwise nothing changes.
	/// </summary>
	public void onButtonClick(GameObject c_obj)
	{
		Debug.Log("onButtonClick");

		GameObject l_obj = c_obj;

		ButtonInfoScript l_info = l_obj.GetComponent<ButtonInfoScript>();
		
		string sijson = PlayerPrefs.GetString("missionListStr");
		
		// An empty store means there are no missions, so there is nothing to reward.
		if(sijson == null || sijson.Length <= 0)
		{
			return;
		}
		
		JsonData l_data = null;
		
		if(sijson.Length > 0)
		{
			l_data = JsonMapper.ToObject(sijson);
		}
		else
		{
			l_data = new JsonData();
		}

		// At most one mission is rewarded per click; the loop breaks after deleteMisson and Relist
		// because the stored list has then been rewritten.
		for(int i = 0; i < l_data.Count; i++)
		{
			JsonData l_d = l_data[i];

			// Example: targetGeted 5 and targetCount 5 pays the reward, while 4 of 5 leaves the
			// click without effect.
			if(l_d["lid"].ToString() == l_info.m_buttonID && (int)l_d["targetGeted"] >= (int)l_d["targetCount"])
			{
				//reward
				JsonData l_reward = l_d["reward"];

				for(int r = 0; r < l_reward.Count; r++)
				{
					JsonData l_r = l_reward[r];

					// Only the reward lids "gems" and "coins" add to totals here; any other lid is
					// passed over.
					if(l_r["lid"].ToString() == "gems")
					{
						GDataClassScript.Instance.m_gemsCount += (int)l_r["count"];
					}

					if(l_r["lid"].ToString() == "coins")
					{
						GDataClassScript.Instance.m_coinsCount += (int)l_r["count"];
					}
				}

				// Shows and saves the new totals before the mission is removed, so the reward is
				// stored even though the mission disappears next.
				GDataClassScript.Instance.updateUI();
				GDataClassScript.Instance.saveToLoc(null);

				// Deleting sets the marker to "deleted", which makes any later addMisson with this
				// lid return early.
				deleteMisson(l_d["lid"].ToString());
				Relist();

				break;
			}
		}
	}

	/// <summary>
	/// Rebuilds the array from every entry whose lid differs from c_lid, so all duplicates of that
	/// lid go too, then writes it back and marks the lid "deleted".
	/// </summary>
	public void deleteMisson(string c_lid)
	{
		Debug.Log("deleteMisson");

		string sijson = PlayerPrefs.GetString("missionListStr");
		
		JsonData l_data = null;
		
		JsonData l_new = new JsonData();

		if(sijson.Length > 0)
		{
			l_data = JsonMapper.ToObject(sijson);
		}
		else
		{
			l_data = new JsonData();
		}

		for(int i = 0; i < l_data.Count; i++)
		{
			JsonData l_d = l_data[i];

			if(l_d["lid"].ToString() != c_lid)
			{
				l_new.Add(l_d);
			}
		}

		PlayerPrefs.SetString("missionListStr", l_new.ToJson());
		PlayerPrefs.SetString("mission" + c_lid, "deleted");
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Translates the name and note through getStr, starts targetGeted at 0 and stores one or two
	/// reward entries. Nothing is written when the lid is already known.
	/// </summary>
	public static void addMisson(string c_type, string c_name, string c_note, string c_lid,
	                      string c_target, int c_targetCount,
	                      string c_reward, int c_rewardCount, string c_otherReward = "", int c_otherRewardCount = 0)
	{
		string sijson = PlayerPrefs.GetString("missionListStr");

		// Any non-empty marker blocks the add, so a lid that was added, completed or deleted
		// before is never added again from this store.
		string l_debug = PlayerPrefs.GetString("mission" + c_lid);

		if(l_debug != null && l_debug.Length > 0)
		{
			return;
		}
		
		if(sijson == null)
		{
			sijson = string.Empty;
		}
		
		JsonData l_data = null;
		
		if(sijson.Length > 0)
		{
			l_data = JsonMapper.ToObject(sijson);
		}
		else
		{
			l_data = new JsonData();
		}

		// A second guard: a lid already present in the stored array is not appended twice, even
		// without a marker.
		if(sijson.Length > 0)
		{
			for(int i = 0; i < l_data.Count; i++)
			{
				JsonData l_d = l_data[i];

				if(l_d["lid"].ToString() == c_lid)
				{
					return;
				}
			}
		}


		JsonData l_mission = new JsonData();
		l_mission["type"] = c_type;
		l_mission["name"] = GDataClassScript.Instance.getStr(c_name);
		l_mission["note"] = GDataClassScript.Instance.getStr(c_note);
		l_mission["lid"] = c_lid;
		l_mission["target"] = c_target;
		// Counts are stored as long; every reader casts them back with (int).
		l_mission["targetGeted"] = 0L;
		l_mission["targetCount"] = (long)c_targetCount;

		JsonData l_r = new JsonData();
		JsonData l_rt = new JsonData();
		l_rt["lid"] = c_reward;
		l_rt["count"] = (long)c_rewardCount;
		l_r.Add(l_rt);

		// A second reward entry is added only when c_otherReward is non-empty; e.g. ("gems", 5,
		// "coins", 100) stores [{gems,5},{coins,100}].
		if(c_otherReward != string.Empty)
		{
			l_rt = new JsonData();
			l_rt["lid"] = c_otherReward;
			l_rt["count"] = (long)c_otherRewardCount;
			l_r.Add(l_rt);
		}

		l_mission["reward"] = l_r;


		l_data.Add(l_mission);

		PlayerPrefs.SetString("missionListStr", l_data.ToJson());
		PlayerPrefs.SetString("mission" + c_lid, "added");
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Adds c_targetCount to the first mission whose type and target both match and which is not
	/// yet complete. Complete matches are skipped, so a later matching mission can still progress.
	/// Only one mission advances per call.
	/// </summary>
	public static void runMisson(string c_type, string c_target, int c_targetCount)
	{
		string sijson = PlayerPrefs.GetString("missionListStr");
		
		if(sijson == null || sijson.Length <= 0)
		{
			return;
		}
		
		JsonData l_data = null;
		
		if(sijson.Length > 0)
		{
			l_data = JsonMapper.ToObject(sijson);
		}
		else
		{
			l_data = new JsonData();
		}

		for(int i = 0; i < l_data.Count; i++)
		{
			JsonData l_d = l_data[i];

			if(l_d["type"].ToString() == c_type && l_d["target"].ToString() == c_target)
			{
				
				// Edits a copy made by a JSON round trip, then puts that copy back at index i
				// before saving the whole array.
				JsonData l_temp = JsonMapper.ToObject(l_d.ToJson());

				int l_preValue = (int)l_temp["targetGeted"];

				// A finished mission gets no further progress, so its count never goes past where
				// it completed.
				if(l_preValue >= (int)l_temp["targetCount"])
				{
					continue;
				}

				// Example: targetGeted 3 plus c_targetCount 2 with targetCount 5 gives 5, which
				// takes the completion branch below.
				l_temp["targetGeted"] = (long)((int)l_d["targetGeted"] + c_targetCount);

				l_data[i] = l_temp;

				PlayerPrefs.SetString("missionListStr", l_data.ToJson());
				PlayerPrefs.Save();

				// The pop-up is parented to the m_gameMode1UI of the "MapEditor" object's
				// AutoMapShowScript, so that object must exist in the scene.
				GameObject l_msgObj = (GameObject)Resources.Load("MissionTabMiniPre");
				l_msgObj = Instantiate(l_msgObj);
				GDataClassScript.Instance.handleUI(l_msgObj);

				l_msgObj.transform.parent = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_gameMode1UI.transform;
				l_msgObj.transform.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
				RectTransform l_rectT = l_msgObj.GetComponent<RectTransform>();
				l_rectT.anchoredPosition = new Vector2(0,100);
				l_rectT.sizeDelta = new Vector2(1080, 166);

				// Adds two MoveToScriptForUI components: the first has destination (0,0), the
				// second has destination (0,100), m_waitTime 100 and m_autoDelObj set.
				MoveToScriptForUI l_s2 = l_msgObj.AddComponent<MoveToScriptForUI>();
				l_s2.m_dest = new Vector2(0,0);

				MoveToScriptForUI l_s = l_msgObj.AddComponent<MoveToScriptForUI>();
				l_s.m_dest = new Vector2(0,100);
				l_s.m_waitTime = 100;
				l_s.m_autoDelObj = true;


				ButtonInfoScript l_bs = l_msgObj.GetComponent<ButtonInfoScript>();
				l_bs.m_buttonID = l_temp["lid"].ToString();
				MissonTabScript l_mtS = l_msgObj.GetComponent<MissonTabScript>();
				l_mtS.m_nameText.text = l_temp["name"].ToString();


				// On completion the marker becomes "complete" and saveLog records the mission lid.
				if((int)l_temp["targetGeted"] >= (int)l_temp["targetCount"])
				{
					l_mtS.m_proText.text = GDataClassScript.Instance.getStr("Mission Complete");

					if(l_mtS.m_ani)
					{
						l_mtS.m_ani.SetInteger("status",1);
					}

					// Example: l_preValue 3 of 5 sets the bar to 0.6 first and then to 1.
					l_mtS.m_proScript.setProgress(l_preValue  / (float)((int)l_temp["targetCount"]),-1, 0);
					l_mtS.m_proScript.setProgress(1, -1, 10);

					PlayerPrefs.SetString("mission" + l_temp["lid"].ToString(), "complete");
					PlayerPrefs.Save();

					GDataClassScript.Instance.saveLog("mission", l_temp["lid"].ToString(), null);
				}
				else
				{
					l_mtS.m_proText.text = l_temp["targetGeted"].ToString() + " / "+l_temp["targetCount"].ToString();
					
					// Example: moving from 2 to 3 of 5 sets the bar from 0.4 to 0.6 and shows the
					// text "3 / 5".
					l_mtS.m_proScript.setProgress(l_preValue  / (float)((int)l_temp["targetCount"]),-1, 0);
					l_mtS.m_proScript.setProgress((int)l_temp["targetGeted"] / (float)((int)l_temp["targetCount"]),-1, 10);
				}

				break;
			}

		}
	}
	
	/// <summary>
	/// Destroys all existing cells, then creates one MissionTabPre cell per stored mission, stacked
	/// top down, and fits the content height to them.
	/// </summary>
	private void Relist()
	{
		if(m_objList == null)
		{
			m_objList = new List<GameObject>();
		}

		// Removes from the front until the list is empty, destroying each cell's object.
		while(m_objList.Count > 0)
		{
			Destroy(m_objList[0]);
			m_objList.RemoveAt(0);
		}

		string sijson = PlayerPrefs.GetString("missionListStr");

		if(sijson == null || sijson.Length <= 0)
		{
			return;
		}


		JsonData l_data = JsonMapper.ToObject(sijson);

		// The first cell sits at (18, -18), and each next one is l_height + l_jiange = 268 lower.
		float l_preX = 18;
		float l_preY = -18;
		float l_height = 260;
		float l_jiange = 8;
		
		for(int i = 0; i < l_data.Count; i++)
		{
			JsonData l_d = l_data[i];


			GameObject l_cell = (GameObject)Resources.Load("MissionTabPre");
			l_cell = Instantiate(l_cell);

			GDataClassScript.Instance.handleUI(l_cell);
			m_objList.Add(l_cell);

			l_cell.transform.parent = m_content.transform;
			l_cell.transform.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);

			RectTransform l_rectT = l_cell.GetComponent<RectTransform>();
			l_rectT.anchoredPosition = new Vector2(l_preX,l_preY);
			// Each cell takes the full width of the content and a height of 260.
			l_rectT.sizeDelta = new Vector2(m_content.GetComponent<RectTransform>().sizeDelta.x, l_height);


			ButtonInfoScript l_bs = l_cell.GetComponent<ButtonInfoScript>();
			l_bs.m_buttonID = l_d["lid"].ToString();


			MissonTabScript l_mtS = l_cell.GetComponent<MissonTabScript>();
			l_mtS.m_nameText.text = l_d["name"].ToString();
			l_mtS.m_noteText.text = l_d["note"].ToString();
			
			
			JsonData l_r = l_d["reward"];

			for(int r = 0; r < l_r.Count; r++)
			{
				JsonData l_rt = l_r[r];

				// Only gems and coins reward counts have text fields on the cell; other reward
				// lids are not shown.
				if(l_rt["lid"].ToString() == "gems")
				{
					l_mtS.m_gemsText.text = l_rt["count"].ToString();
				}

				if(l_rt["lid"].ToString() == "coins")
				{
					l_mtS.m_coinsText.text = l_rt["count"].ToString();
				}
			}

			// A complete mission shows "Mission Complete", sets animator status 1 and fills the
			// bar. Otherwise it shows "got / count" with the matching fraction.
			if((int)l_d["targetGeted"] >= (int)l_d["targetCount"])
			{
				l_mtS.m_proText.text = GDataClassScript.Instance.getStr("Mission Complete");

				if(l_mtS.m_ani)
				{
					l_mtS.m_ani.SetInteger("status",1);
				}


				l_mtS.m_proScript.setProgress(1,-1, 0);
			}
			else
			{
				l_mtS.m_proText.text = l_d["targetGeted"].ToString() + " / "+l_d["targetCount"].ToString();
				
				// Example: 2 of 5 sets the bar to 0.4.
				l_mtS.m_proScript.setProgress((int)l_d["targetGeted"] / (float)((int)l_d["targetCount"]),-1, 0);
			}

			
			l_cell.AddComponent<TableViewCellClickScript>().m_msgReceiver = this.gameObject;
			l_preY -= l_height + l_jiange;
		}

		// Example: three missions leave l_preY at -18 - 3*268 = -822, so the content height
		// becomes 822 + 16 = 838.
		m_content.GetComponent<RectTransform>().sizeDelta = new Vector2(m_content.GetComponent<RectTransform>().sizeDelta.x, l_preY * -1 + 16);
	}

}
