/*
 * Shows a scrollable list of maps fetched from the LeanCloud "MapChart" class and lets the player
 * pick one to open. Start launches an asynchronous query whose callback fills m_list and then sets
 * m_loaded. Update sees the flag, removes the wait icon and rebuilds the rows through relist.
 * Clicking a row calls back into onButtonDown, which stores the chosen map id on the SceneInfo
 * object before onSearch loads the map scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using LeanCloud;
using System;
using System.Linq;
using UnityEngine.UI;

public class SearchSceneScript : MonoBehaviour {

	public GameObject m_listView;
	public GameObject m_content;
	/// <summary>
	/// Each entry holds "mapid", "playerid" and "rate" strings, and a row's m_id is its index in
	/// this list.
	/// </summary>
	public List<Dictionary<string, string> > m_list;
	private float m_cellHeight = 150.0f;
	private int m_curIndex = 0;
	/// <summary>
	/// The query continuation sets this flag, and Update acts on it, so the UI rebuild happens in
	/// Update rather than inside the callback.
	/// </summary>
	private bool m_loaded = false;

	void Start () {
		onLoadMap ();
		GDataClassScript.Instance.m_gameMode = (int)GDataClassScript.GameMode.Mode_Normal;
		GDataClassScript.Instance.handleUI( this.gameObject );
	}

	// Update is called once per frame
	void Update () {
		if (m_loaded) {
			m_loaded = false;
			GameObject wait = GameObject.Find ("WaitIcon");
			if (wait) {
				Destroy(wait);
			}
			relist ();
		}
	}

	public void onLoadMap() {
		// A fresh list is made before each query, so entries from an earlier load are dropped.
		m_list = new List<Dictionary<string, string>> ();
		AVQuery<AVObject> query = new AVQuery<AVObject>("MapChart");
		query.FindAsync ().ContinueWith (t => {
			// On failure the error is logged and m_loaded is raised, so the wait icon is removed.
			if (t.IsFaulted) {
				Debug.LogError(t.Exception);
				m_loaded = true;
			} else {
				foreach (AVObject variable in t.Result) {
					Debug.Log("chart loaded");
					AVObject newscore = variable;
					Debug.Log(newscore.Get<String>("MapID"));
					Dictionary<string, string> item = new Dictionary<string, string>();
					item.Add("mapid", newscore.Get<String>("MapID"));
					item.Add("playerid", newscore.Get<String>("PlayerID"));
					item.Add("rate", newscore.Get<String>("Rate"));
					m_list.Add(item);
				}
				m_loaded = true;
			}
		});
	}

	public void onButtonDown(GameObject c_obj) {
		GameObject sender = c_obj;
		TableViewCellClickScript vs = sender.GetComponent<TableViewCellClickScript>();

		// relist set m_id to the row's position, so it indexes m_list directly.
		m_curIndex = vs.m_id;
		Dictionary<string,string> item = m_list [m_curIndex];
		string mapid;
		item.TryGetValue ("mapid", out mapid);
		GameObject.Find ("SceneInfo").GetComponent<SceneLoadConfigScript> ().m_downloadThisServerMap = mapid;
		this.onSearch ();
	}

	public void relist () {
		if (SceneManager.GetActiveScene().name != "SearchScene")
			return;
		// GetComponentsInChildren also returns m_content's own RectTransform, so m_content is
		// skipped in the loop and only the old rows are destroyed.
		RectTransform[] childT = m_content.GetComponentsInChildren<RectTransform> ();
		foreach (RectTransform child in childT) {
			GameObject item = child.gameObject;
			if (item && item != m_content) {
				GameObject.Destroy(item);
			}
		}

		for (int i = 0; i < m_list.Count; ++i) {
			Dictionary<string,string> item = m_list [i];
			GameObject m_cell = (GameObject)Resources.Load ("UISearchMapRow");
			m_cell = GameObject.Instantiate (m_cell) as GameObject;
			m_cell.transform.parent = m_content.transform;
			GDataClassScript.Instance.handleUI(m_cell);
			RectTransform t = m_cell.GetComponent<RectTransform> () ;
			// Rows stack downward by their height, so with a height of 150, row 2 sits at y =
			// -300.
			t.anchoredPosition = new Vector3 (0, -i * m_cellHeight, 0);
			t.sizeDelta = new Vector2 (m_content.GetComponent<RectTransform> ().sizeDelta.x, m_cellHeight);
			t.localScale = new Vector3 (1, 1, 1);
			m_cell.GetComponent<TableViewCellClickScript> ().m_msgReceiver = gameObject;
			m_cell.GetComponent<TableViewCellClickScript> ().m_id = i;

			Text[] textTransform = m_cell.GetComponentsInChildren<Text>();
			foreach (Text child in textTransform) {
				if ( child.gameObject.name == "MapID") {
					string mapid = string.Empty;
					item.TryGetValue("mapid", out mapid);
					child.text = GDataClassScript.Instance.getStr("Scene ID") + ": " + mapid;
				}
				if ( child.gameObject.name == "PlayerID") {
					string mapid = string.Empty;
					item.TryGetValue("playerid", out mapid);
					child.text = GDataClassScript.Instance.getStr("Player") + ": " + mapid;
				}
				if ( child.gameObject.name == "Rate") {
					string mapid = string.Empty;
					item.TryGetValue("rate", out mapid);
					child.text = GDataClassScript.Instance.getStr("Comments") + ": " + mapid;
				}
			}
		}
		// The content height covers all rows, so 4 entries give 600 and the scroll view can reach
		// the last one.
		m_content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (m_content.GetComponent<RectTransform> ().sizeDelta.x, m_cellHeight * m_list.Count);
	}

	public void onBack () {
		Time.timeScale = 1;
		Application.LoadLevel ("TilteScene");	
	}

	public void onSearch () {
		GameObject sceneInfo = GameObject.Find ("SceneInfo");
		if (sceneInfo) {
			SceneLoadConfigScript conf = sceneInfo.GetComponent<SceneLoadConfigScript> ();
			conf.m_command = "searchMode";
		}
		// Keeps SceneInfo, with its command and map id, alive through the load of "maptest".
		DontDestroyOnLoad (sceneInfo);
		Time.timeScale = 1;
		Application.LoadLevel ("maptest");
	}
}
