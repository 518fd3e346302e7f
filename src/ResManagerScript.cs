 using UnityEngine;
 using System.Collections.Generic;

 using LC = LeanCloud;

 using Scene = Common.Scene;
 using ecmd = Common.ECommand;

 public partial class ResManagerScript : MonoBehaviour {

   /// <summary>
   /// Stays empty until a source path is assigned.
   /// </summary>
   public string m_path = string.Empty;

   /// <summary>
   /// One dictionary per loaded row, with every key and value held as a string.
   /// </summary>
   public List<Dictionary<string,string>> m_list;

   private long
    m_lastSync = 1486049373L;

   private int
    loaded;

   private bool
    m_updated;

 }
