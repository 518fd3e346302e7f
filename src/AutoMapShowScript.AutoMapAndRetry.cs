/*
 * Builds and resets the level grid, runs the online map search, and lays out the in-game HUD for
 * one partial of AutoMapShowScript. loadAutoMap either generates a mirrored random level in game
 * mode 2 or fills a fixed test layout for c_type 0 or 1, placing every tile through putItemAt.
 * retryMap reloads the map from m_filePath and marks every cell usable before switching to play.
 * searchMap clears leftover scene objects, lays out the search screen and queries LeanCloud for
 * another player's map. Its progress is reported through m_loadTag: 0 while pending, 1 once the
 * MapInfo save succeeds, -1 on any failure.
 */
using UnityEngine;
using UnityEngine.UI;
using LeanCloud;

public partial class AutoMapShowScript : MonoBehaviour
{
	public void loadAutoMap(int c_type)
	{
		// Maps smaller than 16 in either dimension are left as they are; none of the generators
		// run.
		if(m_width < 16 || m_height < 16) {
			return;
		}
		// Game mode 2 designs one quarter of a grid (width x height), mirrors it into a 2*width by
		// 2*height level, and then resizes m_width and m_height to that level.
		if(m_gameMode == 2) {
			if(Random.Range(0,2) == 1) {
				m_mapColor = "blue";
			} else {
				m_mapColor = "default";
			}

			// Random.Range with ints excludes its upper bound, so the quarter is 10..15 wide and
			// 8..14 tall.
			int width = Random.Range(10,16);
			int height = Random.Range(8,15);
			string[,] resArray = new string[width*2,height*2];
			int spaceToTop = width;
			if(height < width) {
				spaceToTop = height;
			}

			// Column 0 and row 0 of the quarter get "wt", and row 1 and column 1 get "gr" inside
			// that frame; after mirroring these become the outer edges of the level.
			for(int x = 0; x < width; x++) {
				resArray[x,0] = "wt";
			}

			for(int y = 0; y < height; y++) {
				resArray[0,y] = "wt";
			}

			spaceToTop -= 2;
			
			for(int x = 1; x < width; x++) {
				resArray[x,1] = "gr";
			}
			
			for(int y = 1; y < height; y++) {
				resArray[1,y] = "gr";
			}

			spaceToTop -= 2;

			for(int c = 0; c < 4; c++){
				// Four random cells in row 1 become "ck", with x between 1 and width-2; the same
				// cell can be picked twice.
				resArray[Random.Range(1,width-1),1] = "ck";
			}

			int resType = 1;
			string resTag = "wt";
			// Range(1,3) yields only 1 or 2, so the block tag is "t" or "wt".
			resType = Random.Range(1,3);
			
			if(resType == 1) {
				resTag = "t";
			}
			
			if(resType == 2) {
				resTag = "wt";
			}
			
			if(resType == 3) {
				resTag = "gr";
			}
			
			if(resType == 4) {
				resTag = "ck";
			}


			// sx doubles as the seed for the block's row: a value of 1..5 is pushed up to 5, so
			// startY is always 0, 5, 6 or 7.
			int sx = Random.Range(0,8);
			int startY = sx;
			if(startY >= 1 && startY <= 5) {
				startY = 5;
			}

			int sy = Random.Range(2,6);
			// Range(2,3) always returns 2, so the block is sy (2..5) cells wide and 2 rows tall.
			int sizeY = Random.Range(2,3);

			for(int xx = sx; xx < sx + sy; xx++) {
				for(int yy = startY; yy < startY + sizeY; yy++) {
					resArray[xx,yy] = resTag;
				}
			}

			// spaceToTop becomes the larger of the free columns right of the block and the free
			// rows above it; for example width 12 with sx 3 and sy 4 leaves 5 columns, so the
			// corner decoration below is added.
			spaceToTop = width - (sx + sy);
			if(spaceToTop < height - (startY+sizeY)) {
				spaceToTop = height - (startY+sizeY);
			}

			if(spaceToTop > 4) {
				// spaceTag 1 fills a 1x1 to 2x2 patch in the quarter's far corner, while spaceTag
				// 2 fills the same size one cell further in; resType 1..3 picks "t", the default
				// tag or "ck".
				int spaceTag = Random.Range(1,3);
				if(spaceTag == 1) {
					resType = Random.Range(1,4);
					resTag = "gr";
					
					if(resType == 1) {
						resTag = "t";
					}
					
					if(resType == 2) {
						resTag = "gr";
					}
					
					if(resType == 3) {
						resTag = "ck";
					}
					sx = Random.Range(1,3);
					sy = Random.Range(1,3);
					
					for(int xx = 0; xx < sx; xx++) {
						for(int yy = 0; yy < sy; yy++) {
							resArray[width-xx-1,height-yy-1] = resTag;
						}
					}
				}
				if(spaceTag == 2) {
					resType = Random.Range(1,4);
					resTag = "wt";
					
					if(resType == 1) {
						resTag = "t";
					}
					
					if(resType == 2) {
						resTag = "gr";
					}
					
					if(resType == 3) {
						resTag = "ck";
					}
					sx = Random.Range(1,3);
					sy = Random.Range(1,3);
					
					for(int xx = 0; xx < sx; xx++) {
						for(int yy = 0; yy < sy; yy++) {
							resArray[width-xx-2,height-yy-2] = resTag;
						}
					}
				}

			}
			// Each cell of the quarter (x < width, y < height) is copied to its mirror across the
			// vertical, horizontal and both axes, so the level is symmetric and anything written
			// outside the quarter is overwritten.
			for(int x1 = 0; x1 < width; x1++) {
				for(int y1 = 0; y1 < height; y1++) {
					resArray[x1,height*2-y1-1] = resArray[x1,y1];
					resArray[width*2-x1-1,y1] = resArray[x1,y1];
					resArray[width*2-x1-1,height*2-y1-1] = resArray[x1,y1];
				}
			}

			// With diff and addpos both 1, m_height equals height*2 and items go one row below
			// their resArray row, except "wt" tiles, which keep their row.
			int diff = 1;
			int addpos = diff;

			m_width = width*2;
			m_height = height*2+diff-addpos;

			clearMap(false);

			// Columns are scanned top-down; a "wt" cell whose lower neighbour is not "wt" also
			// gets a "wf" one row below it, and every non-"wt" cell gets an "f" placed first.
			for(int xx = 0; xx < m_width; xx++) {
				for(int yy = m_height-1; yy >= 0; yy--) {
					if(resArray[xx,yy] == "wt") {
						putItemAt(xx,yy+diff-addpos,resArray[xx,yy],0);
						if(yy-1 >= 0) {
							if(resArray[xx,yy-1] != "wt") {
								for(int i = 0; i < diff; i++) {
									putItemAt(xx,yy+i-addpos,"wf",0);
								}
								continue;
							}
						}
					} else {
						putItemAt(xx,yy-addpos,"f",0);

					}
				}
			}

			// A second pass places the real tags of non-"wt" cells over the "f" base, starting at
			// resArray row diff+1.
			for(int xx = 0; xx < m_width; xx++) {
				for(int yy = diff+1; yy < m_height; yy++) {
					if(resArray[xx, yy] != "wt") {
						putItemAt(xx,yy-addpos,resArray[xx,yy],0);
					}
				}
			}

			//auto add platform
			int lc = -1;
			// Each row is searched for runs of cells whose layer m_mainLayer-2 holds "wt" while
			// the cell below does not; lc marks where the current run began.
			for(int yy = 1; yy < m_height; yy++) {
				for(int xx = 0; xx < m_width; xx++) {
					bool canLink = false;
					
					if(getTiledID(m_mainLayer-2,xx,yy) == getResIndexByIndex("wt")
					   && getTiledID(m_mainLayer-2,xx,yy-1) != getResIndexByIndex("wt")
					   ) {
						if(lc == -1) {
							lc = xx;
						}
						canLink = true;
					}
					if(!canLink || xx == m_width-1) {
						if(lc > -1) {
							// When a run ends, one "l" goes under its middle. For lc 3 ending at
							// xx 6 (cells 3..5) it sits at 4; for lc 3 ending at xx 7 (cells 3..6)
							// it sits at 5 with posAddrX shifted half a tile left so it lands
							// between 4 and 5.
							if((xx-lc)%2==0) {
								putItemAt((xx-lc)/2+lc,yy-1,"l",0);
								configSet(m_mainLayer+1,(xx-lc)/2+lc,yy-1,"posAddrX",(m_tiledWdith/2.0f*-1.0f).ToString());
							} else {
								putItemAt((xx-lc)/2+lc,yy-1,"l",0);
							}
							lc = -1;
						}
					}
				}
			}

			//create reward
			int tryCount = 0;
			// Up to 100 random columns are tried on row m_height-4; the first one holding an "f"
			// with no "reward" directly above gets the "return" marker and the player. If all
			// tries fail, no player is placed.
			while(tryCount++ < 100) {
				int x1 = Random.Range(1,m_width-1);
				int y1 = m_height-diff-addpos-1-1;
				DrawableItemScript resItem = getTiledInfo(x1,y1);
				if( resItem && resItem.m_resSceneIndex == "f" 
				   && testTiledInfo(x1,y1+1,"reward") == null) {
					putItemAt(x1,y1+1,"return",0);
					putItemAt(x1,y1+1,"player",0);
					break;
				}
			}

			// The level's BoxCollider2D is resized to the map in world units and offset by half
			// its size, and its bounds become the enemy manager's start and end area.
			EnemyManagerScript em = gameObject.GetComponent<EnemyManagerScript>();
			if(em) {
				BoxCollider2D box = gameObject.GetComponent<BoxCollider2D>();
				if(box) {
					box.size = new Vector2(m_width*m_tiledWdith,m_height*m_tiledHeight);
					box.offset = new Vector2(box.bounds.size.x/2.0f,box.bounds.size.y/2.0f);
					em.m_startPos.x = box.bounds.min.x;
					em.m_startPos.y = box.bounds.min.y;
					em.m_endPos.x = box.bounds.max.x;
					em.m_endPos.y = box.bounds.max.y;
				}
			}
			// Mode 2 returns here, so updateGridInfo below runs only for the c_type layouts.
			return;
		}
		//simple
		if(c_type == 0) {
			ResManagerScript rm = GetComponent<ResManagerScript>();

			//set player pos
			int xx = 16;
			int yy = 7;
			putItemAt(xx+1,yy,"player",0);
			putItemAt(xx+6,yy,"gr",0);
			putItemAt(xx+6,yy,"c",0);

			//borrom
			for(int x = 0; x < m_width; x++) {
				for(int y = 0; y < 7; y++) {
					putItemAt(x,y,"g",0);
				}
			}

		}
		
		//simple1
		if(c_type == 1) {
			ResManagerScript rm = GetComponent<ResManagerScript>();
			
			//player
			int rdx = Random.Range(8,m_width-30);
			int rdy = Random.Range(6,m_height-10);
			for(int x = rdx; x < rdx+19; x++) {
				for(int y = rdy; y < rdy+4; y++) {
					m_layerArray[m_mainLayer,x,y] = -1;
				}
			}
			putItemAt(rdx+1,rdy,"player",0);
			putItemAt(rdx+6,rdy,"gr",0);
			putItemAt(rdx+6,rdy,"c",0);

			//botton
			for(int x = 0; x < m_width; x++) {
				for(int y = 0; y < 5; y++) {
					putItemAt(x,y,"wa",0);
				}
			}
		}

		//update arr
		updateGridInfo();
	}

	public void retryMap()
	{
		// Zoom is reset and the map reloaded from its file before the usage flags are set, so the
		// fresh grid starts with every cell marked usable.
		Camera.main.orthographicSize = m_cameraDefaultZoom;

		loadFormPath(m_filePath,false);

		for(int l = 0; l < m_layerCount; l++) {
			for(int y = 0; y < m_height; y++) {
				for(int x = 0; x < m_width; x++) {
					m_layerUseArray[l,x,y] = true;
				}
			}
		}

		updateObjArrayDontTiled();
		
		updateObjArray();


		makeBox();

		// The grid root object is destroyed and cleared before entering game mode.
		if(m_gridRoot) {
			Destroy(m_gridRoot);
			m_gridRoot = null;
		}

		gotoGameMode();
	}

	/// <summary>
	/// Marks every cell of every layer usable again, using the same loop as retryMap.
	/// </summary>
	public void resetUsedArray ()
	{
		for(int l = 0; l < m_layerCount; l++) {
			for(int y = 0; y < m_height; y++) {
				for(int x = 0; x < m_width; x++) {
					m_layerUseArray[l,x,y] = true;
				}
			}
		}
	}

	/// <summary>
	/// Destroys top-level objects tagged reward, effect, enemy, slug or dust; parented ones stay
	/// with their parent, and enemies are kept when their m_netObj is not 0. FindGameObjectsWithTag
	/// returns only active objects.
	/// </summary>
	public void clearObj ()
	{
		GameObject[] allRes = GameObject.FindGameObjectsWithTag("reward");
		foreach(GameObject res in allRes) {
				if(res.transform.parent == null) {
					Destroy(res);
				}
		}

		allRes = GameObject.FindGameObjectsWithTag("effect");
		foreach(GameObject res in allRes) {
			if(res.transform.parent == null) {
				Destroy(res);
			}
		}

		allRes = GameObject.FindGameObjectsWithTag("enemy");
		foreach(GameObject res in allRes) {
			if(res.transform.parent == null) {
				if(res.GetComponent<DrawableItemScript>().m_netObj == 0) {
					Destroy(res);
				}
			}
		}

		allRes = GameObject.FindGameObjectsWithTag("slug");
		foreach(GameObject res in allRes) {
			if(res.transform.parent == null) {
				Destroy(res);
			}
		}

		allRes = GameObject.FindGameObjectsWithTag("dust");
		foreach(GameObject res in allRes) {
			if(res.transform.parent == null) {
				Destroy(res);
			}
		}

	}

	public void searchMap ()
	{
		// Switches to search: every game and resource UI is hidden, the search panel is shown, and
		// the mask gets an AutoShowForUI set to show.
		m_mode = 0;

		if(m_gameUI) {
				m_gameUI.SetActive(false);
		}

		if(m_gameMode1UI) {
				m_gameMode1UI.SetActive(false);
		}
		
		if(m_RPGGameUI) {
			m_RPGGameUI.SetActive(false);
		}

		if(m_resUI) {
			m_resUI.SetActive(false);
		}

		if(m_searchUI) {
			m_searchUI.SetActive(true);
		}

		if(m_searchMask) {
			AutoShowForUI tAFU = m_searchMask.AddComponent<AutoShowForUI>();
			tAFU.m_showThis = true;
			tAFU.setTime(0.1f,1.0f,false);
		}

		if(m_searchWaitIcon) {
			m_searchWaitIcon.SetActive(true);
		}

		GDataClassScript.Instance.updateUI();

		float sw = Screen.width;
		float sh = Screen.height;
		
		// Top-bar items are sized from screen width and laid out left to right. At 1920 pixels
		// diff is 32 and size 64: Gems at 32, GemsText (192 wide) at 128, Coins at 352,
		// UserCoinsText at 448.
		float diff = sw/60.0f;
		float size = sw/30.0f;
		
		m_searchUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(sw/2.0f,sh/2.0f);
		m_searchUI.GetComponent<RectTransform>().sizeDelta = new Vector2(sw,sh);

		float sayX = diff;
		float sayY = 0-diff;
		
		GameObject t = GameObject.Find("EditorModeSysMenusButton");
		if(t) {
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(size,size);
				tt.anchoredPosition = new Vector2(0-diff,sayY);
			}
		}

		t = GameObject.Find("Gems");
		if(t) {
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(size,size);
				tt.anchoredPosition = new Vector2(sayX,sayY);
				sayX += tt.sizeDelta.x + diff;
			}
		}
		
		t = GameObject.Find("GemsText");
		if(t) {	
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(size*3.0f,size);
				tt.anchoredPosition = new Vector2(sayX,sayY);
			}
			
			sayX += tt.sizeDelta.x + diff;
			t.GetComponent<Text>().fontSize = (int)(size*0.5);
		}

		t = GameObject.Find("Coins");
		if(t) {
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt != null) {
				tt.sizeDelta = new Vector2(size,size);
				tt.anchoredPosition = new Vector2(sayX,sayY);
				sayX += tt.sizeDelta.x + diff;
			}
		}
		
		t = GameObject.Find("UserCoinsText");
		if(t) {	
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(size*3.0f,size);
				tt.anchoredPosition = new Vector2(sayX,sayY);
			}
			
			sayX += tt.sizeDelta.x + diff;
			t.GetComponent<Text>().fontSize = (int)(size*0.5);
		}

		t = GameObject.Find("SearchInfoTextUser");
		if(t) {
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(sw/2.0f,size*2.0f);
				tt.anchoredPosition = new Vector2(0.0f,0-size*5.0f);
			}

			// The two info texts are emptied and their fonts sized from the box height, half of it
			// for the user line and 0.3 of it for the other.
			t.GetComponentInChildren<Text>().text = string.Empty;
			t.GetComponentInChildren<Text>().fontSize = (int)(tt.sizeDelta.y * 0.5f);
		}
		
		t = GameObject.Find("SearchInfoTextA");
		if(t) {
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(sw/2.0f,size*2.0f);
				tt.anchoredPosition = new Vector2(0.0f,0-size*7.0f);
			}
			
			t.GetComponentInChildren<Text>().text = string.Empty;
			t.GetComponentInChildren<Text>().fontSize = (int)(tt.sizeDelta.y * 0.3f);
		}

		GameObject sbb = GameObject.Find("SearchButtonBar");
		if(sbb) {
			// Any old MoveToScriptForUI is removed and a new one added, so the button bar moves to
			// y = -sh/10 - 3 from wherever it is.
			Destroy(sbb.GetComponent<MoveToScriptForUI>());
			MoveToScriptForUI mt = sbb.AddComponent<MoveToScriptForUI>();

			sbb.GetComponent<RectTransform>().sizeDelta = new Vector2(sw,sh/10.0f);
			mt.m_dest.x = 0.0f;
			mt.m_dest.y = 0.0f-sh/10.0f-3;
		}

		clearObj();
		// m_loadTag 0 means the search is pending; the callbacks below set it to 1 or -1.
		m_loadTag = 0;
		m_act = 1;
		m_actTag = true;

		//lean
		long min = GDataClassScript.Instance.m_mapNmuberMin;
		// One is added because Random.Range excludes its upper bound. A negative min becomes 0,
		// and a negative max falls back to m_mapCount.
		long max = GDataClassScript.Instance.m_mapNumberMax + 1;
		if(min < 0) {
			min = 0;
		}
		if(max < 0) {
			max = GDataClassScript.Instance.m_mapCount;
		}
		int random = UnityEngine.Random.Range((int)min,(int)max);
		Debug.Log("pos: " + random);
		// Candidates are running maps made with a version up to m_ver, not owned by the current
		// user, with mapNumber at or above the random start, capped at 30 results.
		AVQuery<AVObject> query1 = new AVQuery<AVObject>("Maps")
			.WhereLessThanOrEqualTo("makever", GDataClassScript.Instance.m_ver)
				.WhereEqualTo("status", "run")
					.WhereNotEqualTo("userid", GDataClassScript.Instance.m_curUserID)
						.WhereGreaterThanOrEqualTo("mapNumber", random)
						;
		// Only the most recent entry of m_showedWhenSearch is excluded on the server; older
		// entries are skipped in the callback.
		if (m_showedWhenSearch.Count > 0) {
			query1 = query1.WhereNotEqualTo("mapid", m_showedWhenSearch[m_showedWhenSearch.Count-1]);
		}
		query1.Limit(30);


		GameObject currentInfoO = GameObject.Find("SceneInfo");
		if(currentInfoO == null) {
			currentInfoO = GameObject.Find("DefSceneInfo");
		}
		SceneLoadConfigScript mi = null;
		if(currentInfoO) {
			mi = currentInfoO.GetComponent<SceneLoadConfigScript>();
		}

		// A pending m_downloadThisServerMap replaces the whole query with an exact mapNumber match
		// and is then cleared so it is used once; int.Parse throws if the text is not a number.
		if (mi && mi.m_downloadThisServerMap.Length > 0) {
			query1 = new AVQuery<AVObject>("Maps")
				.WhereLessThanOrEqualTo("makever", GDataClassScript.Instance.m_ver)
					.WhereEqualTo("mapNumber", int.Parse(mi.m_downloadThisServerMap));
					
			mi.m_downloadThisServerMap = string.Empty;
		}

		query1.FindAsync().ContinueWith(task => {
			if(!task.IsFaulted) {
				int get = 0;
				// The first result with a non-empty userid that is not in m_showedWhenSearch is
				// taken; it is recorded so that later searches skip it.
				foreach(AVObject obj in task.Result) {
					
					AVObject curObj = obj;
					
					string userid = curObj.Get<string>("userid");
					if(userid != null && userid.Length > 0) {
						bool unic = false;
						foreach(string n in m_showedWhenSearch) {
							if(curObj.ObjectId == n) {
								unic = true;
								break;
							}
						}
						
						if(unic) {
							continue;
						}
						m_showedWhenSearch.Add(curObj.ObjectId);
						
						m_userid = userid;
						m_mapid = curObj.ObjectId;
						m_username = curObj.Get<string>("username");
						m_fileUrl = curObj.Get<string>("fileurl");
						m_avobj = curObj;
						
						AVQuery<AVObject> query2 = new AVQuery<AVObject>("MapInfo")
							.WhereEqualTo("mapid", m_mapid)
								;
						
						// m_mapid is a field read when this inner callback runs. The first MapInfo
						// row is used, or a new one is made with zero counters and a mintime of
						// 300.
						query2.FindAsync().ContinueWith(infor => {
							AVObject gt = null;
							if(!infor.IsFaulted) {
								foreach(AVObject infObj in infor.Result) {
									gt = infObj;
									break;
								}
							}
							if(gt == null) {//create new
								gt = new AVObject("MapInfo");
								gt["mapid"] = m_mapid;
								gt["searchcount"] = 0;
								gt["trycount"] = 0;
								gt["successcount"] = 0;
								gt["ratecount"] = 0;
								gt["reviewscount"] = 0;
								gt["mintime"] = 300.0f;

								AVACL acl = new AVACL();
								acl.PublicReadAccess = true;
								acl.SetWriteAccess(AVUser.CurrentUser, true);
							}
							m_infoObj = gt;

							// searchcount is increased by one and saved; only the outcome of this
							// save sets m_loadTag to 1 or -1.
							gt["searchcount"] = gt.Get<int>("searchcount")+1;
							gt.SaveAsync().ContinueWith(infot1 => {
								if(!infot1.IsFaulted) {
									Debug.Log("map info saved");
									m_loadTag = 1;
									
								} else {
									Debug.Log("map info saved error: " + infot1.Exception.Message.ToString());
									m_loadTag = -1;
								}
							});
						});

						
						get = 1;
						break;
						
					}
					
				}
				// When no result was usable, the shown list is cleared so the next search can
				// offer those maps again, and m_searchNotFinded is set.
				if(get == 0) {
					m_loadTag = -1;
					m_showedWhenSearch.Clear();
					m_searchNotFinded = true;
				}
			} else {
				m_loadTag = -1;
			}
		});
	}

	private void updateGameModeUI ()
	{
		// Tile-based movement skips the HUD layout and only refreshes the shared UI and the player
		// info.
		if(m_moveByTiled) {
			GDataClassScript.Instance.updateUI();
			if(m_player) {
				m_player.GetComponent<PlayerScript>().updateInfo();
			}

			return;
		}
		float sw = Screen.width;
		float sh = Screen.height;

		Debug.Log("updateGameModeUI screen sw: " + sw);
		// With m_use1960x1080GameCon set, the layout uses a fixed 1960 by 1080 reference instead
		// of the screen size; size is sw/26, so about 75 there.
		if(GDataClassScript.Instance.m_use1960x1080GameCon) {
			sw = 1960.0f;
			sh = 1080.0f;
		}

		float diff = sw/60.0f;
		float size = sw/26.0f;
		
		m_gameUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(sw/2.0f,sh/2.0f);
		m_gameUI.GetComponent<RectTransform>().sizeDelta = new Vector2(sw,sh);

		if(m_gameMode1UI) {
			m_gameMode1UI.GetComponent<RectTransform>().anchoredPosition = new Vector2(sw/2.0f,sh/2.0f);
			m_gameMode1UI.GetComponent<RectTransform>().sizeDelta = new Vector2(sw,sh);
		}

		if(m_RPGGameUI) {
			m_RPGGameUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(sw/2.0f,sh/2.0f);
			m_RPGGameUI.GetComponent<RectTransform>().sizeDelta = new Vector2(sw,sh);
		}

		
		float sayX = diff;
		float sayY = 0-diff;
		
		//img
		GameObject t = GameObject.Find("Image");
		if(t) {
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(size,size);
				tt.anchoredPosition = new Vector2(sayX,sayY);
				sayX += tt.sizeDelta.x + diff;
			}
		}
		
		t = GameObject.Find("PlayerHPText");
		if(t) {	
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt != null) {
				tt.sizeDelta = new Vector2(size*3.0f,size);
				tt.anchoredPosition = new Vector2(sayX,sayY);
			}
			
			sayX += tt.sizeDelta.x + diff;
			t.GetComponent<Text>().fontSize = (int)(size*0.5);
		}
		
		// TimerText is placed at x 0 and ScoreText at -(size + 2*diff), not after the
		// left-to-right items.
		t = GameObject.Find("TimerText");
		if(t) {
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(size*3.0f,size);
				tt.anchoredPosition = new Vector2(0.0f,sayY);
			}
			
			sayX += tt.sizeDelta.x + diff;
			t.GetComponent<Text>().fontSize = (int)(size*0.5);
		}
		
		t = GameObject.Find("ScoreText");
		if(t) {
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(size*6.0f,size);
				tt.anchoredPosition = new Vector2(0.0f-size-diff*2.0f,sayY);
			}
			
			t.GetComponent<Text>().fontSize = (int)(size*0.5);
		}
		
		// ButtonL and ButtonR each take a quarter of the width and half of it in height at x 0 and
		// sw/4; they are hidden in game mode 2, where UIButtonCon and its image at m_conButtonPos
		// are shown instead.
		t = GameObject.Find("ButtonL");
		if(t) {
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(sw/4.0f,sw/2.0f);
				tt.anchoredPosition = new Vector2(0.0f,0.0f);
			}

			if(m_gameMode == 2) {
				t.SetActive(false);
			} else {
				t.SetActive(true);
			}
		}
		
		t = GameObject.Find("ButtonR");
		if(t) {
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(sw/4.0f,sw/2.0f);
				tt.anchoredPosition = new Vector2(sw/4.0f,0.0f);
			}

			if(m_gameMode == 2) {
				t.SetActive(false);
			} else {
				t.SetActive(true);
			}

		}
		
		t = GameObject.Find("UIButtonCon");
		if(t) {
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(size*3.0f,size*3.0f);

				tt.anchoredPosition = m_conButtonPos;
			}

			if(m_gameMode == 2) {
				t.SetActive(true);
			} else {
				t.SetActive(false);
			}
		}
		
		t = GameObject.Find("UIButtonConImage");
		if(t) {
			RectTransform tt = t.GetComponent<RectTransform>();
			if(tt) {
				tt.sizeDelta = new Vector2(size*6.0f,size*6.0f);
				tt.anchoredPosition = m_conButtonPos;
			}
			
			if(m_gameMode == 2) {
				t.SetActive(true);
			} else {
				t.SetActive(false);
			}

		}
		
		GDataClassScript.Instance.updateUI();
		if(m_player) {
			m_player.GetComponent<PlayerScript>().updateInfo();
		}
	}
}
