/*
 * Loads tile maps saved as XML into this component's layered grid arrays, then pulls extra data
 * from a LeanCloud backend. loadFormPath reads a whole map from disk or the Resources folder:
 * header settings, tile cells, per-cell key/value settings and the pen list. loadMapTiledFormPath
 * stamps another file's tiles at an offset without touching the header. Both register each tile's
 * resource on first use, write resource indices into m_layerArray, then call updateGridInfo and
 * updateObjArray. TestAndDownloadRes fetches pending resources and re-runs itself after each reply
 * until none is pending, while loadCoinsBag fills m_coinsBagsList asynchronously and then raises a
 * flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 
using System.Xml;
using System.IO;
using LitJson;
using LeanCloud;
public partial class AutoMapShowScript : MonoBehaviour
{
    /// <summary>
    /// Returns 1 once a map is loaded and 0 when the file or resource is not found. With
    /// c_atResFloder set, c_path is a name under the Resources "level" folder rather than a file
    /// path, so the File.Exists test is bypassed. m_filePath takes c_path even when 0 is returned.
    /// </summary>
    public int loadFormPath(string c_path,bool c_atResFloder=false)
    {
        Debug.Log("load: " + c_path);
        m_filePath=c_path;
        string lv_path = m_filePath;
        if (c_atResFloder || File.Exists(lv_path))
        {
            // The old map is cleared before the Resources lookup below, so a missing level
            // resource returns 0 after the previous map has already been cleared.
            clearOldMap();
            XmlDocument lv_xml = new XmlDocument();
            // A null resolver stops the parser from fetching external DTDs or entities that the
            // file refers to.
            lv_xml.XmlResolver = null;
            if (!c_atResFloder) {
                lv_xml.Load(lv_path);
            } else {
                if(Resources.Load("level/" + c_path)==null){ return 0;}
                // For a TextAsset, ToString yields the asset's text, and that text is parsed as
                // XML.
                lv_xml.LoadXml(Resources.Load("level/" + c_path).ToString());
            }
            // The document element must be named root, or SelectSingleNode returns null and this
            // line throws.
            XmlNodeList lv_layers = lv_xml.SelectSingleNode("root").ChildNodes;
            XmlElement lv_root = lv_xml.DocumentElement;
            // The layer count only grows: a file that declares 3 layers leaves an existing count
            // of 5 unchanged. GetAttribute returns an empty string for a missing attribute, so a
            // missing numeric header attribute makes int.Parse throw.
            if (int.Parse(lv_root.GetAttribute("layercount")) > m_layerCount)
            {
                m_layerCount = int.Parse(lv_root.GetAttribute("layercount"));
            }
            m_width = int.Parse(lv_root.GetAttribute("mapwidth"));
            m_height = int.Parse(lv_root.GetAttribute("mapheight"));
            GDataClassScript.Instance.m_curMapWidth = m_width;
            GDataClassScript.Instance.m_curMapHeight = m_height;
            // Each flag is on only for the exact text "1". Any other value, or a missing
            // attribute, turns it off.
            if (lv_root.GetAttribute("custLight") == "1")
            {
                m_useCustLight = true;
            }
            else
            {
                m_useCustLight = false;
            }
            if (lv_root.GetAttribute("saveWhenEnter") == "1")
            {
                m_saveWhenEnter = true;
            }
            else
            {
                m_saveWhenEnter = false;
            }
            if (lv_root.GetAttribute("saveWhenBuild") == "1")
            {
                m_saveWhenBuild = true;
            }
            else
            {
                m_saveWhenBuild = false;
            }
            string lv_mapid = lv_root.GetAttribute("mapid");
            // An empty mapid keeps the earlier m_mapid, and loadCoinsBag later uses that value as
            // its query key.
            if (lv_mapid != null && lv_mapid.Length > 0)
            {
                m_mapid = lv_mapid;
            }
            m_username = lv_root.GetAttribute("username");
            m_mapTheme = lv_root.GetAttribute("theme");
            m_backgroundARes = lv_root.GetAttribute("bka");
            if (m_backgroundARes == null)
            {
                m_backgroundARes = string.Empty;
            }
            m_backgroundBRes = lv_root.GetAttribute("bkb");
            if (m_backgroundBRes == null)
            {
                m_backgroundBRes = string.Empty;
            }
            m_backgroundCRes = lv_root.GetAttribute("bkc");
            if (m_backgroundCRes == null)
            {
                m_backgroundCRes = string.Empty;
            }
            m_backgroundDRes = lv_root.GetAttribute("bkd");
            if (m_backgroundDRes == null)
            {
                m_backgroundDRes = string.Empty;
            }
            m_defFillPenLid = lv_root.GetAttribute("fillLid");
            clearMap(false);
            // Children are cast to XmlElement, so a comment or text node under root, a layer or a
            // tile makes the cast throw.
            foreach (XmlElement lv_layer in lv_layers)
            {
                if (lv_layer.Name == "layer")
                {
                    // File layer indices are relative, and m_mainLayer shifts them into the array.
                    // Index 0 with m_mainLayer 2 writes to array layer 2.
                    int index = int.Parse(lv_layer.GetAttribute("index")) + m_mainLayer;
                    foreach (XmlElement lv_tiled in lv_layer.ChildNodes)
                    {
                        if (lv_tiled.Name == "t")
                        {
                            int posx = int.Parse(lv_tiled.GetAttribute("x"));
                            int posy = int.Parse(lv_tiled.GetAttribute("y"));
                            string sid=lv_tiled.GetAttribute("l");
                            // A tile with no l attribute erases the cell. Its index becomes -1,
                            // and any object already built for that slot is destroyed and its
                            // reference cleared.
                            if (sid==null || sid.Length<=0)
                            {
                                m_layerArray[index, posx, posy] = -1;
                                if (m_layerObjs[index, posx, posy])
                                {
                                    Destroy(m_layerObjs[index, posx, posy]);
                                    m_layerObjs[index, posx, posy] = null;
                                }
                            }
                            else
                            {
                                // An unknown lid is built by ResManagerScript and registered, then
                                // looked up again. If it still has no valid index in m_resList,
                                // the tile is skipped and the cell keeps its old value.
                                int lv_res = isResAddedByLid(lv_tiled.GetAttribute("l"));
                                if (lv_res < 0)
                                {
                                    ResManagerScript lv_resManager = base.GetComponent<ResManagerScript>();
                                    addToRes(lv_resManager.makeObjectByLid(lv_tiled.GetAttribute("l")));
                                    lv_res = isResAddedByLid(lv_tiled.GetAttribute("l"));
                                }
                                if (lv_res >= 0 && lv_res < m_resList.Count)
                                {
                                    int lv_resLayer = m_resList[lv_res].GetComponent<DrawableItemScript>().m_layer;
                                    lv_resLayer += m_mainLayer;
                                    // The resource's own layer wins over the layer element it was
                                    // listed under. A tile in file layer 0 whose resource declares
                                    // layer 1 clears array layer m_mainLayer and is stored at
                                    // m_mainLayer+1.
                                    if (lv_resLayer != index)
                                    {
                                        m_layerArray[index, posx, posy] = -1;
                                    }
                                    m_layerArray[lv_resLayer, posx, posy] = lv_res;
                                    setUse(lv_resLayer, posx, posy, 5);
                                }
                            }
                            // The settings dictionary is created only when the tile has child
                            // elements, so other tiles leave their m_layerConfig cell as it was.
                            // It is keyed by the layer element's index, not by the resource's
                            // layer.
                            Dictionary<string, string> lv_actList = null;
                            foreach (XmlElement lv_actEle in lv_tiled.ChildNodes)
                            {
                                if (lv_actList == null)
                                {
                                    lv_actList = new Dictionary<string, string>();
                                }
                                // A reward value is a lid, stored as its resource index in text
                                // form. A value shorter than two characters falls back to the
                                // index of the fixed lid "lgr1", which is looked up but not
                                // created. Keys go in with Dictionary.Add, so a repeated key in
                                // one tile throws ArgumentException.
                                if (lv_actEle.GetAttribute("key").ToString()=="reward")
                                {
                                    if(lv_actEle.GetAttribute("value").ToString().Length<2)
                                    {
                                        lv_actList.Add(lv_actEle.GetAttribute("key"), getResIndexByLid("lgr1").ToString());
                                    }
                                    else
                                    {
                                        // A reward lid that is not yet registered is built and
                                        // added, and its index is then taken from isResAddedByLid.
                                        int li_res=getResIndexByLid(lv_actEle.GetAttribute("value"));
                                        if (li_res < 0)
                                        {
                                            addToRes(GetComponent<ResManagerScript>().makeObjectByLid(lv_actEle.GetAttribute("value")));
                                            li_res = isResAddedByLid(lv_actEle.GetAttribute("value"));
                                        }
                                        lv_actList.Add(lv_actEle.GetAttribute("key"), li_res.ToString());
                                    }
                                }
                                else
                                {
                                    lv_actList.Add(lv_actEle.GetAttribute("key"), lv_actEle.GetAttribute("value"));
                                }
                                // This runs on every pass but always assigns the same dictionary
                                // object, so the cell ends up with every key of the tile.
                                m_layerConfig[index, posx, posy] = lv_actList;
                            }
                        }
                    }
                }
                // Layer elements stop here; only penInfo elements go on to rebuild the pen list.
                if (!(lv_layer.Name == "penInfo"))
                {
                    continue;
                }
                // m_curResList is rebuilt from scratch. Each pen's lid is resolved to a resource
                // index, and the resource is created if needed.
                m_curResList.Clear();
                foreach (XmlElement lv_pen in lv_layer.ChildNodes)
                {
                    if (!(lv_pen.Name == "pen"))
                    {
                        continue;
                    }
                    string lid = lv_pen.GetAttribute("l");
                    int lv_penRes = getResIndexByLid(lid);
                    if (lv_penRes < 0)
                    {
                        ResManagerScript lv_resManager = base.GetComponent<ResManagerScript>();
                        addToRes(lv_resManager.makeObjectByLid(lid));
                        lv_penRes = getResIndexByLid(lid);
                    }
                    // A pen is left out when its resource cannot be resolved or when isResAtMenus
                    // reports a non-negative value for it.
                    if (lv_penRes >= 0 && isResAtMenus(lv_penRes) < 0)
                    {
                        m_curResList.Add(lv_penRes);
                    }
                }
            }
            // Footprints are recomputed only after all tiles are placed, because updateGridInfo
            // reads the finished m_layerArray.
            updateGridInfo();
            CameraConMainScript lv_cam = Camera.main.GetComponent<CameraConMainScript>();
            lv_cam.m_frameMin = this.gameObject.transform.position;
            // The camera bounds span the map from this object's position. A 40 by 20 map with 0.5
            // by 0.5 tiles gives a frame from the origin to the origin plus (20, 10, 0).
            lv_cam.m_frameMax = this.gameObject.transform.position + new Vector3(m_width * m_tiledWdith, m_height * m_tiledHeight, 0f);
            // Each of the four background slots, 0 to 3, is built with its own fixed pair of
            // values.
            if (m_backgroundARes != null) {autoMakeBackground (0,new Vector2 (0.8f,0.7f));}
            if (m_backgroundBRes != null) {autoMakeBackground (1,new Vector2 (0.7f,0.6f));}
            if (m_backgroundCRes != null) {autoMakeBackground (2,new Vector2 (0.6f,0.5f));}
            if (m_backgroundDRes != null) {autoMakeBackground (3,new Vector2 (0.3f,0.19f));}
            updateObjArray();
            return 1;
        }
        return 0;
    }
	
    /// <summary>
    /// Merges another map file into the current grid with its tiles shifted by (c_sx, c_sy). It
    /// does not clear the map or read light, save, background or pen settings. A tile at x 2 with
    /// c_sx 10 lands in column 12. Shifted positions must lie inside the arrays, or the indexing
    /// throws. Returns 1 after merging and 0 when the file does not exist.
    /// </summary>
    public int loadMapTiledFormPath(string c_path, int c_sx, int c_sy)
    {
        string path = c_path;
        if (File.Exists(path))
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            XmlNodeList layers = doc.SelectSingleNode("root").ChildNodes;
            XmlElement root = doc.DocumentElement;
            int li_layercount = int.Parse(root.GetAttribute("layercount"));
            int li_width = int.Parse(root.GetAttribute("mapwidth"));
            int li_height = int.Parse(root.GetAttribute("mapheight"));
            foreach (XmlElement layer in layers)
            {
                if (layer.Name == "layer")
                {
                    int index = int.Parse(layer.GetAttribute("index"))+m_mainLayer;
                    foreach (XmlElement tiled in layer.ChildNodes)
                    {
                        if (tiled.Name == "t")
                        {
                            int posx = int.Parse(tiled.GetAttribute("x"));
                            int posy = int.Parse(tiled.GetAttribute("y"));
                            string sid=tiled.GetAttribute("l");
                            if (sid==null || sid.Length<=0)
                            {
                                m_layerArray[index, posx + c_sx, posy + c_sy] =-1;
                                if (m_layerObjs[index, posx + c_sx, posy + c_sy]) {
                                    Destroy (m_layerObjs [index, posx + c_sx, posy + c_sy]);
                                    m_layerObjs [index, posx + c_sx, posy + c_sy] = null;
                                }
                            }
                            else
                            {
                                // This follows the same placement rule as loadFormPath. An
                                // unregistered lid is created first, and the resource's own layer
                                // overrides the listed one.
                                if(isResAddedByLid(tiled.GetAttribute("l"))<0)
                                {
                                    addToRes(GetComponent<ResManagerScript>().makeObjectByLid(tiled.GetAttribute("l")));
                                }
                                int li_res=isResAddedByLid(tiled.GetAttribute("l"));
                                if (li_res >= 0 && li_res<m_resList.Count)
                                {
                                    int li_reslayer=m_resList[li_res].GetComponent<DrawableItemScript>().m_layer;
                                    li_reslayer+=m_mainLayer;
                                    if (li_reslayer != index)
                                    {
                                        m_layerArray[index, posx + c_sx, posy + c_sy] = -1;
                                    }
                                    m_layerArray[li_reslayer, posx + c_sx, posy + c_sy] = li_res;
                                    setUse(li_reslayer, posx + c_sx, posy + c_sy, 5);
                                }
                            }
                            Dictionary<string, string> li_actList = null;
                            foreach (XmlElement actEle in tiled.ChildNodes)
                            {
                                if (li_actList == null)
                                {
                                    li_actList = new Dictionary<string, string>();
                                }
                                // Unlike loadFormPath, reward values are copied as raw text rather
                                // than turned into resource indices. A repeated key in one tile
                                // throws.
                                li_actList.Add(actEle.GetAttribute("key"), actEle.GetAttribute("value"));
                                m_layerConfig[index, posx + c_sx, posy + c_sy] = li_actList;
                            }
                        }
                    }
                }
            }
            updateGridInfo();
            updateObjArray();
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Builds a text key from the shared map name, depth and start/end coordinates. Map "m1", depth
    /// 2, start (0,0) and end (10,5) yield "m1DETPH2SX0SY0EX10EY5END".
    /// </summary>
    public string getSceneID()
    {
    return GDataClassScript.Instance.m_curMap+"DETPH"+GDataClassScript.Instance.m_sceneDetph+"SX"+GDataClassScript.Instance.m_mapStartX+"SY"+GDataClassScript.Instance.m_mapStartY+"EX"+GDataClassScript.Instance.m_mapEndX+"EY"+GDataClassScript.Instance.m_mapEndY+"END";
    }
    /// <summary>
    /// Each entry of m_resDownloadList holds a "lid" and a "status". Entries at "undownload" whose
    /// lid is a plain file name switch to "downloading" and are queried from the ResList class.
    /// Each reply calls this method again. The pass that finds nothing undownloaded or downloading
    /// reloads the resource cache and sets the mode and action flags.
    /// </summary>
    public void TestAndDownloadRes()
    {
        
        if(m_resDownloadList==null){
            return;
        }
        if (m_resDownloadList.Count <= 0) {
            return;
        }
        int pendingCount = 0;
        ResManagerScript resManagerScript = m_resManager;
        foreach (Dictionary<string, string> downloadEntry in m_resDownloadList)
        {
            string lid = string.Empty;
            string status = string.Empty;

            // TryGetValue leaves lid or status null when the key is absent, so such an entry
            // matches neither status test.
            downloadEntry.TryGetValue("lid", out lid);
            downloadEntry.TryGetValue("status", out status);
            Debug.Log("status: " + status);
            if (status == "undownload" && isPlainFileName(lid))
            {
                // Status changes use Remove then Add because Dictionary.Add throws when the key
                // already exists.
                downloadEntry.Remove("status");
                downloadEntry.Add("status", "downloading");
                AVQuery<AVObject> lv_query = new AVQuery<AVObject>("ResList").WhereEqualTo("lid", lid);
                // The continuation runs when the query finishes, after this loop has moved on. It
                // captures downloadEntry and resManagerScript.
                lv_query.FindAsync().ContinueWith(delegate (System.Threading.Tasks.Task<IEnumerable<AVObject>> infor)
                    {
                        AVObject AVInfo = null;
                        if (!infor.IsFaulted)
                        {
                            foreach (AVObject item in infor.Result)
                            {
                                AVInfo = item;
                                string info = AVInfo.Get<string>("info");
                                if (info == null)
                                {
                                    info = string.Empty;
                                }
                                // The stored info text becomes the base of the local .inf record,
                                // and the fields below add or overwrite its keys.
                                JsonData infoJson = JsonMapper.ToObject(info);

                                byte[] fileBytes = AVInfo.Get<byte[]>("data");

                                // The bytes from the data field are saved under m_path as lid.wav
                                // when restype is sound and as lid.png otherwise. FileMode.Create
                                // replaces any existing file.
                                if (AVInfo.Get<string>("restype") == "sound")
                                {
                                    FileStream fs = new FileStream(resManagerScript.m_path + lid + ".wav", FileMode.Create);
                                    fs.Write(fileBytes, 0, fileBytes.Length);
                                    fs.Flush();
                                    fs.Close();
                                    fs.Dispose();
                                }
                                else {
                                    FileStream fs = new FileStream(resManagerScript.m_path + lid + ".png", FileMode.Create);
                                    fs.Write(fileBytes, 0, fileBytes.Length);
                                    fs.Flush();
                                    fs.Close();
                                    fs.Dispose();
                                }
                                

                                infoJson["lid"] = AVInfo.Get<string>("lid");
                                infoJson["theme"] = AVInfo.Get<string>("theme");
                                infoJson["id"] = AVInfo.Get<string>("index");
                                infoJson["type"] = AVInfo.Get<string>("type");
                                infoJson["layer"] = AVInfo.Get<int>("layer").ToString();
                                infoJson["locale"] = "server";
                                infoJson["restype"] = AVInfo.Get<string>("restype");
                                if (AVInfo.Get<string>("restype") == "sound")
                                {
                                    infoJson["path"] = resManagerScript.m_path + lid + ".wav";
                                }
                                else {
                                    infoJson["path"] = resManagerScript.m_path + lid + ".png";
                                }
                                infoJson["mat"] = AVInfo.Get<string>("mat");
                                // LitJson's JsonData converts from double but not from float, so
                                // price is widened first.
                                infoJson["price"] = (double)AVInfo.Get<float>("price");
                                infoJson["updateTime"] = AVInfo.Get<long>("updateTime");
                                string content = infoJson.ToJson();
                                // The .inf file sits beside the media file with the same lid: lid
                                // abc gives abc.png and abc.inf in m_path.
                                File.WriteAllText(resManagerScript.m_path + lid + ".inf", content);

                                // Every entry that shares the returned lid is marked done, so a
                                // lid listed twice is fetched only once.
                                foreach (Dictionary<string, string> otherEntry in m_resDownloadList)
                                {
                                    string value = string.Empty;

                                    otherEntry.TryGetValue("lid", out value);
                                    if (value == AVInfo.Get<string>("lid"))
                                    {
                                        otherEntry.Remove("status");
                                        otherEntry.Add("status", "done");
                                    }
                                }
                            }
                        }
                        // A faulted query, or one with no rows, leaves AVInfo null, and this entry
                        // is marked failed. Failed entries no longer count as pending.
                        if (AVInfo == null)
                        {
                            downloadEntry.Remove("status");
                            downloadEntry.Add("status", "failed");
                        }
                        // Re-running the scan after each reply is what reaches the completion
                        // branch. Entries still downloading are counted, so it completes only
                        // after the last reply.
                        TestAndDownloadRes();
                    });
                pendingCount++;
            }
            if (status == "downloading")
            {
                pendingCount++;
            }
        }
        // This count is zero only when no entry is undownload or downloading, which includes lists
        // where every entry is done, failed or has a lid rejected by isPlainFileName.
        if (pendingCount <= 0)
        {
            resManagerScript.loadFormCache();
            m_mode = 0;
            m_act = 3;
            m_actTag = true;
            m_loadServerResTag = 1;
        }
       
    }

    /// <summary>
    /// Accepts a lid only as a single file name. It must be non-empty, hold none of the characters
    /// the platform forbids in file names (these include '/'), and not be . or .., so joining it to
    /// m_path names a file in that folder.
    /// </summary>
    private static bool isPlainFileName(string c_name)
    {
        return !string.IsNullOrEmpty(c_name)
            && c_name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
            && c_name != "." && c_name != "..";
    }

    /// <summary>
    /// Walks every layer cell by cell, and each item with a positive hold extent claims the grid
    /// cells around it. Each covered cell gets a fresh GridInfoScript that points back at the
    /// item's layer and position. An item at (3,4) with left 1, right 1, bottom 0 and top 2 covers
    /// columns 2 to 4 and rows 4 to 6. Cells outside the map are skipped, and where footprints
    /// overlap, the last item visited wins. Does nothing when m_gameMode is 2.
    /// </summary>
    public void updateGridInfo()
    {
        if (m_gameMode == 2) {
            return;
        }
        for (int l = 0; l < m_layerCount; l++)
        {
            for (int j = 0; j < m_height; j++)
            {
                for (int i = 0; i < m_width; i++)
                {
                    GameObject resByIndex = getResByIndex(m_layerArray[l, i, j]);
                    if (!resByIndex)
                    {
                        continue;
                    }
                    DrawableItemScript drawableItem = resByIndex.GetComponent<DrawableItemScript>();
                    if (!drawableItem || (drawableItem.m_holdTop <= 0 && drawableItem.m_holdRight <= 0 && drawableItem.m_holdLeft <= 0 && drawableItem.m_holdBottom <= 0))
                    {
                        continue;
                    }
                    for (int k = j - drawableItem.m_holdBottom; k <= j + drawableItem.m_holdTop; k++)
                    {
                        for (int m = i - drawableItem.m_holdLeft; m <= i + drawableItem.m_holdRight; m++)
                        {
                            if (m < 0 || m >= m_width || k < 0 || k >= m_height)
                            {
                                continue;
                            }
                            GameObject targetObj = m_gridObjs[m, k];
                            // Unity's Destroy takes effect at the end of the frame, so m_gridInfos
                            // is updated to hold the new component.
                            Destroy(targetObj.GetComponent<GridInfoScript>());
                            GridInfoScript infoScript = targetObj.AddComponent<GridInfoScript>();
                            m_gridInfos[m, k] = infoScript;
                            infoScript.useThis(l);
                            infoScript.m_objPosX = i;
                            infoScript.m_objPosY = j;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts an asynchronous query of MapItems rows for m_mapid and returns at once.
    /// m_coinsBagsListLoaded is reset to 0 and becomes 1 only when the query succeeds with at least
    /// one coinsBag row. A failure or an empty result leaves it at 0.
    /// </summary>
    public void loadCoinsBag()
    {
        m_coinsBagsListLoaded = 0;
        if (m_coinsBagsList != null)
        {
            m_coinsBagsList.Clear();
        }
        else
        {
            m_coinsBagsList = new List<Dictionary<string, string>>();
        }
        
        AVQuery<AVObject> lv_query = new AVQuery<AVObject>("MapItems").WhereEqualTo("mapid", m_mapid);
        lv_query.FindAsync().ContinueWith(delegate (System.Threading.Tasks.Task<IEnumerable<AVObject>> coinsT)
        {
            if (!coinsT.IsFaulted)
            {
                foreach (AVObject mapItem in coinsT.Result)
                {
                    AVObject lva_info = mapItem;
                    Debug.Log("coinsbag"+lva_info.Get<string>("mapid"));
                    if (lva_info.Get<string>("type") == "coinsBag")
                    {
                        Dictionary<string, string> coinsBag = new Dictionary<string, string>();
                        coinsBag.Add("x", lva_info.Get<int>("x").ToString());
                        coinsBag.Add("y", lva_info.Get<int>("y").ToString());
                        // count comes from the row's str text field, x and y are integer fields
                        // stored as text, and itemid keeps the row's object id.
                        coinsBag.Add("count", lva_info.Get<string>("str"));
                        coinsBag.Add("itemid", lva_info.ObjectId);
                        m_coinsBagsList.Add(coinsBag);
                    }
                }
                if (m_coinsBagsList.Count > 0)
                {
                    m_coinsBagsListLoaded = 1;
                }
            }
        });
    }
}
