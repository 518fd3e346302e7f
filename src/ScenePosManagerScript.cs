/*
 * Runs a world-map screen. The map is a grid of cells holding sector records, each a JsonData with
 * sx/sy/ex/ey bounds plus sel/base/name/fullpath, loaded from PlayerPrefs or parsed from save-file
 * names. relist redraws every record as a sprite under a fresh "tag" root. Update turns clicks and
 * touches into cell indices through screenXtoGame/screenYtoGame: it either picks a travel target
 * (auto map) or writes a sector rectangle into GDataClassScript.Instance's shared map bounds, and
 * it pans and zooms the camera. OnEditMap and OnPlayMap hand a command to the "maptest" scene
 * through a SceneLoadConfigScript that survives the load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;
using System.IO;

public class ScenePosManagerScript : MonoBehaviour 
{
	public string m_name = "SCENE";
	/// <summary>
	/// Grid size in cells; Start overwrites both with 100 by 60, so inspector values have no effect
	/// at runtime.
	/// </summary>
	public int m_width = 10;
	public int m_height= 10;
	/// <summary>
	/// World-space size of one cell; Start resets both to 1.28, and every cell-to-world and
	/// world-to-cell conversion in this class divides or multiplies by them.
	/// </summary>
	public float m_tiledWidth = 1.6f;
	public float m_tiledHeight= 1.6f;
	/// <summary>
	/// Size of one sector in scene units, taken from GDataClassScript defaults in Start and
	/// multiplied by the sector span when switching to Photon mode.
	/// </summary>
	public int m_sceneWidth = 160;
	public int m_sceneHeight= 10;
	private float pixcelScale = 1f;
	
	private Vector2 m_lastMousePos;
	private Vector2 m_mouseDownPos;

	/// <summary>
	/// 1 while a right-button or two-finger pan is active; the mouse pan branch in Update moves the
	/// camera only while it is 1.
	/// </summary>
	private int m_mouseMoving = 0;
	/// <summary>
	/// Set on a left press in non-auto mode and cleared on release; nothing in this class reads it
	/// otherwise.
	/// </summary>
	private int m_mouseLBMoving = 0;
	
	/// <summary>
	/// Latches true on the first touch and never resets, which permanently disables the
	/// mouse-driven pan branch.
	/// </summary>
	private bool touchMode = false;

	public bool m_canEdit = true;
	public bool m_autoMap = true;
	
	/// <summary>
	/// When nonzero, the next left press only clears it and is otherwise ignored.
	/// </summary>
	private int m_resMenuShowing;
	
	public int[,] m_array;
	/// <summary>
	/// Background cell sprites, filled only when m_autoMap is false; relistOld returns early while
	/// this is null.
	/// </summary>
	public GameObject[,] m_gridObjs;
	/// <summary>
	/// (-1,-1) means "no current cell yet"; relistFile or the first base/selected drawTag fills it
	/// in.
	/// </summary>
	private Vector2 m_curPos = new Vector2(-1,-1);
	/// <summary>
	/// Cell the player last tapped on the auto map; OnPlayMap turns it into a one-cell play area.
	/// </summary>
	private Vector2 m_targetPos = new Vector2(-1,-1);
	public GameObject m_eventSys;
	
	public GameObject m_ui;

	/// <summary>
	/// Sector records shared by relist, getSelect, setSelect, OnDeleteMap and the click handler.
	/// </summary>
	public List<  JsonData  > m_list;
	private GameObject m_gridRoot;
	private GameObject m_tagRoot;

	/// <summary>
	/// Marker placed at the current cell; Update rotates it toward the target and gives its
	/// DynamicLineScript the destination.
	/// </summary>
	public GameObject m_icon;

	/// <summary>
	/// Travel-cost panel; showUI slides it to y 10 and other paths slide it off to y -460.
	/// </summary>
	public GameObject m_conUI;
	/// <summary>
	/// Both branches point a SceneLoadConfigScript (SceneInfo, falling back to DefSceneInfo) at an
	/// edit command and then load "maptest". DontDestroyOnLoad keeps that object alive through
	/// Application.LoadLevel so the new scene can read m_command and m_mapName; if neither object
	/// exists the scene still loads with no command.
	/// </summary>
	public void OnEditMap(){
		if(GDataClassScript.Instance.m_gameMode == 2)//Recovery From PhotonPlayMode
		{
			// Depth is reset both before and after the lookup, so the loaded scene starts at depth
			// 0.
			GDataClassScript.Instance.m_sceneDetph = 0;
			GameObject l_sceneInfo = GameObject.Find("SceneInfo");
			if(l_sceneInfo == null)
			{
				l_sceneInfo = GameObject.Find("DefSceneInfo");
			}
			if(l_sceneInfo)
			{
				SceneLoadConfigScript l_sceneLoadCfg = l_sceneInfo.GetComponent<SceneLoadConfigScript>();
				l_sceneLoadCfg.m_command = "editMode";
				l_sceneLoadCfg.m_mapName = "autoMap";
			}
			if(l_sceneInfo != null) DontDestroyOnLoad(l_sceneInfo);
			// Resets timeScale because the level being left may have paused or slowed time.
			Time.timeScale = 1f;
			GDataClassScript.Instance.m_sceneDetph = 0;
			Application.LoadLevel("maptest");
		}
		else
		{
			//switch from local game mode to photon game mode
			GDataClassScript.Instance.m_gameMode = 1;
			// Map size = sector size times sectors spanned; e.g. 160 wide with mapStartX 2 and
			// mapEndX 4 gives 160 * 3 = 480.
			GDataClassScript.Instance.m_curMapWidth = m_sceneWidth * (GDataClassScript.Instance.m_mapEndX - GDataClassScript.Instance.m_mapStartX + 1);
			GDataClassScript.Instance.m_curMapHeight = m_sceneHeight * (GDataClassScript.Instance.m_mapEndY - GDataClassScript.Instance.m_mapStartY + 1);
			GameObject l_sceneInfo	= GameObject.Find("SceneInfo");
			if(l_sceneInfo == null)
			{
				l_sceneInfo	= GameObject.Find("DefSceneInfo");
			}
			if(l_sceneInfo)
			{
				SceneLoadConfigScript l_sceneLoadCfg = l_sceneInfo.GetComponent<SceneLoadConfigScript>();
				l_sceneLoadCfg.m_command = "photonEditMode";
				l_sceneLoadCfg.m_mapName = "oldMap";
			}
			
			if(l_sceneInfo != null) DontDestroyOnLoad(l_sceneInfo);
			// Leaves the Photon room before switching to the local edit scene.
			PhotonNetwork.LeaveRoom();
			Application.LoadLevel("maptest");
		}
	}
	/// <summary>
	/// Same hand-off as OnEditMap but with play commands. In mode 2 the play area shrinks to the
	/// single tapped cell m_targetPos; otherwise the current bounds are kept and the Photon room is
	/// left after flagging PunTestClassScript.
	/// </summary>
	public void OnPlayMap(){
		if(GDataClassScript.Instance.m_gameMode == 2)//Recovery From PhotonEditMode
		{
			// Start and end both come from m_targetPos, so a target of (7,3) yields a 1x1 area x
			// 7..7, y 3..3.
			GDataClassScript.Instance.m_mapStartX = (int)m_targetPos.x;
			GDataClassScript.Instance.m_mapStartY = (int)m_targetPos.y;
			GDataClassScript.Instance.m_mapEndX = (int)m_targetPos.x;
			GDataClassScript.Instance.m_mapEndY = (int)m_targetPos.y;
			GDataClassScript.Instance.m_sceneDetph = 0;
			GameObject l_sceneInfo = GameObject.Find("SceneInfo");
			if(l_sceneInfo == null)
			{
				l_sceneInfo = GameObject.Find("DefSceneInfo");
			}
			if(l_sceneInfo)
			{
				SceneLoadConfigScript l_sceneLoadCfg = l_sceneInfo.GetComponent<SceneLoadConfigScript>();
				l_sceneLoadCfg.m_command = "gameMode";
				l_sceneLoadCfg.m_mapName = "autoMap";
			}
			if(l_sceneInfo != null) DontDestroyOnLoad(l_sceneInfo);
			Time.timeScale = 1f;
			GDataClassScript.Instance.m_sceneDetph = 0;
			Application.LoadLevel("maptest");
		}
		else
		{
			//switch from local game mode to photon game mode
			GDataClassScript.Instance.m_gameMode = 1;
			GDataClassScript.Instance.m_curMapWidth = m_sceneWidth * (GDataClassScript.Instance.m_mapEndX - GDataClassScript.Instance.m_mapStartX + 1);
			GDataClassScript.Instance.m_curMapHeight = m_sceneHeight * (GDataClassScript.Instance.m_mapEndY - GDataClassScript.Instance.m_mapStartY + 1);
			GameObject l_sceneInfo	= GameObject.Find("SceneInfo");
			if(l_sceneInfo == null)
			{
				l_sceneInfo	= GameObject.Find("DefSceneInfo");
			}
			if(l_sceneInfo)
			{
				SceneLoadConfigScript l_sceneLoadCfg = l_sceneInfo.GetComponent<SceneLoadConfigScript>();
				l_sceneLoadCfg.m_command = "photonGameMode";
				l_sceneLoadCfg.m_mapName = "oldMap";
			}
			if(l_sceneInfo != null) DontDestroyOnLoad(l_sceneInfo);
			// Flag is set on the PunTestClassScript before LeaveRoom is called.
			GetComponent<PunTestClassScript>().m_leave = 1;
			PhotonNetwork.LeaveRoom();
			Application.LoadLevel("maptest");
		}
	}
	// A sector's save file, in the same SX/SY/EX/EY/END pattern that the parsers read back.
	string sectorFile(JsonData j)
	{
		// E.g. name "A" with bounds 3,4,3,4 yields persistentDataPath + "/ASX3SY4EX3EY4END.xml".
		return Application.persistentDataPath + "/" + j["name"] + "SX" + j["sx"].ToString() + "SY" + j["sy"].ToString() + "EX" + j["ex"] + "EY" + j["ey"] + "END.xml";
	}
	/// <summary>
	/// Each selected record's save file is renamed to path + ".bak", replacing any older backup,
	/// then the record leaves m_list and the map is redrawn. Records with an empty fullpath
	/// (auto-map records) get their path rebuilt by sectorFile.
	/// </summary>
	public void OnDeleteMap(){
		for(int i=0;i<m_list.Count;i++)
		{
			JsonData g = m_list[i];
			if((bool)g["sel"])
			{
				string l_full = g["fullpath"].ToString();
				if(l_full.Length == 0)
				{
					l_full = sectorFile(g);
				}
				// File.Move fails if the destination exists, so the previous backup is removed
				// first.
				if(System.IO.File.Exists(l_full + ".bak"))
				{
					System.IO.File.Delete(l_full + ".bak");
				}
				System.IO.File.Move(l_full,l_full + ".bak");
				m_list.Remove(g);
				relist();
			}
		}
	}
	// Use this for initialization
	void Start ()
	{
		m_tiledWidth = 1.28f;
		m_tiledHeight= 1.28f;
		
		// Read before loadFromLoc below, so these come from whatever defaults GDataClassScript
		// already holds.
		m_sceneWidth = GDataClassScript.Instance.m_sceneDefW;
		m_sceneHeight = GDataClassScript.Instance.m_sceneDefH;
		
		m_width = 100;
		m_height = 60;	
		// Initial camera sits 10 cells right and 40 cells up from this object, keeping its own z.
		Camera.main.transform.position = new Vector3(transform.position.x + m_tiledWidth * 10,transform.position.y + m_tiledHeight * 40,Camera.main.transform.position.z);
		
		GDataClassScript.Instance.loadFromLoc(null);
		
		// Arrays are sized after m_width/m_height are overwritten above, so indices run 0..99 by
		// 0..59.
		m_array = new int[m_width,m_height];
		m_gridObjs = new GameObject[m_width,m_height];
		
		m_gridRoot = new GameObject();
		m_gridRoot.name = "grid";
		// Grid sits at z 50; tags also use z 50, and the current-cell icon uses 49 so it draws in
		// front.
		m_gridRoot.transform.position = new Vector3(0,0,50);
		//init
		
		if(m_autoMap == false)
		{
			for(int i=0;i<m_height;++i)
			{
				for(int j=0;j<m_width;++j)
				{
					GameObject gridCube = new GameObject();
					gridCube.name = "Grid" + j + "_" + i;
					SpriteRenderer l_render = gridCube.AddComponent<SpriteRenderer>();

					Sprite spr_4 = new Sprite();
					Texture2D tex = (Texture2D)Resources.Load("gridBg");
					spr_4 = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),new Vector2(0.5f,0.5f));
					l_render.sprite = spr_4;
					
					// Centred on the cell: column 2, row 3 lands at (2*1.28+0.64, 3*1.28+0.64) =
					// (3.2, 4.48).
					gridCube.transform.position = new Vector3(j * m_tiledWidth + m_tiledWidth/2,i * m_tiledHeight + m_tiledHeight/2,50);
					gridCube.transform.localScale = new Vector3(8,8,1);
					gridCube.transform.parent = m_gridRoot.transform;
					
					m_gridObjs[j,i] = gridCube;
				}
			
			}
		}
		// Only the local (non-Photon) path builds the list, draws it and centres the camera on the
		// icon.
		if(GDataClassScript.Instance.m_userPhotonServer == false)
		{
			// relistFile's auto-map branch does not redraw, so relist is called here to draw the
			// freshly loaded records.
			relistFile();
			relist();
			
			if(m_curPos.x >= 0 && m_curPos.y >= 0)
			{
				m_icon.transform.position = new Vector3(m_curPos.x * m_tiledWidth + m_tiledWidth/2, m_curPos.y *m_tiledHeight + m_tiledHeight/2,49);
			}
			
			Camera.main.transform.position = new Vector3(m_icon.transform.position.x,m_icon.transform.position.y,-10);
		}
	}
	/// <summary>
	/// If the panel is on screen (anchored y above 0), a clone takes over m_conUI while the old
	/// copy slides down to -460 and deletes itself. The current panel then slides up to y 10 and
	/// its texts show the distance between current and target cell and a cost of ten per unit for
	/// both coins and gems, e.g. distance 3 shows 30.
	/// </summary>
	public void	showUI(Vector2 c_dest){
		if(m_conUI.GetComponent<RectTransform>().anchoredPosition.y > 0)
		{
			GameObject l_ins = m_conUI;
			m_conUI = (GameObject)GameObject.Instantiate(l_ins);
			m_conUI.transform.parent = l_ins.transform.parent;
			m_conUI.GetComponent<RectTransform>().anchoredPosition= new Vector2(0,-460);
			Text[] l_texts = l_ins.GetComponentsInChildren<Text>();
			for(int i=0; i<l_texts.Length; i++)
			{
				Text l_txt = l_texts[i];
				// Renames the outgoing panel's child texts to "t" so the GameObject.Find calls
				// below resolve to the clone's DistanceText and cost texts rather than the
				// departing copy's.
				if(l_txt.gameObject != l_ins)
				{
					l_txt.name = "t";
				}
			}
			MoveToScriptForUI l_m = l_ins.GetComponent<MoveToScriptForUI>();
			if(l_m == null)
			{
				l_m = l_ins.AddComponent<MoveToScriptForUI>();
			}
			l_m.m_dest = new Vector2(0,-460);
			l_m.m_autoDelObj = true;
		}
		// AddComponent runs each call, so repeated showUI calls stack MoveToScriptForUI components
		// on the same panel.
		MoveToScriptForUI l_move = m_conUI.AddComponent<MoveToScriptForUI>();
		l_move.m_dest = new Vector2(0,10);
		
		// Distance uses cell corners scaled by tile size, not cell centres; the offset cancels out
		// between the two points.
		float l_distance = GDataClassScript.Instance.getLineLen(m_curPos.x * m_tiledWidth,m_curPos.y *m_tiledHeight,m_targetPos.x * m_tiledWidth,m_targetPos.y *m_tiledHeight);
		GameObject l_go = GameObject.Find("DistanceText");
		if(l_go)
		{
			l_go.GetComponent<Text>().text = "距离 " + l_distance +" 光年，需要: ";
		}
		l_go = GameObject.Find("CoinsTextCon");
		if(l_go)
		{
			l_go.GetComponent<Text>().text = (l_distance * 10).ToString();
		}
		l_go = GameObject.Find("GemsTextCon");
		if(l_go)
		{
			l_go.GetComponent<Text>().text = (l_distance * 10).ToString();
		}
	}
	/// <summary>
	/// Builds records from save-file names. Each marker is found by its first IndexOf occurrence
	/// and the digits between markers are parsed, e.g. "mSX12SY3EX14EY5END.xml" gives sx 12, sy 3,
	/// ex 14, ey 5. Names without "SX" are skipped, and records are appended without clearing
	/// m_list.
	/// </summary>
	public void	relistFromList(List<string> c_list){
		if(m_list == null)
		{
			m_list = new List<JsonData>();
		}		
		for(int i=0;i<c_list.Count;++i)
		{
			string l_str = c_list[i];
			int l_sx = l_str.IndexOf("SX");
			if(l_sx < 0)
			{
				continue;
			}
			int l_sy = l_str.IndexOf("SY");
			int l_ex = l_str.IndexOf("EX");
			int l_ey = l_str.IndexOf("EY");
			int l_ed = l_str.IndexOf("END");
			JsonData x = new JsonData();
			string str = l_str.Substring(l_sx+2,l_sy-l_sx-2);
			x["sx"] = int.Parse(str);
			str = l_str.Substring(l_sy+2,l_ex-l_sy-2);
			x["sy"] = int.Parse(str);
			str = l_str.Substring(l_ex+2,l_ey-l_ex-2);
			x["ex"] = int.Parse(str);
			str = l_str.Substring(l_ey+2,l_ed-l_ey-2);
			x["ey"] = int.Parse(str);
			x["sel"] = false;
			x["base"] = false;
			m_list.Add(x);
		}	
		relist();
	}
	/// <summary>
	/// Auto map: loads the "mapList" JSON from PlayerPrefs and marks a record selected when its
	/// save file exists; if the pref is empty it generates 100 one-cell sectors, makes the first
	/// the base and current cell, and stores them back. Otherwise it scans persistentDataPath for
	/// *.xml names, parses their bounds and redraws.
	/// </summary>
	public void	relistFile(){
		if(m_list == null)
		{
			m_list = new List<JsonData>();
		}

		if(m_autoMap)
		{
			string l_mapList = PlayerPrefs.GetString("mapList");
			Debug.Log("load mapList :" + l_mapList);
			if(l_mapList != null && l_mapList.Length > 0)
			{
				JsonData l_obj = JsonMapper.ToObject(l_mapList);
				if(l_obj != null)
				{
					// The list is cleared only when saved JSON parses, so records are replaced
					// rather than duplicated on reload.
					m_list.Clear();
					Debug.Log("a :" + l_obj.Count);

					for(int i=0;i<l_obj.Count;++i)
					{
						JsonData j = l_obj[i];
						string fullpath = sectorFile(j);
						if(System.IO.File.Exists(fullpath))
						{
							Debug.Log("saved");
							j["sel"] = true;
						}
						m_list.Add(j);
					}
				}
			}
			else
			{
				JsonData l_jd = new JsonData();
				for(int i=0;i<100;++i)
				{
					JsonData j = new JsonData();
					// Random.Range with ints excludes the max, so cells land in 1..m_width-1 and
					// 1..m_height-1, never row or column 0.
					j["sx"] = Random.Range(1,m_width);
					j["sy"] = Random.Range(1,m_height);
					j["ex"] = j["sx"];
					j["ey"] = j["sy"];
					j["fullpath"] = string.Empty;
					j["name"] = GDataClassScript.Instance.m_curMap;
					j["sel"] = false;
					if(i == 0)
					{
						j["base"] = true;
						// The first generated record is the base and becomes the player's current
						// cell.
						m_curPos.x = (float)j["sx"];
						m_curPos.y = (float)j["sy"];
					}
					else
					{
						j["base"] = false;
					}
					l_jd.Add(j);
					m_list.Add(j);
				}
				// Persisting the generated set keeps the same layout on later runs, since the pref
				// is no longer empty.
				PlayerPrefs.SetString("mapList",l_jd.ToJson());
				PlayerPrefs.Save();
			}
			
		}
		else
		{
			string l_path = Application.persistentDataPath + "/";
			DirectoryInfo t_folder = new DirectoryInfo(l_path);
			FileInfo[] t_file = t_folder.GetFiles ("*.xml", SearchOption.TopDirectoryOnly);
			for(int i=0;i<t_file.Length;++i)
			{
				string l_str = t_file[i].Name;
				int l_sx = l_str.IndexOf("SX");
				if(l_sx < 0)
				{
					continue;
				}
				int l_sy = l_str.IndexOf("SY");
				int l_ex = l_str.IndexOf("EX");
				int l_ey = l_str.IndexOf("EY");
				int l_ed = l_str.IndexOf("END");
				JsonData x = new JsonData();
				string str = l_str.Substring(l_sx+2,l_sy-l_sx-2);
				x["sx"] = int.Parse(str);
				str = l_str.Substring(l_sy+2,l_ex-l_sy-2);
				x["sy"] = int.Parse(str);
				str = l_str.Substring(l_ex+2,l_ey-l_ex-2);
				x["ex"] = int.Parse(str);
				str = l_str.Substring(l_ey+2,l_ed-l_ey-2);
				x["ey"] = int.Parse(str);
				// Only this branch stores fullpath and the file name; OnDeleteMap uses fullpath
				// directly when it is set.
				x["fullpath"] = l_path + t_file[i].Name;
				x["name"] = t_file[i].Name;
				x["sel"] = false;
				m_list.Add(x);
			}	
			relist();
		}
	}
	/// <summary>
	/// Lists the depths the player may pick. The first entry is depth 2 when already at depth 1,
	/// otherwise depth 1. Then come multiples of 5 up to the saved "detph" pref, skipping the
	/// current depth. E.g. saved 17 at depth 10 gives 1, 5, 15; at depth 1 it gives 2, 5, 10, 15.
	/// </summary>
	public static List<JsonData> getCheckPoints()
	{
		int l_dth = PlayerPrefs.GetInt("detph");
		List<JsonData> l_list = new List<JsonData>();
		if(GDataClassScript.Instance.m_sceneDetph == 1)
		{
			JsonData l_jd = new JsonData();
			l_jd["detph"] = 2;
			l_jd["name"] = GDataClassScript.Instance.getStr("Level") + " " + 2;
			l_list.Add(l_jd);			
		}
		else
		{
			JsonData l_jd = new JsonData();
			l_jd["detph"] = 1;
			l_jd["name"] = GDataClassScript.Instance.getStr("First Level");
			l_list.Add(l_jd);

		}
	    for (int i = 5; i <= l_dth; i += 5)
		{
			if(i == GDataClassScript.Instance.m_sceneDetph)
			{
				continue;				
			}
			JsonData l_jd = new JsonData();
			l_jd["detph"] = i;
			l_jd["name"] = GDataClassScript.Instance.getStr("Level") + " " + i.ToString();
			l_list.Add(l_jd);			
		}
		return l_list;
	}
	/// <summary>
	/// Scans save-file names and returns the full path of the first whose rectangle contains (c_x,
	/// c_y), copying that rectangle into the shared map bounds as a side effect; returns null,
	/// bounds untouched, when none match. E.g. SX2SY3EX4EY5 contains (3,4).
	/// </summary>
	public static string getFileUsePos(int c_x,int c_y){
		string l_path = Application.persistentDataPath + "/";
		DirectoryInfo t_folder = new DirectoryInfo(l_path);
		FileInfo[] t_file = t_folder.GetFiles ("*.xml", SearchOption.TopDirectoryOnly);
		for(int i=0;i<t_file.Length;++i)
		{
			string l_str = t_file[i].Name;
			int l_sx = l_str.IndexOf("SX");
			if(l_sx < 0)
			{
				continue;
			}
			int l_sy = l_str.IndexOf("SY");
			int l_ex = l_str.IndexOf("EX");
			int l_ey = l_str.IndexOf("EY");
			int l_ed = l_str.IndexOf("END");
			string str = l_str.Substring(l_sx+2,l_sy-l_sx-2);
			int l_msx = int.Parse(str);
			str = l_str.Substring(l_sy+2,l_ex-l_sy-2);
			int l_msy = int.Parse(str);
			str = l_str.Substring(l_ex+2,l_ey-l_ex-2);
			int l_mex = int.Parse(str);
			str = l_str.Substring(l_ey+2,l_ed-l_ey-2);
			int l_mey = int.Parse(str);
			if(c_x >= l_msx && c_x <= l_mex && c_y >= l_msy && c_y <= l_mey)
			{
				GDataClassScript.Instance.m_mapStartX = l_msx;
				GDataClassScript.Instance.m_mapStartY = l_msy;
				GDataClassScript.Instance.m_mapEndX = l_mex;
				GDataClassScript.Instance.m_mapEndY = l_mey;
				return l_path + t_file[i].Name;
			}
		}	
		return null;
	}
	/// <summary>
	/// Index of the first record containing either the start corner or the end corner, inclusive on
	/// all edges; -1 when neither is inside any record.
	/// </summary>
	public int getSelect(int c_x,int c_y,int c_ex,int c_ey){
		for(int i=0;i<m_list.Count;++i)
		{
			JsonData j = m_list[i];
			int l_sx = (int)j["sx"];
			int l_sy = (int)j["sy"];
			int l_ex = (int)j["ex"];
			int l_ey = (int)j["ey"];
			if(c_x >= l_sx && c_x <= l_ex && c_y >= l_sy && c_y <= l_ey)
			{
				return i;
			}		
			if(c_ex >= l_sx && c_ex <= l_ex && c_ey >= l_sy && c_ey <= l_ey)
			{
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Exactly the record at index becomes selected; passing -1, as getSelect returns on a miss,
	/// clears every selection.
	/// </summary>
	public void setSelect(int index){
		for(int i=0;i<m_list.Count;++i)
		{
			JsonData j = m_list[i];
			if(i == index)
			{
				j["sel"] = true;
			}
			else
			{
				j["sel"] = false;				
			}
		}
	}
	/// <summary>
	/// Colours the background grid cells. Cells inside the shared map bounds go blue first, cells
	/// with a single-cell save file go green, and others go white, so the bounds colour wins over a
	/// saved file.
	/// </summary>
	public void	relistOld(){
		Debug.Log("relist");
		if(m_gridObjs == null)
		{
			return ;
		}
		//init
		for(int i=0;i<m_height;++i)
		{
			for(int j=0;j<m_width;++j)
			{
				GameObject gridCube = m_gridObjs[j ,i];
				SpriteRenderer l_render = gridCube.GetComponent<SpriteRenderer>();
				string l_mapfile = Application.persistentDataPath + "/" + GDataClassScript.Instance.m_curMap + "SX" + j.ToString() + "SY" + i.ToString() + "EX" + j.ToString() + "EY" + i.ToString() + "END.xml";
				if(j >= GDataClassScript.Instance.m_mapStartX && j<= GDataClassScript.Instance.m_mapEndX && i>= GDataClassScript.Instance.m_mapStartY && i <= GDataClassScript.Instance.m_mapEndY)
				{
					
					l_render.material.color = Color.blue;
				}
				else if(System.IO.File.Exists(l_mapfile))
				{
					l_render.material.color = Color.green;
				}
				else
				{
					l_render.material.color = new Color(1,1,1,1);
				}
			}
		}
	}
	/// <summary>
	/// Rebuilds every tag from scratch. In auto mode each record uses the prefab overload.
	/// Otherwise selected records are green and copy their bounds into the shared map bounds, so
	/// the last selected one wins, and a blue rectangle is drawn for those bounds. UI is refreshed
	/// at the end.
	/// </summary>
	public void	relist(){
		//init
		if(m_tagRoot)
		{
			// Destroying the root removes all previously drawn tags, which are parented to it,
			// before new ones are created.
			GameObject.Destroy(m_tagRoot);
			m_tagRoot = null;
		}
		if(m_tagRoot == null)
		{
			m_tagRoot = new GameObject();
			m_tagRoot.name = "tag";
			m_tagRoot.transform.position = new Vector3(0,0,40);
		}
		for(int i=0;i<m_list.Count;++i)
		{
			JsonData j = m_list[i];
			int l_sx = (int)j["sx"];
			int l_sy = (int)j["sy"];
			int l_ex = (int)j["ex"];
			int l_ey = (int)j["ey"];
			if(m_autoMap)
			{
				drawTag(l_sx,l_sy,l_ex,l_ey,j);
				continue;
			}
			if((bool)j["sel"])
			{
				drawTag(l_sx,l_sy,l_ex,l_ey,Color.green);
				GDataClassScript.Instance.m_mapStartX = l_sx;
				GDataClassScript.Instance.m_mapStartY = l_sy;
				GDataClassScript.Instance.m_mapEndX = l_ex;
				GDataClassScript.Instance.m_mapEndY = l_ey;
			}
			else
			{
				drawTag(l_sx,l_sy,l_ex,l_ey,Color.white);
			}
		}	

		if(!m_autoMap)
		{
			drawTag(GDataClassScript.Instance.m_mapStartX,GDataClassScript.Instance.m_mapStartY,GDataClassScript.Instance.m_mapEndX,GDataClassScript.Instance.m_mapEndY,Color.blue);
		}

		GDataClassScript.Instance.updateUI();
	}
	/// <summary>
	/// Spawns basePre for base or selected records and unknownPre for others. The first such record
	/// drawn also becomes m_curPos when none is set. The prefab is centred on the start cell and
	/// scaled 8 per spanned cell, e.g. sx 2, ex 4 gives x scale 24.
	/// </summary>
	public void	drawTag(int c_x,int c_y,int c_ex,int c_ey,JsonData c_data){
		int i = c_x;
		int j = c_y;
		int k = c_ex;
		int l_ey = c_ey;
		GameObject gridCube = new GameObject();
		gridCube.name = "Tag" + i + "_" + j;
		SpriteRenderer l_render = gridCube.AddComponent<SpriteRenderer>();
		
		Sprite spr_4 = new Sprite();
		Texture2D tex = (Texture2D)Resources.Load("fillImage");

		if( (bool)c_data["base"]	|| (bool)c_data["sel"]	)
		{
			gridCube = (GameObject)Resources.Load("bigMap/basePre");
			if(m_curPos.x < 0 || m_curPos.y < 0)
			{
				m_curPos = new Vector2(i,j);
			}
		}	
		else
		{
			gridCube = (GameObject)Resources.Load("bigMap/unknownPre");
		}
		gridCube = (GameObject)GameObject.Instantiate (gridCube);
		gridCube.transform.position = new Vector3(i * m_tiledWidth + m_tiledWidth/2,j * m_tiledHeight + m_tiledHeight/2,50);
		gridCube.transform.localScale = new Vector3(8 * (k -i + 1),8 * (l_ey -j + 1),1);
		gridCube.transform.parent = m_tagRoot.transform;
	}
	/// <summary>
	/// Spawns a gridBgHold prefab at the start cell's lower-left corner (not its centre), scaled 8
	/// per spanned cell like the other overload.
	/// </summary>
	public void	drawTag(int c_x,int c_y,int c_ex,int c_ey,Color c_color){
		int i = c_x;
		int j = c_y;
		int k = c_ex;
		int l_ey = c_ey;
		GameObject gridCube = new GameObject();
		gridCube.name = "Tag" + i + "_" + j;
		SpriteRenderer l_render = gridCube.AddComponent<SpriteRenderer>();

		Sprite spr_4 = new Sprite();
		Texture2D tex = (Texture2D)Resources.Load("fillImage");
		gridCube = (GameObject)Resources.Load("gridBgHold");
		gridCube = (GameObject)GameObject.Instantiate (gridCube);
		spr_4 = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),new Vector2(0f,0f));
		l_render.sprite = spr_4;

		l_render.material.color = c_color;
		gridCube.transform.position = new Vector3(i * m_tiledWidth,j * m_tiledHeight,50);
		gridCube.transform.localScale = new Vector3(8 * (k -i + 1),8 * (l_ey -j + 1),1);
		gridCube.transform.parent = m_tagRoot.transform;
	}
	/// <summary>
	/// Smaller orthographic size shows less world, so this zooms in; it stops once the size reaches
	/// 1 or below.
	/// </summary>
	public void	cameraZoomIn(){
		if(Camera.main.orthographicSize > 1)
		{
			Camera.main.orthographicSize -= 1;
		}
	}
	/// <summary>
	/// Grows the view by 1 while it is under both the grid height (60 * 1.28 = 76.8) and 30. With
	/// these defaults 30 is the effective cap, and a size of 29.5 still steps to 30.5.
	/// </summary>
	public void	cameraZoomOut(){
		if(Camera.main.orthographicSize < m_height * m_tiledHeight/1 && Camera.main.orthographicSize < 30)
		{
			Camera.main.orthographicSize += 1;
			if(Camera.main.orthographicSize > m_height * m_tiledHeight/1)
			{
				Camera.main.orthographicSize = m_height * m_tiledHeight/1;
			}
		}
	}
	/// <summary>
	/// True when the m_ui canvas's GraphicRaycaster hits any UI element under the mouse, letting
	/// Update ignore clicks that land on UI.
	/// </summary>
	private bool CheckGuiRaycastObjects(GameObject c_obj)
    {
        PointerEventData eventData = new PointerEventData(m_eventSys.GetComponent<EventSystem>());
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;

        List<RaycastResult> list = new List<RaycastResult>();
        c_obj.GetComponent<GraphicRaycaster>().Raycast(eventData, list);
        return list.Count > 0;
    }
	void Update()
	{
		// Skips all map input for the frame while the pointer is over UI, so buttons don't also
		// hit the map.
		if (CheckGuiRaycastObjects(m_ui))
		{
			return;
		}

		//camera zoom
		if(Input.GetAxis("Mouse ScrollWheel")<0f )
		{
			cameraZoomIn();
		}
		else if(Input.GetAxis("Mouse ScrollWheel")>0f )
		{
			cameraZoomOut();
		}

		if(Input.touchCount > 0)
		{
			touchMode = true;
		}
		if(Input.GetMouseButtonDown(0) || Input.touchCount == 1)
		{
			int start = 0;
			Vector2 point = new Vector2();
			if(Input.touchCount == 1)
			{
				Touch touch = Input.touches[0];
				if(touch.phase == TouchPhase.Began)
				{
					start = 1;
					point = touch.position;
				}
			}
			if(Input.GetMouseButtonDown(0))
			{
				point = Input.mousePosition;
				start = 1;
			}
			if(start == 1)
			{
				if(m_resMenuShowing != 0)
				{
					m_resMenuShowing = 0;
					return ;
				}
				float i = point.x;
				i = screenXtoGame(point.x);
				float j = point.y;
				j = screenYtoGame(point.y);

				// World point relative to this object divided by tile size gives the cell; e.g. x
				// 5.0 with the object at 0 gives 3.9, truncated to 3. Casting truncates toward
				// zero, so -0.5 also gives 0.
				int k = (int)((i-(gameObject.transform.position.x))/m_tiledWidth);
				int l_ey = (int)((j-(gameObject.transform.position.y))/m_tiledHeight);

				// Auto map: a tap on a cell that is some record's start cell becomes the travel
				// target and opens the cost panel; any other in-grid tap slides the panel away.
				if(m_autoMap && k<m_width&&k>=0 && l_ey<m_height && l_ey >= 0)
				{
					for(int n=0;n<m_list.Count;++n)
					{
						JsonData g = m_list[n];
						int l_sx = (int)g["sx"];
						int l_sy = (int)g["sy"];
						if(l_sx== k && l_sy == l_ey)
						{
							m_targetPos.x = k;
							m_targetPos.y = l_ey;
							float l_angle = GDataClassScript.Instance.getLineAngle(m_curPos.x * m_tiledWidth + m_tiledWidth/2,m_curPos.y * m_tiledHeight + m_tiledHeight/2,m_targetPos.x * m_tiledWidth + m_tiledWidth/2,m_targetPos.y * m_tiledHeight + m_tiledHeight/2);
							// Angle minus 90 turns the icon toward the target, assuming the sprite
							// faces up at 0 degrees.
							m_icon.transform.eulerAngles = new Vector3(0,0,l_angle - 90);
							m_icon.GetComponent<DynamicLineScript>().setDest(new Vector3(m_targetPos.x * m_tiledWidth+ m_tiledWidth/2,m_targetPos.y * m_tiledHeight + m_tiledHeight/2,0));
							showUI(m_targetPos);
							return ;
						}
					}
					MoveToScriptForUI l_move = m_conUI.AddComponent<MoveToScriptForUI>();
					l_move.m_dest = new Vector2(0,-460);
					return ;
				}
				else if(k<m_width&&k>=0 && l_ey<m_height && l_ey >= 0)
				{
					// Press sets startX and endY; release (below) sets endX and startY, so a drag
					// from (2,7) to (5,3) gives x 2..5, y 3..7.
					GDataClassScript.Instance.m_mapStartX = k;
					GDataClassScript.Instance.m_mapEndY = l_ey;
					int l_select = getSelect(k,l_ey,k,l_ey);
					setSelect(l_select);
					// A new selection discards any saved player position so the player spawns
					// fresh in the chosen area.
					GDataClassScript.Instance.m_playerLoadPos = 0;
					GDataClassScript.Instance.m_playerSavedPosX = -1;
					GDataClassScript.Instance.m_playerSavedPosY = -1;
					relist();
				}
				m_mouseLBMoving = 1;
				m_lastMousePos = point;
				m_mouseDownPos = point;
			}
		}
		
		
		//move mouse left
		if(Input.GetMouseButtonUp(0) || Input.touchCount == 1)
		{
			int start = 0;
			Vector2 point = new Vector2();
			if(Input.touchCount == 1)
			{
				Touch touch = Input.touches[0];
				if(touch.phase == TouchPhase.Ended)
				{
					start = 1;
					point = touch.position;
				}
			}
			if(Input.GetMouseButtonUp(0))
			{
				point = Input.mousePosition;
				start = 1;
			}
			if(start == 1)
			{
				if(m_mouseLBMoving == 1)
				{
					m_mouseLBMoving = 0;
				}
				// Parks the press position far off-grid to mark that no press is active.
				m_mouseDownPos = new Vector2(-10000,-10000);
				if(m_canEdit)
				{
					float i = point.x;
					i = screenXtoGame(point.x);
					float j = point.y;
					j = screenYtoGame(point.y);
					
					int k = (int)((i-(gameObject.transform.position.x))/m_tiledWidth);
					int l_ey = (int)((j-(gameObject.transform.position.y))/m_tiledHeight);
					Debug.Log("x: " + k + " y: " + l_ey);
					
					if(k<m_width&&k>=0 && l_ey<m_height && l_ey >= 0)
					{
						// Runs in auto mode too whenever m_canEdit is true, overwriting endX and
						// startY on any in-grid release.
						GDataClassScript.Instance.m_mapEndX = k;
						GDataClassScript.Instance.m_mapStartY = l_ey;
						relist();
					}
				}
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			m_mouseLBMoving = 0;
			m_lastMousePos.x = screenXtoGame(Input.mousePosition.x);
			m_lastMousePos.y = screenYtoGame(Input.mousePosition.y);
		}
		//move mouse right down  camera move
		if(Input.GetMouseButtonDown(1) || Input.touchCount == 2)
		{
			int start = 0;
			Vector2 point = new Vector2();
			if(Input.touchCount == 2)
			{
				Touch touch = Input.touches[0];
				if(touch.phase == TouchPhase.Began)
				{
					start = 1;
					point = touch.position;
					if(Input.touches[1].position.y< Input.touches[0].position.y)
					{
						point = Input.touches[1].position;
					}
				}
			}
			else
				if(Input.GetMouseButtonDown(1))
			{
				point = Input.mousePosition;

				Debug.Log("GetMouseButtonDown(1) point x: " + point.x + " y: " + point.y);
				start = 1;
			}
			if(start == 1)
			{
				m_mouseMoving = 1;
				m_lastMousePos.x = screenXtoGame(point.x);
				m_lastMousePos.y = screenYtoGame(point.y);
				if(Input.touchCount == 2)
				{
					Debug.Log("GetMouseButtonDown" + " m_lastMousePos x: " +m_lastMousePos.x + " y: " + m_lastMousePos.y );
					Debug.Log("GetMouseButtonDown" + " point x: " +point.x + " y: " + point.y );
					Debug.Log("GetMouseButtonDown" + " x1: " + Input.touches[0].position.x + " y1: " + Input.touches[0].position.y);
					Debug.Log("GetMouseButtonDown" + " x2: " + Input.touches[1].position.x + " y2: " + Input.touches[1].position.y);
					Debug.Log("GetMouseButtonDown" + " x1: " + screenXtoGame(Input.touches[0].position.x) + " y1: " + screenYtoGame(Input.touches[0].position.y));
					Debug.Log("GetMouseButtonDown" + " x2: " + screenXtoGame(Input.touches[1].position.x) + " y2: " + screenYtoGame(Input.touches[1].position.y));
				}
			}
		}
		
		//camera move
		if(Input.touchCount == 2) 
		{
			int end = 0;
			Vector2 point = new Vector2();
			Touch touch = Input.touches[0];
			point = touch.position;
			// The lower touch is tracked each frame, matching the reference chosen at pan start.
			if(Input.touches[1].position.y< Input.touches[0].position.y)
			{
				point = Input.touches[1].position;
			}
			// Panning only moves when both fingers report Moved in the same frame.
			if(Input.touches[0].phase == TouchPhase.Moved && Input.touches[1].phase == TouchPhase.Moved)
			{
				end = 1;
			}
			if(end == 1)
			{
				Vector2 currPoint;
				currPoint.x = screenXtoGame(point.x);
				currPoint.y = screenYtoGame(point.y);
				
				Debug.Log("m_lastMousePos x: " + m_lastMousePos.x + " y: " + m_lastMousePos.y );
				Debug.Log("point x1: " + currPoint.x + " y1: " + currPoint.y );
				Debug.Log("x1: " + Input.touches[0].position.x + " y1: " + Input.touches[0].position.y);
				Debug.Log("x2: " + Input.touches[1].position.x + " y2: " + Input.touches[1].position.y);
				Debug.Log("x1: " + screenXtoGame(Input.touches[0].position.x) + " y1: " + screenYtoGame(Input.touches[0].position.y));
				Debug.Log("x2: " + screenXtoGame(Input.touches[1].position.x) + " y2: " + screenYtoGame(Input.touches[1].position.y));
				
				// The camera moves opposite to the pointer delta so the map follows the finger;
				// jumps of 3 units or more are ignored and only resync the reference.
				if(Vector2.Distance(currPoint,m_lastMousePos) < 3)
				{
					Camera.main.transform.position -= new Vector3(currPoint.x - m_lastMousePos.x,currPoint.y - m_lastMousePos.y,0);					
				}
				// Recomputed after the camera moved, so next frame's delta holds only new pointer
				// motion and not the camera's own shift.
				m_lastMousePos.x = screenXtoGame(point.x);
				m_lastMousePos.y = screenYtoGame(point.y);
			}
		}
		else
			if(m_mouseMoving == 1 && !touchMode)
		{
			int end = 0;
			Vector2 point = new Vector2();
			point = Input.mousePosition;
			end = 1;
			if(end == 1)
			{
				Vector2 currPoint;
				currPoint.x = screenXtoGame(point.x);
				currPoint.y = screenYtoGame(point.y);
				if(Vector2.Distance(currPoint,m_lastMousePos) < 3)
				{
					Camera.main.transform.position -= new Vector3(currPoint.x - m_lastMousePos.x,currPoint.y - m_lastMousePos.y,0);					
				}
				
				m_lastMousePos.x = screenXtoGame(point.x);
				m_lastMousePos.y = screenYtoGame(point.y);
			}
		}
		// Ends the pan and stores the release point in world units.
		if(Input.GetMouseButtonUp(1) || Input.touchCount == 2)
		{
			int start = 0;
			Vector2 point = new Vector2();
			if(Input.touchCount == 2)
			{
				Touch touch = Input.touches[0];
				if(touch.phase == TouchPhase.Ended)
				{
					start = 1;
					point = touch.position;
					if(Input.touches[1].position.y< Input.touches[0].position.y)
					{
						point = Input.touches[1].position;
					}
				}
			}
			else
				if(Input.GetMouseButtonUp(1))
			{
				point = Input.mousePosition;
				start = 1;
			}
			if(start == 1)
			{
				m_mouseMoving = 0;
				m_lastMousePos.x = screenXtoGame(point.x);
				m_lastMousePos.y = screenYtoGame(point.y);
			}
		}
	}
  ////////////////////////Calc useful data
  private float screenXtoGame(float c_x){
	  // Orthographic view: visible width = aspect * 2 * size. At 1920x1080 with size 5 that is
	  // about 17.78 units, and screen x 960 maps to the camera's x.
	  float l_orthSize = Camera.main.GetComponent<Camera>().orthographicSize;
	  float w = Screen.width;
	  float h = Screen.height;
	  float roww = w/h*(l_orthSize*2);
	  return c_x/Screen.width*roww-roww/2 + Camera.main.GetComponent<Camera>().transform.position.x;
  }
  private float screenYtoGame(float c_y){
	  float l_orthSize = Camera.main.GetComponent<Camera>().orthographicSize;
	  // Screen y fraction times visible height (2 * size), shifted so the screen centre equals the
	  // camera's y.
	  return c_y/Screen.height*l_orthSize*2-l_orthSize+ Camera.main.GetComponent<Camera>().transform.position.y;
  }
  private float gameXtoScreen(float c_x){
	  float l_orthSize = Camera.main.GetComponent<Camera>().orthographicSize;
	  float w = Screen.width;
	  float h = Screen.height;
	  float roww = w/h*(l_orthSize*2);
	  // Inverse of screenXtoGame; pixels per unit = Screen.height / (2 * size), e.g. 1080 / 10 =
	  // 108.
	  return (c_x - Camera.main.GetComponent<Camera>().transform.position.x + roww/2)*(Screen.height/(l_orthSize*2));
  }
  private float gameYtoScreen(float c_y){
	  float l_orthSize = Camera.main.GetComponent<Camera>().orthographicSize;
	  // Inverse of screenYtoGame, using the same pixels-per-unit factor.
	  return (c_y - Camera.main.GetComponent<Camera>().transform.position.y+l_orthSize)*(Screen.height/(l_orthSize*2));
  }
  private float getScreenWidthInGame(){
	  float l_orthSize = Camera.main.GetComponent<Camera>().orthographicSize;
	  float w = Screen.width;
	  float h = Screen.height;
	  // Same visible-width formula as screenXtoGame.
	  float g = w/h*(l_orthSize*2);
	  return g;
  }
  private float getScreenHeightInGame(){
	  float l_orthSize = Camera.main.GetComponent<Camera>().orthographicSize;
	  // Orthographic size is half the visible height, so double it.
	  return (l_orthSize*2);
  }
}
