 using UnityEngine;
 using System.Collections.Generic;
 using System.IO;
 using System.Xml;
 using LitJson;

 using LC = LeanCloud;


 public partial class ResManagerScript : MonoBehaviour {

   /// <summary>
   /// Sync time held in memory. It is compared against the "lastSync" PlayerPref, and the larger
   /// of the two is used.
   /// </summary>
   private long
    m_lastSync = 1486049373L;

   private int
    loaded;

   /// <summary>
   /// Fills m_list once (loaded guards the later calls): first the records that ship with the
   /// game, from the Resources text "map/tiledRes" (one element per record, each attribute a
   /// record key, e.g. &lt;res lid="..." theme="..." id="..." restype="tex" file="..." info="{...}"/&gt;,
   /// locale "loc" when not given), then the resources saved under m_path (the .inf files that
   /// saveARes and saveAResByLid write), which replace built-in records with the same lid.
   /// </summary>
   public void loadRes() {
     if (loaded != 0) {
       return;
     }
     loaded = 1;
     if (m_list == null) {
       m_list = new List<Dictionary<string, string>>();
     }
     if (m_path == null || m_path.Length == 0) {
       m_path = Application.persistentDataPath + "/res/";
     }
     Directory.CreateDirectory(m_path);

     TextAsset listText = (TextAsset) Resources.Load("map/tiledRes", typeof(TextAsset));
     if (listText != null) {
       XmlDocument doc = new XmlDocument();
       doc.LoadXml(listText.text);
       foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
         if (node.NodeType != XmlNodeType.Element) {
           continue;
         }
         Dictionary<string, string> res = new Dictionary<string, string>();
         foreach (XmlAttribute attr in node.Attributes) {
           res[attr.Name] = attr.Value;
         }
         if (!res.ContainsKey("locale")) {
           res.Add("locale", "loc");
         }
         addRes(res);
       }
     }

     // loadFormCache also rebuilds the map's objects of each lid it reads; before the map has
     // made its resource list there is nothing to rebuild.
     AutoMapShowScript amss = gameObject.GetComponent<AutoMapShowScript>();
     if (amss && amss.m_resList == null) {
       amss.m_resList = new List<GameObject>();
       loadFormCache();
       amss.m_resList = null;
     } else {
       loadFormCache();
     }
   }

   /// <summary>
   /// Appends the "rewardInfo" entry that configObj turns into a RewardCommonScript (the JSON keys
   /// are the ones it reads: "s" is the count, "atnR" the attack rate, "mt" the money type).
   /// Effect and sound are written only when non-empty, like the other add methods.
   /// </summary>
   public void addRewardInfo(int c_index, bool c_playSound, bool c_canEat, string c_category, string c_type, string c_lid, string c_itemName, string c_mt, int c_level, string c_slug, string c_effect, string c_sound, int c_count, float c_atkR, float c_defR, float c_intR, float c_resR, float c_hpR, float c_mpR, float c_atkSpeedR, float c_speedR, string c_showType) {
     Dictionary<string, string> dic = m_list[c_index];
     string oldInfo = string.Empty;

     dic.TryGetValue("info", out oldInfo);
     if (oldInfo == null) {
       oldInfo = string.Empty;
     }
     JsonData oldJD = JsonMapper.ToObject(oldInfo);

     JsonData newData = new JsonData();
     newData["name"] = "rewardInfo";
     newData["playSound"] = c_playSound;
     newData["canEat"] = c_canEat;
     newData["category"] = c_category;
     newData["type"] = c_type;
     newData["index"] = c_lid;
     newData["itemName"] = c_itemName;
     newData["mt"] = c_mt;
     newData["level"] = c_level;
     newData["slug"] = c_slug == null ? string.Empty : c_slug;
     newData["s"] = c_count;
     newData["atnR"] = c_atkR;
     newData["defR"] = c_defR;
     newData["intR"] = c_intR;
     newData["resR"] = c_resR;
     newData["hpR"] = c_hpR;
     newData["mpR"] = c_mpR;
     newData["atkSpeedR"] = c_atkSpeedR;
     newData["speedR"] = c_speedR;
     newData["showType"] = c_showType;

     if (c_effect != null && c_effect.Length > 0) {
       newData["effect"] = c_effect;
     }
     if (c_sound != null && c_sound.Length > 0) {
       newData["sound"] = c_sound;
     }

     if (((System.Collections.IDictionary) oldJD).Contains("array") == false) {
       oldJD["array"] = new JsonData();
     }
     oldJD["array"].Add(newData);
     oldInfo = oldJD.ToJson();
     dic.Remove("info");
     dic.Add("info", oldInfo);
   }

 }
