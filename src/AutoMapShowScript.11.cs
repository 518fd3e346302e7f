using UnityEngine;
using System.Collections;
using System.Collections.Generic; 
using System.Xml;
using System.IO;
using LitJson;
using LeanCloud;
public partial class AutoMapShowScript : MonoBehaviour
{
    public int loadFormPath(string c_path,bool c_atResFloder=false)
    {
        Debug.Log("load: " + c_path);
        m_filePath=c_path;
        string a = m_filePath;
        if (c_atResFloder || File.Exists(a))
        {
            clearOldMap();
            XmlDocument lv_xml = new XmlDocument();
            lv_xml.XmlResolver = null;
            if (!c_atResFloder) {
                lv_xml.Load(a);
            } else {
                if(Resources.Load("level/" + c_path)==null){ return 0;}
                lv_xml.LoadXml(Resources.Load("level/" + c_path).ToString());
            }
            XmlNodeList lv_layers = lv_xml.SelectSingleNode("root").ChildNodes;
            XmlElement lv_root = lv_xml.DocumentElement;
            if (int.Parse(lv_root.GetAttribute("layercount")) > m_layerCount)
            {
                m_layerCount = int.Parse(lv_root.GetAttribute("layercount"));
            }
            m_width = int.Parse(lv_root.GetAttribute("mapwidth"));
            m_height = int.Parse(lv_root.GetAttribute("mapheight"));
            GDataClassScript.Instance.m_curMapWidth = m_width;
            GDataClassScript.Instance.m_curMapHeight = m_height;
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
            string a2 = lv_root.GetAttribute("mapid");
            if (a2 != null && a2.Length > 0)
            {
                m_mapid = a2;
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
            foreach (XmlElement item3 in lv_layers)
            {
                if (item3.Name == "layer")
                {
                    int index = int.Parse(item3.GetAttribute("index")) + m_mainLayer;
                    foreach (XmlElement item in item3.ChildNodes)
                    {
                        if (item.Name == "t")
                        {
                            int posx = int.Parse(item.GetAttribute("x"));
                            int posy = int.Parse(item.GetAttribute("y"));
                            string sid=item.GetAttribute("l");
                            if (sid==null || sid.Length<=0)
                            {
                                m_layerArray[index, posx, posy] = -1;
                                if ((bool)m_layerObjs[index, posx, posy])
                                {
                                    Destroy(m_layerObjs[index, posx, posy]);
                                    m_layerObjs[index, posx, posy] = null;
                                }
                            }
                            else
                            {
                                int num3 = isResAddedByLid(item.GetAttribute("l"));
                                if (num3 < 0)
                                {
                                    ResManagerScript valueOrDefault = base.GetComponent<ResManagerScript>();
                                    addToRes(valueOrDefault.makeObjectByLid(item.GetAttribute("l")));
                                    num3 = isResAddedByLid(item.GetAttribute("l"));
                                }
                                if (num3 >= 0 && num3 < m_resList.Count)
                                {
                                    int num4 = m_resList[num3].GetComponent<DrawableItemScript>().m_layer;
                                    num4 += m_mainLayer;
                                    if (num4 != index)
                                    {
                                        m_layerArray[index, posx, posy] = -1;
                                    }
                                    m_layerArray[num4, posx, posy] = num3;
                                    setUse(num4, posx, posy, 5);
                                }
                            }
                            Dictionary<string, string> value = null;
                            foreach (XmlElement item2 in item.ChildNodes)
                            {
                                if (value == null)
                                {
                                    value = new Dictionary<string, string>();
                                }
                                if (item2.GetAttribute("key").ToString()=="reward")
                                {
                                    if(item2.GetAttribute("value").ToString().Length<2)
                                    {
                                        value.Add(item2.GetAttribute("key"), getResIndexByLid("lgr1").ToString());
                                    }
                                    else
                                    {
                                        int li_res=getResIndexByLid(item2.GetAttribute("value"));
                                        if (li_res < 0)
                                        {
                                            addToRes(GetComponent<ResManagerScript>().makeObjectByLid(item2.GetAttribute("value")));
                                            li_res = isResAddedByLid(item2.GetAttribute("value"));
                                        }
                                        value.Add(item2.GetAttribute("key"), li_res.ToString());
                                    }
                                }
                                else
                                {
                                    value.Add(item2.GetAttribute("key"), item2.GetAttribute("value"));
                                }
                                m_layerConfig[index, posx, posy] = value;
                            }
                        }
                    }
                }
                if (!(item3.Name == "penInfo"))
                {
                    continue;
                }
                m_curResList.Clear();
                foreach (XmlElement item4 in item3.ChildNodes)
                {
                    if (!(item4.Name == "pen"))
                    {
                        continue;
                    }
                    string lid = item4.GetAttribute("l");
                    int num = getResIndexByLid(lid);
                    if (num < 0)
                    {
                        ResManagerScript valueOrDefault2 = base.GetComponent<ResManagerScript>();
                        addToRes(valueOrDefault2.makeObjectByLid(lid));
                        num = getResIndexByLid(lid);
                    }
                    if (num >= 0 && isResAtMenus(num) < 0)
                    {
                        m_curResList.Add(num);
                    }
                }
            }
            updateGridInfo();
            CameraConMainScript lv_cam = Camera.main.GetComponent<CameraConMainScript>();
            lv_cam.m_frameMin = this.gameObject.transform.position;
            lv_cam.m_frameMax = this.gameObject.transform.position + new Vector3(m_width * m_tiledWdith, m_height * m_tiledHeight, 0f);
            if (m_backgroundARes != null) {autoMakeBackground (0,new Vector2 (0.8f,0.7f));}
            if (m_backgroundBRes != null) {autoMakeBackground (1,new Vector2 (0.7f,0.6f));}
            if (m_backgroundCRes != null) {autoMakeBackground (2,new Vector2 (0.6f,0.5f));}
            if (m_backgroundDRes != null) {autoMakeBackground (3,new Vector2 (0.3f,0.19f));}
            updateObjArray();
            return 1;
        }
        return 0;
    }
	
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

    public string getSceneID()
    {
    return GDataClassScript.Instance.m_curMap+"DETPH"+GDataClassScript.Instance.m_sceneDetph+"SX"+GDataClassScript.Instance.m_mapStartX+"SY"+GDataClassScript.Instance.m_mapStartY+"EX"+GDataClassScript.Instance.m_mapEndX+"EY"+GDataClassScript.Instance.m_mapEndY+"END";
    }
    public void TestAndDownloadRes()
    {
        
        if(m_resDownloadList==null){
            return;
        }
        if (m_resDownloadList.Count <= 0) {
            return;
        }
        int s = 0;
        ResManagerScript resManagerScript = m_resManager;
        foreach (Dictionary<string, string> item5 in m_resDownloadList)
        {
            string lid = string.Empty;
            string g = string.Empty;

            item5.TryGetValue("lid", out lid);
            item5.TryGetValue("status", out g);
            Debug.Log("status: " + g);
            if (g == "undownload" && isPlainFileName(lid))
            {
                item5.Remove("status");
                item5.Add("status", "downloading");
                AVQuery<AVObject> lv_query = new AVQuery<AVObject>("ResList").WhereEqualTo("lid", lid);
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
                                JsonData jsonData = JsonMapper.ToObject(info);

                                byte[] fileBytes = AVInfo.Get<byte[]>("data");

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
                                

                                jsonData["lid"] = AVInfo.Get<string>("lid");
                                jsonData["theme"] = AVInfo.Get<string>("theme");
                                jsonData["id"] = AVInfo.Get<string>("index");
                                jsonData["type"] = AVInfo.Get<string>("type");
                                jsonData["layer"] = AVInfo.Get<int>("layer").ToString();
                                jsonData["locale"] = "server";
                                jsonData["restype"] = AVInfo.Get<string>("restype");
                                if (AVInfo.Get<string>("restype") == "sound")
                                {
                                    jsonData["path"] = resManagerScript.m_path + lid + ".wav";
                                }
                                else {
                                    jsonData["path"] = resManagerScript.m_path + lid + ".png";
                                }
                                jsonData["mat"] = AVInfo.Get<string>("mat");
                                jsonData["price"] = (double)AVInfo.Get<float>("price");
                                jsonData["updateTime"] = AVInfo.Get<long>("updateTime");
                                string content = jsonData.ToJson();
                                File.WriteAllText(resManagerScript.m_path + lid + ".inf", content);

                                foreach (Dictionary<string, string> item2 in m_resDownloadList)
                                {
                                    string value = string.Empty;

                                    item2.TryGetValue("lid", out value);
                                    if (value == AVInfo.Get<string>("lid"))
                                    {
                                        item2.Remove("status");
                                        item2.Add("status", "done");
                                    }
                                }
                            }
                        }
                        if (AVInfo == null)
                        {
                            item5.Remove("status");
                            item5.Add("status", "failed");
                        }
                        TestAndDownloadRes();
                    });
                s++;
            }
            if (g == "downloading")
            {
                s++;
            }
        }
        if (s <= 0)
        {
            resManagerScript.loadFormCache();
            m_mode = 0;
            m_act = 3;
            m_actTag = true;
            m_loadServerResTag = 1;
        }
       
    }

    private static bool isPlainFileName(string c_name)
    {
        return !string.IsNullOrEmpty(c_name)
            && c_name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
            && c_name != "." && c_name != "..";
    }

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
                    DrawableItemScript component = resByIndex.GetComponent<DrawableItemScript>();
                    if (!component || (component.m_holdTop <= 0 && component.m_holdRight <= 0 && component.m_holdLeft <= 0 && component.m_holdBottom <= 0))
                    {
                        continue;
                    }
                    for (int k = j - component.m_holdBottom; k <= j + component.m_holdTop; k++)
                    {
                        for (int m = i - component.m_holdLeft; m <= i + component.m_holdRight; m++)
                        {
                            if (m < 0 || m >= m_width || k < 0 || k >= m_height)
                            {
                                continue;
                            }
                            GameObject targetObj = m_gridObjs[m, k];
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
                foreach (AVObject item6 in coinsT.Result)
                {
                    AVObject lva_info = item6;
                    Debug.Log("coinsbag"+lva_info.Get<string>("mapid"));
                    if (lva_info.Get<string>("type") == "coinsBag")
                    {
                        Dictionary<string, string> dictionary6 = new Dictionary<string, string>();
                        dictionary6.Add("x", lva_info.Get<int>("x").ToString());
                        dictionary6.Add("y", lva_info.Get<int>("y").ToString());
                        dictionary6.Add("count", lva_info.Get<string>("str"));
                        dictionary6.Add("itemid", lva_info.ObjectId);
                        m_coinsBagsList.Add(dictionary6);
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
