/*
 * Implements the map editor's camera clamping, per-cell string settings, and the paint and erase
 * operations on a layered tile grid. Painting (drawAtTiled) first resolves the current resource
 * and its target layer, and can clear earlier copies of it. It then either attaches the resource
 * as a "reward" setting on a box or enemy already in the cell, or writes its resource index into
 * m_layerArray over a pen-sized square, then stores extra settings and refreshes derived objects.
 * Erasing (clearThisTiled) tries, top layer first, a reward setting, then a tile via
 * clearThisTiledAtLayer, then a stray grid marker, else force-clears the main layer.
 * GridInfoScript components on m_gridObjs record which anchor cell a multi-cell item's footprint
 * belongs to.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class AutoMapShowScript : MonoBehaviour {

    /// <summary>
    /// Keeps the camera's visible area inside the map plus a margin on each side; the map spans
    /// m_width * m_tiledWdith by m_height * m_tiledHeight world units, and each axis is clamped
    /// independently.
    /// </summary>
    public void updateCameraPos()
    {
        // Margin in world units the view may extend past the map edge before the camera is pulled
        // back.
        float redunantSpaceW = 5.0f;

        // Example: with half the screen width 10 and map width 100, x below 5 is set to 5 and x
        // above 95 is set to 95.
        if (Camera.main.transform.position.x - getScreenWidthInGame() / 2.0f < -redunantSpaceW)
        {
            Vector3 tpos = Camera.main.transform.position;
            tpos.x = getScreenWidthInGame() / 2.0f -  redunantSpaceW;
            Camera.main.transform.position = tpos;
        }
        // Runs after the left clamp, so when the screen is wider than the map plus both margins
        // this check wins: half width 60, map 100 gives x=55 from the left clamp, then 115 > 105
        // sets x=45.
        if (Camera.main.transform.position.x + getScreenWidthInGame() / 2.0f > m_width * m_tiledWdith + redunantSpaceW)
        {
            Vector3 tpos = Camera.main.transform.position;
            tpos.x = m_width * m_tiledWdith - getScreenWidthInGame() / 2.0f +  redunantSpaceW;
            Camera.main.transform.position = tpos;
        }

        // Same clamp on the vertical axis, using the screen height and the tile height.
        if (Camera.main.transform.position.y - getScreenHeightInGame() / 2.0f < -redunantSpaceW)
        {
            Vector3 tpos = Camera.main.transform.position;
            tpos.y = getScreenHeightInGame() / 2.0f - redunantSpaceW;
            Camera.main.transform.position = tpos;
        }
        if (Camera.main.transform.position.y + getScreenHeightInGame() / 2.0f > m_height * m_tiledHeight + redunantSpaceW)
        {
            Vector3 tpos = Camera.main.transform.position;
            tpos.y = m_height * m_tiledHeight - getScreenHeightInGame() / 2.0f + redunantSpaceW;
            Camera.main.transform.position = tpos;
        }
    }
   
    /// <summary>
    /// Stores one string setting for a cell on a layer; the cell's dictionary is created on first
    /// use, and Remove-then-Add overwrites an existing key instead of throwing on a duplicate.
    /// </summary>
    public void configSet(int c_layer,int c_x,int c_y,string c_key,string c_value)
    {
        Dictionary<string, string> dict = m_layerConfig[c_layer, c_x, c_y];
        if(dict == null)
        {
            dict = new Dictionary<string, string>(); 
        }
        dict.Remove(c_key);
        dict.Add(c_key, c_value);
        // Writing back is what keeps a newly created dictionary; for an existing one it is the
        // same reference.
        m_layerConfig[c_layer, c_x, c_y] = dict;
    }
    /// <summary>
    /// Returns null both when the cell has no dictionary and when the key is absent, because
    /// TryGetValue leaves str null on a miss.
    /// </summary>
    public string configGet(int c_layer, int c_x, int c_y, string c_key)
    {
        if (m_layerConfig[c_layer, c_x, c_y] != null)
        {
            Dictionary<string, string> dict = m_layerConfig[c_layer, c_x, c_y];
            string str = null;
            dict.TryGetValue(c_key,out str);
            return str;
        }
        return null;
    }
    /// <summary>
    /// Removes one key; the dictionary stays in place even when it becomes empty, and configGet
    /// then still returns null for that key.
    /// </summary>
    public void configRemove(int c_layer, int c_x, int c_y, string c_key)
    {
        if (m_layerConfig[c_layer, c_x, c_y] != null)
        {
            Dictionary<string, string> dict = m_layerConfig[c_layer, c_x, c_y];
            dict.Remove(c_key);
            m_layerConfig[c_layer, c_x, c_y] = dict;
        }
    }
    /// <summary>
    /// Drops every setting of the cell at once by nulling its dictionary, so the next configSet
    /// starts a fresh one.
    /// </summary>
    public void configClear(int c_layer, int c_x, int c_y, string c_key)
    {
        m_layerConfig[c_layer, c_x, c_y] = null;
    }

    /// <summary>
    /// Sets m_layerUseArray to true for a square of side 2*c_len+1 centred on the cell, clipped to
    /// the grid. Example: c_x=2, c_len=5, m_width=20 gives x from 0 to 7; c_len=0 flags only the
    /// cell itself.
    /// </summary>
    public void setUse(int c_layer, int c_x, int c_y, int c_len = 5)
    {
        int lx = c_x - c_len;
        int ly = c_y - c_len;
        int hx = c_x + c_len;
        int hy = c_y + c_len;

        if (lx < 0)
        {
            lx = 0;
        }
        if (ly < 0)
        {
            ly = 0;
        }
        if (hx >= m_width)
        {
            hx = m_width - 1;
        }
        if (hy >= m_height)
        {
            hy = m_height -1;
        }
        // j walks x and i walks y; arrays in this class are indexed [layer, x, y].
        for (int j = lx; j <= hx; ++j)
        {
            for (int i = ly; i <= hy; ++i)
            {
                m_layerUseArray[c_layer, j, i] = true;
            }
        }        
    }    

    /// <summary>
    /// Instantiates a resource by its lid, places it at c_pos and configures it for the current
    /// editor mode and game mode, then starts and activates it; returns null when the resource
    /// manager yields no object.
    /// </summary>
    public GameObject putObjectToScene(string lid, Vector3 c_pos)
    {
        GameObject obj = this.m_resManager.makeObjectByLid(lid);
        if (obj)
        {
            obj.transform.position = c_pos;
            DrawableItemScript drawItem = obj.GetComponent<DrawableItemScript>();
            if (drawItem)
            {
                drawItem.showThis();
                drawItem.m_sceneMode = m_mode;
                Rigidbody2D rig = obj.GetComponent<Rigidbody2D>();
                if(rig)
                {
                    // In Edit and Auto modes every body is kinematic, so placed items stay where
                    // they are put; otherwise only items with physics On are simulated.
                    if (m_mode == (int)SceneManagerScript.DefEditMode.Edit
                        || m_mode == (int)SceneManagerScript.DefEditMode.Auto
                        )
                    {
                        rig.isKinematic = true;
                    }
                    else
                    {
                        if (drawItem.m_physics == (int)DrawableItemScript.DefPhysics.On)
                        {
                            rig.isKinematic = false;
                        }
                        else
                        {
                            rig.isKinematic = true;
                        }
                    }

                    // Client game mode overrides the previous choice: anything that is not a
                    // player or enemy is forced kinematic, while players and enemies keep their
                    // kinematic setting but lose gravity.
                    if(m_gameMode == (int)SceneManagerScript.DefGameMode.Client)
                    {
                        if (drawItem.m_type != "player" && drawItem.m_type != "enemy")
                        {
                            rig.isKinematic = true;
                        }
                        else
                        {
                            rig.gravityScale = 0.0f;
                            if (drawItem.m_type == "player")
                            {
                                // Assumes every "player" item also carries a PlayerScript.
                                obj.GetComponent<PlayerScript>().m_gameMode = m_gameMode;
                            }
                        }
                    }
                }

                //enemy
                if (obj.GetComponent<EnemyCommonScript>())
                {
                    // Enemies take the scene's tile-movement flag; when it is set, their move type
                    // is also reset to the normal type below.
                    obj.GetComponent<EnemyCommonScript>().m_moveByTiled = m_moveByTiled;
                }
                //tiled movement
                if (m_moveByTiled && obj.GetComponent<EnemyCommonScript>())
                {
                    obj.GetComponent<EnemyCommonScript>().m_moveType = 0;//normal
                }
            }
            // Any component defining startRun receives the message; DontRequireReceiver avoids an
            // error when none does. The object is activated only after this call.
            obj.SendMessage("startRun", SendMessageOptions.DontRequireReceiver);
            obj.SetActive(true);
        }
        return obj;
    }

    /// <summary>
    /// Paints the current resource, or the one named by c_pen, at a tile; the target layer is
    /// m_mainLayer plus the resource's own layer offset.
    /// </summary>
    public void drawAtTiled(int c_x, int c_y,string c_pen = null)
    {
        // With no layers there is no layer array to write into.
        if (m_layerCount < 1)
        {
            return;
        }
        // A non-empty pen selects a resource by lid, adding it to the resource list first if it is
        // not there yet; an empty or null pen keeps the current selection.
        if (c_pen != null && c_pen.Length > 0)
        {
            int resIndex = this.isResAddedByLid(c_pen);
            if (resIndex < 0)
            {
                // The new resource is built by the ResManagerScript on this same GameObject and
                // then looked up again to get its index.
                this.addToRes((base.GetComponent<ResManagerScript>()).makeObjectByLid(c_pen));
                resIndex = this.isResAddedByLid(c_pen);
            }
            m_curResIndex = resIndex;
        }
        int tiled_x = c_x;
        int tiled_y = c_y;
        // Example: m_mainLayer 2 and a resource with m_layer 1 paint into layer 3; an index
        // outside m_resList leaves the main layer.
        int drawLayer = m_mainLayer;
        if (m_curResIndex >= 0 && m_curResIndex < m_resList.Count)
        {
            GameObject objNeedDraw = m_resList[m_curResIndex];
            if (objNeedDraw)
            {
                DrawableItemScript src = objNeedDraw.GetComponent<DrawableItemScript>();
                if(src)
                {
                    drawLayer = m_mainLayer + src.m_layer;
                   
                }
            }            
        }
        GameObject meObj = (m_layerObjs[drawLayer, tiled_x, tiled_y]);
        GameObject gridObj = (m_gridObjs[tiled_x, tiled_y]);
        GridInfoScript gridInfo = null;
        if (gridObj)
        {
            gridInfo = gridObj.GetComponent<GridInfoScript>();
            if (meObj == null && drawLayer == m_mainLayer)
            {
                if (gridInfo)
                {
                    if (gridInfo.m_hold == 1)
                    {
                        if (gridInfo.m_objPosX > -1 && gridInfo.m_objPosY > -1)
                        {
                            meObj = m_layerObjs[drawLayer, gridInfo.m_objPosX, gridInfo.m_objPosY];
                        }
                    }
                }
            }
        }
        //check if there is an item
        GameObject resObj = null;
        if (m_curResIndex >= 0)
        {
            resObj = m_resList[m_curResIndex];
        }
        DrawableItemScript itemInfo = resObj.GetComponent<DrawableItemScript>();

        // Resources with scene index "c" count as coins; painting is refused once the scene
        // already holds more than 100 of them.
        if(itemInfo.m_resSceneIndex == "c")
        {            
            int tcoinCount = getItemCountinScene("c");
            if(tcoinCount > 100)
            {
                GDataClassScript.Instance.showNote("A maximum of 100 gold coins is allowed");
                return;
            }
        }

        //replace mode
        if(itemInfo.m_replaceMode)
        {
            // Replace mode keeps a single copy of this resource per layer: every reward setting
            // and every tile on the layer that holds the current resource index is removed before
            // painting.
            for (int i = 0; i < m_height; ++i)
            {
                for (int j = 0; j < m_width; ++j)
                {
                    //rewards
                    string tb = configGet(drawLayer, j, i, "reward");
                    if (tb != null && tb.Length > 0)
                    {
                        // A reward value is the resource index stored by configSet in the attach
                        // branch further down.
                        int tindex = int.Parse(tb);
                        if (tindex == m_curResIndex)
                        {
                            configRemove(drawLayer, j, i, "reward");
                            //layer
                            setUse(drawLayer, j, i
                                , 0);
                        }
                    }

                    //layerArray
                    if (m_layerArray[drawLayer, j, i] == m_curResIndex)
                    {
                        // Mode 0 only clears the cell if it actually holds a tile; setUse with
                        // length 0 flags just this cell.
                        clearThisTiledAtLayer(drawLayer, j, i
                            , 0
                            );
                        //layer
                        setUse(drawLayer, j, i
                            , 0
                            );
                    }
                }
            }
        }
        // Like replace mode, but matches by item type, so painting any "ground" removes all other
        // "ground" items on the layer, both rewards and tiles.
        if(itemInfo.m_replaceSameTypeMode)
        {
            for (int i = 0; i < m_height; ++i)
            {
                for (int j = 0; j < m_width; ++j)
                {
                    //rewards
                    string tb = configGet(drawLayer, j, i, "reward");
                    if (tb != null && tb.Length > 0)
                    {
                        int tindex = int.Parse(tb);
                        if (tindex >= 0)
                        {
                            // The stored reward index is used directly as a position in m_resList.
                            GameObject
                           tobj = m_resList[tindex];
                            if (tobj)
                            {
                                if (
                                    tobj.GetComponent<DrawableItemScript>().m_type == itemInfo.m_type
                                    )
                                {
                                    configRemove(drawLayer, j, i, "reward");
                                    //layer
                                    setUse(drawLayer, j, i
                                        , 0);
                                }
                            }
                        }
                    }

                    //layerArray
                    GameObject
                  hasobj = m_layerObjs[drawLayer, j, i];
                    // Tiles are matched through their spawned objects in m_layerObjs, so only
                    // cells that currently have an object are compared.
                    if (hasobj)
                    {
                        DrawableItemScript
                              hasitem = hasobj.GetComponent<DrawableItemScript>();
                        if (hasitem)
                        {
                            if (
                                   hasitem.m_type == itemInfo.m_type
                                  )
                            {
                                clearThisTiledAtLayer(drawLayer, j, i
                                    , 0
                                    );
                                //layer
                                setUse(drawLayer, j, i
                                    , 0
                                    );
                            }
                        }
                    }
                }
            }
        }

        //find lower layer
        GameObject findBaseObj = null;
        // Searches the cell from the top layer down for the first object tagged "box" or on the
        // Unity layer "enemy"; findBaseLayer stays -1 if there is none.
        int findBaseLayer = -1;
        for (int i = m_layerCount - 1; i >= 0; --i)
        {
            GameObject tobj = m_layerObjs[i, tiled_x, tiled_y];
            if (tobj)
            {
                if (tobj.tag == "box" || tobj.layer == LayerMask.NameToLayer("enemy"))
                {
                    findBaseObj = tobj;
                    findBaseLayer = i;
                    break;
                }
            }
        }
        if (findBaseObj && resObj)
        {
            // A reward or enemy resource dropped onto such an object is not painted as a tile; its
            // index is saved as the "reward" setting of the base object's cell, and the method
            // returns here.
            if (resObj.tag == "reward" || (resObj && resObj.tag == "enemy"))
            {
                configSet(findBaseLayer, tiled_x, tiled_y, "reward", m_curResIndex.ToString());
                //layer
                setUse(findBaseLayer, tiled_x, tiled_y
                    , 5
                    );
                updateObjArray();
                if(itemInfo.m_resSceneIndex == "c")
                {
                    GDataClassScript.Instance.m_sceneCoinsCount = getItemCountinScene("c");
                    GDataClassScript.Instance.updateUI();
                }
                return;
            }
        }

        //multi-cell occupancy
        if (itemInfo)
        {
            //clear first
            if(itemInfo.m_holdTop >0
                || itemInfo.m_holdRight >0
                || itemInfo.m_holdLeft >0
                || itemInfo.m_holdBottom >0
                )
            {
                // Clears and claims the item's footprint: with holdLeft 1, holdRight 1, holdTop 2
                // and holdBottom 0 at (5,5), cells x 4..6 and y 5..7 (nine cells) are processed,
                // skipping any outside the grid.
                for (int i = tiled_y - itemInfo.m_holdBottom; i <= tiled_y + itemInfo.m_holdTop; ++i)
                {
                    for (int j = tiled_x - itemInfo.m_holdLeft; j <= tiled_x + itemInfo.m_holdRight; ++j)
                    {
                        if (j < 0 || j >= m_width || i < 0 || i >= m_height)
                        {
                            continue;
                        }
                        this.clearThisTiledAtLayer(drawLayer, j, i
                            , 0
                            );

                        GameObject meGridObj = (m_gridObjs[j, i]);
                        // Object.Destroy takes effect at the end of the frame, so m_gridInfos is
                        // pointed at the new component right away instead of relying on
                        // GetComponent.
                        GameObject.Destroy(meGridObj.GetComponent<GridInfoScript>());
                        GridInfoScript newGridInfo = meGridObj.AddComponent<GridInfoScript>();
                        m_gridInfos[j, i] = (newGridInfo);

                        //mark occupied cell
                        newGridInfo.useThis(drawLayer);
                        // Every footprint cell points back at the anchor cell, which is how
                        // clearThisTiledAtLayer finds the item from any cell it covers.
                        newGridInfo.m_objPosX = (tiled_x);
                        newGridInfo.m_objPosY = (tiled_y);
                        //layer
                        setUse(drawLayer, j, i
                            , 5
                            );
                    }
                }

            }
        }
        
        //do draw
        if (itemInfo && itemInfo.m_canUsePenSize != 0)
        {
            int lxo = 0;
            int hxo = 0;
            int lyo = 0;
            int hyo = 0;

            // The pen covers m_penSize cells per side. Odd size n spans n/2 cells each way (3
            // gives x-1..x+1); even size puts the extra cell on the high side (4 gives x-1..x+2);
            // sizes 0 and below paint one cell.
            if (m_penSize % 2 == 1)
            {
                lxo = m_penSize / 2;
                if (lxo < 0)
                {
                    lxo = 0;
                }
                hxo = m_penSize / 2;
                if (hxo < 0)
                {
                    hxo = 0;
                }
                lyo = m_penSize / 2;
                if (lyo < 0)
                {
                    lyo = 0;
                }
                hyo = m_penSize / 2;
                if (hyo < 0)
                {
                    hyo = 0;
                }
            }
            else
            {
                lxo = m_penSize / 2 - 1;
                if (lxo < 0)
                {
                    lxo = 0;
                }
                hxo = m_penSize / 2;
                if (hxo < 0)
                {
                    hxo = 0;
                }
                lyo = lxo;
                hyo = m_penSize / 2;
                if (hyo < 0)
                {
                    hyo = 0;
                }
            }
            //paint ecah
            for (int i = tiled_y - lyo; i <= tiled_y + hyo; ++i)
            {
                for (int j = tiled_x - lxo; j <= tiled_x + hxo; ++j)
                {
                    if (j < 0 || j >= m_width)
                    {
                        continue;
                    }
                    if (i < 0 || i >= m_height)
                    {
                        continue;
                    }
                    {
                        // Only the resource index is written here; the scene objects come from the
                        // updateTiled call after the loop.
                        this.m_layerArray[drawLayer, j, i] = m_curResIndex;
                        //layer
                        setUse(drawLayer, j, i
                            , 5
                            );
                    }

                }
            }
            // updateTiled runs only on this path; the single-cell branch below leaves the refresh
            // to updateObjArray at the end.
            updateTiled();
        }
        else
        {
            m_layerArray[drawLayer, tiled_x, tiled_y] = m_curResIndex;
            //layer
            setUse(drawLayer, tiled_x, tiled_y
                , 5
                );
        }

        //auto rorate
        if(itemInfo.m_autoRotate == 1)
        {
            // Auto-rotating items are turned to face an adjacent "ground" tile on the same layer,
            // where y+1 counts as top.
            bool isTop = false;
            bool isBottom = false;
            bool isLeft = false;
            bool isRight = false;
            DrawableItemScript tiledInfo = null;
            tiledInfo = getTiledInfo(drawLayer, tiled_x, tiled_y +1);
            if (tiledInfo)
            {
                if (tiledInfo.m_type == "ground")
                {
                    isTop = true;
                }
            }
            tiledInfo = getTiledInfo(drawLayer, tiled_x, tiled_y -1);
            if (tiledInfo)
            {
                if (tiledInfo.m_type == "ground")
                {
                    isBottom = true;
                }
            }
            tiledInfo = getTiledInfo(drawLayer, tiled_x-1, tiled_y);
            if (tiledInfo)
            {
                if (tiledInfo.m_type == "ground")
                {
                    isLeft = true;
                }
            }
            tiledInfo = getTiledInfo(drawLayer, tiled_x + 1, tiled_y);
            if (tiledInfo)
            {
                if (tiledInfo.m_type == "ground")
                {
                    isRight = true;
                }
            }
            // Only set when there is no ground below; preference is top (180), then left (270),
            // then right (90). If none applies, any earlier "angle" setting is left unchanged.
            if(!isBottom)
            {
                if (isTop)
                {
                    configSet(drawLayer, tiled_x, tiled_y, "angle", "180");
                }else if(isLeft)
                {
                    configSet(drawLayer, tiled_x, tiled_y, "angle", "270");
                }else if(isRight)
                {
                    configSet(drawLayer, tiled_x, tiled_y, "angle", "90");
                }
            }



        }

        // Ore items record the time they were placed as their "lastUpdate" setting.
        OreScript oreInfo = resObj.GetComponent<OreScript>();
        if(oreInfo)
        {
            //time
            configSet(drawLayer, tiled_x, tiled_y, "lastUpdate", (GDataClassScript.Instance.GetLongTime()).ToString());
        }
        updateObjArray();
        // m_layerObjs is read only after updateObjArray has run, and the cell's object, if any,
        // becomes the selection and shows its menus.
        m_curSelectObj = m_layerObjs[drawLayer, tiled_x, tiled_y];
        if (m_curSelectObj)
        {
            m_curSelectObj.GetComponent<DrawableItemScript>().showMenus();
        }


        // The coin counter in the UI is refreshed after placing a coin.
        if(itemInfo.m_resSceneIndex == "c")
        {
            GDataClassScript.Instance.m_sceneCoinsCount = getItemCountinScene("c");
            GDataClassScript.Instance.updateUI();
        }
    }

    /// <summary>
    /// Removes the tile at a cell on one layer and returns whether anything was removed. When the
    /// cell is covered by a multi-cell item, the anchor cell is used, the item's footprint markers
    /// are released, and then an eraser-sized square around the anchor is emptied.
    /// </summary>
    private bool clearThisTiledAtLayer(int c_layer,int c_x, int c_y, int c_mode = 0)
    {
        Debug.Log("clearThisTiledAtLayer");
        int tiled_x = c_x;
        int tiled_y = c_y;
        //find the occupying target
        if(m_layerArray[c_layer, tiled_x, tiled_y] <0)
        {
            // An empty cell may belong to a multi-cell item; its GridInfoScript holds the anchor
            // position, or -1 when there is none.
            GameObject meGridObj = (m_gridObjs[tiled_x, tiled_y]);
            if(meGridObj)
            {
                GridInfoScript newGridInfo = meGridObj.GetComponent<GridInfoScript>();
                if(newGridInfo)
                {
                    if(newGridInfo.m_objPosX > -1 && newGridInfo.m_objPosY > -1)
                    {
                        tiled_x = newGridInfo.m_objPosX;
                        tiled_y = newGridInfo.m_objPosY;
                    }
                }
                
            }
        }        
        // Mode 0 removes only when the resolved cell holds a resource index; mode 1 always erases
        // the square, even an empty one.
        int allowRemove = 0;
        if (c_mode == 0)
        {
            if (m_layerArray[c_layer, tiled_x, tiled_y] > -1)
            {
                allowRemove = 1;
            }
        }else
        {
            allowRemove = 1;
        }
        //do remove
        if (allowRemove == 1)
        {
            // Footprint release needs the spawned object to read the item's hold extents; without
            // an object, only the index square below is erased.
            if (m_layerObjs[c_layer, tiled_x, tiled_y])
            {
                DrawableItemScript itemInfoHead = m_layerObjs[c_layer, tiled_x, tiled_y].GetComponent<DrawableItemScript>();
                if (itemInfoHead)
                {
                    
                    if(itemInfoHead.m_resSceneIndex =="c")
                    {
                        GDataClassScript.Instance.m_sceneCoinsCount = getItemCountinScene("c");
                        GDataClassScript.Instance.updateUI();
                    }
                    //multi-cell occupancy
                    if (itemInfoHead.m_holdTop > 0
                        || itemInfoHead.m_holdRight > 0
                        || itemInfoHead.m_holdLeft > 0
                        || itemInfoHead.m_holdBottom > 0
                        )
                    {
                        // Walks the same footprint rectangle that drawAtTiled claimed, replacing
                        // each cell's marker with a cleared one.
                        for (int i = tiled_y - itemInfoHead.m_holdBottom; i <= tiled_y + itemInfoHead.m_holdTop; ++i)
                        {
                            for (int j = tiled_x - itemInfoHead.m_holdLeft; j <= tiled_x + itemInfoHead.m_holdRight; ++j)
                            {
                                if (j < 0 || j >= m_width || i < 0 || i >= m_height)
                                {
                                    continue;
                                }
                                GameObject meGridObj = (m_gridObjs[j, i]);
                                GameObject.Destroy(meGridObj.GetComponent<GridInfoScript>());
                                GridInfoScript newGridInfo = meGridObj.AddComponent<GridInfoScript>();
                                m_gridInfos[j, i] = (newGridInfo);

                                //release occupied cell
                                newGridInfo.clearThis();
                                newGridInfo.m_objPosX = (-1);
                                newGridInfo.m_objPosY = (-1);

                                // The fresh marker is unlinked and destroyed too, so after the
                                // frame the cell has no GridInfoScript at all.
                                m_gridInfos[j, i] = null;
                                GameObject.Destroy(newGridInfo);
                            }
                        }

                    }
                }
            }
            int lxo = 0;
            int hxo = 0;
            int lyo = 0;
            int hyo = 0;
            // The eraser square uses the same size rule as the pen: odd sizes are centred, even
            // sizes extend one extra cell on the high side, and sizes 0 and below erase one cell.
            if (m_eraserSize % 2 == 1)
            {
                lxo = m_eraserSize / 2;
                if (lxo < 0)
                {
                    lxo = 0;
                }
                hxo = m_eraserSize / 2;
                if (hxo < 0)
                {
                    hxo = 0;
                }
                lyo = m_eraserSize / 2;
                if (lyo < 0)
                {
                    lyo = 0;
                }
                hyo = m_eraserSize / 2;
                if (hyo < 0)
                {
                    hyo = 0;
                }
            }
            else
            {
                lxo = m_eraserSize / 2 - 1;
                if (lxo < 0)
                {
                    lxo = 0;
                }
                hxo = m_eraserSize / 2;
                if (hxo < 0)
                {
                    hxo = 0;
                }
                lyo = lxo;
                hyo = m_eraserSize / 2;
                if (hyo < 0)
                {
                    hyo = 0;
                }
            }
            //paint ecah
            for (int i = tiled_y - lyo; i <= tiled_y + hyo; ++i)
            {
                for (int j = tiled_x - lxo; j <= tiled_x + hxo; ++j)
                {
                    if (j < 0 || j >= m_width)
                    {
                        continue;
                    }
                    if (i < 0 || i >= m_height)
                    {
                        continue;
                    }
                    // -1 marks an empty cell in m_layerArray, which the mode 0 check above treats
                    // as nothing to remove.
                    this.m_layerArray[c_layer, j, i] = -1;
                    //layer                    
                    setUse(c_layer, j, i
                        , 5
                        );
                }
            }

            return (true);
        }
        return (false);
    }
    /// <summary>
    /// Erases one thing per call at a tile, top layer first. For a box carrying a reward, the first
    /// call removes the reward and a second call removes the box.
    /// </summary>
    private void clearThisTiled(int c_x, int c_y)
    {
        int tiled_x = c_x;
        int tiled_y = c_y;

        int allowRemove = 0;

        for (int i = (m_layerCount - 1); i >=0; --i)
        {
            // A reward setting on a layer is removed before any tile on that same layer, and the
            // coin count is refreshed.
            if(configGet(i,c_x,c_y,"reward") != null)
            {
                configRemove(i, c_x, c_y, "reward");
                //layer                    
                setUse(i, c_x, c_y
                    , 5
                    );

                GDataClassScript.Instance.m_sceneCoinsCount = getItemCountinScene("c");
                GDataClassScript.Instance.updateUI();
                allowRemove = 1;
                break;
            }
            // A tile removed in mode 0 ends the search, so lower layers stay untouched.
            if (this.clearThisTiledAtLayer(i, tiled_x, tiled_y))
            {
                allowRemove = 1;
                break;
            }
        }
        if (allowRemove == 0)
        {
            // With nothing removed on any layer, a leftover used grid marker at the cell is
            // cleared and destroyed.
            if (m_gridInfos[c_x, c_y])
            {
                GridInfoScript gr = m_gridInfos[c_x, c_y];
                if (gr.isThisUsed())
                {
                    gr.clearThis();
                    m_gridInfos[c_x, c_y] = null;
                    GameObject.Destroy(gr);
                    allowRemove = 1;
                }
            }
        }
        if (allowRemove == 0)
        {
            // As a last resort the main layer is force-cleared in mode 1.
            this.clearThisTiledAtLayer(m_mainLayer, tiled_x, tiled_y, 1);

            allowRemove = 1;
        }
        // allowRemove is always 1 by this point, so the tiles and objects are always refreshed.
        if (allowRemove == 1)
        {
            updateTiled();
            updateObjArray();
        }
    }
}
