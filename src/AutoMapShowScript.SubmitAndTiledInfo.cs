/*
 * Loads, saves and publishes tile maps, and answers questions about single cells of the map grid.
 * Downloaded map bytes are written to a temporary archive, LZMA-decompressed to XML and loaded;
 * the map objects are then rebuilt, and the scene enters game or editor mode according to the
 * command on the scene's SceneLoadConfigScript. Publishing first counts items over every layer and
 * cell and refuses to go on below 30 coins, or when the test run did not collect them all. It then
 * compresses the map file and writes it to the Maps, MapInfo and AppInfo classes through chained
 * LeanCloud tasks, reporting the outcome in m_saveTag. The lookup methods read the shared
 * m_layerArray, m_layerInfos and m_resList grids, mostly searching layers from the top down, and
 * getTiledPos classifies a cell by comparing its eight neighbours' ids with a value.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System;
using LeanCloud;
using UnityEngine.Purchasing;

/// <summary>
/// Auto map show script.
/// </summary>
public partial class AutoMapShowScript : MonoBehaviour {

    /**
	 * Download map process
	 * @param byte[] c_byte
	 * @return void 
	 */	 
	public void onGetMapFromBytes( byte []c_byte )
	{
		byte[] data = c_byte;
		// FileMode.Create truncates any earlier download at this fixed path, so the archive always
		// holds only the bytes just received.
		FileStream fs1 = new FileStream( Application.temporaryCachePath+"/downloadmap.7zip",FileMode.Create );
        fs1.Write(data, 0, data.Length);
        fs1.Flush();
        fs1.Close();
        fs1.Dispose();
		// The XML is written to the path that loadFormPath reads just below, so decompression must
		// finish before the load.
		AutoMapShowScript.DecompressFileLZMA( Application.temporaryCachePath+"/downloadmap.7zip", Application.temporaryCachePath+"/download.xml");

		// An answer without bytes (the server has no map) fails the load: the map is then made by
		// the rule of modes 1 and 2, as Start does when a load fails.
		int gamemode = data.Length > 0 ? this.loadFormPath( Application.temporaryCachePath+"/download.xml", false ) : 0;
		// Only a load that returns mode 1 keeps the loaded layout; any other result, including the
		// 0 given for an empty answer, makes resetMap rebuild the map.
		if (gamemode != 1)
		{
			resetMap();
		}

		// Every cell of every layer is flagged as usable before the rebuild, so flags left from an
		// earlier map do not carry into updateObjArrayDontTiled; the array is indexed [layer, x,
		// y].
		for(int layer = 0; layer < m_layerCount; ++layer)
		{
			for(int i=0;i<m_height;i++){
				for(int j=0;j<m_width;j++){
					m_layerUseArray[layer,j,i] = true;
				}
			}
		}
		
		// The object rebuild runs only after the use flags are set, and makeBox follows it.
		updateObjArrayDontTiled();

        makeBox();
		// The scene enters the mode that its command asks, as with the room's local file (OnJoinedRoom).
		GameObject objInfo = GameObject.Find("SceneInfo");
		// SceneInfo takes priority; DefSceneInfo is looked up only when no SceneInfo object
		// exists.
		if (objInfo == null)
		{
			objInfo = GameObject.Find("DefSceneInfo");
		}
		// With neither object present, the command is empty and the editor branch runs.
		string command = objInfo ? objInfo.GetComponent<SceneLoadConfigScript>().m_command : string.Empty;
		// Both "gameMode" and "photonGameMode" lead to game mode; every other command, including
		// an empty one, opens the editor.
		if (command == "gameMode" || command == "photonGameMode")
		{
			gotoGameMode();
		}
		else
		{
			gotoEditorMode();
		}
	}
	
    /// <summary>
    /// Shares the temporary archive path with onGetMapFromBytes but decompresses to the caller's
    /// path; it loads nothing, rebuilds nothing and does not change mode.
    /// </summary>
    public static void SaveMapFromBytes( byte []c_byte, string c_path )
    {
		string path = c_path;
		byte[] data = c_byte;
		FileStream fs1 = new FileStream( Application.temporaryCachePath+"/downloadmap.7zip",FileMode.Create );
        fs1.Write(data, 0, data.Length);
        fs1.Flush();
        fs1.Close();
        fs1.Dispose();
		AutoMapShowScript.DecompressFileLZMA( Application.temporaryCachePath+"/downloadmap.7zip", path);
    }

	/// <summary>
	/// Checks the current map against the publishing rules, then uploads it; the server work
	/// finishes later on task continuations, which report through m_saveTag.
	/// </summary>
	public  void onButtonSubmitMap()
	{
        int ccount = 0;			// coins count
        int tiledcount=0;		// tiled count
        int ecount=0;		    // enemy count
		int tcount=0;		    // traverse tile
        int bcount = 0;         // box count

        int attackCount = 0;
        int jumpCount = 0;

        // The attack and jump counts come from the Player object's PlayerScript when both exist;
        // otherwise both stay 0 in the upload.
        GameObject asss = GameObject.Find("Player");
        if( asss )
        {
            PlayerScript aass = asss.GetComponent<PlayerScript>();
            if( aass )
            {
                // The casts truncate the player's counters toward zero.
                attackCount = (int)aass.m_attackCount;
                jumpCount = (int)aass.m_jumpCount;
            }
        }

        // This one version number is stored as both makever and testver.
        float appver = GDataClassScript.Instance.m_ver;

		for (int layer = 0; layer < m_layerCount; ++layer)
		{
			for (int i=0;i<m_height;i++){
				for (int j=0;j<m_width;j++){
					// The layer-specific getTiledInfo reads only the resource id in m_layerArray,
					// not the placed instances in m_layerInfos.
					DrawableItemScript ss = this.getTiledInfo( layer, j, i );
					if( ss )
					{
						// continue skips the rest of this cell, including its reward check below,
						// so cells painted with the default fill pen add nothing to any count.
						if( ss.m_lid == m_defFillPenLid )
							continue;
						// The tests are independent, so one item can raise more than one counter
						// if it matches several of them.
						if( ss.m_resSceneIndex == "c" )
                            ccount++;
						if( ss.m_type == "ground" )
                            tiledcount++;
						if( ss.m_type == "enemy" )
							ecount++;
						// Traverse items count unless their scene index is "wa".
						if( ss.m_type == "traverse" && ss.m_resSceneIndex != "wa" )
                            tcount++;
                        if (ss.m_type == "box")
                            bcount++;
                        
					}

					// A reward set on a cell is counted separately from the cell's own item, so a
					// cell can add 2 to ccount: one for a "c" item and one for a reward whose
					// resource is "c"; the value must parse as a decimal resource index.
					string sreward = this.configGet( layer, j,i,"reward" );
					if( sreward != null && sreward.Length > 0 )
					{
						GameObject go = this.getResByIndex( int.Parse( sreward ) );
						if( go && go.GetComponent<DrawableItemScript>().m_resSceneIndex == "c" )
							ccount ++;
					}
                    
				}
			}
		}

		// With 29 counted coins the note is shown and nothing is uploaded; 30 or more passes this
		// check.
		if( ccount < 30 )
		{
			GDataClassScript.Instance.showNote("At least 30 gold coins must be included in the scene, and in the test you must obtain all the gold coins in the scene, before you can publish this scene (you will not lose gold coins if get attacked in the test)");
			return;
		}

		// The coins collected in the test must reach the counted total: 35 in the map with 34
		// collected is rejected, while 35 of 35 passes.
		if( GDataClassScript.Instance.m_sceneCoinsCount < ccount )
		{
			GDataClassScript.Instance.showNote("In the test you must obtain all the gold coins in the scene, in order to publish this scene for other players to play (you will not lose gold coins if get attacked in the test");
			return;

		}

        // DontRequireReceiver lets the message go unhandled without an error if the UI has no
        // onWait method.
        this.m_testModeSucceedUI.SendMessage("onWait", SendMessageOptions.DontRequireReceiver);

        string fileLocalPath = m_filePath;
        // The map must already be saved at m_filePath, because the archive is built from that file
        // and the uploaded bytes come from the archive.
        AutoMapShowScript.CompressFileLZMA(fileLocalPath, Application.temporaryCachePath + "/map.7zip");
        fileLocalPath = Application.temporaryCachePath + "/map.7zip";			
        
		// The whole archive is read into memory and sent as the "data" field, which is why fileid
		// and fileurl are left empty and loc is set to "lc7zip".
		FileStream fileStream = new FileStream( Application.temporaryCachePath + "/map.7zip" , FileMode.Open, FileAccess.Read);
		int read = (int)fileStream.Length;
		byte[] bytes = new byte[read];
		int n = fileStream.Read(bytes, 0, bytes.Length);
		fileStream.Close ();

		if (File.Exists (fileLocalPath))
        {
            // m_saveTag = 0 marks the upload as pending; the continuations later set it to 1 on
            // success or -1 on a failed step.
            m_actTag = true;
            m_act = 2;
            m_saveTag = 0;

            // A failed lookup, for instance for an id that does not exist, is handled like a
            // missing object, and a new Maps object is created.
            AVQuery<AVObject> query = new AVQuery<AVObject>("Maps");
            query.GetAsync(m_mapid).ContinueWith(r =>
            {
                int isMapAdd = 0;
                AVObject gameItem = null;
                if (!r.IsFaulted)
                    gameItem = r.Result;

                if (gameItem == null)
                {
                    gameItem = new AVObject("Maps");
                    isMapAdd = 1;
                    // A newly created map can be read by everyone and written only by the current
                    // user.
                    AVACL acl = new AVACL();
                    acl.PublicReadAccess = true;
                    acl.SetWriteAccess(AVUser.CurrentUser, true);
                    gameItem.ACL = acl;
                }

                // Every field is overwritten on each submit, so an existing map's name and note
                // are cleared and its status is set back to "run".
                gameItem["username"] = m_username;
                gameItem["userid"] = m_userid;
                gameItem["theme"] = m_mapTheme;
                gameItem["name"] = string.Empty;
                gameItem["note"] = string.Empty;
                gameItem["status"] = "run";
                gameItem["loc"] = "lc7zip";
                gameItem["fileid"] = string.Empty;
                gameItem["fileurl"] = string.Empty;
                gameItem["data"] = bytes;
                gameItem["width"] = m_width;
                gameItem["height"] = m_height;
                // The counts stored here are the same ones that passed the coin checks above.
                gameItem["coinscount"] = ccount;
                gameItem["enemycount"] = ecount;
                gameItem["tiledcount"] = tiledcount;
                gameItem["traversecount"] = tcount;
                gameItem["boxcount"] = bcount;
                gameItem["jumpcount"] = jumpCount;
                gameItem["attackcount"] = attackCount;
                gameItem["makever"] = appver;
                gameItem["testver"] = appver;

                // The MapInfo and AppInfo steps start only after this save succeeds, because they
                // need the object's ObjectId.
                gameItem.SaveAsync().ContinueWith(t1 =>
                {
                    if (!t1.IsFaulted)
                    {
                        Debug.Log("map saved");
                        // Storing the new id makes a later submit from this script update the same
                        // Maps object instead of creating another.
                        m_mapid = gameItem.ObjectId;

                        // Only the first MapInfo that matches the map id is used; a failed query
                        // is treated like no match.
                        AVQuery<AVObject> infoQuery = new AVQuery<AVObject>("MapInfo").WhereEqualTo("mapid", gameItem.ObjectId);
                        infoQuery.FindAsync().ContinueWith(infor =>
                        {
                            AVObject info = null;
                            if (!infor.IsFaulted)
                            {
                                foreach (AVObject item in infor.Result)
                                {
                                    info = item;
                                    break;
                                }
                            }

                            // A new MapInfo starts with every counter at 0 and mintime at 300.
                            if (info == null)
                            {
                                info = new AVObject("MapInfo");
                                new AVACL() { PublicReadAccess = true }.SetWriteAccess(AVUser.CurrentUser, true);
                                info["mapid"] = gameItem.ObjectId;
                                info["searchcount"] = 0;
                                info["trycount"] = 0;
                                info["successcount"] = 0;
                                info["ratecount"] = 0;
                                info["reviewscount"] = 0;
                                info["mintime"] = 300f;

                                info.SaveAsync().ContinueWith(infot1 =>
                                {
                                    if (!infot1.IsFaulted)
                                    {
                                        Debug.Log("map info saved: " + isMapAdd);
                                        // The global map count grows only when a new Maps object
                                        // was created; an updated map finishes here with m_saveTag
                                        // = 1.
                                        if (isMapAdd == 1)
                                        {
                                            AVQuery<AVObject> appInfoQuery = new AVQuery<AVObject>("AppInfo").WhereEqualTo("key", "mapCount");
                                            appInfoQuery.FindAsync().ContinueWith(AppInfor =>
                                            {
                                                int added = 0;
                                                if (!AppInfor.IsFaulted)
                                                {
                                                    foreach (AVObject appInfo in AppInfor.Result)
                                                    {
                                                        // The count is kept as a string: a value of "41" is
                                                        // parsed, incremented and stored back as "42"; every
                                                        // matching AppInfo row is incremented in turn.
                                                        long count = long.Parse(appInfo.Get<string>("value")) + 1;
                                                        appInfo["value"] = count.ToString();
                                                        appInfo.SaveAsync().ContinueWith(AppInfot1 =>
                                                        {
                                                            if (!AppInfot1.IsFaulted)
                                                            {
                                                                Debug.Log("updated " + added);
                                                                m_saveTag = 1;
                                                                // The user's mapCount field is set to 1, not
                                                                // incremented.
                                                                AVUser.CurrentUser["mapCount"] = 1;
                                                                AVUser.CurrentUser.SaveAsync();
                                                            }
                                                            else
                                                            {
                                                                Debug.Log("error: " + AppInfot1.Exception.Message);
                                                                m_saveTag = -1;
                                                            }
                                                        });
                                                        // added is set as soon as a save has been started,
                                                        // before it completes, so the create branch below is
                                                        // skipped whenever at least one mapCount row was
                                                        // found.
                                                        added = 1;
                                                    }
                                                }

                                                // When no mapCount row was found, or the query
                                                // failed, a new row is created with the value "1".
                                                if (added == 0)
                                                {
                                                    AVObject newAppInfo = new AVObject("AppInfo");
                                                    newAppInfo["key"] = "mapCount";
                                                    newAppInfo["value"] = "1";
                                                    newAppInfo.SaveAsync().ContinueWith(AppInfot1 =>
                                                    {
                                                        if (!AppInfot1.IsFaulted)
                                                        {
                                                            Debug.Log("added " + added);
                                                            AVUser.CurrentUser["mapCount"] = 1;
                                                            AVUser.CurrentUser.SaveAsync();
                                                            m_saveTag = 1;
                                                        }
                                                        else
                                                        {
                                                            Debug.Log("error: " + AppInfot1.Exception.Message);
                                                            m_saveTag = -1;
                                                        }
                                                    });
                                                }
                                            });
                                        }
                                        else
                                        {
                                            m_saveTag = 1;
                                        }
                                    }
                                    else
                                    {
                                        Debug.Log("map info saved error: " + infot1.Exception.Message);
                                        m_saveTag = -1;
                                    }
                                });
                            }
                            else
                            {
                                // An existing MapInfo is left unchanged, so its counters carry
                                // over to the updated map.
                                m_saveTag = 1;
                            }
                        });
                    }
                    else
                    {
                        Debug.Log("map saved error: " + t1.Exception.Message);
                        m_saveTag = -1;
                    }
                });
            });

            // The flag is written as soon as the request chain has started, before any result
            // arrives, and only when the archive file exists.
            PlayerPrefs.SetString("submited", "yes");
        }
    }
    
    /**
	 * Button callback search next map
	 * @return void 
	 */	 
	public void onButtonSeachNext()
	{
        // Delegates directly to searchMap.
        searchMap();
	}

    /// <summary>
    /// Counts items whose scene index equals c_index, using the same per-cell and reward rules as
    /// the submit count but without skipping default-fill-pen cells; for example, two "c" cells
    /// plus one reward resolving to "c" give 3.
    /// </summary>
    public int getItemCountinScene( string c_index )
    {
        int ccount = 0;
        
        for (int layer = 0; layer < m_layerCount; ++layer)
        {
            for (int i = 0; i < m_height; i++)
            {
                for (int j = 0; j < m_width; j++)
                {
                    DrawableItemScript ss = this.getTiledInfo(layer, j, i);
                    if (ss)
                    {
                        if (ss.m_resSceneIndex == c_index)
                            ccount++;
                    }

                    string sreward = this.configGet(layer, j, i, "reward");
                    if (sreward != null && sreward.Length > 0)
                    {
                        GameObject go = this.getResByIndex(int.Parse(sreward));
                        if (go && go.GetComponent<DrawableItemScript>().m_resSceneIndex == c_index)
                            ccount++;
                    }

                }
            }
        }

        return ccount;
    }
	/**
	 * Get map type
	 * @param int c_x
	 * @param int c_y
	 * @return int 
	 */	 
	public int getMapType(int c_x, int c_y )
	{
		// m_maparr is read only inside a fixed 4 by 3 range; every other coordinate returns 0.
		if( c_x >= 0 && c_x < 4 && c_y >= 0 && c_y < 3 )
		{
			return this.m_maparr[c_x,c_y];
		}
		
		return 0;
	}
	/**
	 * Get tiled id
	 * @param int c_layer
	 * @param int c_x
	 * @param int c_y
	 * @return int 
	 */	 
	public int getTiledID( int c_layer, int c_x, int c_y  )
	{
		// Inside the map, the stored id is returned, except that in game mode 2 a cell holding
		// -100 reads as the index of resource "wt".
		if( c_x >=0 && c_x <m_width && c_y >=0 && c_y < m_height )
		{
            if(GDataClassScript.Instance.m_gameMode==2 && this.m_layerArray[c_layer,c_x,c_y]==-100)
            {
                return this.getResIndexByIndex("wt");
            }
                
			return this.m_layerArray[c_layer,c_x,c_y];
		}
		else
        {
            // Outside the map, mode 2 clamps to the nearest edge or corner cell (x = -1, y = 3
            // reads cell (0, 3); x = m_width + 2, y = -5 reads (m_width - 1, 0)), while other
            // modes report the index of resource "g".
            if (GDataClassScript.Instance.m_gameMode == 2)
            {
                if (c_x < 0 && c_y >= 0 && c_x < m_width && c_y < m_height)
                    return this.m_layerArray[c_layer, 0, c_y];
                else if (c_x >= 0 && c_y < 0 && c_x < m_width && c_y < m_height)
                    return this.m_layerArray[c_layer, c_x, 0];
                else if (c_x >= 0 && c_y >= 0 && c_x >= m_width && c_y < m_height)
                    return this.m_layerArray[c_layer, m_width - 1, c_y];
                else if (c_x >= 0 && c_y >= 0 && c_x < m_width && c_y >= m_height)
                    return this.m_layerArray[c_layer, c_x, m_height - 1];
                else if (c_x < 0 && c_y < 0)
                    return this.m_layerArray[c_layer, 0, 0];
                else if (c_x >= m_width && c_y < 0)
                    return this.m_layerArray[c_layer, m_width - 1, 0];
                else if (c_x < 0 && c_y >= m_height)
                    return this.m_layerArray[c_layer, 0, m_height - 1];
                else if (c_x >= m_width && c_y >= m_height)
                    return this.m_layerArray[c_layer, m_width - 1, m_height - 1];
                else
                    return this.getResIndexByIndex("wt");
            }
            else
            {
                return this.getResIndexByIndex("g");
            }
        }

	}
	/**
	 * Get tiled info
	 * @param float c_x
	 * @param float c_y
	 * @return DrawableItemScript 
	 */	 
	public DrawableItemScript getTiledInfoByPos( float c_x, float c_y )
	{
		// The position is divided by the tile size with no origin offset, so it must be relative
		// to the map; the int cast truncates toward zero, so -0.5 of a tile maps to cell 0.
		return this.getTiledInfo( (int)(c_x / this.m_tiledWdith), (int) (c_y / this.m_tiledHeight) );
	}
	

	/**
	 * Test tiled info
	 * @param int c_x
	 * @param int c_y
	 * @param string c_type
	 * @return DrawableItemScript 
	 */	 
	public DrawableItemScript testTiledInfo( int c_x, int c_y, string c_type )
	{
		// Layers are searched from the top down, and at each layer the placed instance is tested
		// before the resource prefab named by the cell's id; the first item of type c_type found
		// is returned.
		for (int layer = m_layerCount - 1; layer >= 0; --layer)
		{
			if( c_x >=0 && c_x <m_width && c_y >=0 && c_y < m_height )
			{
				if( this.m_layerInfos[layer,c_x,c_y] && m_layerInfos[layer,c_x,c_y].m_type == c_type )
				{
					return this.m_layerInfos[layer,c_x,c_y];
				}
				else if( this.m_layerArray[layer,c_x,c_y] >=0 && this.m_layerArray[layer,c_x,c_y] < this.m_resList.Count )
				{
					GameObject res = this.m_resList[this.m_layerArray[layer,c_x,c_y]];
					if( res )
					{
						DrawableItemScript dis = res.GetComponent<DrawableItemScript>();
						if( dis && dis.m_type == c_type )
						{
							return dis;
						}
					}
					
				}
			}
		}
		
		return null;		
	}
	/**
	 * Get item on tiled
	 * @param int c_x
	 * @param int c_y
	 * @return DrawableItemScript 
	 */	 
	public DrawableItemScript getItemOnTiled( int c_x, int c_y )
	{
		// On the main layer, a grid object holding an item with a recorded position sends the
		// lookup to that recorded cell first, and the cell itself is checked afterwards.
		GameObject goGrid = this.m_gridObjs[c_x,c_y];
        GridInfoScript grid = null;
		for (int layer = m_layerCount - 1; layer >= 0; --layer)
		{
			if (goGrid) {
				grid = goGrid.GetComponent<GridInfoScript> ();
				if( layer == m_mainLayer && grid && grid.m_hold > 0 && grid.m_objPosX > -1 && grid.m_objPosY > -1 )
				{
					int tx = grid.m_objPosX;
					int ty = grid.m_objPosY;
					if( this.m_layerInfos[layer,tx,ty] )
					{
						// Only these scene indices, or an item of type "reward", count as an item
						// on the tile; other placed objects are ignored.
						if( this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "b" ||
						    this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "ck" || 
						    this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "b_reward" || 
                            this.m_layerInfos[layer, tx, ty].m_resSceneIndex == "res" || 
						    this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "b_tiled" || 
						    this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "l" || 
						    this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "ga" || 
						    this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "cave" || 
						    this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "caveLocked" || 
						    this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "stair" || 
						    this.m_layerInfos[layer,tx,ty].m_type == "reward" || 
						    this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "e" || 
						    this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "boss" || 
						    this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "note"  || 
						    this.m_layerInfos[layer,tx,ty].m_resSceneIndex == "gr" 
						    )
						{
							return this.m_layerInfos[layer,tx,ty];
						}
					}
					
				}
			}

			if( c_x >=0 && c_x <m_width && c_y >=0 && c_y < m_height )
			{
				if( this.m_layerInfos[layer,c_x,c_y] )
				{
					if( this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "b" || 
					    this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "ck" || 
					    this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "b_reward" || 
                        this.m_layerInfos[layer, c_x, c_y].m_resSceneIndex == "res" || 
					    this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "b_tiled" || 
					    this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "l" || 
					    this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "ga" || 
					    this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "cave" || 
					    this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "caveLocked" || 
					    this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "stair" || 
					    this.m_layerInfos[layer,c_x,c_y].m_type == "reward" || 
					    this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "e" || 
					    this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "boss" || 
					    this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "note" ||
					    this.m_layerInfos[layer,c_x,c_y].m_resSceneIndex == "gr" 
					    )
					{
						return this.m_layerInfos[layer,c_x,c_y];
					}
				}
				// When no matching instance is placed on this layer, the prefab stored for the
				// cell's id is tested against a similar list before moving to the layer below.
				if( this.m_layerArray[layer,c_x,c_y] >=0 && this.m_layerArray[layer,c_x,c_y] < this.m_resList.Count )
				{
					GameObject res = this.m_resList[this.m_layerArray[layer,c_x,c_y]];
					if( res )
					{
						DrawableItemScript dis = res.GetComponent<DrawableItemScript>();
						if( dis )
						{
							if( dis.m_resSceneIndex == "b" || 
							    dis.m_resSceneIndex == "ck" || 
							    dis.m_resSceneIndex == "b_reward" || 
							    dis.m_resSceneIndex == "b_tiled" || 
                                dis.m_resSceneIndex == "res" || 
							    dis.m_resSceneIndex == "l" || 
							    dis.m_resSceneIndex == "ga" || 
							    dis.m_resSceneIndex == "cave" || 
							    dis.m_resSceneIndex == "caveLocked" || 
							    dis.m_type == "stair" || 
							    dis.m_type == "reward" || 
							    dis.m_type == "e" || 
							    dis.m_type == "boss" || 
							    dis.m_type == "note" ||
							    dis.m_resSceneIndex == "gr" 
							    )
							{
								return dis;
							}
						}
					}
					
				}
			}
		}
		
		return null;
	}

	/**
	 * Get tiled info
	 * @param int c_x
	 * @param int c_y
	 * @return DrawableItemScript 
	 */	 
	public DrawableItemScript getTiledInfo( int c_x, int c_y )
	{
		// Returns the topmost layer's placed instance, or else that layer's resource prefab
		// component; a layer whose id is outside m_resList, such as -1, is passed over for the
		// layer below.
		for (int layer = m_layerCount - 1; layer >= 0; --layer)
		{
			if( c_x >=0 && c_x <m_width && c_y >=0 && c_y < m_height )
			{
				if( this.m_layerInfos[layer,c_x,c_y] )
				{
					return this.m_layerInfos[layer,c_x,c_y];
				}
				else if( this.m_layerArray[layer,c_x,c_y] >=0 && this.m_layerArray[layer,c_x,c_y] < this.m_resList.Count )
				{
					GameObject res = this.m_resList[this.m_layerArray[layer,c_x,c_y]];
					if( res )
					{
						return res.GetComponent<DrawableItemScript>();
					}
					
				}
			}
		}

		return null;
	}

	/**
	 * Get tiled info
	 * @param int c_layer
	 * @param int c_x
	 * @param int c_y
	 * @return DrawableItemScript 
	 */	 
	public DrawableItemScript getTiledInfo( int c_layer, int c_x, int c_y )
	{
		// Unlike the two-argument form, this reads only the given layer's resource id and never
		// returns a placed instance.
		if( c_x >=0 && c_x <m_width && c_y >=0 && c_y < m_height )
		{
			if( this.m_layerArray[c_layer,c_x,c_y] >=0 && this.m_layerArray[c_layer,c_x,c_y] < this.m_resList.Count )
			{
				GameObject res = this.m_resList[this.m_layerArray[c_layer,c_x,c_y]];
				if( res )
				{
					return res.GetComponent<DrawableItemScript>();
				}
				
			}
		}
		return null;
	}

	/**
	 * Get tiled info res
	 * @param int c_layer
	 * @param int c_x
	 * @param int c_y
	 * @return string 
	 */	 
	public string getTiledResType( int c_layer, int c_x, int c_y )
	{
		// Gives the prefab's m_resType, or an empty string for a cell outside the map or an id
		// outside m_resList.
		if( c_x >=0 && c_x <m_width && c_y >=0 && c_y < m_height )
		{
			if( this.m_layerArray[c_layer,c_x,c_y] >=0 && this.m_layerArray[c_layer,c_x,c_y] < this.m_resList.Count )
			{
				GameObject res = this.m_resList[this.m_layerArray[c_layer,c_x,c_y]];
				if( res )
				{
					return res.GetComponent<DrawableItemScript>().m_resType;
				}
				
			}
		}
		return string.Empty;
	}
	
	/**
	 * Get tiled position X
	 * @param float c_pos
	 * @return int 
	 */	 
	public  int getTiledXByX(float c_pos)
	{
		// The map object's position is subtracted before dividing: position 5.5 with origin 1 and
		// tile width 1.5 gives (4.5 / 1.5) = 3, and any position less than one tile left of the
		// origin truncates to 0.
		int t_x =  (int)((c_pos - this.gameObject.transform.position.x) / this.m_tiledWdith);
		return t_x;
	}
	
	/**
	 * Get tiled position Y
	 * @param float c_pos
	 * @return int 
	 */	 
	public int getTiledYByY(float c_pos)
	{
		int t_y = (int)((c_pos - this.gameObject.transform.position.y) / this.m_tiledHeight);
		return t_y;
	}
	
	
	/**
	 * Test tiled position
	 * @param int c_layer
	 * @param int c_x
	 * @param int c_y
	 * @param int c_mask
	 * @return bool 
	 */	 
	public bool tiledBoxTest( int c_layer, int c_x, int c_y, int c_mask )
	{
		// True only for texture resource types whose prefab is on the Unity layer equal to c_mask;
		// the comparison is by equality, so c_mask is a layer number, not a bit mask.
		if( c_x >=0 && c_x <m_width && c_y >=0 && c_y < m_height && this.m_layerArray[c_layer,c_x,c_y] >=0 && this.m_layerArray[c_layer,c_x,c_y] < this.m_resList.Count )
		{
			GameObject res = this.m_resList[this.m_layerArray[c_layer,c_x,c_y]];
			if( res )
			{
				if(res.GetComponent<DrawableItemScript>().m_resType == "tex" || res.GetComponent<DrawableItemScript>().m_resType == "texPro" || res.GetComponent<DrawableItemScript>().m_resType == "preTex" )
				{
					if(res.layer == c_mask)
					{
						return true;
					}
				}
				
			}
		}
		
		return false;
	}
	
	/**
	 * Get tiled layer
	 * @param int c_x
	 * @param int c_y
	 * @return int 
	 */	 
	public int getTiledLayer(int c_layer, int c_x, int c_y)
	{
		// Returns the Unity layer of the cell's prefab, or -1 when the cell is outside the map or
		// has no resource.
		if( c_x >=0 && c_x <m_width && c_y >=0 && c_y < m_height && this.m_layerArray[c_layer,c_x,c_y] >=0 && this.m_layerArray[c_layer,c_x,c_y] < this.m_resList.Count )
		{
			GameObject res = this.m_resList[this.m_layerArray[c_layer,c_x,c_y]];
			if( res )
			{
				return res.layer;
			}
			
		}
		
		return -1;
	}
	/**
	 * Get map test data 
	 * @param int c_x
	 * @param int c_y
	 * @return int 
	 */	 
	public int getMapTest( int c_layer, int c_x, int c_y )
	{
		// Coordinates outside the map read as -1.
		if( c_x >=0 && c_x <m_width && c_y >=0 && c_y < m_height )
		{
			return this.m_layerTestArray[c_layer,c_x,c_y];
		}
		
		return -1;
	}
	/**
	 * Set map test data
	 * @param int c_x
	 * @param int c_y
	 * @param int c_target 
	 * @return void 
	 */	 
	public void setMapTest( int c_layer, int c_x, int c_y, int c_target )
	{
		// Writes outside the map are ignored.
		if( c_x >=0 && c_x <m_width && c_y >=0 && c_y < m_height )
		{
			this.m_layerTestArray[c_layer,c_x,c_y] = c_target;
		}
	}

  	/**
  	 * Get tiled position
  	 * @param int c_layer
  	 * @param int c_x
  	 * @param int c_y
  	 * @param int c_v
  	 * @return int 
  	 */	 
	public int getTiledPos( int c_layer, int c_x, int c_y, int c_v )
	{
		// Returns a piece index from matches with c_v; cells outside the map compare against
		// getTiledID's edge values. The four corner cases come first: all four edge neighbours
		// match and exactly one diagonal differs, giving 10 for (x+1, y-1), 11 for (x-1, y-1), 12
		// for (x-1, y+1) and 13 for (x+1, y+1). For example, a cell whose eight neighbours all
		// match gives 5, and so does one with two differing diagonals.
		if (this.getTiledID(c_layer,c_x-1,c_y) ==c_v && 
		    this.getTiledID(c_layer,c_x+1,c_y) ==c_v && 
		    this.getTiledID(c_layer,c_x,c_y-1) ==c_v && 
		    this.getTiledID(c_layer,c_x,c_y+1) ==c_v && 
		    this.getTiledID(c_layer,c_x-1,c_y-1) ==c_v && 
		    this.getTiledID(c_layer,c_x+1,c_y-1) !=c_v && 
		    this.getTiledID(c_layer,c_x-1,c_y+1) ==c_v && 
		    this.getTiledID(c_layer,c_x+1,c_y+1) ==c_v      )
		{
			return 10;
		}
		else if (this.getTiledID(c_layer,c_x-1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) ==c_v && 
		         this.getTiledID(c_layer,c_x-1,c_y-1) !=c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x-1,c_y+1) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y+1) ==c_v      )
		{
			return 11;
		}
		else if (this.getTiledID(c_layer,c_x-1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) ==c_v && 
		         this.getTiledID(c_layer,c_x-1,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x-1,c_y+1) !=c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y+1) ==c_v      )
		{
			return 12;
		}
		else if (this.getTiledID(c_layer,c_x-1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) ==c_v && 
		         this.getTiledID(c_layer,c_x-1,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x-1,c_y+1) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y+1) !=c_v      )
		{
			return 13;
		}
		//----
		else if (this.getTiledID(c_layer,c_x-1,c_y) !=c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) !=c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) !=c_v      )
		{
			return 0;
		}
		else if (this.getTiledID(c_layer,c_x-1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) !=c_v      )
		{
			return 2;
		}
		else if (this.getTiledID(c_layer,c_x-1,c_y) !=c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) !=c_v      )
		{
			return 1;
		}
		else if (this.getTiledID(c_layer,c_x-1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) !=c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) !=c_v      )
		{
			return 3;
		}
		//---------
		else if (this.getTiledID(c_layer,c_x-1,c_y) !=c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) !=c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) ==c_v      )
		{
			return 0;
		}
		
		else if (this.getTiledID(c_layer,c_x-1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) ==c_v      )
		{
			return 5;
		}
		else if (this.getTiledID(c_layer,c_x-1,c_y) !=c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) ==c_v      )
		{
			return 4;
		}
		else if (this.getTiledID(c_layer,c_x-1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) !=c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) ==c_v      )
		{
			return 6;
		}
		
		//---------
		else if (this.getTiledID(c_layer,c_x-1,c_y) !=c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) !=c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) !=c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) ==c_v      )
		{
			return 0;
		}
		else if (this.getTiledID(c_layer,c_x-1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) !=c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) ==c_v      )
		{
			return 8;
		}
		else if (this.getTiledID(c_layer,c_x-1,c_y) !=c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) !=c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) ==c_v      )
		{
			return 7;
		}
		else if (this.getTiledID(c_layer,c_x-1,c_y) ==c_v && 
		         this.getTiledID(c_layer,c_x+1,c_y) !=c_v && 
		         this.getTiledID(c_layer,c_x,c_y-1) !=c_v && 
		         this.getTiledID(c_layer,c_x,c_y+1) ==c_v      )
		{
			return 9;
		}
		
		return 0;
	}
	
	/**
	 * Auto make map
	 * @param int c_x
	 * @param int c_y
	 * @param int c_targetV
	 * @param GameObject c_root
	 * @return void 
	 */	
	private void autoMake(int c_x, int c_y, int  c_targetV, GameObject c_root )
	{
	}
}
