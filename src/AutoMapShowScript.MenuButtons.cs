/*
 * Builds and wires the map scene's menus and dialogs: a world-space sprite tool bar, prefab
 * dialogs loaded from Resources, and handlers that push messages, save player state and send map
 * data over Photon. Most dialog handlers follow one pattern. They instantiate a prefab and parent
 * it to m_RPGGameUI when m_gameMode is 1, otherwise to m_gameMode1UI. They then pass it through
 * GDataClassScript.Instance.handleUI and reset its anchored position and scale. Downloads run as
 * coroutines: DoLoad waits for a WWW request, can write it to disk, and always hands the path to
 * onFileDownloaded, which unpacks, parses and lays out the search bar. onButtonOutToShip rebuilds
 * the game UI and spawns the player at the "Ship" object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LeanCloud;
using UnityEngine;
using UnityEngine.UI;

public partial class AutoMapShowScript : MonoBehaviour
{
	/// <summary>
	/// Lays out a bar of square sprite buttons in world space under the main camera, and returns at
	/// once if a "mainMenu" object exists so repeated calls don't stack bars. Each button is a
	/// background sprite tw units wide with an icon child at 60% size. The icon sits slightly
	/// nearer the camera (z -6.18 against -6) so it draws on top.
	/// </summary>
	void showMenuBak()
	{
		GameObject go1 = GameObject.Find ("mainMenu");
		if (go1) {
			return;
		}
		// Button side is one eighteenth of the visible width in game units. For a width of 36, tw
		// is 2 and border is 0.32, so the first button's centre sits 1 + 0.32 = 1.32 units in from
		// the left and bottom edges.
		float tw = getScreenWidthInGame ()/18;
		float border = tw*0.16f;
		float xpos = screenXtoGame(0)+tw/2+border;
		float ypos = screenYtoGame(0)+tw/2+border;

		{
			AutoFillRectScript cfr = null;
			if (go1 == null) {
				go1 = new GameObject ();
				cfr = go1.AddComponent<AutoFillRectScript> ();
				cfr.m_tex = (Texture2D)Resources.Load ("UIMainMenuBackground");
				cfr.m_pixcelScale = 1;
				cfr.m_border = 13;
				go1.name = "mainMenu";
				go1.transform.parent = Camera.main.transform;
				go1.transform.position = new Vector3 (0, 0, -5);
			} else {
				cfr = go1.GetComponent<AutoFillRectScript> ();
			}
			// Stretches the background over the full screen width and, converted through
			// gameYtoScreen, to the pixel height of one button plus a border above and below.
			cfr.drawTo (0, 0, Screen.width, (gameYtoScreen (tw + border * 2) - gameYtoScreen (0)));
		}
		// Reuses a "UIButton" container found anywhere in the scene; only a newly created one is
		// parented under the menu.
		GameObject ui2 = GameObject.Find ("UIButton");
		if (ui2 == null) {
			ui2 = new GameObject ();
			ui2.name = "UIButton";
			ui2.transform.parent = go1.transform;
		}
		GameObject go2 = new GameObject ();
		SpriteRenderer ts = go2.AddComponent<SpriteRenderer> ();
		Sprite sprite2 = new Sprite ();
		Texture2D t2D = (Texture2D)Resources.Load ("buttonBackground");
		sprite2 = Sprite.Create (t2D, new Rect (0, 0, t2D.width, t2D.height), new Vector2 (0.5f, 0.5f));
		ts.sprite = sprite2;
		ButtonInfoScript bi = go2.AddComponent<ButtonInfoScript>();
		bi.m_buttonID = "tool";
		bi.m_buttonIndex = 0;
		// Dividing the wanted size by the sprite's current bounds makes it exactly tw units square
		// whatever the texture's pixel size.
		go2.transform.localScale = new Vector3 (tw / ts.bounds.size.x, tw / ts.bounds.size.y, 1);
		go2.transform.position = new Vector3 (xpos, ypos, -6);
		go2.transform.parent = ui2.transform;
		GameObject go2a = new GameObject ();
		ts = go2a.AddComponent<SpriteRenderer> ();
		t2D = (Texture2D)Resources.Load ("ButtonIconEraser");
		sprite2 = new Sprite ();
		sprite2 = Sprite.Create (t2D, new Rect (0, 0, t2D.width, t2D.height), new Vector2 (0.5f, 0.5f));
		ts.sprite = sprite2;
		go2a.transform.localScale = new Vector3 (tw*0.6f / ts.bounds.size.x, tw*0.6f / ts.bounds.size.y, 1);
		go2a.transform.position = new Vector3 (xpos, ypos, -6.18f);
		go2a.transform.parent = go2.transform;
		// Advances by two buttons and two borders, so the first item button leaves a gap of one
		// button plus two borders after this tool button.
		xpos += tw * 2 + border * 2;

		go2 = new GameObject ();
		ts = go2.AddComponent<SpriteRenderer> ();
		sprite2 = new Sprite ();
		t2D = (Texture2D)Resources.Load ("buttonBackground");
		sprite2 = Sprite.Create (t2D, new Rect (0, 0, t2D.width, t2D.height), new Vector2 (0.5f, 0.5f));
		ts.sprite = sprite2;
		bi = go2.AddComponent<ButtonInfoScript>();
		bi.m_buttonID = "tool";
		bi.m_buttonIndex = 1;
		go2.transform.localScale = new Vector3 (tw / ts.bounds.size.x, tw / ts.bounds.size.y, 1);
		// Right-aligned: the centre is one border plus half a button in from the right edge, the
		// visible width being offset by the left edge screenXtoGame(0).
		go2.transform.position = new Vector3 (getScreenWidthInGame()-border-tw+tw/2+screenXtoGame(0), ypos, -6);
		go2.transform.parent = ui2.transform;
		go2a = new GameObject ();
		ts = go2a.AddComponent<SpriteRenderer> ();
		t2D = (Texture2D)Resources.Load ("ButtonIconPlay");
		sprite2 = new Sprite ();
		sprite2 = Sprite.Create (t2D, new Rect (0, 0, t2D.width, t2D.height), new Vector2 (0.5f, 0.5f));
		ts.sprite = sprite2;
		go2a.transform.localScale = new Vector3 (tw*0.6f / ts.bounds.size.x, tw*0.6f / ts.bounds.size.y, 1);
		go2a.transform.position = new Vector3 (getScreenWidthInGame()-border-tw+tw/2+screenXtoGame(0), ypos, -6.18f);
		go2a.transform.parent = go2.transform;

		go2 = new GameObject ();
		ts = go2.AddComponent<SpriteRenderer> ();
		sprite2 = new Sprite ();
		t2D = (Texture2D)Resources.Load ("buttonBackground");
		sprite2 = Sprite.Create (t2D, new Rect (0, 0, t2D.width, t2D.height), new Vector2 (0.5f, 0.5f));
		ts.sprite = sprite2;
		bi = go2.AddComponent<ButtonInfoScript>();
		bi.m_buttonID = "tool";
		bi.m_buttonIndex = 2;
		go2.transform.localScale = new Vector3 (tw / ts.bounds.size.x, tw / ts.bounds.size.y, 1);
		// Second from the right, one button plus one border left of the previous tool button.
		go2.transform.position = new Vector3 (getScreenWidthInGame()-border*2-tw*2+tw/2+screenXtoGame(0), ypos, -6);
		go2.transform.parent = ui2.transform;
		go2a = new GameObject ();
		ts = go2a.AddComponent<SpriteRenderer> ();
		t2D = (Texture2D)Resources.Load ("ButtonIconPlay");
		sprite2 = new Sprite ();
		sprite2 = Sprite.Create (t2D, new Rect (0, 0, t2D.width, t2D.height), new Vector2 (0.5f, 0.5f));
		ts.sprite = sprite2;
		go2a.transform.localScale = new Vector3 (tw*0.6f / ts.bounds.size.x, tw*0.6f / ts.bounds.size.y, 1);
		go2a.transform.position = new Vector3 (getScreenWidthInGame()-border*2-tw*2+tw/2+screenXtoGame(0), ypos, -6.18f);
		go2a.transform.parent = go2.transform;
		//---------------------


		for(int i = 0;i < m_curResList.Count;i++)
		{
			// m_curResList holds indices into m_resList. Each non-null entry gets a "tiled" button
			// whose m_buttonIndex is that index, and null entries are skipped without advancing
			// xpos.
			GameObject go = m_resList[m_curResList[i]];
			if (go) {
				DrawableItemScript dis = go.GetComponent<DrawableItemScript> ();
				go2 = new GameObject ();
				ts = go2.AddComponent<SpriteRenderer> ();
				sprite2 = new Sprite ();
				t2D = (Texture2D)Resources.Load ("buttonBackground");
				sprite2 = Sprite.Create (t2D, new Rect (0, 0, t2D.width, t2D.height), new Vector2 (0.5f, 0.5f));
				ts.sprite = sprite2;
				bi = go2.AddComponent<ButtonInfoScript>();
				bi.m_buttonID = "tiled";
				bi.m_buttonIndex = m_curResList[i];
				go2.transform.localScale = new Vector3 (tw / ts.bounds.size.x, tw / ts.bounds.size.y, 1);
				go2.transform.position = new Vector3 (xpos, ypos, -6);
				go2.transform.parent = ui2.transform;
				go2a = new GameObject ();
				ts = go2a.AddComponent<SpriteRenderer> ();

				// The icon falls back to the resource's own SpriteRenderer sprite when no
				// m_iconImage is set.
				if (dis.m_iconImage) {
					ts.sprite = dis.m_iconImage;
				} else {
					SpriteRenderer ssr = go.GetComponent<SpriteRenderer> ();
					if (ssr) {
						ts.sprite = ssr.sprite;
					}
				}

				go2a.transform.localScale = new Vector3 (tw*0.6f / ts.bounds.size.x, tw*0.6f / ts.bounds.size.y, 1);
				go2a.transform.position = new Vector3 (xpos, ypos, -6.18f);
				go2a.transform.parent = go2.transform;
				// Item buttons are spaced one button plus one border apart.
				xpos+=tw+border;
			}
		}
	}
	/// <summary>
	/// Drops a random "sceneReward" and a random "sceneGun" for the current theme and colour, both
	/// at the same spot five units right of the player.
	/// </summary>
	public void onPutRewardOnDebueMode()
	{
		putObjectToScene(m_resManager.getLidByThemeRandom(m_mapTheme, "sceneReward", m_mapColor), m_player.transform.position+new Vector3(5,0,0));
		putObjectToScene(m_resManager.getLidByThemeRandom(m_mapTheme, "sceneGun", m_mapColor), m_player.transform.position+new Vector3(5,0,0));
	}
	/// <summary>
	/// Sends a LeanCloud push alert to installations whose mobileUser equals c_userid. SendAsync is
	/// not awaited, so the method returns before the push completes. The continuation only logs
	/// success or the fault message.
	/// </summary>
	public void onPushMsg(string c_msg, string c_userid)
	{
		AVPush push = new AVPush ();
		push.Alert = c_msg;
		// query on installations
		push.Query = new AVQuery<AVInstallation> ().WhereEqualTo ("mobileUser", c_userid);
		Task push_task = push.SendAsync ();
		Task task = push_task.ContinueWith (t1 => {       
			if (!t1.IsFaulted) {
				Debug.Log ("pushed");
			} else {
				Debug.Log("push error: "+t1.Exception.Message.ToString());
			}
		});
	}
	public void onButtonSystemMenus()
	{
		// The edit-mode system menu is shown with the "UIEditModeMask" object, found by name, as
		// its mask.
		Camera.main.GetComponent<CameraConMainScript>().showThisUI(m_editModeSysMenuUI, GameObject.Find("UIEditModeMask"));
	}

	/// <summary>
	/// Sends user, map, map bounds, player tile position and hp/mp as custom event 108, then also
	/// saves through PlayerScript.save. Keys 1 to 10 are positional, so a receiver must read them
	/// by the same numbers.
	/// </summary>
	public void savePlayerPos()
	{
		Dictionary<byte, object> d1 = new Dictionary<byte, object>();
		d1.Add ((byte)1, GDataClassScript.Instance.m_curUserID);
		d1.Add ((byte)2, GDataClassScript.Instance.m_curMap);
		d1.Add ((byte)3, GDataClassScript.Instance.m_mapStartX);
		d1.Add ((byte)4, GDataClassScript.Instance.m_mapStartY);
		d1.Add ((byte)5, GDataClassScript.Instance.m_mapEndX);
		d1.Add ((byte)6, GDataClassScript.Instance.m_mapEndY);
		// Tile coordinates are truncated to int, and getPlayerTiledPos is called once per axis.
		d1.Add ((byte)7, (int)getPlayerTiledPos().x);
		d1.Add ((byte)8, (int)getPlayerTiledPos().y);
		d1.Add ((byte)9, m_player.GetComponent<PlayerScript> ().m_hp);
		d1.Add ((byte)10, m_player.GetComponent<PlayerScript> ().m_mp);
		PhotonNetwork.sendCustomDict(108, d1);
		m_player.GetComponent<PlayerScript> ().save ();
		Debug.Log("save: "+GDataClassScript.Instance.m_curUserID);
	}
	public void onShowStore(GameObject c_obj)
	{
		// Game time is paused while the store dialog is open.
		Time.timeScale = 0;
		GameObject go1 = (GameObject)Resources.Load ("UIStoreDlg");
		if (go1) {
			go1 = GameObject.Instantiate (go1);
			// The store receives the launching object's m_itemLid and keeps a reference to the
			// scene object itself.
			go1.GetComponentInChildren<UIStoreScript> ().m_storeLid = c_obj.GetComponent<DrawableItemScript>().m_itemLid;
			go1.GetComponentInChildren<UIStoreScript> ().m_objInGame = c_obj;
			if (m_gameMode == 1) {
				go1.transform.parent = m_RPGGameUI.transform;
			} else {
				go1.transform.parent = m_gameMode1UI.transform;
			}
			GDataClassScript.Instance.handleUI (go1);
			go1.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
			// Screens with a height-to-width ratio below about 1.733 are drawn at 80%. Portrait
			// 1080x1920 gives 1.78 and keeps scale 1, while 768x1024 gives 1.33 and is shrunk.
			// Landscape always falls below the threshold.
			if (((float)Screen.height / (float)Screen.width) < 1.7333333f) {
				go1.GetComponent<RectTransform> ().localScale = new Vector3 (0.8f, 0.8f, 1f);
			} else {
				go1.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
			}
		}
	}
	public void onButtonItemBuild()
	{
		GameObject go1 = (GameObject)Resources.Load ("UIItemListDlg");
		if (go1) {
			go1 = GameObject.Instantiate (go1);
			if (m_gameMode == 1) {
				go1.transform.parent = m_RPGGameUI.transform;
			} else {
				go1.transform.parent = m_gameMode1UI.transform;
			}
			GDataClassScript.Instance.handleUI (go1);
			go1.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
			go1.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);

			// The item list is always given m_gameMode1UI, even when the dialog itself was
			// parented to m_RPGGameUI. Four fixed item ids are then added in order.
			go1.GetComponentInChildren<ItemListScript>().m_ui= m_gameMode1UI;
			go1.GetComponentInChildren<ItemListScript>().addItem("lgrswordTorchA");
			go1.GetComponentInChildren<ItemListScript>().addItem("lgrbonfires");
			go1.GetComponentInChildren<ItemListScript>().addItem("lgrswordAxeA");
			go1.GetComponentInChildren<ItemListScript>().addItem("lgrcrystalWorker");
		}
	}
	public void onButtonItemBag ()
	{
		// Any game other than "sfGame" opens the gun shop and returns; only "sfGame" reaches the
		// bag dialog.
		if (GDataClassScript.Instance.m_curGame != "sfGame") 
		{
			onShowGunShop ();
		}
		if (GDataClassScript.Instance.m_curGame != "sfGame") 
		{
			return;
		}

		GameObject go1 = null;
		// Landscape screens use the "H" variant of the bag prefab.
		if (Screen.width > Screen.height) {
			go1 = (GameObject)Resources.Load ("UIBagDlgH");
		} else {
			go1 = (GameObject)Resources.Load ("UIBagDlg");
		}
		if (go1) {
			go1 = GameObject.Instantiate (go1);
			if (m_gameMode == 1) {
				go1.transform.parent = m_RPGGameUI.transform;
			} else {
				go1.transform.parent = m_gameMode1UI.transform;
			}
			GDataClassScript.Instance.handleUI (go1);
			go1.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
			// Only portrait screens with a ratio below about 1.733 are shrunk to 80%; landscape
			// keeps scale 1, unlike onShowStore.
			if ((Screen.width < Screen.height) && ((float)Screen.height / (float)Screen.width) < 1.7333333f) {
				go1.GetComponent<RectTransform> ().localScale = new Vector3 (0.8f, 0.8f, 1f);
			} else {
				go1.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
			}



			// rtCameraPre is instantiated at scene root and renamed so it can be found by name,
			// and only when the bag prefab loaded.
			go1 = (GameObject)Resources.Load ("ui/rtCameraPre");
			go1 = (GameObject)GameObject.Instantiate (go1);
			go1.name = "rtCameraPre";
		}
	}
	/// <summary>
	/// Overload for EventSystems triggers; the event data is ignored.
	/// </summary>
	public void onButtonItemBag (UnityEngine.EventSystems.BaseEventData arg0)
	{
		onButtonItemBag ();
	}
	public void onButtonPause(UnityEngine.EventSystems.BaseEventData arg0)
	{
		// Shows the play-mode system menu with no mask object.
		Camera.main.GetComponent<CameraConMainScript>().showThisUI(m_gameModeSysMenuUI, null);
	}
	public void onButtonOutToShip(UnityEngine.EventSystems.BaseEventData arg0)
	{
		// Deactivating the old UI matters because Destroy only takes effect at the end of the
		// frame, and GameObject.Find returns only active objects. The Find calls below would
		// otherwise be able to match children of the old UI instead of the new one.
		if (m_gameUI) {
			m_gameUI.name = "UIOLD";
			m_gameUI.SetActive (false);
			GameObject.Destroy (m_gameUI);
			m_gameUI = null;
		}
		// Cached references into the old UI are cleared so they no longer point at the destroyed
		// hierarchy.
		m_resUI = null;
		m_searchUI = null;
		m_itemMenuUI = null;

		// On first run the item lists are cleared and reloaded from local storage for the player's
		// info. Later entries save to local storage instead, and only when m_saveWhenEnter is set.
		// The flag is then cleared, so the reload happens once.
		if (GDataClassScript.Instance.m_firstRun) {
			GDataClassScript.Instance.m_itemList.Clear();
			GDataClassScript.Instance.m_sceneItemList.Clear();
			GDataClassScript.Instance.loadFromLoc(PlayerScript.getPlayerInfo());
		} else {
			if (m_saveWhenEnter) {
				GDataClassScript.Instance.saveToLoc (null);
			}
		}
		GDataClassScript.Instance.m_firstRun = false;

		{
			GameObject go1 = null;
			go1 = (GameObject)Resources.Load ("ui/ConMode1");
			if (go1) {
				go1 = GameObject.Instantiate(go1);
				GDataClassScript.Instance.handleUI(go1);
				if(go1.GetComponent<RectTransform> () != null)
				{
					go1.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
				}
				go1.name = "NewUIAndButton";

				m_gameMode1UI = go1;
				m_gameUI = go1;

				// These lookups find objects in the newly instantiated prefab; the note label
				// starts hidden.
				GDataClassScript.Instance.m_noteLabel= GameObject.Find("UINoteLabel");
				GDataClassScript.Instance.m_noteLabel.SetActive (false);
				m_conButton = GameObject.Find ("UIButtonCon");
				relinkUI ();
				updateGameModeUI ();
				// A player is spawned only when a "Ship" object exists, at the ship's position,
				// from the theme's "player" resource id.
				GameObject go2 = GameObject.Find("Ship");
				if (go2) {
					m_player = m_resManager.makeObjectByLid(m_resManager.getLidByTheme(m_mapTheme, "player", m_mapColor));
					if (m_player) {
						m_player.transform.position = go2.transform.position;
						m_player.SetActive(true);
						m_player.name = "Player";
						m_player.GetComponent<PlayerScript>().m_gameMode = m_gameMode;
						// Game mode 2 adds a Shadow child that moves with the player.
						if(m_gameMode == 2)
						{
							GameObject go3 = (GameObject)Resources.Load("Shadow");
							go3 = GameObject.Instantiate(go3);
							go3.transform.position = m_player.transform.position;
							go3.transform.parent = m_player.transform;
						}
						Rigidbody2D rb2d = m_player.GetComponent<Rigidbody2D> ();
						if (rb2d) {
							// A kinematic body is not driven by forces, so the player isn't moved
							// by physics at spawn.
							rb2d.isKinematic = true;
						}
						// The camera follows the player with m_act 2 and jumps to it at once,
						// keeping its own z so the view depth is unchanged.
						Camera.main.gameObject.GetComponent<CameraConMainScript> ().targetObj = m_player;
						Camera.main.gameObject.GetComponent<CameraConMainScript> ().m_act = 2;
						Camera.main.gameObject.transform.position = new Vector3 (m_player.transform.position.x, m_player.transform.position.y, Camera.main.gameObject.transform.position.z);
						m_player.SendMessage ("startRun", SendMessageOptions.DontRequireReceiver);
					}
					if (m_player) {
						Debug.Log ("find player");
						m_player.GetComponent<PlayerScript> ().enabled = true;
						m_player.GetComponent<PlayerScript> ().relinkUI ();
						m_player.GetComponent<PlayerScript> ().updateInfo ();
					}
					// Attack, left-gun attack and jump counters start from zero on each entry.
					if (m_player) {
						PlayerScript ps = m_player.GetComponent<PlayerScript> ();
						if (ps) {
							ps.m_attackCount = 0;
							ps.m_leftGunAttackCount = 0;
							ps.m_jumpCount = 0;
						}
					}
				}
			}
		}
	}
	public void onShowGunShop()
	{
		Time.timeScale = 0;
		GameObject go1 = null;
		// Portrait screens use the "P" variant of the shop prefab.
		if (Screen.width < Screen.height) {
			go1 = (GameObject)Resources.Load ("ShopDlgP");
		} else {
			go1 = (GameObject)Resources.Load ("ShopDlg");
		}
		if (go1) {
			go1 = GameObject.Instantiate (go1);
			if (m_gameMode == 1) {
				go1.transform.parent = m_RPGGameUI.transform;
			} else {
				go1.transform.parent = m_gameMode1UI.transform;
			}
			GDataClassScript.Instance.handleUI (go1);
			go1.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
			go1.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);

			//----------------
			ShopScript ss = go1.GetComponentInChildren<ShopScript> ();
			if (ss) {
				// Entries use "gems", "coins", "ad" or "iap" as the second argument. Relist runs
				// once after all entries are added.
				ss.addItem ("lgrGun_e", "gems", 1f, 1,string.Empty,string.Empty,string.Empty);
				ss.addItem ("lgrGun_g", "coins", 1f, 1,string.Empty,string.Empty,string.Empty);
				ss.addItem ("GunD", "coins", 1f, 1, string.Empty, string.Empty, string.Empty);
				ss.addItem ("GunF", "coins", 1f, 1, string.Empty, string.Empty, string.Empty);

				ss.addItem ("lgr18x0", "ad", 1, 1, string.Empty, string.Empty, string.Empty);
				ss.addItem ("lgr19x0", "coins", 1, 1, string.Empty, string.Empty, string.Empty);
				ss.addItem ("lgrHelperGun", "coins", 1, 1, string.Empty, string.Empty, string.Empty);

				ss.addItem ("com.fenvato.dungeongame.5gems", "ad", 1f, 5,"item/reward/gemsIcon","5个宝石","5个宝石");
				ss.addItem ("100gems", "iap", 0.99f, 100,"item/reward/gemsIcon","100个宝石","100个宝石");
				ss.Relist ();
			}
		}
	}
	public void onButtonSeachBack()
	{
		// timeScale survives scene loads, so it is restored before returning to the title scene
		// after dialogs set it to 0.
		Time.timeScale = 1;
		Application.LoadLevel ("TilteScene");
	}
	public void onButtonSeachPlay()
	{
		// Increments the stored trycount on the map record and saves without waiting for the
		// result.
		if (m_infoObj != null) {
			m_infoObj ["trycount"] = m_infoObj.Get<int>("trycount") + 1;
			m_infoObj.SaveAsync ();
		}

		makeBox();
		gotoGameMode();

		// m_userObjGeted is reset before the query and set true by the continuation once the first
		// matching user is stored in m_userObj. ContinueWith with no scheduler runs the
		// continuation off Unity's main thread.
		m_userObjGeted = false;
		AVUser.Query.WhereEqualTo("playername", m_userid).FindAsync().ContinueWith(t => 
			{
				if (!t.IsFaulted) {
					foreach (AVUser user in t.Result) {
						m_userObj = user;
						m_userObjGeted = true;
						Debug.Log("user info geted");
						break;
					}
				} else {
				}
			});

		// Notifies the dungeon's owner that this user has entered.
		sendMsgToThisPlayer(GDataClassScript.Instance.m_username+" has entered your dungeon","msg","enter",false);
	}

    /// <summary>
    /// Coroutine. When web is true, a successful request is written to filePath; when web is false,
    /// success means the file came from the local cache. On error, a cache file is deleted.
    /// onFileDownloaded is called in every case.
    /// </summary>
    private IEnumerator DoLoad(WWW www, string filePath, bool web)
    {
        yield return www;

        // check for errors
        if (www.error == null)
        {
			if (web) {
				Debug.Log ("SAVING DOWNLOAD  " + www.url + " to " + filePath);
				File.WriteAllBytes (filePath, www.bytes);
				Debug.Log ("SAVING DONE  " + www.url + " to " + filePath);
			} else {
				Debug.Log ("SUCCESS CACHE LOAD OF " + www.url);
			}
		}
		else
		{
			if (!web) {
				System.IO.File.Delete (filePath);
			}
			Debug.Log ("WWW ERROR " + www.error);
        }
		onFileDownloaded (filePath);
    }
	void onFileDownloaded(string c_filePath)
	{
		// The LZMA file is unpacked to a fixed download.xml and parsed. 1 continues straight to
		// search mode. -1 sets m_act 3 with m_actTag and returns before search mode. Any other
		// value shows "Read error" but still enters search mode.
		DecompressFileLZMA (c_filePath, Application.temporaryCachePath + "/download.xml");
		int newResTag = loadFormPath(Application.temporaryCachePath + "/download.xml", false);
		if (newResTag != 1) {
			if (newResTag == -1) {
				//need load resworker
				Debug.Log ("需要下载网络资源");
				m_loadServerResTag = 0;
				m_act = 3;
				m_actTag = true;
				return;
			} else {
				GDataClassScript.Instance.showNote ("Read error");
			}
		}
		gotoSearchMode();
		if (m_searchMask) {
			// Replaces the mask's show animation with a hide one targeting 0.5.
			GameObject.Destroy(m_searchMask.GetComponent<AutoShowForUI>());
			AutoHideUIScript ui = m_searchMask.AddComponent<AutoHideUIScript>();
			ui.m_dest = 0.5f;
		}
		if (m_searchWaitIcon) {
			m_searchWaitIcon.SetActive(false);
		}

		{
			// Layout is in pixels. bw is 1/60 of width, the bar is height/7, and tw is half the
			// bar. Screen.height/7 is integer division, so height 1080 gives 154, tw 77, buttons
			// 385x77 and 38-point labels.
			float bw = 0;
			float sw = (float)Screen.width;
			float sh = (float)Screen.height;
			bw = sw/60;
			float tw = Screen.height/7*0.5f;

			GameObject goButtomBar = GameObject.Find("SearchButtonBar");
			if (goButtomBar) {
				// Replaces any earlier MoveToScriptForUI so the bar slides to (0,0) from its
				// current position.
				GameObject.Destroy(goButtomBar.GetComponent<MoveToScriptForUI>());
				MoveToScriptForUI ui = goButtomBar.AddComponent<MoveToScriptForUI>();
				goButtomBar.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height/7);
				ui.m_dest = new Vector2(0,0);
				{
					GameObject go = GameObject.Find("BackButton");
					if (go) {
						RectTransform rt = go.GetComponent<RectTransform> ();
						if (rt) {
							rt.sizeDelta = new Vector2 (tw * 5, tw);
							// Back and Next are nudged by bw in opposite directions; Play stays
							// centred.
							rt.anchoredPosition = new Vector2 (0+bw, 0);
						}
						go.GetComponentInChildren<UnityEngine.UI.Text> ().fontSize = (int)(tw * 0.5f);
					}
					go = GameObject.Find("NextButton");
					if (go) {
						RectTransform rt = go.GetComponent<RectTransform> ();
						if (rt) {
							rt.sizeDelta = new Vector2 (tw * 5, tw);
							rt.anchoredPosition = new Vector2 (0-bw, 0);
						}
						go.GetComponentInChildren<UnityEngine.UI.Text> ().fontSize = (int)(tw * 0.5f);
					}
					go = GameObject.Find("PlayButton");
					if (go) {
						RectTransform rt = go.GetComponent<RectTransform> ();
						if (rt) {
							rt.sizeDelta = new Vector2 (tw * 5, tw);
							rt.anchoredPosition = new Vector2 (0, 0);
						}
						go.GetComponentInChildren<UnityEngine.UI.Text> ().fontSize = (int)(tw * 0.5f);
					}

					go = GameObject.Find("SearchInfoTextUser");
					if (go) {
						RectTransform rt = go.GetComponent<RectTransform> ();
						if (rt) {
							rt.sizeDelta = new Vector2 (sw/2, tw * 2);
							rt.anchoredPosition = new Vector2 (0, 0-tw * 5);
						}
						// Fills the player name and coin count from m_avobj, which must already be
						// loaded; font size follows the label height.
						go.GetComponentInChildren<UnityEngine.UI.Text> ().text = GDataClassScript.Instance.getStr("Player") + ": " + m_avobj.Get<string> ("username");
						go.GetComponentInChildren<UnityEngine.UI.Text> ().fontSize = (int)(rt.sizeDelta.y*0.5f);
					}

					go = GameObject.Find("SearchInfoTextA");
					if (go) {
						RectTransform rt = go.GetComponent<RectTransform> ();
						if (rt) {
							rt.sizeDelta = new Vector2 (sw/2, tw * 2);
							rt.anchoredPosition = new Vector2 (0, 0-tw * 7);
						}
						go.GetComponentInChildren<UnityEngine.UI.Text> ().text = GDataClassScript.Instance.getStr("Coins") + ": " + m_avobj.Get<int> ("coinscount").ToString();
						go.GetComponentInChildren<UnityEngine.UI.Text> ().fontSize = (int)(rt.sizeDelta.y*0.3f);
					}
				}
			}
		}
	}
	/// <summary>
	/// Static coroutine that fetches a text file and logs its contents; it touches no instance
	/// state.
	/// </summary>
	static IEnumerator DoDownload()
	{
		Debug.Log("abc");
		WWW www = new WWW ("http://files.example/e11c4d51-82cb-4b3c-bffe-23f37c4cdefc.txt");
		yield return www;
		Debug.Log("abc"+www.text);
	}

	public void onSubmitToPhotonServer()
	{
		String sourcePath = m_filePath;
		// Compresses the map at m_filePath to map.7zip in the temporary cache, reads the archive
		// whole into one buffer, and sends it with the scene id through PhotonNetwork.sendReg. The
		// stream is closed after sending.
		CompressFileLZMA (sourcePath, Application.temporaryCachePath + "/map.7zip");	
		sourcePath = Application.temporaryCachePath+"/map.7zip";

		FileStream fs = new FileStream(Application.temporaryCachePath+"/map.7zip", FileMode.Open, FileAccess.Read);
		int fl = (int)fs.Length;
		byte[] buffer = new byte[fl];
		int readlen = fs.Read (buffer, 0, buffer.Length);
					
		PhotonNetwork.sendReg (buffer, getSceneID ());

		fs.Close ();

	}
}
