/*
 * Holds the tile map's grid state and sets up the scene for a tile-based map that can be edited
 * and played. Start finds a scene configuration object and derives the tile size and camera bounds
 * from it. It allocates the per-layer grids, then branches on the configured command: it joins
 * Photon, starts a search, loads a map file or shows the reset dialog, and finally sizes the UI.
 * Items are placed by resource lid. Each lid is registered once in m_resList, and its index in
 * that list is written into m_layerArray at m_mainLayer plus the resource's relative layer.
 * Placement around the player uses the 3x3 block around getPlayerTiledPos, and marks candidate
 * cells with icons under a m_gridRoot that is rebuilt on each call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml; // XmlDocument
using System.IO;
using System.Text;
using System.Security.Cryptography;

using LeanCloud;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public partial class AutoMapShowScript : MonoBehaviour
{
	/// <summary>
	/// Grid size in tiles. Start uses it for the camera frame and the array sizes. The newMap and
	/// failed-load paths set it to 0, and resetMap overwrites it from the global map size, or with
	/// 6x6 for a tiled map.
	/// </summary>
	public int         m_width              = 100;
	public int         m_height             = 50;

	public string      m_mapid              = string.Empty;
	public string      m_fileUrl            = string.Empty;

	public string      m_userid             = string.Empty;
	public string      m_username           = "map.xml";
	public string      m_filePath           = string.Empty;

	public string      m_folder             = string.Empty;
	public string      m_filename           = string.Empty;

	/// <summary>
	/// Replaced by the scene config's theme in Start. putItemAt passes it, together with
	/// m_mapColor, to each ResManagerScript lookup.
	/// </summary>
	public string      m_mapTheme           = "Blue";
	public string      m_mapColor;

	/// <summary>
	/// Scales the base tile size of 0.16 units in Start: 0.16 * 8 - 0.001 gives 1.279 units per
	/// tile, in both directions.
	/// </summary>
	private float      pixcelScale          = 8f;
	public float       m_tiledWdith;
	public float       m_tiledHeight;

	public int         m_penSize            = 1;
	public int         m_eraserSize         = 1;

	/// <summary>
	/// resetMap clears this when m_fillUseGround is set.
	/// </summary>
	public string      m_defFillPenLid      = string.Empty;


    public AVUser m_userObj;
    bool m_userObjGeted = false;

    [Header("---------------------------")]
    public List<GameObject>                      m_resList;
	public List<int>                             m_curResList;
	public int                                   m_curResIndex;


	/// <summary>
	/// Per-cell index into m_resList, indexed [layer, x, y]. isCanPutItem treats 0 or more as
	/// occupied. A resource's absolute layer is m_mainLayer plus its relative layer.
	/// </summary>
	public int[,,]                               m_layerArray;
	/// <summary>
	/// Per-cell flags. Before building objects, the gameMode branch of Start sets every flag to
	/// true, and resetUseArray sets them all to one value.
	/// </summary>
	public bool[,,]                              m_layerUseArray;
	/// <summary>
	/// Spawned objects, their configs and their item scripts, all indexed like m_layerArray.
	/// moveItemOnTiled moves the entries in m_layerArray, m_layerObjs and m_layerInfos together.
	/// </summary>
	public GameObject[,,]                        m_layerObjs;
	public Dictionary<string, string>[,,]        m_layerConfig;
	public DrawableItemScript[,,]                m_layerInfos;

	public GameObject[,]                         m_gridObjs;
	public GridInfoScript[,]					 m_gridInfos;
	public int[,,]								 m_layerTestArray;
	public string[,,]							 m_layerServerid;
	int[,]                                       m_maparr = null;
	/// <summary>
	/// Parent for the selection marker icons. moveThisItem and selectSceneItem destroy it and
	/// create a new one, so only the latest set of markers stays in the scene.
	/// </summary>
	GameObject									 m_gridRoot = null;

	/// <summary>
	/// There are five layers (0 to 4) and the main layer is 3, so the relative layers that can be
	/// stored without going out of range are -3 to 1.
	/// </summary>
	int											 m_layerCount         = 5;
	int                                          m_mainLayer          = 3;
	float                                        m_layerDistance      = 5;

	Vector3                                      m_cameraPosAtLastUpdateObjs   = new Vector3( 0, 0, 0);
	/// <summary>
	/// Replaced in Start by the main camera's orthographicSize.
	/// </summary>
	float                                        m_cameraDefaultZoom = 6f;

	public int                                   m_mode               = 0;
	public bool                                  m_canEdit            = false;
	Vector2                                      m_lastMousePos;
	Vector2                                      m_mouseDownPos;
	int											 m_mouseMoving        = 0;
	int											 m_mouseLBMoving      = 0;
	float										 m_playedTimer        = 0;
	public int                                   m_gameMode           = 0;
	public int                                   m_clientMode         = 0;

	[Header("---------------------------")]
	public GameObject                            m_UI;
	public GameObject                            m_gameUI;
	public GameObject                            m_searchUI;
	public GameObject                            m_resUI;
	public GameObject                            m_themeListUI;
	public GameObject                            m_resListUI;

	public GameObject                            m_eventSys;
	public GameObject                            m_editModeSysMenuUI;
	public GameObject                            m_testModeSucceedUI;
	public GameObject                            m_gameModeSucceedUI;
	public GameObject						     m_gameGameEndUI;
	public GameObject							 m_gameModeSysMenuUI;
	public GameObject							 m_rpgGameModeSysMenuUI;
	public GameObject		                     m_gameModeBuyUI;
	public GameObject		                     m_objToolsMenu;
	public GameObject		                     m_objSysToolsMenu;
	public GameObject							 m_waitIconUI;
	public GameObject							 m_searchMask;
	public GameObject							 m_searchWaitIcon;
	public GameObject						     m_sceneNoteUI;
	public GameObject		                     m_ItemShowUI;
	public GameObject                            m_testModeEndUI;
	public GameObject                            m_testModeSubmitedUI;
	public GameObject                            m_testModeSubmitedAndShareUI;
	public GameObject                            m_gameMode1UI;
	public GameObject                            m_RPGGameUI;
	public GameObject                            m_itemMenuUI;

	public Text                                  m_timerText;
	public GameObject                            m_conButton;
	public Vector2                               m_conButtonPos = new Vector2(300, 300);
	public int                                   m_conButtonT = 0;
	public Text								     m_sceneNote;
	int											 m_resMenuShowing = 0;
	public int									 m_resTimer = 0;

	public GameObject                            m_curSelectObj;
	public GameObject                            m_curMoveObj;

	public bool									 m_curCommandObjLidT;
	public string								 m_curCommandObjLid;

	public GameObject                            m_commonDlg;

    [Header("---------------------------")]
    bool touchMode = false;

    public int                                   m_loadTag = 0;
	public int                                   m_saveTag = 0;

	int				                             m_act = 0;
	bool			                             m_actTag = false;
	int                                          m_loadServerResTag = 0;

	int											 m_searchCount = 0;
	bool										 m_searchNotFinded = false;

	[Header("---------------------------")]
	public GameObject                            m_player;
	public PlayerScript                          m_playerInfo;

	List<Dictionary<string, string>>             m_mapItemsList;
	int						                 m_mapItemsListLoaded;
	List<Dictionary<string, string>>             m_coinsBagsList;
	int						                 m_coinsBagsListLoaded;

	public bool				 					 m_custLightUseLightPoints = false;

	public AVObject		                         m_avobj;
	public AVObject		                         m_infoObj;

	public List<string>				             m_showedWhenSearch;

	public bool									 m_useCustLight = true;

	public bool									 m_fillUseGround = true;

	public bool									 m_moveByTiled = true;
	public bool									 m_moveUseScreenTouch = true;
	List<Dictionary<string, string>>			 m_resDownloadList;
	ResManagerScript m_resManager;

	public bool m_saveWhenEnter = false;
	public bool m_saveWhenBuild = false;
	public bool m_saveItemToServer = false;

	public int m_wait = 0;

	/// <summary>
	/// resetMap compares each background resource string only against null. With the empty
	/// defaults, it therefore calls autoMakeBackground for all four layers, passing its own literal
	/// sizes rather than these fields.
	/// </summary>
	public Vector2 m_backgroundASize = new Vector2(0.5f, 0.7f);
	public Vector2 m_backgroundBSize = new Vector2(0.3f, 0.5f);
	public Vector2 m_backgroundCSize = new Vector2(0.26f, 0.4f);
	public Vector2 m_backgroundDSize = new Vector2(0.1f, 0.26f);

	public string m_backgroundARes = string.Empty;
	public string m_backgroundBRes = string.Empty;
	public string m_backgroundCRes = string.Empty;
	public string m_backgroundDRes = string.Empty;

	/// <summary>
	/// FixedUpdate counts this down by one per fixed step and stops at 0. At Unity's default fixed
	/// step of 0.02 s, 60 steps take about 1.2 s.
	/// </summary>
	int m_canLoadScene = 60;
	int m_borderType = 2;

	void Start()
	{
		m_showedWhenSearch = new List<string>();
        // Global and local resources load before anything that looks up lids or builds the map.
        GDataClassScript.Instance.loadRes();
		m_resManager = gameObject.GetComponent<ResManagerScript>();
		if(m_resManager)
		{
			m_resManager.loadRes();
		}
		m_cameraDefaultZoom = Camera.main.orthographicSize;
		// By default the map file is persistentDataPath/map.xml. The scene config's m_mapFolder
		// and m_mapName can replace the folder and the filename below.
		m_folder = Application.persistentDataPath + "/";
		m_filename = "map.xml";
        // In sfGame, movement is not stepped by tiles.
        if (GDataClassScript.Instance.m_curGame == "sfGame")
        {
            m_moveByTiled = false;
        }
		GDataClassScript.Instance.linkToUI();
		// A SceneInfo object takes priority, with DefSceneInfo as the fallback. resetMap repeats
		// the same lookup.
		GameObject go = GameObject.Find("SceneInfo");
		if (null == go) {
			go = GameObject.Find ("DefSceneInfo");
		}
		SceneLoadConfigScript s = null;
		if (go) {
			s = go.GetComponent<SceneLoadConfigScript>();
		}
		if(s)
		{
			m_mapTheme = s.m_theme;
		}

		m_resList = new List<GameObject>();
		m_curResList = new List<int>();
		// Example: 0.16 * 8 - 0.001 = 1.279 units per tile.
		m_tiledWdith = 0.16f * pixcelScale - 0.001f;
		m_tiledHeight = 0.16f * pixcelScale - 0.001f;

        CameraConMainScript cameraMainScript = Camera.main.GetComponent<CameraConMainScript>();
		// The camera may move within a box from this object's position to width*tile by
		// height*tile, with each side at least 60 units. For example, 20 tiles give 25.58, which
		// is raised to 60, while 100 tiles give 127.9.
		cameraMainScript.m_frameMin = gameObject.transform.position;
		float w = m_width * m_tiledWdith;
		if(w < 60)
		{
			w = 60;
		}
		float h = m_height * m_tiledHeight;
		if(h < 60)
		{
			h = 60;
		}
		cameraMainScript.m_frameMax = gameObject.transform.position + new Vector3 (w, h, 0);
		// These arrays are sized [layer, width, height], so any y index below m_height is in
		// range here.
		m_layerObjs = new GameObject[m_layerCount, m_width, m_height];
		m_layerInfos = new DrawableItemScript[m_layerCount, m_width, m_height];
		m_layerConfig = new Dictionary<string, string>[m_layerCount, m_width, m_height];
		m_layerServerid = new string[m_layerCount, m_width, m_height];

		if (null != s) {
			SceneLoadConfigScript ssc = s;
            if (ssc)
            {
                if (ssc.m_mapFolder!= null && ssc.m_mapFolder.Length > 0)
                {
                    m_folder = Application.persistentDataPath + "/" + ssc.m_mapFolder;
                }
                if (ssc.m_mapName!= null && ssc.m_mapName.Length > 0)
                {
                    m_filename = ssc.m_mapName;
                }
            }

            // Both Photon commands build custom authentication from the stored user id with an
            // empty token, and empty the map. If a connection is already up they leave the room;
            // otherwise they connect to the master server.
            if (ssc.m_command == "photonEditMode") 
			{
				string userid = PlayerPrefs.GetString("phtotnUserID");
				if( userid == null)
				{
					userid = string.Empty;
				}
				m_gameMode = GDataClassScript.Instance.m_gameMode;
				Debug.Log("phtotnUserID: " + userid);
				PhotonNetwork.AuthValues = new AuthenticationValues();
				PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
				PhotonNetwork.AuthValues.AddAuthParameter("username", userid);
				PhotonNetwork.AuthValues.AddAuthParameter("token", string.Empty);

				gotoEmptyMode();
				if(PhotonNetwork.connected)
				{
					PhotonNetwork.LeaveRoom();
				}
				else
				{
					PhotonNetwork.ConnectToMaster("192.168.1.180", 5055, "LoadBalancing", "1.0");
				}
			}
			else if (ssc.m_command == "photonGameMode") 
			{
				string userid = PlayerPrefs.GetString("phtotnUserID");
				if( userid == null)
				{
					userid = string.Empty;
				}
				m_gameMode = GDataClassScript.Instance.m_gameMode;
				Debug.Log("phtotnUserID: " + userid);
				PhotonNetwork.AuthValues = new AuthenticationValues();
				PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
				PhotonNetwork.AuthValues.AddAuthParameter("username", userid);
				PhotonNetwork.AuthValues.AddAuthParameter("token", string.Empty);

				gotoEmptyMode();
				if(PhotonNetwork.connected)
				{
					PhotonNetwork.LeaveRoom();
				}
				else
				{
					PhotonNetwork.ConnectToMaster("192.168.1.180", 5055, "LoadBalancing", "1.0");
				}
			}
			else if (ssc.m_command == "searchMode") 
			{
				searchMap();
			}
			else if (ssc.m_command == "rewardMode") 
			{
				// A loadFormPath result of 1 is treated as success. Any other result builds the
				// default map before the map enters reward mode.
				if(loadFormPath(m_folder + m_filename, false) != 1)
				{
					resetMap();
				}
				gotoRewardMode();
			}
			else if (ssc.m_command == "gameMode") 
			{
				// loaded tracks the load result. pv set to 1 means the map was requested through
				// PhotonNetwork.getmap, so the grid setup and gotoGameMode below are skipped.
				int loaded = 0;
				int pv = 0;
                if (GDataClassScript.Instance.m_gameMode == 0)
                {
                    loaded = loadFormPath(m_folder + m_filename, false);
                }
				else if (GDataClassScript.Instance.m_gameMode == 1) {
					m_gameMode = GDataClassScript.Instance.m_gameMode;
					string path = m_folder + getSceneID();

					if(File.Exists(path))
					{
						loaded = loadFormPath (path, false);
					}
					else{
						gotoEmptyMode ();

						PhotonNetwork.getmap( GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().getSceneID(), "run");
						pv = 1;
					}

				} else {
					m_gameMode = GDataClassScript.Instance.m_gameMode;
					// In other modes an explicit filename is loaded directly. For autoMap, the
					// local scene-id file is tried first, then loadFormPath is called with the
					// bare scene id and a second argument of true.
					if (m_filename != "autoMap")
                    {
						loaded = loadFormPath (m_folder + m_filename, false);
					} else {
						string path = m_folder + getSceneID();
						if(File.Exists(path))
						{
							loaded = loadFormPath (path, false);
						}
						if (loaded != 1)
                        {
							loaded = loadFormPath (getSceneID(), true);
						}
                    }
					Debug.Log ("game mode: " + m_gameMode);
				}
				m_gameMode = GDataClassScript.Instance.m_gameMode;


				// Any failed load falls back to the default map, so game mode always has a grid to
				// show unless the map was requested by network.
				if (loaded != 1) {
					resetMap ();
				}
				if (pv == 0) {
					// The loops run layer, row, column, but the index order is [layer, x, y], so k
					// is x and j is y.
					for (int n = 0; n < m_layerCount; n++) {
						for (int j = 0; j < m_height; j++) {
							for (int k = 0; k < m_width; k++) {
								m_layerUseArray [n, k, j] = true;
							}
						}
					}
					// Time.timeScale is set to 1 before objects are built and game mode starts, so
					// the game runs unpaused.
					Time.timeScale = 1;

					updateObjArrayDontTiled ();
					updateObjArray ();
					makeBox ();

					gotoGameMode ();
				}
			}
            else if (m_filename == "newMap")
            {
                m_gameMode = GDataClassScript.Instance.m_gameMode;
                showResetMapUI();
                m_width = 0;
                m_height = 0;
            }
            else
            {
				int loaded = 0;
				m_gameMode = GDataClassScript.Instance.m_gameMode;
				if (GDataClassScript.Instance.m_gameMode == 0)
                {
					loaded = loadFormPath (m_folder + m_filename, false);
				}
				else if (GDataClassScript.Instance.m_gameMode == 1)
                {
					loaded = loadFormPath (m_folder + getSceneID(), false);
				}
                else if (m_filename != "autoMap" && m_filename != "oldMap")
                {
                    loaded = loadFormPath(m_folder + m_filename, false);
                }
                else
                {
                    string ssID = m_folder + getSceneID();
					// For autoMap or oldMap, the scene-id file is loaded only at scene depth 0, or
					// for oldMap, and only if the file exists. Otherwise loaded stays 0.
					if(GDataClassScript.Instance.m_sceneDetph == 0 || m_filename == "oldMap")
                    {
						if(File.Exists(ssID))
						{
							loaded = loadFormPath(ssID, false);
						}
					}
                }

				m_gameMode = GDataClassScript.Instance.m_gameMode;
                if (loaded != 1)
                {
					// After a failed load, modes 1 and 2 build a default map and open the editor.
					// Other modes show the reset dialog with a zero size instead.
					if (GDataClassScript.Instance.m_gameMode == 1 || GDataClassScript.Instance.m_gameMode == 2) {
						resetMap ();
						gotoEditorMode ();
					} else {
						showResetMapUI ();
						m_width = 0;
						m_height = 0;
					}
                }
                else
                {
                    gotoEditorMode();
                }
            }
		} else {
			// Without any scene config object, the only path is the reset dialog.
			showResetMapUI ();
		}
        // Multi-touch is turned on unless the stored "submited" preference equals "yes".
        if (PlayerPrefs.GetString("submited") != "yes")
        {
            Input.multiTouchEnabled = true;
        }
        // UI units are a sixteenth of the screen. Screen.height / 16 is integer division, so a
        // 1080 px height gives doUnit2 = 67, not 67.5.
        float unitX = Screen.width;
        float unitY = Screen.height;
        float doUnit = unitX / 16f;
        float doUnit2 = Screen.height / 16;
        float doUnit3 = doUnit;
        float dopos = 0 - doUnit;

        GameObject uiObj = m_sceneNoteUI;
        if (uiObj)
        {
            RectTransform ui = uiObj.GetComponent<RectTransform>();
            if (ui)
            {
                // The note bar spans the full width and is 1.3 units tall. Its text gets 0.4 of a
                // unit: for a 1080 px height that is 87.1 px tall with font size 26.
                ui.sizeDelta = new Vector2(unitX, doUnit2 * 1.3f);
                ui.anchoredPosition = new Vector2(0, 0);
            }
            uiObj.GetComponentInChildren<Text>().GetComponent<RectTransform>().sizeDelta = ui.sizeDelta;
            uiObj.GetComponentInChildren<Text>().GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            uiObj.GetComponentInChildren<Text>().fontSize = (int)(doUnit2 * 0.4f);
        }
        uiObj = m_objSysToolsMenu;
		if (uiObj)
		{
			RectTransform ui = uiObj.GetComponent<RectTransform> ();
			if (ui)
			{
				// Both tool menus are two units wide and sit a quarter of the screen height below
				// their anchor. For a 1080 px height that is 134 wide at y = -270.
				ui.sizeDelta = new Vector2 (doUnit2 * 2, 10);
				ui.anchoredPosition = new Vector2 (0, 0-unitY/4);

			}
		}
		uiObj = m_objToolsMenu;
		if (uiObj)
		{
			RectTransform ui = uiObj.GetComponent<RectTransform> ();
			if (ui)
			{
				ui.sizeDelta = new Vector2 (doUnit2 * 2, 10);
				ui.anchoredPosition = new Vector2 (0, 0-unitY/4);

			}

		}

		showToolsMenu ();

        GDataClassScript.Instance.handleUI(m_UI);
    }

	/// <summary>
	/// Counts m_canLoadScene down to zero, one per fixed step, and never below zero.
	/// </summary>
	private void FixedUpdate()
    {
        if(m_canLoadScene > 0)
		{
			m_canLoadScene -= 1;
		}
    }

    private void OnGUI()
    {
    }
    /// <summary>
    /// Places the item with the given lid next to the player. The first try is the cell in the
    /// facing direction. Otherwise the first free cell among the eight neighbours is used, in
    /// x-then-y order. After placing, it optionally saves locally and to the server, then shows the
    /// move markers. The build mission is reported before any fit check, so it counts even when no
    /// cell is free.
    /// </summary>
    public void putAndMoveItemToScene(string c_lid)
    {
        Vector2 pos = getPlayerTiledPos();
        GameObject go = getOrAddResByLid(c_lid);
        DrawableItemScript dis = go.GetComponent<DrawableItemScript>();

        MissionScript.runMisson("build", c_lid, 1);

        // With the player at (10, 4) and faceT of -1, the first try is (9, 4).
        if (isCanPutItem((int)(pos.x + 1 * m_player.GetComponent<PlayerScript>().faceT), (int)pos.y, c_lid))
        {
            // A layer of -1 keeps the resource's own absolute layer. Update mode 1 spawns the
            // object at once, so moveThisItem can find it in m_layerObjs.
            putItemAtUseLid((int)(pos.x + 1 * m_player.GetComponent<PlayerScript>().faceT), (int)pos.y, c_lid, -1, 1);
            if (m_saveWhenBuild)
            {
                saveToPath(m_folder + getSceneID());
            }
            if (m_saveItemToServer)
            {
                saveMapItemsToServer(dis.m_layer, (int)(pos.x + 1 * m_player.GetComponent<PlayerScript>().faceT), (int)pos.y, dis.m_resSceneIndex, dis.m_lid);
            }
            // dis.m_layer + m_mainLayer matches the absolute layer that putItemAtUseLid wrote when
            // no layer override is passed.
            moveThisItem(dis.m_layer + m_mainLayer, (int)(pos.x + 1 * m_player.GetComponent<PlayerScript>().faceT), (int)pos.y);
            return;
        }
        // With the player at (10, 4), the scan order is (9,3), (9,4), (9,5), (10,3), (10,5),
        // (11,3), and so on, skipping the player's own cell.
        for (int x = (int)pos.x - 1; x <= (int)pos.x + 1; x++)
        {
            for (int y = (int)pos.y - 1; y <= (int)pos.y + 1; y++)
            {
                if (x == (int)pos.x && y == (int)pos.y)
                {
                    continue;
                }
                if (isCanPutItem(x, y, c_lid))
                {
                    putItemAtUseLid(x, y, c_lid, -1, 1);
                    if (m_saveWhenBuild)
                    {
                        saveToPath(m_folder + getSceneID());
                    }
                    if (m_saveItemToServer)
                    {
                        saveMapItemsToServer(dis.m_layer, x, y, dis.m_resSceneIndex, dis.m_lid);
                    }
                    moveThisItem(dis.m_layer + m_mainLayer, x, y);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Makes the object at the given cell the current move target. It then places a marker on each
    /// neighbour of the player where the item fits, plus the item's own cell. If that cell holds no
    /// object, only the old markers are cleared.
    /// </summary>
    public void moveThisItem(int c_layer, int c_x, int c_y)
    {
        m_curMoveObj = m_layerObjs[c_layer, c_x, c_y];

        if (m_gridRoot)
        {
            Destroy(m_gridRoot);
        }
        m_gridRoot = new GameObject();

        Vector2 pos = getPlayerTiledPos();
        if (m_curMoveObj)
        {
            DrawableItemScript c_dis = m_curMoveObj.GetComponent<DrawableItemScript>();
            for (int x = (int)pos.x - 1; x <= (int)pos.x + 1; x++)
            {
                for (int y = (int)pos.y - 1; y <= (int)pos.y + 1; y++)
                {
                    if (x == (int)pos.x && y == (int)pos.y)
                    {
                        continue;
                    }
                    // The item's own cell is occupied by the item itself, so isCanPutItem rejects
                    // it. That cell is therefore allowed explicitly, so the item can stay where it
                    // is.
                    if (isCanPutItem(x, y, c_dis.m_lid) || (c_x == x && c_y == y))
                    {
                        GameObject bgObj = (GameObject)Resources.Load("item/ui/selIcon");
                        bgObj = (GameObject)Instantiate(bgObj);
                        bgObj.transform.parent = m_gridRoot.transform;
                        // Markers sit at the cell centre, in front at z -6. For example, x = 3
                        // gives 3 * 1.279 + 0.6395 = 4.4765.
                        bgObj.transform.position = new Vector3(x * m_tiledWdith + m_tiledWdith / 2, y * m_tiledHeight + m_tiledHeight / 2, -6);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Stores the lid as the current command item and marks all eight neighbours of the player,
    /// without any fit check. With an empty lid, the flag is still set but no markers are made.
    /// </summary>
    public void selectSceneItem(string c_lid)
    {
        if (m_gridRoot)
        {
            Destroy(m_gridRoot);
        }
        m_gridRoot = new GameObject();

        m_curCommandObjLid = c_lid;
        m_curCommandObjLidT = true;
        Vector2 pos = getPlayerTiledPos();
        if (m_curCommandObjLid.Length > 0)
        {
            for (int x = (int)pos.x - 1; x <= (int)pos.x + 1; x++)
            {
                for (int y = (int)pos.y - 1; y <= (int)pos.y + 1; y++)
                {
                    if (x == (int)pos.x && y == (int)pos.y)
                    {
                        continue;
                    }
                    GameObject bgObj = (GameObject)Resources.Load("item/ui/selIcon");
                    bgObj = (GameObject)Instantiate(bgObj);
                    bgObj.transform.parent = m_gridRoot.transform;
                    bgObj.transform.position = new Vector3(x * m_tiledWdith + m_tiledWdith / 2, y * m_tiledHeight + m_tiledHeight / 2, -6);
                }
            }
        }
    }
    /// <summary>
    /// The check returns false if any cell in the item's footprint, from holdLeft to holdRight and
    /// from holdBottom to holdTop around (c_x, c_y), already holds a resource index of 0 or more on
    /// the item's absolute layer. A cell value of -1 means empty. A footprint cell outside the
    /// map also makes it return false.
    /// </summary>
    public bool isCanPutItem(int c_x, int c_y, string c_lid)
    {
        GameObject go = getOrAddResByLid(c_lid);
        DrawableItemScript dis = go.GetComponent<DrawableItemScript>();
        // An item without a DrawableItemScript skips the footprint check, so the call returns true
        // for it.
        if (dis)
        {
            // Example: holdLeft 1, holdRight 1, holdBottom 0 and holdTop 2 at (5, 5) check x 4 to
            // 6 and y 5 to 7, which is nine cells.
            for (int y = c_y - dis.m_holdBottom; y <= c_y + dis.m_holdTop; y++)
            {
                for (int x = c_x - dis.m_holdLeft; x <= c_x + dis.m_holdRight; x++)
                {
                    if (x < 0 || x >= m_width || y < 0 || y >= m_height)
                    {
                        return false;
                    }
                    if (m_layerArray[dis.m_layer + m_mainLayer, x, y] >= 0)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }
    /// <summary>
    /// Moves an item's grid entries from its recorded cell on m_atLayer to a new cell on the same
    /// layer. It does nothing when the cell is unchanged or the item does not fit there.
    /// </summary>
    public void moveItemOnTiled(GameObject c_obj, int c_x, int c_y)
    {
        DrawableItemScript dis = c_obj.GetComponent<DrawableItemScript>();
        // This early return for the same cell also prevents the clearing steps below from erasing
        // the entries just copied.
        if (dis.m_atX == c_x && dis.m_atY == c_y)
        {
            return;
        }
        if (isCanPutItem(c_x, c_y, dis.m_lid) == false)
        {
            return;
        }
        // Each array copies the value to the target first and then clears the source. In the
        // opposite order, the moved value would be lost.
        m_layerArray[dis.m_atLayer, c_x, c_y] = m_layerArray[dis.m_atLayer, dis.m_atX, dis.m_atY];
        m_layerArray[dis.m_atLayer, dis.m_atX, dis.m_atY] = -1;
        m_layerObjs[dis.m_atLayer, c_x, c_y] = m_layerObjs[dis.m_atLayer, dis.m_atX, dis.m_atY];
        m_layerObjs[dis.m_atLayer, dis.m_atX, dis.m_atY] = null;
        m_layerInfos[dis.m_atLayer, c_x, c_y] = m_layerInfos[dis.m_atLayer, dis.m_atX, dis.m_atY];
        m_layerInfos[dis.m_atLayer, dis.m_atX, dis.m_atY] = null;
        dis.m_atX = c_x;
        dis.m_atY = c_y;
    }
    /// <summary>
    /// Chooses a lid for the theme and index. Random mode 1 also uses the scene depth, mode 2 picks
    /// at random within the theme, and any other value does a direct lookup. It returns the lid, or
    /// null for out-of-range cells, a missing ResManagerScript, no match, or a resource that could
    /// not be registered. It writes only the grid cell and the use flag and spawns nothing.
    /// </summary>
    public string putItemAt(int c_x, int c_y, string c_index, int c_random = 0)
    {
        if (c_x < 0 || c_x >= m_width)
        {
            return null;
        }
        if (c_y < 0 || c_y >= m_height)
        {
            return null;
        }
        ResManagerScript r = GetComponent<ResManagerScript>();
        if (r == null)
        {           
            return null;
        }
        string lid_r = null;
        if (c_random == 1)
        {
            lid_r = r.getLidByThemeAndLevelRandom(m_mapTheme, c_index, GDataClassScript.Instance.m_sceneDetph, m_mapColor);
        }
        else if (c_random == 2)
        {
            lid_r = r.getLidByThemeRandom(m_mapTheme, c_index, m_mapColor);
        }
        else
        {
            lid_r = r.getLidByTheme(m_mapTheme, c_index, m_mapColor);
        }

        if (lid_r != null && lid_r.Length > 0)
        {
            // Each resource is registered once. When it is not yet known, it is built and added,
            // and the index is queried again. A still-negative index means registration failed.
            if (isResAddedByLid(lid_r) < 0)
            {
                addToRes(GetComponent<ResManagerScript>().makeObjectByLid(lid_r));
            }
            int pp = isResAddedByLid(lid_r);
            if (pp > -1)
            {
                int rLayer = getResLayerByLid(lid_r);
                // For example, a relative layer of -1 is stored on layer 2.
                m_layerArray[m_mainLayer + rLayer, c_x, c_y] = pp;
                setUse(m_mainLayer + rLayer, c_x, c_y, 5);
                return lid_r;
            }
            Debug.Log("don't put: " + lid_r);
            return null;
        }
        return null;
    }
    /// <summary>
    /// Like putItemAt, but the lid is given. A c_layer of 0 or more replaces the computed absolute
    /// layer. Update mode 1 spawns the object at once, while any other value only calls setUse.
    /// Out-of-range cells and an empty lid return silently.
    /// </summary>
    public void putItemAtUseLid(int c_x, int c_y, string c_lid, int c_layer = -1, int c_updateMode = 0)
    {
        if (c_x < 0 || c_x >= m_width)
        {
            return;
        }
        if (c_y < 0 || c_y >= m_height)
        {
            return;
        }
        ResManagerScript r = GetComponent<ResManagerScript>();
        if (r == null)
        {
            return;
        }
        string lid_r = c_lid;
        if (lid_r != null && lid_r.Length > 0)
        {
            if (isResAddedByLid(lid_r) < 0)
            {
                addToRes(GetComponent<ResManagerScript>().makeObjectByLid(lid_r));
            }
            int pp = isResAddedByLid(lid_r);
            if (pp > -1)
            {
                int rLayer = getResLayerByLid(lid_r);
                rLayer = m_mainLayer + rLayer;
                if (c_layer >= 0)
                {
                    rLayer = c_layer;
                }
                m_layerArray[rLayer, c_x, c_y] = pp;
                if (c_updateMode == 1)
                {
                    updateObj(rLayer, c_x, c_y, 0);
                }
                else
                {
                    setUse(rLayer, c_x, c_y, 5);
                }
            }
            else
            {
                Debug.Log("don't put: " + lid_r);
            }
        }
    }
    /// <summary>
    /// Empties the map, then opens the map options dialog centred under m_UI. Every call creates
    /// another dialog instance, and nothing opens if the prefab fails to load.
    /// </summary>
    public void showResetMapUI()
    {
        gotoEmptyMode();
        
        GameObject minfoObj = (GameObject)Resources.Load("UIMapOptionsDlg");
        if (minfoObj)
        {
            minfoObj = (GameObject)Instantiate(minfoObj);
            minfoObj.transform.parent = m_UI.transform;
            GDataClassScript.Instance.handleUI(minfoObj);
            minfoObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
    }
    /// <summary>
    /// Rebuilds a default map. It destroys the old objects, sets the size from the global map size
    /// (or 6x6 with its own folder for a tiled map), clears the grid, fills it, builds objects and
    /// adds background layers.
    /// </summary>
    public void resetMap()
    {
        // This must run before m_width and m_height change, because it walks the old dimensions to
        // find objects to destroy.
        clearOldMap();
        GameObject go = GameObject.Find("SceneInfo");
        if (null == go)
        {
            go = GameObject.Find("DefSceneInfo");
        }
        SceneLoadConfigScript s = null;
        if (go)
        {
            s = go.GetComponent<SceneLoadConfigScript>();
        }
        if (s)
        {
            m_width = GDataClassScript.Instance.m_curMapWidth;
            m_height = GDataClassScript.Instance.m_curMapHeight;
            if (s.m_tiledMap.Length > 0)
            {
                m_width = 6;
                m_height = 6;
                // A tiled map lives in persistentDataPath/mapTiled/<name>/0.xml, and its folder is
                // created here if it is missing.
                m_filePath = Application.persistentDataPath + "/mapTiled/" + s.m_tiledMap + "/0.xml";
                m_folder = Application.persistentDataPath + "/mapTiled/" + s.m_tiledMap + "/";
                m_filename = "0.xml";
                Directory.CreateDirectory(Application.persistentDataPath + "/mapTiled/" + s.m_tiledMap + "/");
            }
        }
        if (m_fillUseGround)
        {
            m_defFillPenLid = string.Empty;
        }
        clearMap(true);
        // Only mode 0 passes 1 to loadDefMap, and only when filling with ground. All other modes
        // pass 0 at any scene depth.
        if (GDataClassScript.Instance.m_gameMode == 0)
        {
            if (m_fillUseGround)
            {
                loadDefMap(1);
            }
            else
            {
                loadDefMap(0);
            }
        }
        else
        {
            if (GDataClassScript.Instance.m_sceneDetph == 0)
            {
                loadDefMap(0);
            }
            else
            {
                loadDefMap(0);
            }

        }

        updateObjArray();
        if (m_backgroundARes != null)
        {
            autoMakeBackground(0, new Vector2(0.8f, 0.7f));
        }
        if (m_backgroundBRes != null)
        {
            autoMakeBackground(1, new Vector2(0.7f, 0.6f));
        }
        if (m_backgroundCRes != null)
        {
            autoMakeBackground(2, new Vector2(0.6f, 0.5f));
        }
        if (m_backgroundDRes != null)
        {
            autoMakeBackground(3, new Vector2(0.3f, 0.19f));
        }
    }
    /// <summary>
    /// Destroys each spawned object and clears the object and config entries for every layer within
    /// the current size. DestroyImmediate removes them in the same frame, before resetMap builds
    /// the new ones. Cell indices, item scripts and server ids are left as they are.
    /// </summary>
    public void clearOldMap()
    {
        for (int j = 0; j < m_layerCount; j++)
        {
            for (int k = 0; k < m_height; k++)
            {
                for (int l = 0; l < m_width; l++)
                {
                    if (m_layerObjs[j, l, k])
                    {
                        DestroyImmediate(m_layerObjs[j, l, k]);
                    }
                    m_layerObjs[j, l, k] = null;
                    m_layerConfig[j, l, k] = null;
                }
            }
        } 
    }
    /// <summary>
    /// Sets every use flag in every layer within the current size to the given value.
    /// </summary>
    public void resetUseArray(bool c_tag)
    {
        for (int j = 0; j < m_layerCount; j++)
        {
            for (int k = 0; k < m_height; k++)
            {
                for (int l = 0; l < m_width; l++)
                {
                    m_layerUseArray[j, l, k] = c_tag;
                }
            }
        }
    }
}
