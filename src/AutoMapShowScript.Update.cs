/*
 * Runs the map's per-frame logic: placing a picked-up item, using a command item on a nearby tile,
 * finishing map loads and saves, wrapping or handing the player to a neighbouring map at the
 * border, timers, joystick or tile movement, and the editor's paint, zoom and pan input. The
 * blocks run in a fixed order, and several of them return early, so a block placed lower only runs
 * when the ones above it let the frame through. m_mode picks the path: mode 0 only polls load
 * results, mode 1 is the editor, and modes above 1 are play. The blocks share their state through
 * fields such as m_act, m_curMoveObj, m_lastMousePos and m_mouseDownPos, which other frames or
 * callbacks set.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class AutoMapShowScript : MonoBehaviour
{
	private void Update()
	{
		// m_wait is a countdown in frames. While it is positive, every other block, editor input
		// included, is skipped for that frame.
		if (m_wait > 0)
		{
			m_wait--;
			return;
		}
		if (m_curMoveObj)
		{
			// A move ends on a mouse release or on any touch, and only when CheckGuiRaycastObjects
			// reports false for m_gameMode1UI. The mouse position is used unless the first touch
			// is in its Began phase.
			if ((Input.GetMouseButtonUp(0) || Input.touchCount > 0) && m_gameMode1UI && !CheckGuiRaycastObjects(m_gameMode1UI))
			{
				Vector2 position = new Vector2();
				position = Input.mousePosition;
				if (Input.touchCount > 0)
				{
					Touch touch = Input.touches[0];
					if (touch.phase == TouchPhase.Began)
					{
						position = touch.position;
					}
				}
				// Screen position goes to game units, then integer division by tile size gives the
				// tile. For example, game x 5.7 with a tile width of 1 gives tile 5.
				int x = (int)(GDataClassScript.Instance.screenXtoGame(position.x) / m_tiledWdith);
				int y = (int)(GDataClassScript.Instance.screenYtoGame(position.y) / m_tiledHeight);
				Vector2 playerTiledPos = getPlayerTiledPos();
				if (m_curMoveObj)
				{
					DrawableItemScript movingItem = m_curMoveObj.GetComponent<DrawableItemScript>();
					// Only the eight tiles around the player can take the item. With the player at
					// (4,7), a tap on (5,8) is accepted and a tap on (6,7) is ignored.
					for (int i = (int)playerTiledPos.x - 1; i <= (int)playerTiledPos.x + 1; i++)
					{
						for (int j = (int)playerTiledPos.y - 1; j <= (int)playerTiledPos.y + 1; j++)
						{
							if (i == (int)playerTiledPos.x && j == (int)playerTiledPos.y)
							{
								continue;
							}
							if (i == x && j == y && isCanPutItem(i, j, movingItem.m_lid))
							{
								// The old cell is set to -1 and redrawn before the item is put at
								// the new tile, so the layer array no longer lists it at its old
								// place.
								m_layerArray[movingItem.m_atLayer, movingItem.m_atX, movingItem.m_atY] = -1;
								updateObj(movingItem.m_atLayer, movingItem.m_atX, movingItem.m_atY, 0);
								putItemAtUseLid(i, j, movingItem.m_lid, -1, 1);
								// Clearing m_curMoveObj ends move mode, so later frames skip this
								// block. The grid root is also removed.
								m_curMoveObj = null;
								if (m_gridRoot)
								{
									Object.Destroy(m_gridRoot);
								}
								if (m_saveWhenBuild)
								{
									// The local save path is m_folder followed by the scene id.
									saveToPath(m_folder + getSceneID());
								}
								if (m_saveItemToServer)
								{
									// The server is sent the tapped tile (i, j), where the item
									// was put.
									saveMapItemsToServer(movingItem.m_layer, i, j, movingItem.m_resSceneIndex, movingItem.m_lid);
								}
								return;
							}
						}
					}
				}
			}
		}
		// A command item is armed when m_curCommandObjLidT is set and m_curCommandObjLid is not
		// empty. It uses the same input, UI and neighbour-tile rules as the move block above.
		if (m_curCommandObjLidT && m_curCommandObjLid != null && m_curCommandObjLid.Length > 0 && (Input.GetMouseButtonUp(0) || Input.touchCount > 0) && m_gameMode1UI && !CheckGuiRaycastObjects(m_gameMode1UI))
		{
			Vector2 position2 = new Vector2();
			position2 = Input.mousePosition;
			if (Input.touchCount > 0)
			{
				Touch touch2 = Input.touches[0];
				if (touch2.phase == TouchPhase.Began)
				{
					position2 = touch2.position;
				}
			}
			int x2 = (int)(GDataClassScript.Instance.screenXtoGame(position2.x) / m_tiledWdith);
			int y2 = (int)(GDataClassScript.Instance.screenYtoGame(position2.y) / m_tiledHeight);
			Vector2 playerTiledPos2 = getPlayerTiledPos();
			for (int k = (int)playerTiledPos2.x - 1; k <= (int)playerTiledPos2.x + 1; k++)
			{
				for (int l = (int)playerTiledPos2.y - 1; l <= (int)playerTiledPos2.y + 1; l++)
				{
					if (k == (int)playerTiledPos2.x && l == (int)playerTiledPos2.y)
					{
						continue;
					}
					if (k == x2 && l == y2)
					{
						// If no object is found for the lid, the loops go on and the frame falls
						// through to the blocks below.
						GameObject gameObjectByLid = ResManagerScript.getGameObjectByLid(m_curCommandObjLid);
						if (gameObjectByLid)
						{
							RewardCommonScript skillReward = gameObjectByLid.GetComponent<RewardCommonScript>();
							// Layers are scanned from the top down, and the first occupied layer
							// at the tile is hit.
							for (int layer = m_layerCount - 1; layer >= 0; layer--)
							{
								// Tiles outside the map, and empty cells on this layer, are
								// skipped.
								if (k < 0 || k >= m_width || l < 0 || l >= m_height || !(m_layerObjs[layer, k, l] != null))
								{
									continue;
								}
								GameObject targetObj = m_layerObjs[layer, k, l];
								// When the player's mp is below the skill's cost, a note is shown
								// and the command is cancelled. No mp is spent and no item is
								// used.
								if (m_player.GetComponent<PlayerScript>().m_mp < skillReward.m_mp)
								{
									GDataClassScript.Instance.showNote("技能值不够");
									m_curCommandObjLid = null;
									m_curCommandObjLidT = false;
									if (m_gridRoot)
									{
										Object.Destroy(m_gridRoot);
									}
									return;
								}
								// The cost is taken before the effect runs, and then the player
								// info and UI are refreshed.
								m_player.GetComponent<PlayerScript>().m_mp -= skillReward.m_mp;
								m_player.GetComponent<PlayerScript>().updateInfo();
								GDataClassScript.Instance.updateUI();
								if (targetObj)
								{
									gameObjectByLid.SetActive(value: true);
									// The skill object goes to the centre of the tile, with a z
									// 0.001 less than the target's. For example, tile (3,2) with
									// 1×1 tiles puts it at (3.5, 2.5).
									gameObjectByLid.transform.position = new Vector3((float)k * m_tiledWdith + m_tiledWdith / 2f, (float)l * m_tiledHeight + m_tiledHeight / 2f, targetObj.transform.position.z - 0.001f);
									skillReward.configSize();
									// onUnattack is called on the skill itself with the player and
									// 1000. After that, a box or an enemy on the target, if it has
									// either component, gets onUnattack with the skill object as
									// the source.
									skillReward.onUnattack(m_player, 1000f, null, string.Empty);
									skillReward.m_playerInfo = m_player.GetComponent<PlayerScript>();
									BoxScript targetBox = targetObj.GetComponent<BoxScript>();
									if (targetBox)
									{
										targetBox.onUnattack(gameObjectByLid, 0f, skillReward, string.Empty);
									}
									EnemyCommonScript targetEnemy = targetObj.GetComponent<EnemyCommonScript>();
									if (targetEnemy)
									{
										targetEnemy.onUnattack(gameObjectByLid, 0f, skillReward, string.Empty);
									}
								}
								// One unit of the item is used up.
								GDataClassScript.Instance.removeItem(m_curCommandObjLid, 1, true, null);
								// The toolbar is found by the object name "UIItemMenu" and
								// relisted, so the count it shows matches the item just removed.
								UIToolBarScript uIToolBarScript = null;
								if (uIToolBarScript == null)
								{
									GameObject itemMenuObj = GameObject.Find("UIItemMenu");
									if (itemMenuObj)
									{
										uIToolBarScript = itemMenuObj.GetComponent<UIToolBarScript>();
										uIToolBarScript.Relist(false);
									}
								}
								m_curCommandObjLid = null;
								m_curCommandObjLidT = false;
								if (m_gridRoot)
								{
									Object.Destroy(m_gridRoot);
								}
								// Only the topmost occupied layer is hit, because the loop stops
								// at the first one.
								break;
							}
							// This return runs whether or not a layer was hit. If the tile is
							// empty, nothing is spent and the command stays armed for a later tap.
							return;
						}
					}
				}
			}
		}
		if (m_mode == 0)
		{
			// m_searchNotFinded makes the note appear once, because the flag is cleared as soon as
			// it is seen.
			if (m_searchNotFinded)
			{
				m_searchNotFinded = false;
				GDataClassScript.Instance.showNote("Now there seems to be very few online dungeons, so you can design your dungeon first, and take adventures later");
			}
			if (m_actTag)
			{
				// Act 1 tests m_loadTag: 1 means the map loaded and -1 means it failed. m_actTag
				// being false stops this block from running again. m_loadTag itself is not reset
				// here.
				if (m_act == 1 && m_loadTag != 0)
				{
					if (m_loadTag == 1)
					{
						// A success resets the retry counter, so a later search starts again from
						// zero failures.
						m_searchCount = 0;
						string loc = m_avobj.Get<string>("loc");
						// With "lcFile7zip", the archive is downloaded from m_fileUrl by the
						// DoLoad coroutine into the temporary cache path.
						if (loc == "lcFile7zip")
						{
							WWW www = new WWW(m_fileUrl);
							StartCoroutine(DoLoad(www, Application.temporaryCachePath + "/downloadmap.7zip", true));
						}
						// With "lc7zip", the archive bytes are held in m_avobj. They are written
						// to the same cache file, and onFileDownloaded is called directly.
						if (loc == "lc7zip")
						{
							byte[] bytes = m_avobj.Get<byte[]>("data");
							var fileStream = new System.IO.FileStream(Application.temporaryCachePath + "/downloadmap.7zip", System.IO.FileMode.Create);
							fileStream.Write(bytes, 0, bytes.Length);
							fileStream.Flush();
							fileStream.Close();
							fileStream.Dispose();
							onFileDownloaded(Application.temporaryCachePath + "/downloadmap.7zip");
						}
						// The act ends even when loc matches neither value, and in that case
						// nothing is loaded.
						m_act = 0;
						m_actTag = false;
					}
					if (m_loadTag == -1)
					{
						m_searchCount++;
						// Up to 10 retries. On the 11th failure a note is shown instead of
						// searching again, and the search ends.
						if (m_searchCount > 10)
						{
							GDataClassScript.Instance.showNote("Search failed, you can try again later");
							m_act = 0;
							m_actTag = false;
						}
						else
						{
							searchMap();
						}
					}
				}
				// Act 3 tests m_loadServerResTag: 1 the server resources are loaded, -1 they failed.
				if (m_act == 3 && m_loadServerResTag != 0)
				{
					if (m_loadServerResTag == 1)
					{
						m_searchCount = 0;
						Debug.Log("读取完成");
						string loc = m_avobj.Get<string>("loc");
						if (loc == "lcFile7zip")
						{
							WWW www2 = new WWW(m_fileUrl);
							StartCoroutine(DoLoad(www2, Application.temporaryCachePath + "/downloadmap.7zip", true));
						}
						if (loc == "lc7zip")
						{
							byte[] bytes2 = m_avobj.Get<byte[]>("data");
							var fileStream2 = new System.IO.FileStream(Application.temporaryCachePath + "/downloadmap.7zip", System.IO.FileMode.Create);
							fileStream2.Write(bytes2, 0, bytes2.Length);
							fileStream2.Flush();
							fileStream2.Close();
							fileStream2.Dispose();
							onFileDownloaded(Application.temporaryCachePath + "/downloadmap.7zip");
						}
						m_act = 0;
						m_actTag = false;
					}
					if (m_loadServerResTag == -1)
					{
						m_searchCount++;
						if (m_searchCount > 10)
						{
							GDataClassScript.Instance.showNote("Search failed, you can try again later");
							m_act = 0;
							m_actTag = false;
						}
						else
						{
							searchMap();
						}
					}
				}
			}
			// Mode 0 always ends the frame here, so none of the play or editor blocks below run
			// while it is active.
			return;
		}
		// While a submit is pending in mode 2, the frame ends at the return below, so play logic
		// waits until m_actTag is cleared.
		if (m_mode == 2 && m_actTag)
		{
			if (m_act == 2 && m_saveTag != 0)
			{
				if (m_saveTag == 1)
				{
					// After a successful submit, saveToPath(null) runs, and then the share UI is
					// shown if m_marketingUrl is not empty, or the plain submitted UI if it is.
					saveToPath(null);
					m_act = 0;
					m_actTag = false;
					if (GDataClassScript.Instance.m_marketingUrl != null && GDataClassScript.Instance.m_marketingUrl.Length > 0)
					{
						Camera.main.GetComponent<CameraConMainScript>().showThisUI(m_testModeSubmitedAndShareUI, null);
					}
					else
					{
						Camera.main.GetComponent<CameraConMainScript>().showThisUI(m_testModeSubmitedUI, null);
					}
				}
				if (m_saveTag == -1)
				{
					m_act = 0;
					m_actTag = false;
					// A failed submit still saves locally. onWaitEnd is sent with
					// DontRequireReceiver, so nothing is raised if no script on that UI handles
					// it.
					saveToPath(null);
					GDataClassScript.Instance.showNote("Failed to submit. There may be a problem with the network. Please try again later");
					m_testModeSucceedUI.SendMessage("onWaitEnd", SendMessageOptions.DontRequireReceiver);
				}
			}
			return;
		}
		// The object array is refreshed only after the camera has moved more than 0.5 units since
		// the last refresh. For example, steps of 0.3 per frame cause a refresh every second
		// frame.
		if (Vector3.Distance(m_cameraPosAtLastUpdateObjs, Camera.main.gameObject.transform.position) > 0.5f)
		{
			updateObjArray();
			m_cameraPosAtLastUpdateObjs = Camera.main.gameObject.transform.position;
		}
		if (m_mode > 1)
		{
			if (m_borderType > 0)
			{
				if (m_borderType == 1)
				{
					// The border triggers at x ≤ 0, at x ≥ the map width, at y ≤ 0, or at y one
					// unit below the top edge. It also needs m_canLoadScene ≤ 0 and a known size
					// for the current map.
					if (m_player && m_canLoadScene <= 0 && (m_player.transform.position.x <= 0f || m_player.transform.position.x >= (float)m_width * m_tiledWdith || m_player.transform.position.y <= 0f || m_player.transform.position.y >= (float)m_height * m_tiledHeight - 1f) && GDataClassScript.Instance.m_curMapWidth > 0 && GDataClassScript.Instance.m_curMapHeight > 0)
					{
						GameObject player = m_player;
						// Edges are checked in the order left, right, bottom, top, and only the
						// first match is handled. The player reappears 0.6 inside the opposite
						// edge, so the next frame does not trigger the wrap again. For example,
						// width 20 with tile width 1 puts the player at x 19.4 plus the root's x.
						if (player.transform.position.x <= 0f)
						{
							player.transform.position = new Vector3((float)m_width * m_tiledWdith - 0.6f + base.transform.position.x, player.transform.position.y, player.transform.position.z);
							// The camera snaps to the player's new x and y and keeps its own z.
							Camera.main.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, Camera.main.transform.position.z);
						}
						else if (player.transform.position.x >= (float)m_width * m_tiledWdith)
						{
							player.transform.position = new Vector3(0.6f + base.transform.position.x, player.transform.position.y, player.transform.position.z);
							Camera.main.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, Camera.main.transform.position.z);
						}
						else if (player.transform.position.y <= 0f)
						{
							player.transform.position = new Vector3(player.transform.position.x, (float)m_height * m_tiledHeight - 1.6f + base.transform.position.y, player.transform.position.z);
							Camera.main.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, Camera.main.transform.position.z);
						}
						else if (player.transform.position.y >= (float)m_height * m_tiledHeight - 1f)
						{
							player.transform.position = new Vector3(player.transform.position.x, 0.6f + base.transform.position.y, player.transform.position.z);
							Camera.main.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, Camera.main.transform.position.z);
						}
					}
				}
				// Border type 2 loads the neighbouring map as a new scene. nextCommand holds the command
				// the next scene starts with.
				if (m_borderType == 2)
				{
					string nextCommand = "photonGameMode";
					if (m_player && m_canLoadScene <= 0 && (m_player.transform.position.x <= 0f || m_player.transform.position.x >= (float)m_width * m_tiledWdith || m_player.transform.position.y <= 0f || m_player.transform.position.y >= (float)m_height * m_tiledHeight - 1f) && GDataClassScript.Instance.m_curMapWidth > 0 && GDataClassScript.Instance.m_curMapHeight > 0)
					{
						GameObject player2 = m_player;
						GameObject nextPlayer = null;
						if (player2.transform.position.x <= 0f)
						{
							int mapStartY = GDataClassScript.Instance.m_mapStartY;
							// The player's tile row, divided by m_sceneDefH, picks which scene row
							// of the neighbouring column to load. For example, tile y 25 with
							// m_sceneDefH 10 gives row 2, so the map at (m_mapStartX - 1,
							// m_mapStartY + 2) is loaded.
							int sceneRow = getTiledYByY((player2.transform.position - base.gameObject.transform.position).y) / GDataClassScript.Instance.m_sceneDefH;
							LitJson.JsonData neighbourMap = GDataClassScript.Instance.mapGetFileUsePos(GDataClassScript.Instance.m_mapStartX - 1, GDataClassScript.Instance.m_mapStartY + sceneRow);
							if (neighbourMap == null)
							{
								Debug.Log("dont find map");
								// If there is no neighbouring map, the whole frame ends and the
								// player stays past the edge. The check then repeats on later
								// frames.
								return;
							}
							// A neighbour whose "max" is greater than 1 loads with
							// "photonGameMode". Any other neighbour loads with "gameMode".
							if (((System.Collections.IDictionary)neighbourMap).Contains("max") && (int)neighbourMap["max"] > 1)
							{
								nextCommand = "photonGameMode";
							}
							else
							{
								nextCommand = "gameMode";
								Debug.Log("find map");
							}
							nextPlayer = setPlayerToNextScene(0);
							if (nextPlayer)
							{
								PlayerScript nextPlayerInfo = nextPlayer.GetComponent<PlayerScript>();
								// m_lastSceneFrame records the edge the player left by: "l", "r",
								// "b" or "t".
								nextPlayerInfo.m_lastSceneFrame = "l";
								// m_mapStartY is read before setPlayerToNextScene and again after
								// it. If it changed, the player is moved by that many scene
								// heights, so the position still lines up in the new map's frame.
								// If it did not change, the shift is zero.
								int sceneShift = mapStartY - GDataClassScript.Instance.m_mapStartY;
								nextPlayer.transform.position += new Vector3(0f, m_tiledHeight * (float)GDataClassScript.Instance.m_sceneDefH, 0f) * sceneShift;
							}
						}
						else if (player2.transform.position.x >= (float)m_width * m_tiledWdith)
						{
							int mapStartY2 = GDataClassScript.Instance.m_mapStartY;
							int sceneRow = getTiledYByY((player2.transform.position - base.gameObject.transform.position).y) / GDataClassScript.Instance.m_sceneDefH;
							LitJson.JsonData neighbourMap = GDataClassScript.Instance.mapGetFileUsePos(GDataClassScript.Instance.m_mapEndX + 1, GDataClassScript.Instance.m_mapStartY + sceneRow);
							if (neighbourMap == null)
							{
								Debug.Log("dont find map : " + sceneRow);
								return;
							}
							if (((System.Collections.IDictionary)neighbourMap).Contains("max") && (int)neighbourMap["max"] > 1)
							{
								nextCommand = "photonGameMode";
							}
							else
							{
								nextCommand = "gameMode";
								Debug.Log("find map");
							}
							nextPlayer = setPlayerToNextScene(0);
							if (nextPlayer)
							{
								PlayerScript nextPlayerInfo = nextPlayer.GetComponent<PlayerScript>();
								nextPlayerInfo.m_lastSceneFrame = "r";
								int sceneShift = mapStartY2 - GDataClassScript.Instance.m_mapStartY;
								nextPlayer.transform.position += new Vector3(0f, m_tiledHeight * (float)GDataClassScript.Instance.m_sceneDefH, 0f) * sceneShift;
							}
						}
						else if (player2.transform.position.y <= 0f)
						{
							int mapStartX = GDataClassScript.Instance.m_mapStartX;
							// The bottom and top edges use the column in the same way: tile x
							// divided by m_sceneDefW, and m_mapStartX in place of m_mapStartY.
							int sceneColumn = getTiledXByX((player2.transform.position - base.gameObject.transform.position).x) / GDataClassScript.Instance.m_sceneDefW;
							LitJson.JsonData neighbourMap = GDataClassScript.Instance.mapGetFileUsePos(GDataClassScript.Instance.m_mapStartX + sceneColumn, GDataClassScript.Instance.m_mapStartY - 1);
							if (neighbourMap == null)
							{
								return;
							}
							if (((System.Collections.IDictionary)neighbourMap).Contains("max") && (int)neighbourMap["max"] > 1)
							{
								nextCommand = "photonGameMode";
							}
							else
							{
								nextCommand = "gameMode";
							}
							nextPlayer = setPlayerToNextScene(0);
							if (nextPlayer)
							{
								PlayerScript nextPlayerInfo = nextPlayer.GetComponent<PlayerScript>();
								nextPlayerInfo.m_lastSceneFrame = "b";
								int sceneShift = mapStartX - GDataClassScript.Instance.m_mapStartX;
								nextPlayer.transform.position += new Vector3(m_tiledWdith * (float)GDataClassScript.Instance.m_sceneDefW, 0f, 0f) * sceneShift;
							}
						}
						else if (player2.transform.position.y >= (float)m_height * m_tiledHeight - 1f)
						{
							int mapStartX2 = GDataClassScript.Instance.m_mapStartX;
							int sceneColumn = getTiledXByX((player2.transform.position - base.gameObject.transform.position).x) / GDataClassScript.Instance.m_sceneDefW;
							LitJson.JsonData neighbourMap = GDataClassScript.Instance.mapGetFileUsePos(GDataClassScript.Instance.m_mapStartX + sceneColumn, GDataClassScript.Instance.m_mapEndY + 1);
							if (neighbourMap == null)
							{
								return;
							}
							if (((System.Collections.IDictionary)neighbourMap).Contains("max") && (int)neighbourMap["max"] > 1)
							{
								nextCommand = "photonGameMode";
							}
							else
							{
								nextCommand = "gameMode";
							}
							nextPlayer = setPlayerToNextScene(0);
							if (nextPlayer)
							{
								PlayerScript nextPlayerInfo = nextPlayer.GetComponent<PlayerScript>();
								nextPlayerInfo.m_lastSceneFrame = "t";
								int sceneShift = mapStartX2 - GDataClassScript.Instance.m_mapStartX;
								nextPlayer.transform.position += new Vector3(m_tiledWdith * (float)GDataClassScript.Instance.m_sceneDefW, 0f, 0f) * sceneShift;
							}
						}
						if (nextPlayer)
						{
							PlayerScript nextPlayerInfo = nextPlayer.GetComponent<PlayerScript>();
							// The references to the old scene's HP, MP, progress and level UI are
							// cleared. The body is made kinematic, and the position relative to
							// this map's root is stored for the next scene.
							nextPlayerInfo.m_infoPlayerHP = null;
							nextPlayerInfo.m_infoPlayerMP = null;
							nextPlayerInfo.m_hpPro = null;
							nextPlayerInfo.m_mpPro = null;
							nextPlayerInfo.m_levelInfo = null;
							nextPlayerInfo.m_body.isKinematic = true;
							nextPlayerInfo.m_lastScenePos = nextPlayer.transform.position - base.gameObject.transform.position;
							Debug.Log("lastPos: " + nextPlayerInfo.m_lastScenePos.y);
							if (nextPlayerInfo)
							{
								// Each of the player's linked effect, sound and projectile objects
								// that is present is also kept across the load.
								if (nextPlayerInfo.m_slug)
								{
									Object.DontDestroyOnLoad(nextPlayerInfo.m_slug);
								}
								if (nextPlayerInfo.m_swordSlug)
								{
									Object.DontDestroyOnLoad(nextPlayerInfo.m_swordSlug);
								}
								if (nextPlayerInfo.m_destroySound)
								{
									Object.DontDestroyOnLoad(nextPlayerInfo.m_destroySound);
								}
								if (nextPlayerInfo.m_destroyEffect)
								{
									Object.DontDestroyOnLoad(nextPlayerInfo.m_destroyEffect);
								}
								if (nextPlayerInfo.m_unatkSound)
								{
									Object.DontDestroyOnLoad(nextPlayerInfo.m_unatkSound);
								}
								if (nextPlayerInfo.m_unattackEffect)
								{
									Object.DontDestroyOnLoad(nextPlayerInfo.m_unattackEffect);
								}
							}
						}
						if (nextPlayer)
						{
							Object.DontDestroyOnLoad(nextPlayer);
						}
						// The config object is looked up first as "SceneInfo" and then as
						// "DefSceneInfo". If neither is found, no command is passed on, but the
						// level still loads.
						GameObject sceneInfo = GameObject.Find("SceneInfo");
						if (sceneInfo == null)
						{
							sceneInfo = GameObject.Find("DefSceneInfo");
						}
						if (sceneInfo)
						{
							SceneLoadConfigScript sceneLoadConfig = sceneInfo.GetComponent<SceneLoadConfigScript>();
							sceneLoadConfig.m_command = nextCommand;
						}
						// The scene config object carries the chosen command into the next scene.
						if (sceneInfo) Object.DontDestroyOnLoad(sceneInfo);
						Time.timeScale = 1f;
						// UIMask is resized to 1000×1000 at the origin before the load.
						GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(1000f, 1000f);
						GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0f, 0f, 1f);
						// For each of these tags, only root objects are destroyed. Tagged objects
						// that have a parent are left alone.
						GameObject[] taggedObjs = GameObject.FindGameObjectsWithTag("reward");
						GameObject[] scanObjs = taggedObjs;
						foreach (GameObject transientObj in scanObjs)
						{
							if (transientObj.transform.parent == null)
							{
								Object.Destroy(transientObj);
							}
						}
						taggedObjs = GameObject.FindGameObjectsWithTag("effect");
						scanObjs = taggedObjs;
						foreach (GameObject transientObj in scanObjs)
						{
							if (transientObj.transform.parent == null)
							{
								Object.Destroy(transientObj);
							}
						}
						taggedObjs = GameObject.FindGameObjectsWithTag("enemy");
						scanObjs = taggedObjs;
						foreach (GameObject transientObj in scanObjs)
						{
							if (transientObj.transform.parent == null)
							{
								Object.Destroy(transientObj);
							}
						}
						taggedObjs = GameObject.FindGameObjectsWithTag("slug");
						scanObjs = taggedObjs;
						foreach (GameObject transientObj in scanObjs)
						{
							if (transientObj.transform.parent == null)
							{
								Object.Destroy(transientObj);
							}
						}
						taggedObjs = GameObject.FindGameObjectsWithTag("dust");
						scanObjs = taggedObjs;
						foreach (GameObject transientObj in scanObjs)
						{
							if (transientObj.transform.parent == null)
							{
								Object.Destroy(transientObj);
							}
						}
						taggedObjs = GameObject.FindGameObjectsWithTag("box");
						scanObjs = taggedObjs;
						foreach (GameObject box in scanObjs)
						{
							// Each box that has a PhotonView sends the "getThisItem" RPC before
							// the level changes.
							if (box.GetComponent<PhotonView>())
							{
								box.GetComponent<PhotonView>().RPC("getThisItem", (PhotonPlayer)null, (object[])null);
							}
						}
						// Every border hand-off loads the same level, "maptest". The chosen
						// command on the config object is what tells the next scene how to start.
						PhotonNetwork.LoadLevel("maptest");
					}
				}
			}
			// The timer text is looked up by name each frame until it is found.
			if (m_timerText == null)
			{
				GameObject timerTextObj = GameObject.Find("TimerText");
				if (timerTextObj)
				{
					m_timerText = timerTextObj.GetComponent<UnityEngine.UI.Text>();
				}
			}
			if (GDataClassScript.Instance.m_gameMode == 0)
			{
				// Game mode 0 allows 300 seconds, measured in unscaled time, so Time.timeScale
				// does not affect it. For example, 125.7 seconds played truncates to 125, and the
				// timer shows formatTime(175).
				if ((int)(Time.unscaledTime - m_playedTimer) >= 300)
				{
					if (m_player)
					{
						// When time runs out, the player gets onUnattack with 1000, and m_player
						// is set to null, so later frames skip the blocks that need the player.
						m_player.GetComponent<PlayerScript>().onUnattack(null, 1000f, null, string.Empty);
						m_player = null;
					}
					if (m_timerText)
					{
						m_timerText.text = formatTime(0);
					}
				}
				else if (m_timerText)
				{
					m_timerText.text = formatTime(300 - (int)(Time.unscaledTime - m_playedTimer));
				}
			}
			if (m_useCustLight)
			{
				updateObjLight();
			}
			// Setting m_mapItemsListLoaded to 1 makes this block place the items once, and it is
			// reset at once. Each entry's x, y and lid are used, and its "layer" value is read and
			// thrown away. A missing or non-numeric x or y makes int.Parse throw.
			if (m_mapItemsListLoaded == 1)
			{
				m_mapItemsListLoaded = 0;
				foreach (Dictionary<string, string> mapItems in m_mapItemsList)
				{
					mapItems.TryGetValue("x", out string value);
					mapItems.TryGetValue("y", out string value2);
					mapItems.TryGetValue("layer", out string _);
					mapItems.TryGetValue("lid", out string value3);
					putItemAtUseLid(int.Parse(value), int.Parse(value2), value3, -1, 1);
				}
			}
		}
		if (m_mode == 3 || m_mode == 4)
		{
			// Each loaded entry creates one coins bag from Resources, with its count and server
			// item id set. It is placed at the centre of its tile with z -1. For example, x "3"
			// with tile width 1 gives x 3.5.
			if (m_coinsBagsListLoaded == 1)
			{
				m_coinsBagsListLoaded = 0;
				foreach (Dictionary<string, string> coinsBags in m_coinsBagsList)
				{
					GameObject coinsBag = (GameObject)Resources.Load("item/reward/coinsBag");
					coinsBag = Object.Instantiate(coinsBag);
					coinsBags.TryGetValue("x", out string value4);
					coinsBags.TryGetValue("y", out string value5);
					coinsBags.TryGetValue("count", out string value6);
					coinsBags.TryGetValue("itemid", out string value7);
					coinsBag.GetComponent<RewardCommonScript>().m_count = long.Parse(value6);
					coinsBag.GetComponent<RewardCommonScript>().m_serverItemID = value7;
					coinsBag.transform.position = new Vector3(float.Parse(value4) * m_tiledWdith + m_tiledWdith / 2f, float.Parse(value5) * m_tiledHeight + m_tiledHeight / 2f, -1f);
				}
			}
		}
		// touchMode is only ever set to true here. Once any touch has been seen, mouse panning in
		// the editor stays off.
		if (Input.touchCount > 0)
		{
			touchMode = true;
		}
		if (m_mode > 1 && m_gameMode == 2)
		{
			if (m_resUI == null)
			{
				m_resUI = GameObject.Find("NewUIAndButton");
			}
			// Taps over the "NewUIAndButton" UI do not move the player.
			if (m_resUI && CheckGuiRaycastObjects(m_resUI))
			{
				return;
			}
			if (m_moveByTiled)
			{
				if (m_moveUseScreenTouch)
				{
					if (Input.GetMouseButtonDown(0))
					{
						m_mouseDownPos = Input.mousePosition;
					}
					if (Input.GetMouseButtonUp(0))
					{
						Vector3 mousePosition = Input.mousePosition;
						// A release more than one pixel from the press is a swipe, and its
						// direction is taken from the press point to the release point.
						if (Vector3.Distance(mousePosition, m_mouseDownPos) > 1f)
						{
							float lineAngle = GDataClassScript.Instance.getLineAngle(m_mouseDownPos.x, m_mouseDownPos.y, mousePosition.x, mousePosition.y);
							// The angle picks one neighbouring tile: [315,45) is x+1, [45,135) is
							// y+1, [135,225) is x-1, and [225,315) is y-1. For example, a swipe at
							// 100° steps one tile up in y.
							if (lineAngle >= 315f || lineAngle < 45f)
							{
								onMoveToTiled((int)(m_player.transform.position.x / m_tiledWdith) + 1, (int)(m_player.transform.position.y / m_tiledHeight));
							}
							if (lineAngle >= 225f && lineAngle < 315f)
							{
								onMoveToTiled((int)(m_player.transform.position.x / m_tiledWdith), (int)(m_player.transform.position.y / m_tiledHeight) - 1);
							}
							if (lineAngle >= 135f && lineAngle < 225f)
							{
								onMoveToTiled((int)(m_player.transform.position.x / m_tiledWdith) - 1, (int)(m_player.transform.position.y / m_tiledHeight));
							}
							if (lineAngle >= 45f && lineAngle < 135f)
							{
								onMoveToTiled((int)(m_player.transform.position.x / m_tiledWdith), (int)(m_player.transform.position.y / m_tiledHeight) + 1);
							}
						}
						else
						{
							// A tap without a swipe uses the angle from the player to the tapped
							// game point, with the same four sectors.
							float lineAngle2 = GDataClassScript.Instance.getLineAngle(m_player.transform.position.x, m_player.transform.position.y, screenXtoGame(mousePosition.x), screenYtoGame(mousePosition.y));
							if (lineAngle2 >= 315f || lineAngle2 < 45f)
							{
								onMoveToTiled((int)(m_player.transform.position.x / m_tiledWdith) + 1, (int)(m_player.transform.position.y / m_tiledHeight));
							}
							if (lineAngle2 >= 225f && lineAngle2 < 315f)
							{
								onMoveToTiled((int)(m_player.transform.position.x / m_tiledWdith), (int)(m_player.transform.position.y / m_tiledHeight) - 1);
							}
							if (lineAngle2 >= 135f && lineAngle2 < 225f)
							{
								onMoveToTiled((int)(m_player.transform.position.x / m_tiledWdith) - 1, (int)(m_player.transform.position.y / m_tiledHeight));
							}
							if (lineAngle2 >= 45f && lineAngle2 < 135f)
							{
								onMoveToTiled((int)(m_player.transform.position.x / m_tiledWdith), (int)(m_player.transform.position.y / m_tiledHeight) + 1);
							}
						}
					}
				}
				else
				{
					// In tap-to-tile mode, only a press frame is handled. Presses are ignored
					// while the player is still stepping between tiles.
					if (!Input.GetMouseButtonDown(0))
					{
						return;
					}
					PlayerScript playerScript = m_player.GetComponent<PlayerScript>();
					if (playerScript.m_moveByTiled && playerScript.m_movingByTiled != 0)
					{
						return;
					}
					Vector2 tapPos = Input.mousePosition;
					int x = (int)(GDataClassScript.Instance.screenXtoGame(tapPos.x) / m_tiledWdith);
					int y = (int)(GDataClassScript.Instance.screenYtoGame(tapPos.y) / m_tiledHeight);
					onMoveToTiled(x, y);
				}
			}
			else
			{
				Vector2 stickPos = new Vector2();
				if (Input.GetMouseButtonDown(0))
				{
					stickPos = Input.mousePosition;
					// Screen positions are scaled to a 1960×1080 space. A press below x 1000 and y
					// 800 in that space takes the stick. For example, a touch at (300,200) on a
					// 1280×720 screen maps to (459.4, 300), which is inside.
					stickPos = new Vector2(stickPos.x / (float)Screen.width * 1960f, stickPos.y / (float)Screen.height * 1080f);
					if (stickPos.x < 1000f && stickPos.y < 800f)
					{
						// m_conButtonT is -1 when the mouse owns the stick and fingerId + 1 when a
						// touch owns it, so 0 can mean the stick is free. Finger 0 is stored as 1.
						m_conButtonT = -1;
					}
				}
				if (Input.GetMouseButtonUp(0))
				{
					m_conButtonT = 0;
					if (m_player)
					{
						m_player.GetComponent<PlayerScript>().m_targetPos = new Vector3(0f, 0f, 0f);
					}
				}
				if (Input.touchCount > 0)
				{
					Touch[] touches = Input.touches;
					foreach (Touch touch in touches)
					{
						if (touch.phase == TouchPhase.Began)
						{
							stickPos = touch.position;
							stickPos = new Vector2(stickPos.x / (float)Screen.width * 1960f, stickPos.y / (float)Screen.height * 1080f);
							if (stickPos.x < 1000f && stickPos.y < 800f)
							{
								m_conButtonT = touch.fingerId + 1;
							}
						}
						// Only the finger that owns the stick can free it when it ends, and the
						// player's target is reset to zero.
						if (touch.phase == TouchPhase.Ended && touch.fingerId == m_conButtonT - 1)
						{
							m_conButtonT = 0;
							m_player.GetComponent<PlayerScript>().m_targetPos = new Vector3(0f, 0f, 0f);
						}
					}
				}
				if (m_playerInfo == null && m_player)
				{
					m_playerInfo = m_player.GetComponent<PlayerScript>();
				}
				if (m_conButtonT != 0 && m_player)
				{
					if (m_conButtonT > 0)
					{
						int fingerFound = 0;
						Touch[] touches = Input.touches;
						foreach (Touch touch2 in touches)
						{
							if (touch2.fingerId == m_conButtonT - 1)
							{
								stickPos = touch2.position;
								fingerFound = 1;
							}
						}
						// If the owning finger is not among this frame's touches, the frame ends
						// without steering.
						if (fingerFound == 0)
						{
							return;
						}
					}
					if (m_conButtonT < 0)
					{
						stickPos = Input.mousePosition;
					}
					stickPos = new Vector2(stickPos.x / (float)Screen.width * 1960f, stickPos.y / (float)Screen.height * 1080f);
					if (GDataClassScript.Instance.m_viewMode == 0 && m_conButton)
					{
						float lineAngle3 = GDataClassScript.Instance.getLineAngle(m_conButtonPos.x, m_conButtonPos.y, stickPos.x, stickPos.y);
						float lineLen = GDataClassScript.Instance.getLineLen(m_conButtonPos.x, m_conButtonPos.y, stickPos.x, stickPos.y);
						// The knob is drawn at most 160 units from its rest point, however far the
						// finger moves.
						if (lineLen > 160f)
						{
							lineLen = 160f;
						}
						Vector2 linePosByAngle = GDataClassScript.Instance.getLinePosByAngle(lineLen, lineAngle3);
						m_conButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(linePosByAngle.x + m_conButtonPos.x, linePosByAngle.y + m_conButtonPos.y);
						if (m_player)
						{
							m_playerInfo.m_gameMode = 2;
							// The player is aimed 10 units from its current position along the
							// stick's angle. The stick's distance sets the knob only, not the
							// speed.
							Vector2 linePosByAngle2 = GDataClassScript.Instance.getLinePosByAngle(10f, lineAngle3);
							if (m_playerInfo)
							{
								m_playerInfo.m_targetPos = m_player.transform.position + new Vector3(linePosByAngle2.x, linePosByAngle2.y);
							}
						}
					}
					if (GDataClassScript.Instance.m_viewMode == 1)
					{
						float lineAngle4 = GDataClassScript.Instance.getLineAngle(m_conButtonPos.x, m_conButtonPos.y, stickPos.x, stickPos.y);
						float lineLen2 = GDataClassScript.Instance.getLineLen(m_conButtonPos.x, m_conButtonPos.y, stickPos.x, stickPos.y);
						if (lineLen2 > 160f)
						{
							lineLen2 = 160f;
						}
						Vector2 linePosByAngle3 = GDataClassScript.Instance.getLinePosByAngle(lineLen2, lineAngle4);
						m_conButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(linePosByAngle3.x + m_conButtonPos.x, linePosByAngle3.y + m_conButtonPos.y);
						if (m_player)
						{
							m_playerInfo.m_gameMode = 2;
							Vector2 linePosByAngle4 = GDataClassScript.Instance.getLinePosByAngle(10f, lineAngle4);
							if (m_playerInfo)
							{
								m_playerInfo.m_targetPos = m_player.transform.position + new Vector3(linePosByAngle4.x, linePosByAngle4.y);
							}
						}
					}
				}
				else
				{
					// With no owner, the knob goes back to rest, and the player's target and
					// velocity are zeroed, so the player stops.
					if (m_conButton)
					{
						m_conButton.GetComponent<RectTransform>().anchoredPosition = m_conButtonPos;
					}
					m_playerInfo.m_targetPos = new Vector3(0f, 0f, 0f);
					if (m_playerInfo.m_body)
					{
						m_playerInfo.m_body.velocity = new Vector2(0f, 0f);
					}
				}
			}
		}
		if (m_mode != 1)
		{
			return;
		}
		// m_resTimer is a countdown in frames that keeps editor input idle while it is positive.
		if (m_resTimer > 0)
		{
			m_resTimer--;
			return;
		}
		// Editing needs m_canEdit, and no input is taken while the pointer is over m_resUI.
		if (!m_canEdit || CheckGuiRaycastObjects(m_resUI))
		{
			return;
		}
		// Scrolling down calls cameraZoomIn, and scrolling up calls cameraZoomOut.
		if (Input.GetAxis("Mouse ScrollWheel") < 0f)
		{
			cameraZoomIn();
		}
		else if (Input.GetAxis("Mouse ScrollWheel") > 0f)
		{
			cameraZoomOut();
		}
		// A press is a single touch in its Began phase or a left mouse press. The mouse position
		// wins if both happen in the same frame.
		if (Input.GetMouseButtonDown(0) || Input.touchCount == 1)
		{
			int pressed = 0;
			Vector2 pressPos = new Vector2();
			if (Input.touchCount == 1)
			{
				Touch touch3 = Input.touches[0];
				if (touch3.phase == TouchPhase.Began)
				{
					pressed = 1;
					pressPos = touch3.position;
				}
			}
			if (Input.GetMouseButtonDown(0))
			{
				pressPos = Input.mousePosition;
				pressed = 1;
			}
			if (pressed == 1)
			{
				// While the resource menu is showing, the first press only closes it and paints
				// nothing.
				if (m_resMenuShowing != 0)
				{
					m_resMenuShowing = 0;
					updateUIStatus();
					return;
				}
				else
				{
					m_mouseLBMoving = 1;
					m_lastMousePos = pressPos;
					m_mouseDownPos = pressPos;
				}
			}
		}
		if (Input.GetMouseButtonUp(0) || Input.touchCount == 1)
		{
			int released = 0;
			Vector2 releasePos = new Vector2();
			if (Input.touchCount == 1)
			{
				Touch touch4 = Input.touches[0];
				if (touch4.phase == TouchPhase.Ended)
				{
					released = 1;
					releasePos = touch4.position;
				}
			}
			if (Input.GetMouseButtonUp(0))
			{
				releasePos = Input.mousePosition;
				released = 1;
			}
			if (released == 1)
			{
				if (m_mouseLBMoving == 1)
				{
					m_mouseLBMoving = 0;
				}
				// A release more than 30 pixels from the press point counts as a drag and edits
				// nothing.
				if (Vector2.Distance(Input.mousePosition, m_mouseDownPos) > 30f)
				{
					return;
				}
				// The press point is moved far away, so a release with no new press fails the
				// 30-pixel test.
				m_mouseDownPos = new Vector2(-10000f, -10000f);
				if (m_canEdit)
				{
					float gameX = releasePos.x;
					gameX = screenXtoGame(gameX);
					float gameY = releasePos.y;
					gameY = screenYtoGame(gameY);
					// Tiles are measured from the map root. For example, game x 7.8 with root x 2
					// and tile width 1 gives tile 5. Values outside the grid are ignored.
					int tileX = (int)((gameX - base.gameObject.transform.position.x) / m_tiledWdith);
					int tileY = (int)((gameY - base.gameObject.transform.position.y) / m_tiledHeight);
					if (tileX >= 0 && tileX < m_width && tileY >= 0 && tileY < m_height)
					{
						// A negative m_curResIndex means erase, so the tile is cleared. Otherwise
						// the current resource is drawn.
						if (m_curResIndex < 0)
						{
							clearThisTiled(tileX, tileY);
						}
						else
						{
							drawAtTiled(tileX, tileY, null);
						}
					}
				}
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			m_mouseLBMoving = 0;
			m_lastMousePos.x = screenXtoGame(Input.mousePosition.x);
			m_lastMousePos.y = screenYtoGame(Input.mousePosition.y);
		}
		// A pan starts on a right mouse press, or when two touches are down and the first is in
		// its Began phase. The lower of the two touches, the one with the smaller y, is used as
		// the anchor.
		if (Input.GetMouseButtonDown(1) || Input.touchCount == 2)
		{
			int panStarted = 0;
			Vector2 panStartPos = new Vector2();
			if (Input.touchCount == 2)
			{
				Touch touch5 = Input.touches[0];
				if (touch5.phase == TouchPhase.Began)
				{
					panStarted = 1;
					panStartPos = touch5.position;
					if (Input.touches[1].position.y < Input.touches[0].position.y)
					{
						panStartPos = Input.touches[1].position;
					}
				}
			}
			else if (Input.GetMouseButtonDown(1))
			{
				panStartPos = Input.mousePosition;
				panStarted = 1;
			}
			if (panStarted == 1)
			{
				m_mouseMoving = 1;
				m_lastMousePos.x = screenXtoGame(panStartPos.x);
				m_lastMousePos.y = screenYtoGame(panStartPos.y);
				if (Input.touchCount == 2)
				{
					Debug.Log("GetMouseButtonDown x1: " + Input.touches[0].position.x + " y1: " + Input.touches[0].position.y);
					Debug.Log("GetMouseButtonDown x2: " + Input.touches[1].position.x + " y2: " + Input.touches[1].position.y);
					Debug.Log("GetMouseButtonDown x1: " + screenXtoGame(Input.touches[0].position.x) + " y1: " + screenYtoGame(Input.touches[0].position.y));
					Debug.Log("GetMouseButtonDown x2: " + screenXtoGame(Input.touches[1].position.x) + " y2: " + screenYtoGame(Input.touches[1].position.y));
				}
			}
		}
		if (Input.touchCount == 2)
		{
			int bothMoved = 0;
			Vector2 anchorPos = new Vector2();
			Touch touch6 = Input.touches[0];
			anchorPos = touch6.position;
			if (Input.touches[1].position.y < Input.touches[0].position.y)
			{
				anchorPos = Input.touches[1].position;
			}
			if (Input.touches[0].phase == TouchPhase.Moved && Input.touches[1].phase == TouchPhase.Moved)
			{
				bothMoved = 1;
			}
			if (bothMoved == 1)
			{
				Vector2 anchorGamePos;
				anchorGamePos.x = screenXtoGame(anchorPos.x);
				anchorGamePos.y = screenYtoGame(anchorPos.y);
				Debug.Log("m_lastMousePos x: " + m_lastMousePos.x + " y: " + m_lastMousePos.y);
				Debug.Log("point x1: " + anchorGamePos.x + " y1: " + anchorGamePos.y);
				Debug.Log("x1: " + Input.touches[0].position.x + " y1: " + Input.touches[0].position.y);
				Debug.Log("x2: " + Input.touches[1].position.x + " y2: " + Input.touches[1].position.y);
				Debug.Log("x1: " + screenXtoGame(Input.touches[0].position.x) + " y1: " + screenYtoGame(Input.touches[0].position.y));
				Debug.Log("x2: " + screenXtoGame(Input.touches[1].position.x) + " y2: " + screenYtoGame(Input.touches[1].position.y));
				// The camera moves against the anchor's motion, so the point under the finger
				// stays put. For example, an anchor that moves from (10,5) to (10.4,5.1) shifts
				// the camera by (-0.4,-0.1). Jumps of 3 units or more are only recorded, and the
				// camera does not move.
				if (Vector2.Distance(anchorGamePos, m_lastMousePos) < 3f)
				{
					Camera.main.transform.position -= new Vector3(anchorGamePos.x - m_lastMousePos.x, anchorGamePos.y - m_lastMousePos.y, 0f);
				}
				m_lastMousePos.x = screenXtoGame(anchorPos.x);
				m_lastMousePos.y = screenYtoGame(anchorPos.y);
				updateCameraPos();
			}
		}
		else if (m_mouseMoving == 1 && !touchMode)
		{
			int mouseMoved = 0;
			Vector2 mousePos = new Vector2();
			mousePos = Input.mousePosition;
			mouseMoved = 1;
			if (mouseMoved == 1)
			{
				Vector2 mouseGamePos;
				mouseGamePos.x = screenXtoGame(mousePos.x);
				mouseGamePos.y = screenYtoGame(mousePos.y);
				if (Vector2.Distance(mouseGamePos, m_lastMousePos) < 3f)
				{
					Camera.main.transform.position -= new Vector3(mouseGamePos.x - m_lastMousePos.x, mouseGamePos.y - m_lastMousePos.y, 0f);
				}
				m_lastMousePos.x = screenXtoGame(mousePos.x);
				m_lastMousePos.y = screenYtoGame(mousePos.y);
				updateCameraPos();
			}
		}
		// The rest of the method only ends a pan. It runs on a right mouse release, or while two
		// touches are down.
		if (!Input.GetMouseButtonUp(1) && Input.touchCount != 2)
		{
			return;
		}
		int panEnded = 0;
		Vector2 panEndPos = new Vector2();
		if (Input.touchCount == 2)
		{
			Touch touch7 = Input.touches[0];
			// A two-touch pan ends when the first touch is in its Ended phase. The lower touch's
			// position is stored as the last point.
			if (touch7.phase == TouchPhase.Ended)
			{
				panEnded = 1;
				panEndPos = touch7.position;
				if (Input.touches[1].position.y < Input.touches[0].position.y)
				{
					panEndPos = Input.touches[1].position;
				}
			}
		}
		else if (Input.GetMouseButtonUp(1))
		{
			panEndPos = Input.mousePosition;
			panEnded = 1;
		}
		if (panEnded == 1)
		{
			m_mouseMoving = 0;
			m_lastMousePos.x = screenXtoGame(panEndPos.x);
			m_lastMousePos.y = screenYtoGame(panEndPos.y);
		}
	}
}
