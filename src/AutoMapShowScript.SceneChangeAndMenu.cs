/*
 * Moves the player into a neighbouring map when they leave the current one across an edge, and
 * rebuilds the toolbar along the bottom of the screen. toOtherScene works out which map lies past
 * the edge and level with the player, asks setPlayerToNextScene for a copy of the player, and
 * shifts that copy when the map origin differs. It then marks the copy and its linked objects to
 * outlive the scene load, writes the chosen game mode into the scene config object, destroys loose
 * objects and loads "maptest" through PhotonNetwork. showMenu clears and recreates the toolbar
 * buttons, each built by createButton with pointer down and up callbacks. setPlayerToNextScene
 * leaves m_player null, so toOtherScene can only act once per player until m_player is assigned
 * again.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public partial class AutoMapShowScript : MonoBehaviour {

	/// <summary>
	/// Returns false only when no map is found past the chosen edge; every other call returns true,
	/// including one where the opening guard fails and nothing is done.
	/// </summary>
	bool toOtherScene(string c_face)
	{
		// Default mode, replaced in each edge branch by what the neighbouring map's data says.
		string curGameMode = "gameMode";
		// Needs a live player, m_canLoadScene at zero or below, and a map size above zero in both
		// directions.
		if(m_player && m_canLoadScene <= 0 && GDataClassScript.Instance.m_curMapWidth > 0 && GDataClassScript.Instance.m_curMapHeight > 0)
		{
	
			GameObject player = m_player;
			GameObject cur = null;

			//move player to next scene
			if(c_face=="l")
			{
				int lastStartY = GDataClassScript.Instance.m_mapStartY;
				// The player's tile row relative to this object, divided by the scene height in
				// tiles, picks the scene-sized block they stand in: with m_sceneDefH 10 and tile
				// row 23, mindex is 2, so the lookup is one column left of m_mapStartX at row
				// m_mapStartY + 2.
				int mindex = getTiledYByY(player.transform.position.y-gameObject.transform.position.y); 
				mindex /= GDataClassScript.Instance.m_sceneDefH;
				JsonData dt = GDataClassScript.Instance.mapGetFileUsePos(GDataClassScript.Instance.m_mapStartX-1,GDataClassScript.Instance.m_mapStartY + mindex);
				if(dt==null)
				{
					Debug.Log("dont find map");
					return false;
				}
				else
				{
					// A map entry whose "max" is above 1 selects "photonGameMode"; the cast needs
					// "max" to hold a JSON integer.
					if( ((IDictionary)dt).Contains("max") && ((int)dt["max"] > 1))
					{
						curGameMode="photonGameMode";
					}
					else
					{
						curGameMode = "gameMode";
						Debug.Log("find map");
					}
				}
				// Called with the default mode 0, so the copy is not yet kept across the load;
				// that is done further down.
				cur = setPlayerToNextScene();
				if(cur)
				{
					PlayerScript scr = cur.GetComponent<PlayerScript>();
					scr.m_lastSceneFrame = "l";
					// lastStartY was read before the copy was made; the shift is zero unless
					// m_mapStartY changed in between. With lastStartY 3 and m_mapStartY 1, the
					// copy moves up by 2 scene heights (m_tiledHeight × m_sceneDefH each).
					int moveMIndex = lastStartY - GDataClassScript.Instance.m_mapStartY;
					cur.transform.position += new Vector3(0,m_tiledHeight*GDataClassScript.Instance.m_sceneDefH,0)*moveMIndex;

				}




			}else if(c_face=="r")
			{

				int lastStartY = GDataClassScript.Instance.m_mapStartY;
				int mindex = getTiledYByY(player.transform.position.y-gameObject.transform.position.y); 
				mindex /= GDataClassScript.Instance.m_sceneDefH;
				// The right edge looks one column past m_mapEndX instead of before m_mapStartX.
				JsonData dt = GDataClassScript.Instance.mapGetFileUsePos(GDataClassScript.Instance.m_mapEndX + 1,GDataClassScript.Instance.m_mapStartY  + mindex);
				if(dt==null)
				{
					Debug.Log("dont find map : " + mindex);
					return false;
				}
				else
				{
					if( ((IDictionary)dt).Contains("max") && ((int)dt["max"] > 1))
					{
						curGameMode="photonGameMode";
					}
					else
					{
						curGameMode = "gameMode";
						Debug.Log("find map");
					}
				}
				cur = setPlayerToNextScene();
				if(cur)
				{
					PlayerScript scr = cur.GetComponent<PlayerScript>();
					scr.m_lastSceneFrame = "r";
					int moveMIndex = lastStartY - GDataClassScript.Instance.m_mapStartY;
					cur.transform.position += new Vector3(0,m_tiledHeight*GDataClassScript.Instance.m_sceneDefH,0)*moveMIndex;

				}


			}else if(c_face=="b")
			{
				int lastStartX = GDataClassScript.Instance.m_mapStartX;
				// For the bottom and top edges the column block comes from the player's x
				// position, with m_sceneDefW as the block width.
				int mindex = getTiledXByX(player.transform.position.x-gameObject.transform.position.x); 
				mindex /= GDataClassScript.Instance.m_sceneDefW;
				// The bottom edge looks one row below m_mapStartY.
				JsonData dt = GDataClassScript.Instance.mapGetFileUsePos(GDataClassScript.Instance.m_mapStartX + mindex,GDataClassScript.Instance.m_mapStartY - 1);
				if(dt==null)
				{
					return false;
				}
				else
				{
					if( ((IDictionary)dt).Contains("max") && ((int)dt["max"] > 1))
					{
						curGameMode="photonGameMode";
					}
					else
					{
						curGameMode = "gameMode";
					}
				}
				cur = setPlayerToNextScene();
				if(cur)
				{
					PlayerScript scr = cur.GetComponent<PlayerScript>();
					scr.m_lastSceneFrame = "b";
					// Same shift as the side edges, but along x, using m_tiledWdith × m_sceneDefW
					// per block.
					int moveMIndex = lastStartX-GDataClassScript.Instance.m_mapStartX ;
					cur.transform.position += new Vector3(m_tiledWdith*GDataClassScript.Instance.m_sceneDefW,0,0)*moveMIndex;

				}



			}else if(c_face=="t")
			{

				int lastStartX = GDataClassScript.Instance.m_mapStartX;
				int mindex = getTiledXByX(player.transform.position.x-gameObject.transform.position.x); 
				mindex /= GDataClassScript.Instance.m_sceneDefW;
				// The top edge looks one row past m_mapEndY.
				JsonData dt = GDataClassScript.Instance.mapGetFileUsePos(GDataClassScript.Instance.m_mapStartX + mindex,GDataClassScript.Instance.m_mapEndY + 1);
				if(dt==null)
				{
					return false;
				}
				else
				{
					if( ((IDictionary)dt).Contains("max") && ((int)dt["max"] > 1))
					{
						curGameMode="photonGameMode";
					}
					else
					{
						curGameMode = "gameMode";
					}
				}
				cur = setPlayerToNextScene();
				if(cur)
				{
					PlayerScript scr = cur.GetComponent<PlayerScript>();
					scr.m_lastSceneFrame = "t";
					int moveMIndex = lastStartX-GDataClassScript.Instance.m_mapStartX ;
					cur.transform.position += new Vector3(m_tiledWdith*GDataClassScript.Instance.m_sceneDefW,0,0)*moveMIndex;

				}

			}

			if(cur)
			{
				// HUD references are cleared and the body made kinematic before the load;
				// m_lastScenePos keeps the copy's offset from this map object.
				PlayerScript cusScr = cur.GetComponent<PlayerScript>();
				cusScr.m_infoPlayerHP = null;
				cusScr.m_infoPlayerMP = null;
				cusScr.m_hpPro = null;
				cusScr.m_mpPro = null;
				cusScr.m_levelInfo = null;
				cusScr.m_body.isKinematic = true;
				cusScr.m_lastScenePos = cur.transform.position - gameObject.transform.position;
				Debug.Log("lastPos: " + cusScr.m_lastScenePos.y);

				//示例子物体
				if(cusScr)
				{
					// Each linked object that is set is also kept across the load.
					if(cusScr.m_slug)
					{
						DontDestroyOnLoad(cusScr.m_slug);
					}
					if(cusScr.m_swordSlug)
					{
						DontDestroyOnLoad(cusScr.m_swordSlug);
					}
					if(cusScr.m_destroySound)
					{
						DontDestroyOnLoad(cusScr.m_destroySound);
					}
					if(cusScr.m_destroyEffect)
					{
						DontDestroyOnLoad(cusScr.m_destroyEffect);
					}

					if(cusScr.m_unatkSound)
					{
						DontDestroyOnLoad(cusScr.m_unatkSound);
					}
					if(cusScr.m_unattackEffect)
					{
						DontDestroyOnLoad(cusScr.m_unattackEffect);
					}
				}

			}
			//move at dont the distory scene when loadscene
			if(cur)
			{
				
				// Keeps the player copy through PhotonNetwork.LoadLevel.
				DontDestroyOnLoad(cur);
			}
		
			// "DefSceneInfo" is the fallback when no "SceneInfo" object exists; the one found
			// receives the game mode and is kept across the load.
			GameObject gateGo = GameObject.Find("SceneInfo");

			//use test game
			if(gateGo==null)
			{
				gateGo = GameObject.Find("DefSceneInfo");
			}
			if(gateGo)
			{
				SceneLoadConfigScript gateScr = gateGo.GetComponent<SceneLoadConfigScript>();
				gateScr.m_command = curGameMode;
			}
			if(gateGo) DontDestroyOnLoad(gateGo);
			
			// Restores normal time speed before the load; an object named "UIMask" with a
			// RectTransform must exist, or this line throws.
			Time.timeScale = 1f;
			GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(1000,1000);
			GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0,0,1);
			//删除物体
			GameObject[] garr = GameObject.FindGameObjectsWithTag("reward");
			foreach(GameObject go in garr)
			{
				if(go.transform.parent==null)
				{
					Destroy(go);
				}
			}
			garr = GameObject.FindGameObjectsWithTag("effect");
			foreach(GameObject go in garr)
			{
				if(go.transform.parent==null)
				{
					Destroy(go);
				}
			}
			garr = GameObject.FindGameObjectsWithTag("enemy");
			foreach(GameObject go in garr)
			{
				if(go.transform.parent==null)
				{
					Destroy(go);
				}
			}
			garr = GameObject.FindGameObjectsWithTag("slug");
			foreach(GameObject go in garr)
			{
				if(go.transform.parent==null)
				{
					Destroy(go);
				}
			}
			garr = GameObject.FindGameObjectsWithTag("dust");
			foreach(GameObject go in garr)
			{
				if(go.transform.parent==null)
				{
					Destroy(go);
				}
			}
			garr = GameObject.FindGameObjectsWithTag("box");
			foreach(GameObject go in garr)
			{
				// Boxes are not destroyed here; each one with a PhotonView is sent the
				// "getThisItem" RPC with a null target player and no arguments.
				if(go.GetComponent<PhotonView>())
				{
					go.GetComponent<PhotonView>().RPC("getThisItem", (PhotonPlayer)null, null);

				}
			}
			// The same scene name is loaded whichever edge was crossed.
			PhotonNetwork.LoadLevel("maptest");
		}
		return true;
	}
//把主乖玩掛到下一個地圖
	public GameObject setPlayerToNextScene(int c_mode =0)
	{
		GameObject player = m_player;
		if(GDataClassScript.Instance.m_userPhotonServer)
		{
			PhotonNetwork.Destroy1(player);
		}

		// The PhotonView is removed immediately, before Instantiate, so the copy is made without
		// one.
		PhotonView view = player.GetComponent<PhotonView>();
		if(view)
		{
			DestroyImmediate(view);
		}
		GameObject hasCP = Instantiate(player) as GameObject;
		// hp, mp, level and exp are copied onto the new instance after it is made.
		hasCP.GetComponent<PlayerScript>().m_hp = player.GetComponent<PlayerScript>().m_hp;
		hasCP.GetComponent<PlayerScript>().m_mp = player.GetComponent<PlayerScript>().m_mp;
		hasCP.GetComponent<PlayerScript>().m_level = player.GetComponent<PlayerScript>().m_level;
		hasCP.GetComponent<PlayerScript>().m_exp = player.GetComponent<PlayerScript>().m_exp;
		hasCP.name = "FixedPlayer";

		//player onlyone...
		if(GDataClassScript.Instance.m_gameMode!=2)
		{
			hasCP.GetComponent<SpriteRenderer>().enabled = false;
		}
		m_player = null;

		// Position is taken from the original before Destroy, which takes effect at the end of the
		// frame.
		hasCP.transform.position = player.transform.position;
		Destroy(player);
		// Mode 1 does the load preparation itself, as toOtherScene does after calling with mode 0,
		// and also clears m_haveKey; with mode 0 the caller must do it.
		if(c_mode==1)
		{
			

			if(hasCP)
			{
				PlayerScript cusScr = hasCP.GetComponent<PlayerScript>();
				cusScr.m_infoPlayerHP = null;
				cusScr.m_infoPlayerMP = null;
				cusScr.m_hpPro = null;
				cusScr.m_mpPro = null;
				cusScr.m_levelInfo = null;
				cusScr.m_haveKey = false;
				cusScr.m_body.isKinematic = true;
				cusScr.m_lastScenePos = hasCP.transform.position - gameObject.transform.position;

				//示例子物体
				if(cusScr)
				{
					if(cusScr.m_slug)
					{
						DontDestroyOnLoad(cusScr.m_slug);
					}
					if(cusScr.m_swordSlug)
					{
						DontDestroyOnLoad(cusScr.m_swordSlug);
					}
					if(cusScr.m_destroySound)
					{
						DontDestroyOnLoad(cusScr.m_destroySound);
					}
					if(cusScr.m_destroyEffect)
					{
						DontDestroyOnLoad(cusScr.m_destroyEffect);
					}
					
					if(cusScr.m_unatkSound)
					{
						DontDestroyOnLoad(cusScr.m_unatkSound);
					}
					if(cusScr.m_unattackEffect)
					{
						DontDestroyOnLoad(cusScr.m_unattackEffect);
					}
				}
				
			}
			if(hasCP)
			{
				DontDestroyOnLoad(hasCP);
			}
		}
		return hasCP;
	}


	//介面--------

	public void showMenu()
	{
		// Does nothing when no "mainMenus" object exists.
		GameObject mainUI = GameObject.Find("mainMenus");
		if(mainUI==null)
		{
			return;
		}
		//疑似記憶體回收有問題　只好在程式清除
		RectTransform[] rctArr = mainUI.GetComponentsInChildren<RectTransform>();
		foreach(RectTransform rct in rctArr)
		{
			GameObject li = rct.gameObject;
			if(li && li != mainUI)
			{
				Destroy(li);						
			}

		}
		
		float rw = Screen.width;
		float rh = Screen.height;

		// Button size is one eighteenth of the screen width, with 10-pixel padding: at width 1800
		// a button is 100 square, the bar is 100 + 20 + 5 = 125 tall and icons are 70.
		float fdw = rw/18f;
		float fpm = 10f;

		float xpos = fpm;
		float ypos = -fpm;

		float xMulti = fdw*0.7f;

		RectTransform mr = mainUI.GetComponent<RectTransform>();

		mr.sizeDelta = new Vector2(rw , fdw + fpm*2 + 5);
		

		Debug.Log("screen width: " + rw + "rect w: " + mr.sizeDelta.x);
		// m_resMenuShowing 1 shows both lists and lifts the bar above them. With screen height
		// 1000 and bar height 125, the y position is -(1000 - 500 - 125) = -375 instead of -875.
		if(m_resMenuShowing == 1)
		{
			mr.anchoredPosition = new Vector2(0 ,0 - (rh - rh/2 -mr.sizeDelta.y ));
			m_themeListUI.SetActive(true);
			m_resListUI.SetActive(true);
		}else
		{
			mr.anchoredPosition = new Vector2(0 ,0 - (rh - mr.sizeDelta.y ));
			m_themeListUI.SetActive(false);
			m_resListUI.SetActive(false);
		}

		GameObject bgGo = m_themeListUI;

		// The theme list takes the left fifth of the width and the resource list the rest, both
		// half the screen height.
		if(bgGo)
		{
			mr = bgGo.GetComponent<RectTransform>();
			mr.sizeDelta = new Vector2(rw/5 , rh/2);
			mr.anchoredPosition = new Vector2(0,0-(rh - mr.sizeDelta.y));
		}

		bgGo = m_resListUI;
		
		if(bgGo)
		{
			mr = bgGo.GetComponent<RectTransform>();
			mr.sizeDelta = new Vector2(rw - rw/5 ,rh/2);
			mr.anchoredPosition = new Vector2( rw/5 ,0-(rh - mr.sizeDelta.y));
		}

	

		//Create Button
		GameObject beatGo = createButton(mainUI, new Vector2(xpos,ypos),new Vector2(fdw,fdw) , onButtonUP, onButtonDown);
		// First button, at the left: tool index 0, selectable. The texture must exist under
		// Resources, or reading its width throws; the sprite covers the whole texture with a
		// centred pivot.
		Sprite tsp = new Sprite();
		Texture2D ttt = (Texture2D)Resources.Load("UIToolsIcon16x16");		
		tsp = Sprite.Create(ttt,new Rect(0,0,ttt.width,ttt.height),new Vector2(0.5f,0.5f)); 
		ButtonInfoScript infoScr = beatGo.GetComponent<ButtonInfoScript>();
		infoScr.m_buttonID = "tool" ;
		infoScr.m_buttonIndex = 0;
		infoScr.m_canSelect = true;
		infoScr.m_image.GetComponent<Image>().sprite = tsp;
		infoScr.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(xMulti,xMulti);

		ypos = -fpm;
		// The play button sits at the right edge, and the save button one button and one padding
		// further left.
		beatGo = createButton(mainUI, new Vector2(rw-fdw-fpm,ypos),new Vector2(fdw,fdw) , onButtonUP, onButtonDown);
		tsp = new Sprite();
		ttt = (Texture2D)Resources.Load("UIIcon/UIButtonPlay");		
		tsp = Sprite.Create(ttt,new Rect(0,0,ttt.width,ttt.height),new Vector2(0.5f,0.5f)); 
		infoScr = beatGo.GetComponent<ButtonInfoScript>();
		infoScr.m_buttonID = "tool" ;
		infoScr.m_buttonIndex = 1;
		infoScr.m_image.GetComponent<Image>().sprite = tsp;
		infoScr.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(xMulti,xMulti);

		ypos = -fpm;
		beatGo = createButton(mainUI, new Vector2(rw-fdw*2 - fpm*2,ypos),new Vector2(fdw,fdw) , onButtonUP, onButtonDown);
		tsp = new Sprite();
		ttt = (Texture2D)Resources.Load("UIIcon/floppy");		
		tsp = Sprite.Create(ttt,new Rect(0,0,ttt.width,ttt.height),new Vector2(0.5f,0.5f)); 
		infoScr = beatGo.GetComponent<ButtonInfoScript>();
		infoScr.m_buttonID = "save" ;
		infoScr.m_buttonIndex = 0;
		infoScr.m_image.GetComponent<Image>().sprite = tsp;
		infoScr.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(xMulti,xMulti);

		// Resource buttons begin two button widths in from the left padding. Indices outside
		// m_resList, and null entries, are skipped without taking space; each button's index is
		// the resource index, and the current one is drawn darker.
		xpos += fdw*2;
		for(int i=0;i<m_curResList.Count;i++)
		{
			if(m_curResList[i]<0 || m_curResList[i]>=m_resList.Count)
			{
				continue;
			}
			GameObject go = m_resList[m_curResList[i]];
			if(go)
			{

				beatGo = createButton(mainUI, new Vector2(xpos,ypos),new Vector2(fdw,fdw) , onButtonUP, onButtonDown);
				infoScr = beatGo.GetComponent<ButtonInfoScript>();
				infoScr.m_buttonID = "tiled" ;
				infoScr.m_canSelect = true;

				// Every listed resource needs a DrawableItemScript; without an icon, the
				// SpriteRenderer's sprite is used if one exists.
				if(go.GetComponent<DrawableItemScript>().m_iconImage)
				{
					infoScr.m_image.GetComponent<Image>().sprite = go.GetComponent<DrawableItemScript>().m_iconImage;
				}else
				{
					SpriteRenderer srr = go.GetComponent<SpriteRenderer>();
					if(srr)
					{
						infoScr.m_image.GetComponent<Image>().sprite = srr.sprite;

					}
				}
				infoScr.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(xMulti,xMulti);
				infoScr.m_buttonIndex = m_curResList[i];
				if(m_curResIndex == m_curResList[i])
				{
					beatGo.GetComponent<Image>().color = new Color(0.3f,0.3f,0.3f);
				}
				xpos += fpm + fdw;

			}

		}

		// The "more" button, tool index 2, follows after twice the padding.
		xpos += fpm*2;
		beatGo = createButton(mainUI, new Vector2(xpos,ypos),new Vector2(fdw,fdw) , onButtonUP, onButtonDown);
		tsp = new Sprite();
		ttt = (Texture2D)Resources.Load("UIMoreIcon");		
		tsp = Sprite.Create(ttt,new Rect(0,0,ttt.width,ttt.height),new Vector2(0.5f,0.5f)); 
		infoScr = beatGo.GetComponent<ButtonInfoScript>();
		infoScr.m_buttonID = "tool" ;
		infoScr.m_buttonIndex = 2;
		infoScr.m_image.GetComponent<Image>().sprite = tsp;
		infoScr.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(xMulti,xMulti);

	}

	/// <summary>
	/// Loads and instantiates the "UIButton" prefab for each call, places it under c_root, and
	/// replaces any existing triggers with exactly two: PointerDown calls c_downCallback and
	/// PointerUp calls c_upCallback.
	/// </summary>
	GameObject createButton(GameObject c_root, Vector2 c_pos, Vector2 c_size, 
	                        UnityAction<BaseEventData> c_upCallback ,
	                        UnityAction<BaseEventData> c_downCallback)
	{
		GameObject prefabGo = ((GameObject)Resources.Load("UIButton"));
		prefabGo = GameObject.Instantiate(prefabGo) as GameObject;
		prefabGo.transform.parent = c_root.transform;
		RectTransform mr = prefabGo.GetComponent<RectTransform>();
		mr.anchoredPosition = c_pos;
		mr.sizeDelta = c_size;

		EventTrigger et = prefabGo.GetComponent<EventTrigger>();
		if(et==null)
		{
			et = prefabGo.AddComponent<EventTrigger>();
		}
		// Assigning a new list drops any triggers the prefab already had.
		et.triggers = new List<EventTrigger.Entry>();
		EventTrigger.Entry et1 = new EventTrigger.Entry();
		et1.eventID = EventTriggerType.PointerDown;
		et1.callback = new EventTrigger.TriggerEvent();
		UnityAction<BaseEventData> callback1 = c_downCallback;
		et1.callback.AddListener(callback1);
		et.triggers.Add(et1);	
		//button 
		
		et1 = new EventTrigger.Entry();
		et1.eventID = EventTriggerType.PointerUp;
		et1.callback = new EventTrigger.TriggerEvent();
		UnityAction<BaseEventData> callback2 = c_upCallback;
		et1.callback.AddListener(callback2);
		et.triggers.Add(et1);	

		return prefabGo;
	}
}
