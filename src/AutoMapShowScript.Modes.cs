using UnityEngine;

using UnityEngine.SceneManagement;
using LeanCloud;

using UnityEngine.UI;

public partial class AutoMapShowScript : MonoBehaviour
{
	/// <summary>
	/// Switches the scene into edit mode: marks every cell of every layer usable, hides game-play
	/// UI, resets coin counters and lays out the bottom counters relative to screen size.
	/// </summary>
	public void gotoEditorMode()
	{
		m_mode = 1;
		m_canEdit = true;

		m_username = GDataClassScript.Instance.m_username;
		m_userid = GDataClassScript.Instance.m_curUserID;
		for (int j = 0; j < m_layerCount; j++)
		{
			for (int k = 0; k < m_height; k++)
			{
				for (int l = 0; l < m_width; l++)
				{
					// Array is indexed [layer, x, y], so l runs along width and k along height.
					m_layerUseArray[j, l, k] = true;
				}
			}
		}
		updateObjArrayDontTiled();

		if (m_gridRoot)
		{
			m_gridRoot.SetActive(true);
		}

		clearObj();
		Camera.main.gameObject.GetComponent<CameraConMainScript>().targetObj = null;

		if (m_gameUI)
		{
			m_gameUI.SetActive(false);
		}

		if (m_gameMode1UI)
		{
			m_gameMode1UI.SetActive(false);
		}

		if (m_RPGGameUI)
		{
			m_RPGGameUI.SetActive(false);
		}

		if (m_resUI)
		{
			m_resUI.SetActive(true);
		}

        if (m_searchUI)
        {
            m_searchUI.SetActive(false);

        }
        GDataClassScript.Instance.m_infoCoins = null;
		GDataClassScript.Instance.m_infoGems = null;


		GameObject player = m_player;
		if (player)
		{
			player.GetComponent<PlayerScript>().enabled = true;

			Camera.main.gameObject.transform.position = new Vector3(m_player.transform.position.x, m_player.transform.position.y, Camera.main.gameObject.transform.position.z);
		}

		updateCameraPos();

		updateObjArray();

		showMenu();

		int allCoinsCount = getItemCountinScene("c");
		GDataClassScript.Instance.m_sceneAllCoinsCount = 0;
		GDataClassScript.Instance.m_sceneCoinsCount = allCoinsCount;

		GDataClassScript.Instance.updateUI();

		GDataClassScript.Instance.m_timer = 0;

		float width = Screen.width;
		float height = Screen.height;

		// Sizes scale with screen width, e.g. on a 1920-wide screen gap is 32 and each icon is
		// about 73.8 pixels square.
		float gap = width / 60;
		float itemw = width / 26;

		// Centres the resource panel and stretches it to the full screen, so child offsets below
		// are measured from its corners.
		m_resUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(width / 2, height / 2);
		m_resUI.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

		//left bottom items

		float botomx = gap;
		// Negative y places items just above the bottom edge by one gap.
		float bottomy = -gap;

		GameObject go = GameObject.Find("EditorModeSysMenusButton");
		if (go)
		{
			RectTransform rt = go.GetComponent<RectTransform>();
			if (rt)
			{
				rt.sizeDelta = new Vector2(itemw, itemw);
				// The menu button gets a negative x offset, so it sits one gap in from the
				// opposite side to the counters.
				rt.anchoredPosition = new Vector2(-gap, bottomy);
			}
		}


		go = GameObject.Find("Gems");
		if (go)
		{
			RectTransform rt = go.GetComponent<RectTransform>();
			if (rt)
			{
				rt.sizeDelta = new Vector2(itemw, itemw);
				rt.anchoredPosition = new Vector2(botomx, bottomy);

				// Advancing botomx only when a RectTransform exists keeps later items packed with
				// no hole for a missing icon.
				botomx = botomx + rt.sizeDelta.x + gap;
			}
		}

		go = GameObject.Find("GemsText");
		if (go)
		{
			RectTransform rt = go.GetComponent<RectTransform>();
			if (rt)
			{
				// Text boxes are three icons wide; with a 1920 width the font size is (int)(73.8 *
				// 0.5) = 36.
				rt.sizeDelta = new Vector2(itemw * 3, itemw);
				rt.anchoredPosition = new Vector2(botomx, bottomy);
			}

			// This line reads rt even when the GetComponent check above failed, so these objects
			// must carry a RectTransform.
			botomx = botomx + rt.sizeDelta.x + gap;

			go.GetComponent<Text>().fontSize = (int)(itemw * 0.5f);
		}

		go = GameObject.Find("Coins");
		if (go)
		{
			RectTransform rt = go.GetComponent<RectTransform>();
			if (rt)
			{
				rt.sizeDelta = new Vector2(itemw, itemw);
				rt.anchoredPosition = new Vector2(botomx, bottomy);

				botomx = botomx + rt.sizeDelta.x + gap;
			}
		}

		go = GameObject.Find("CoinsText");
		if (go)
		{
			RectTransform rt = go.GetComponent<RectTransform>();
			if (rt)
			{
				rt.sizeDelta = new Vector2(itemw * 3, itemw);
				rt.anchoredPosition = new Vector2(botomx, bottomy);
			}

			botomx = botomx + rt.sizeDelta.x + gap;
			go.GetComponent<Text>().fontSize = (int)(itemw * 0.5f);

		}

		// Resources are synced here only when they were not already synced at start.
		if (GDataClassScript.Instance.m_syncResWhenStart < 1)
		{
			m_resManager.syncRes();
		}


		if (GDataClassScript.Instance.m_lng)
		{

			// Only the "cn" language replaces the note text; any other language keeps the text
			// already on the object.
			if (GDataClassScript.Instance.m_lng.m_curLen == "cn")
			{
				go = GameObject.Find("Note");
				if (go)
				{
					go.GetComponentInChildren<Text>().text = "一根手指点击编辑场景，两根手指拖动移动画布\n\n使用橡皮擦掉砖块即可创建通道\n\n场景中至少必须包含一名玩家，一个宝箱(作为游戏终点)，以及30个金币\n\n使用播放按钮可以测试游戏，只要您在测试模式下取得全部金币并找到宝箱，即可发布您的场景\n\n不要把场景设计的过于简单，只要其他玩家找到了你的宝箱，即可拿走你1/10的金币\n\n同时要放入合理数量的金币，如果其他玩家取得了场景中的金币但最终没能带走，你就可以去场景中拾取这些金币";
				}
			}
		}
	}
	/// <summary>
	/// Switches the scene into the empty mode used while a map is loading or being chosen: nothing
	/// can be edited or played, every mode UI is hidden and the camera follows nothing.
	/// </summary>
	public void gotoEmptyMode()
	{
		m_mode = 0;
		m_canEdit = false;
		Camera.main.gameObject.GetComponent<CameraConMainScript>().targetObj = null;

		if (m_gridRoot)
		{
			m_gridRoot.SetActive(false);
		}
		hideModeUI();
	}

	/// <summary>
	/// Shows a map found by the search for a look before playing it: built whole as in mode 0, so
	/// nothing moves and nothing can be edited, under the search UI.
	/// </summary>
	public void gotoSearchMode()
	{
		gotoEmptyMode();
		if (m_searchUI)
		{
			m_searchUI.SetActive(true);
		}

		resetUsedArray();
		updateObjArrayDontTiled();
		if (m_player)
		{
			Camera.main.gameObject.transform.position = new Vector3(m_player.transform.position.x, m_player.transform.position.y, Camera.main.gameObject.transform.position.z);
		}
		updateCameraPos();
		updateObjArray();

		GDataClassScript.Instance.updateUI();
	}

	/// <summary>
	/// Plays the player's own map to test it (mode 2): coins count for the scene only, and taking
	/// them all allows the map to be published.
	/// </summary>
	public void gotoTestMode()
	{
		gotoPlayMode(2);
	}

	/// <summary>
	/// Plays the map (mode 3), with the coin bags that players hit here before have dropped. Played
	/// from the editor (mode 1), it is the player's own map: a test run of it.
	/// </summary>
	public void gotoGameMode()
	{
		if (m_mode == 1)
		{
			gotoTestMode();
			return;
		}
		gotoPlayMode(3);
		if (m_mapid != null && m_mapid.Length > 0)
		{
			loadCoinsBag();
		}
	}

	/// <summary>
	/// Walks the player's own map to pick up what others dropped in it (mode 4): its own coins,
	/// rewards and reward box are not built, and coin bags and coins go to the player's totals.
	/// </summary>
	public void gotoRewardMode()
	{
		gotoPlayMode(4);
		loadCoinsBag();
	}

	/// <summary>
	/// Every cell is rebuilt in the new mode, which spawns the player, starts the enemies and makes
	/// physics live; the camera then follows the player and the game UI is shown.
	/// </summary>
	void gotoPlayMode(int c_mode)
	{
		m_mode = c_mode;
		m_canEdit = false;
		// A modal UI of the previous mode may have paused time.
		Time.timeScale = 1;

		if (m_gridRoot)
		{
			m_gridRoot.SetActive(false);
		}
		hideModeUI();
		if (m_gameUI)
		{
			m_gameUI.SetActive(true);
		}
		// The networked game plays on the RPG UI, every other game on the mode 1 UI.
		if (m_gameMode == 1 && m_RPGGameUI)
		{
			m_RPGGameUI.SetActive(true);
		}
		if (m_gameMode != 1 && m_gameMode1UI)
		{
			m_gameMode1UI.SetActive(true);
		}

		resetUsedArray();
		updateObjArrayDontTiled();

		// A player carried over from the previous scene is found by name.
		if (m_player == null)
		{
			m_player = GameObject.Find("Player");
		}
		if (m_player)
		{
			CameraConMainScript cameraCon = Camera.main.gameObject.GetComponent<CameraConMainScript>();
			cameraCon.targetObj = m_player;
			cameraCon.m_act = 2;
			Camera.main.gameObject.transform.position = new Vector3(m_player.transform.position.x, m_player.transform.position.y, Camera.main.gameObject.transform.position.z);
		}
		updateObjArray();

		// The counter shows collected over total, e.g. "0/30" at the start.
		GDataClassScript.Instance.m_sceneAllCoinsCount = getItemCountinScene("c");
		GDataClassScript.Instance.m_sceneCoinsCount = 0;
		GDataClassScript.Instance.m_sceneScoreCount = 0;
		GDataClassScript.Instance.m_infoCoins = null;
		GDataClassScript.Instance.m_infoGems = null;
		GDataClassScript.Instance.updateUI();
		GDataClassScript.Instance.m_timer = 0;
		m_playedTimer = Time.unscaledTime;

		relinkUI();
	}

	void hideModeUI()
	{
		if (m_gameUI)
		{
			m_gameUI.SetActive(false);
		}
		if (m_gameMode1UI)
		{
			m_gameMode1UI.SetActive(false);
		}
		if (m_RPGGameUI)
		{
			m_RPGGameUI.SetActive(false);
		}
		if (m_resUI)
		{
			m_resUI.SetActive(false);
		}
		if (m_searchUI)
		{
			m_searchUI.SetActive(false);
		}
	}
	/// <summary>
	/// Removes auto-rotating tiles whose facing side has no "ground" tile next to them.
	/// </summary>
	public void confirmTiled()
	{
        for (int k = 0; k < m_layerCount; k++)
        {
            for (int j = 0; j < m_height; j++)
            {
                for (int i = 0; i < m_width; i++)
                {
                    int c = m_layerArray[k, i, j];
                    if (c > -1)
                    {
                        DrawableItemScript info = m_layerInfos[k, i, j];


                        if (info)
                        {
                            if (info.m_canRotate != 0 && info.m_autoRotate != 0)
                            {
                                GameObject go = m_layerObjs[k, i, j];
                                // The rotation picks the neighbour to check: 0 looks at y-1, 90 at
                                // x+1, 180 at y+1, 270 at x-1.
                                if (go.transform.eulerAngles.z == 0)
                                {
                                    {
                                        DrawableItemScript infol = getTiledInfo(k, i, j - 1);
                                        if (infol)
                                        {
                                            if (infol.m_type == "ground")
                                            {
                                                // continue skips to the next cell, so a tile kept at
                                                // one angle is never tested by the later angle
                                                // checks.
                                                continue;
                                            }
                                        }
                                        // After a clear, the later checks still read go's
                                        // rotation, so clearThisTiledAtLayer must leave go usable
                                        // or change its angle.
                                        clearThisTiledAtLayer(k, i, j, 0);
                                    }
                                }
                                if (go.transform.eulerAngles.z == 90)
                                {
                                    {
                                        DrawableItemScript infol = getTiledInfo(k, i + 1, j);
                                        if (infol)
                                        {
                                            if (infol.m_type == "ground")
                                            {
                                                continue;
                                            }
                                        }
                                        clearThisTiledAtLayer(k, i, j, 0);
                                    }
                                }

                                if (go.transform.eulerAngles.z == 180)
                                {
                                    {
                                        DrawableItemScript infol = getTiledInfo(k, i, j + 1);
                                        if (infol)
                                        {
                                            if (infol.m_type == "ground")
                                            {
                                                continue;
                                            }
                                        }

                                        clearThisTiledAtLayer(k, i, j, 0);
                                    }
                                }

                                if (go.transform.eulerAngles.z == 270)
                                {
                                    {
                                        DrawableItemScript infol = getTiledInfo(k, i - 1, j);
                                        if (infol)
                                        {
                                            if (infol.m_type == "ground")
                                            {
                                                continue;
                                            }
                                        }
                                        clearThisTiledAtLayer(k, i, j, 0);
                                    }
                                }
                            }
                        }

                    }
                }
            }

        }
    }
}
