/*
 * Handles taps on map tiles and persists the map. onMoveToTiled looks at the tapped cell. From
 * what sits there it either walks the player to it, crosses to a neighbouring scene, starts a
 * fight, opens a dialog, or interacts with boxes, bushes, caves and notes. pickTiled returns the
 * topmost filled layer of a cell. saveToPath writes the layer grid, per-cell config, used
 * resources and pen palette to an XML file. loadMapItemsFromServer and saveMapItemsToServer read
 * and write per-tile records in the LeanCloud "MapTileds" class through asynchronous tasks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using LeanCloud;
using LitJson;
using System.Linq;


public partial class AutoMapShowScript : MonoBehaviour
{
	/// <summary>
	/// Entry point for a tile tap; c_x and c_y may lie outside the map, which is how scene exits
	/// are triggered. Most branches return early, and any tap that reaches the end sets the
	/// player's walk target to the tapped tile.
	/// </summary>
	public void onMoveToTiled(int c_x, int c_y)
	{
		PlayerScript player = m_player.GetComponent<PlayerScript>();

		// While the player is fighting an enemy that cannot be interrupted, the tap is refused
		// before any state is cleared, so the fight carries on.
		if( player.m_attackinScene != 0 && player.m_target && player.m_target.tag == "enemy")
		{
			EnemyCommonScript enemy = player.m_target.GetComponent<EnemyCommonScript>();
			if( enemy && !enemy.m_canBreakWhenAttack)
			{
				GDataClassScript.Instance.showNote("In battle, unable to operate");
				return;
			}

		}
		// Dropping the old target here means a plain walk does not keep attacking; the enemy and
		// box branches below set a new one.
		player.m_target = null;

		if( m_gridRoot)
		{
			m_gridRoot.SetActive(false);
		}

		// Clears the current move/command selection so an earlier selection is not acted on after
		// the tap.
		m_curMoveObj = null;
		m_curCommandObjLid = null;
		m_curCommandObjLidT = false;

		
		// Facing only changes when the tap is left or right of the player; a tap in the same
		// column keeps the previous faceT, which Flip reapplies.
		if( getPlayerTiledPos().x < c_x)
		{
			player.faceT = 1.0f;
		}
		if( getPlayerTiledPos().x > c_x)
		{
			player.faceT = -1.0f;
		}
		player.Flip(player.faceT);

		// 指示窗口也关掉
		if( m_commonDlg)
		{
			CommonDlgScript script = m_commonDlg.GetComponent<CommonDlgScript>();
			script.hideThis();
		}



		// Off-map checks run top, bottom, left, right, so a corner tap such as (-1, -1) is handled
		// as a bottom exit. The walk target is only set if toOtherScene accepts the move, and it
		// is the centre of the off-map tile, just past the edge.
		if( c_y >= m_height)
		{
			if( toOtherScene("t") )
			{
				player.m_targetPos = new Vector2(c_x * m_tiledWdith + m_tiledWdith / 2, c_y * m_tiledHeight + m_tiledHeight / 2);
			}
			return;
		}
		if( c_y < 0)
		{
			if( toOtherScene("b"))
			{
				player.m_targetPos = new Vector2(c_x * m_tiledWdith + m_tiledWdith / 2, c_y * m_tiledHeight + m_tiledHeight / 2);
			}
			return;
		}
		if( c_x < 0)
		{
			if( toOtherScene("l"))
			{
				player.m_targetPos = new Vector2(c_x * m_tiledWdith + m_tiledWdith / 2, c_y * m_tiledHeight + m_tiledHeight / 2);
			}
			return;
		}
		if( c_x >= m_width)
		{
			if( toOtherScene("r"))
			{
				player.m_targetPos = new Vector2(c_x * m_tiledWdith + m_tiledWdith / 2, c_y * m_tiledHeight + m_tiledHeight / 2);
			}
			return;
		}


		// From here on, what happens depends on what occupies the tapped cell; an empty cell skips
		// straight to the walk at the end.
		DrawableItemScript tiledObj = getItemOnTiled(c_x, c_y);
		if( tiledObj)
		{
			// 点击攻击
			if( tiledObj.m_resSceneIndex == "e" || tiledObj.m_resSceneIndex == "boss")
			{
				GameObject enemy = tiledObj.gameObject;
				EnemyCommonScript enemyScript = enemy.GetComponent<EnemyCommonScript>();
				// A boss also makes the main camera follow the enemy, in addition to starting the
				// fight.
				if( tiledObj.m_resSceneIndex == "boss")
				{
					Camera.main.GetComponent<CameraConMainScript>().setOtherTarget(enemy, 2);
				}

				// Both sides target each other and start attacking. The enemy is turned to face
				// the player, so a player facing 1 gives the enemy -1.
				if( enemyScript)
				{
					player.m_target = enemy;
					player.startAttack();
					
					enemyScript.m_target = m_player;
					enemyScript.startAttack();
					
					enemyScript.faceT = player.faceT * -1.0f;
					enemyScript.Flip(enemyScript.faceT);
				}
				return;
			}

			// 点击开门
			if( tiledObj.m_resSceneIndex == "store")
			{
				GameObject door = tiledObj.gameObject;
				Animator anim = door.GetComponent<Animator>();
				// Doors are opened through the Animator "status" parameter, and the player does
				// not walk onto the door tile.
				if( anim)
				{
					anim.SetInteger("status", 1);
				}
				return;
			}

			// 点击宝箱
			if( tiledObj.m_resSceneIndex == "b_reward")
			{
				Debug.Log("宝箱");
				GameObject obj = tiledObj.gameObject;
				if( obj)
				{
					BoxScript script = obj.GetComponent<BoxScript>();
					script.onUnattack(m_player, 1000, null, string.Empty);
				}
				return;
			}

			// 点击奖励
			if( tiledObj.m_type == "reward" && tiledObj.m_resSceneIndex != "cave" && tiledObj.m_resSceneIndex != "caveLocked" && tiledObj.m_resSceneIndex != "note")
			{
				Debug.Log("宝箱");
				GameObject obj = tiledObj.gameObject;

				if( obj)
				{
					RewardCommonScript script = obj.GetComponent<RewardCommonScript>();

					// "maker" rewards pause the game (timeScale 0) and open an item list instead
					// of being collected.
					if( script.m_type == "maker" )
					{
						Time.timeScale = 0;
						GameObject src = (GameObject)Resources.Load("UIItemListDlg");
						if( src)
						{
							src = (GameObject)GameObject.Instantiate(src);
							if( m_gameMode == 1)
							{
								src.transform.parent = m_RPGGameUI.transform;
							}
							else
								src.transform.parent = m_gameMode1UI.transform;

							GDataClassScript.Instance.handleUI(src);

							src.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
							src.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

							src.GetComponentInChildren<ItemListScript>().m_ui = m_gameMode1UI;


							// The item list comes from the "itemList" JSON string of this tile's
							// resource; each array entry's "item" field becomes one row.
							string itemList = m_resManager.getString(m_resManager.getIndexByLid(tiledObj.m_lid), "itemList" );
							Debug.Log(itemList);
							JsonData items = JsonMapper.ToObject( itemList);
							Debug.Log( items.ToJson() );

							if( items != null && items.Count >= 0)
							{
								for(int i=0;i<items.Count;i++)
								{
									JsonData data = items[i];

									src.GetComponentInChildren<ItemListScript>().addItem(data["item"].ToString());
								}
							}
						}

						return;
					}
					// There is no return after collecting, so control falls through the later
					// checks. It ends with walking to the tile unless a later branch returns.
					player.getReward(obj);

				}
			}

			// With the key, this opens the same "cave" confirmation dialog as the cave branch.
			// With no return, control then reaches the walk at the end.
			if( tiledObj.m_resSceneIndex == "caveLocked")
			{
				Debug.Log("奖励");
				if( !player.m_haveKey)
				{
					GDataClassScript.Instance.showNote("You do not possess the key");
				}
				else
				{
					GameObject src = (GameObject)Resources.Load("ui/UICommonDlg");
					if( src)
					{
						src = (GameObject)GameObject.Instantiate(src);

						if( m_gameMode == 1)
						{
							src.transform.parent = m_RPGGameUI.transform;
						}
						else
							src.transform.parent = m_gameMode1UI.transform;
						
						GDataClassScript.Instance.handleUI(src);

						src.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
						src.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

						// Kept in m_commonDlg so the next tap hides it through the block near the
						// top of this method.
						m_commonDlg = src;

						AutoShowForUI aui = src.AddComponent<AutoShowForUI>();
						// The dialog is then moved to (0, -400) by MoveToScriptForUI.
						aui.setTime(0.1f, 1.0f, true);

						MoveToScriptForUI msui = src.AddComponent<MoveToScriptForUI>();
						msui.m_dest = new Vector2(0, -400);

						CommonDlgScript script = src.GetComponent<CommonDlgScript>();
						if( script)
						{
							script.m_tag = "cave";
							script.m_title.text = GDataClassScript.Instance.getStr("Now go to the next storey?");
							script.m_buttonText.text = GDataClassScript.Instance.getStr("Ok");
						}
					}
				}
			}

			if( tiledObj.m_resSceneIndex == "cave")
			{
				Debug.Log("奖励");
				// 是否有保存的点
				if( ScenePosManagerScript.getCheckPoints().Count <= 0)
				{
					GameObject src = (GameObject)Resources.Load("ui/UICommonDlg");
					if( src)
					{
						src = (GameObject)GameObject.Instantiate(src);

						if( m_gameMode == 1)
						{
							src.transform.parent = m_RPGGameUI.transform;
						}
						else
							src.transform.parent = m_gameMode1UI.transform;

						GDataClassScript.Instance.handleUI(src);

						src.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
						src.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

						m_commonDlg = src;

						AutoShowForUI aui = src.AddComponent<AutoShowForUI>();
						aui.setTime(0.1f, 1.0f, true);

						MoveToScriptForUI msui = src.AddComponent<MoveToScriptForUI>();
						msui.m_dest = new Vector2(0, -400);

						CommonDlgScript script = src.GetComponent<CommonDlgScript>();
						if( script)
						{
							script.m_tag = "cave";
							script.m_title.text = GDataClassScript.Instance.getStr("Now go to the next storey?");
							script.m_buttonText.text = GDataClassScript.Instance.getStr("Ok");

						}
					}
				}
				else
				{
					Time.timeScale = 0;
					GameObject src = (GameObject)Resources.Load("UILevelSelectDlg");
					if( src)
					{
						src = (GameObject)GameObject.Instantiate(src);

						if( m_gameMode == 1)
						{
							src.transform.parent = m_RPGGameUI.transform;
						}
						else
							src.transform.parent = m_gameMode1UI.transform;

						GDataClassScript.Instance.handleUI(src);

						src.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

						// The scale depends on screen aspect ratio. At 1080x1920, height/width is
						// about 1.78, so the scale stays 1. At 768x1024 it is about 1.33, so the
						// dialog shrinks to 0.8.
						if( (float)Screen.height / (float)Screen.width < 1.7333333f)
						{
							src.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1);
						}
						else
						{
							src.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
						}
					}
				}
				return;

			}

			// Stairs always pause the game and open level select, with no checkpoint check.
			if( tiledObj.m_resSceneIndex == "stair" )
			{
				Time.timeScale = 0;
				GameObject src = (GameObject)Resources.Load("UILevelSelectDlg");
				if( src)
				{
					src = (GameObject)GameObject.Instantiate(src);

					if( m_gameMode == 1)
					{
						src.transform.parent = m_RPGGameUI.transform;
					}
					else
						src.transform.parent = m_gameMode1UI.transform;

					GDataClassScript.Instance.handleUI(src);

					src.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

					if( (float)Screen.height / (float)Screen.width < 1.7333333f)
					{
						src.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1);
					}
					else
					{
						src.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
					}
				}
				return;
			}


			// Breakable objects need a weapon item. If the box names a tool type, the player's
			// item type must match it. When there is no BoxScript, the attack starts without these
			// checks.
			if( tiledObj.m_resSceneIndex == "b" || tiledObj.m_resSceneIndex == "ck" || tiledObj.m_resSceneIndex == "b_tiled" || tiledObj.m_resSceneIndex == "res" )
			{
				Debug.Log("木箱");
				GameObject box = tiledObj.gameObject;
				if( box)
				{
					BoxScript script = box.GetComponent<BoxScript>();

					if( script)
					{
						if( player.m_itemSwordInfo == null)
						{
							GDataClassScript.Instance.showNote(GDataClassScript.Instance.getStr("Missing item:") + " Axe" );
							return;
						}
						if( script.m_toolType.Length > 0 && script.m_toolType != player.m_itemSwordInfo.m_type)
						{
							GDataClassScript.Instance.showNote(GDataClassScript.Instance.getStr("Missing item:") + " Axe" );
							return;
						}
					}
					player.m_target = box;
					player.startAttack();
					
				}
				return;	
			}
			if( tiledObj.m_resSceneIndex == "gr")
			{
				GameObject go = tiledObj.gameObject;
				ItemCommonScript script = go.GetComponent<ItemCommonScript>();
				// A bush hiding an enemy spawns it instead of dropping it. The enemy's lid is read
				// first, then the reward is cleared, so onUnattack destroys the bush without
				// handing the enemy out as loot.
				if( script.m_rewardCount > 0 && script.m_reward && script.m_reward.tag == "enemy")
				{
					string tempLid = script.m_reward.GetComponent<DrawableItemScript>().m_lid;

					script.m_reward = null;
					script.m_rewardCount = 0;
					script.onUnattack(m_player, 1000, player, string.Empty);

					// The enemy is placed on the bush's own cell, with an effect object at the
					// tile centre at z -5.
					putItemAtUseLid(c_x, c_y, tempLid, -1, 1);
					putObjectToScene("lgeffectf", new Vector3(c_x * m_tiledWdith + m_tiledWdith / 2, c_y * m_tiledHeight + m_tiledHeight / 2, -5) );

					GDataClassScript.Instance.showNote("A beast jumped out of the bush");
					return;
				}

				// A bush holding an ordinary reward drops it via onPutReward. There is no return,
				// so the player then walks onto the bush tile.
				if( script.m_rewardCount > 0 && script.m_reward && script.m_reward.tag == "reward")
				{
					script.onPutReward();
					GDataClassScript.Instance.showNote("在草丛中捡到了一些东西");
				}


				
				
			}

			// Note tiles open a mission dialog for "serverMsg" or a feedback dialog for
			// "feedback". Any other command does nothing, but the tap still returns without moving
			// the player.
			if( tiledObj.m_resSceneIndex == "note")
			{
				GameObject go = tiledObj.gameObject;
				ShowTextDlgScript script = go.GetComponent<ShowTextDlgScript>();
				if( script)
				{
					if( script.m_command == "serverMsg")
					{
						Time.timeScale = 0;
						GameObject src = (GameObject)Resources.Load("MissionDlg");
						if( src)
						{
							src = (GameObject)GameObject.Instantiate(src);
							if( m_gameMode == 1)
							{
								src.transform.parent = m_RPGGameUI.transform;
							}
							else
								src.transform.parent = m_gameMode1UI.transform;

							GDataClassScript.Instance.handleUI(src);

							src.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
							if( (float)Screen.height / (float)Screen.width < 1.7333333f)
							{
								src.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1);
							}
							else
							{
								src.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
							}
						}
					}

					if( script.m_command == "feedback")
					{
						Time.timeScale = 0;
						GameObject src = (GameObject)Resources.Load("UIFeedbackDlg");
						if( src)
						{
							src = (GameObject)GameObject.Instantiate(src);
							if( m_gameMode == 1)
							{
								src.transform.parent = m_RPGGameUI.transform;
							}
							else
								src.transform.parent = m_gameMode1UI.transform;
							
							GDataClassScript.Instance.handleUI(src);

							src.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
							if( (float)Screen.height / (float)Screen.width < 1.7333333f)
							{
								src.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1);
							}
							else
							{
								src.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
							}
						}
						
					}
					
				}
				return;
			}


			

			// 捡物品
			if( tiledObj.m_resSceneIndex == "l" )
			{
				return;	
			}

			// 关卡结束
			if( tiledObj.m_resSceneIndex == "ga")
			{
				return;
			}

		}

		// Tile centre in world units: with 32x32 tiles, tile (3, 5) gives (3*32+16, 5*32+16) =
		// (112, 176).
		player.m_targetPos = new Vector2(c_x * m_tiledWdith + m_tiledWdith / 2, c_y * m_tiledHeight + m_tiledHeight / 2);


	}

	/// <summary>
	/// Reads m_layerInfos directly with no range check, so indices outside the array throw
	/// IndexOutOfRangeException.
	/// </summary>
	private DrawableItemScript pickTiledAtLayer(int c_layer, int c_x, int c_y)
	{
		return m_layerInfos[c_layer,c_x,c_y];
	}

	/// <summary>
	/// Scans from the highest layer index down to 0 and returns the first filled cell, or null when
	/// every layer is empty there.
	/// </summary>
	private DrawableItemScript pickTiled(int c_x, int c_y)
	{
		int x = c_x;
		int y = c_y;

		//所有层依次检视
		for(int i=m_layerCount-1; i>=0; i--)
		{
			DrawableItemScript item = pickTiledAtLayer(i,x,y);
			if( item)
			{
				return item;
			}
		}
		return null;
	}


	/// <summary>
	/// A null or empty c_path falls back to m_filePath, and the chosen path becomes the new
	/// m_filePath. The method returns 1 whenever it completes.
	/// </summary>
	public int saveToPath(string c_path)
	{
		string path = string.Empty;
		if( c_path != null && c_path.Length > 0)
		{
			path = c_path;
		}
		else
		{
			path = m_filePath;
		}
		m_filePath = path;
		Debug.Log("path: " + path );
		
		List<int> resListToSave = new List<int>();
		
		XmlDocument doc = new XmlDocument();

		XmlElement rootEle = doc.CreateElement("root");
		rootEle.SetAttribute("layercount", m_layerCount.ToString() );
		
		rootEle.SetAttribute("mapwidth", m_width.ToString() );
		rootEle.SetAttribute("mapheight", m_height.ToString() );
		
		rootEle.SetAttribute("tiledwidth", m_tiledWdith.ToString());
		rootEle.SetAttribute("tiledheight", m_tiledHeight.ToString());

		// Flags are stored as "1" or "0" strings rather than true/false.
		if(m_useCustLight)
		{
			rootEle.SetAttribute("custLight", "1" );
		}
		else
		{
			rootEle.SetAttribute("custLight", "0");
		}
		
		if(m_saveWhenEnter)
		{
			rootEle.SetAttribute("saveWhenEnter", "1" );
		}
		else
		{
			rootEle.SetAttribute("saveWhenEnter", "0");
		}

		if(m_saveWhenBuild)
		{
			rootEle.SetAttribute("saveWhenBuild", "1" );
		}
		else
		{
			rootEle.SetAttribute("saveWhenBuild", "0");
		}

		
		rootEle.SetAttribute("mapid", m_mapid);
		rootEle.SetAttribute("userid", m_userid);
		rootEle.SetAttribute("username", m_username);
		rootEle.SetAttribute("theme", m_mapTheme);
		
		rootEle.SetAttribute("bka", m_backgroundARes);
		rootEle.SetAttribute("bkb", m_backgroundBRes);
		rootEle.SetAttribute("bkc", m_backgroundCRes);
		rootEle.SetAttribute("bkd", m_backgroundDRes);


		// 游戏种类
		rootEle.SetAttribute("gameMode", m_gameMode.ToString());
		// 默认填充笔刷
		rootEle.SetAttribute("fillLid", m_defFillPenLid );



		// 地图文件版本
		rootEle.SetAttribute("mapver", "1");

		
		// resInfo is appended before the layers, so it comes first in the file even though it is
		// filled in last.
		XmlElement resInfoEle = doc.CreateElement("resInfo");
		rootEle.AppendChild(resInfoEle);

		for(int l=0; l<m_layerCount; l++)
		{
			XmlElement layEle = doc.CreateElement("layer");
			// Layer indices are saved relative to the main layer; with m_mainLayer 2, layer 0 is
			// written as "-2" and the main layer as "0".
			layEle.SetAttribute("index", (l - m_mainLayer).ToString());
			
			for(int y=0; y<m_height; y++)
			{
				for(int x=0; x<m_width; x++)
				{
					// Non-main layers skip empty cells (index < 0). The main layer writes every
					// cell, and empty ones get only x and y.
					if( l != m_mainLayer && m_layerArray[l,x,y] < 0)	// 背景层必须保存
					{
						continue;
					}
					XmlElement tlEle = doc.CreateElement("t");

					if(m_layerArray[l,x,y] >= 0)
					{
						var temp = m_resList[ m_layerArray[l,x,y]];
						DrawableItemScript itemScript = temp.GetComponent<DrawableItemScript>();

						// Every resource met is recorded once for resInfo, even the default fill
						// pen.
						bool findit = false;
						foreach (var item in resListToSave) {
							if( item == m_layerArray[l,x,y])
							{
								findit = true;
								break;
							}
						}
						if( findit == false){resListToSave.Add(m_layerArray[l,x,y]);}

						// Cells painted with the default fill pen are left out entirely, with no
						// element, position or config. This holds even on the main layer.
						if( itemScript.m_lid == m_defFillPenLid)
						{
							continue;
						}

						tlEle.SetAttribute("l", itemScript.m_lid);
						tlEle.SetAttribute("t", itemScript.m_resTheme);
						tlEle.SetAttribute("i", itemScript.m_resSceneIndex);

						// These configSet calls run before this cell's config is written below.
						if( itemScript.m_resSceneIndex == "store" )
						{
							if( m_layerObjs[l,x,y].GetComponent<DrawableItemScript>())
							{
								configSet(l, x, y, "itemLid", m_layerObjs[l,x,y].GetComponent<DrawableItemScript>().m_itemLid);
							}
						}
						if( itemScript.m_resSceneIndex == "note" && m_layerObjs[l,x,y].GetComponent<ShowTextDlgScript>() )
						{
							configSet(l, x, y, "noteMode", m_layerObjs[l,x,y].GetComponent<ShowTextDlgScript>().m_mode);
							configSet(l, x, y, "noteCommand", m_layerObjs[l,x,y].GetComponent<ShowTextDlgScript>().m_command);
							configSet(l, x, y, "noteText", m_layerObjs[l,x,y].GetComponent<ShowTextDlgScript>().m_text);
						}

						// The material attribute is only written when it is non-empty; the pen
						// list below writes it unconditionally.
						if (itemScript.m_mat !=null && itemScript.m_mat.Length > 0)
						{
							tlEle.SetAttribute("m", itemScript.m_mat);
						}

					}

					tlEle.SetAttribute("x", x.ToString());
					tlEle.SetAttribute("y", y.ToString());

					
					// 提供保存关卡配置
					if( m_layerConfig[l,x,y] != null)
					{
						Dictionary<string, string> targetValue = m_layerConfig[l,x,y];
						foreach( KeyValuePair<string, string> kvp in targetValue)
						{
							XmlElement tlconfEle = doc.CreateElement("config");
							
							// A "reward" config value holds a resource index and is saved as that
							// resource's lid. int.Parse throws if the value is not a number.
							if( kvp.Key == "reward" )
							{
								tlconfEle.SetAttribute("key", kvp.Key);
								tlconfEle.SetAttribute("value", getResLidByIndex(int.Parse(kvp.Value)));
							}
							else
							{
								tlconfEle.SetAttribute("key", kvp.Key);
								tlconfEle.SetAttribute("value", kvp.Value);
							}

							tlEle.AppendChild(tlconfEle);
						}
					}

					layEle.AppendChild(tlEle);
				}
				
			}

			rootEle.AppendChild(layEle);

		}

		// One res entry per distinct resource used, with its lid and last-update value, in
		// first-use order.
		for(int l=0; l<resListToSave.Count; l++)
		{
			XmlElement resEle = doc.CreateElement("res");
			DrawableItemScript itemScript = m_resList[ resListToSave[l] ].GetComponent<DrawableItemScript>();
			resEle.SetAttribute("l", itemScript.m_lid);
			resEle.SetAttribute("t", itemScript.m_lastUpdate.ToString());
			resInfoEle.AppendChild(resEle);
		}


		XmlElement penInfoEle = doc.CreateElement("penInfo");
		for(int l=0; l<m_curResList.Count; l++)
		{
			// Pen entries whose index falls outside m_resList are skipped rather than failing the
			// save.
			if( m_curResList[l] < 0 || m_curResList[l] >= m_resList.Count ){continue;}
			XmlElement tlEle = doc.CreateElement("pen");

			DrawableItemScript itemScript = m_resList[ m_curResList[l] ].GetComponent<DrawableItemScript>();
			tlEle.SetAttribute("l", itemScript.m_lid);
			tlEle.SetAttribute("t", itemScript.m_resTheme);
			tlEle.SetAttribute("i", itemScript.m_resSceneIndex);
			tlEle.SetAttribute("m", itemScript.m_mat);

			penInfoEle.AppendChild(tlEle);
		}
		rootEle.AppendChild(penInfoEle);

		//加入根节点
		doc.AppendChild(rootEle);
		doc.Save(path);
		
		GDataClassScript.Instance.showNote("Scene Saved.");

		return 1;
	}




	/// <summary>
	/// Fetches this scene's tile records for this device's identifier. The result arrives later in
	/// the continuation, so callers must poll m_mapItemsListLoaded rather than read the list right
	/// away.
	/// </summary>
	public void loadMapItemsFromServer()
	{
		if( m_mapItemsList == null)
		{
			m_mapItemsList = new List<Dictionary<string, string>>();
		}

		AVQuery<AVObject> mapTiledQuery = new AVQuery<AVObject>("MapTileds")
			.WhereEqualTo("scene", getSceneID()).WhereEqualTo("userid", SystemInfo.deviceUniqueIdentifier);
		mapTiledQuery.FindAsync().ContinueWith((coinsT) => {
			if( !coinsT.IsFaulted )
			{
				// Each record becomes a string dictionary with layer, x, y, index and lid. The
				// list is never cleared, so repeated calls append duplicates.
				foreach(AVObject temp in coinsT.Result)
				{
					AVObject current = temp;
					Dictionary<string, string> tempTiled = new Dictionary<string, string>();
					tempTiled.Add("layer", current.Get<int>("layer").ToString());
					tempTiled.Add("x", current.Get<int>("x").ToString());
					tempTiled.Add("y", current.Get<int>("y").ToString());
					tempTiled.Add("index", current.Get<string>("index"));
					tempTiled.Add("lid", current.Get<string>("lid"));

					m_mapItemsList.Add(tempTiled);
					
					Debug.Log("loadMapItemsFromServer" + current.Get<string>("lid"));
				}
				// The loaded flag is only set when at least one record exists. A failed query or
				// an empty result leaves it unchanged.
				if( m_mapItemsList.Count > 0)
				{
					m_mapItemsListLoaded = 1;
				}
			}
			
		});
	}

	/// <summary>
	/// Each call creates a new "MapTileds" object rather than updating an existing one, and the
	/// outcome is only logged.
	/// </summary>
	public void saveMapItemsToServer(int c_layer, int c_x, int c_y, string c_index, string c_lid)
	{
		AVObject lastTopScore = new AVObject ("MapTileds");
		lastTopScore ["scene"] = getSceneID();
		// The user id stored here is GDataClassScript.Instance.m_driveId, while
		// loadMapItemsFromServer filters on SystemInfo.deviceUniqueIdentifier.
		lastTopScore ["userid"] = GDataClassScript.Instance.m_driveId;
		lastTopScore ["layer"] = c_layer;
		lastTopScore ["x"] = c_x;
		lastTopScore ["y"] = c_y;
		lastTopScore ["index"] = c_index;
		lastTopScore ["lid"] = c_lid;

		lastTopScore.SaveAsync ().ContinueWith ((t1) => {
			if (!t1.IsFaulted) {
				Debug.Log ("log saved");
			} else
				Debug.Log("error: " + t1.Exception.Message.ToString());
		});
	}
}
