 using UnityEngine;
 using System.Collections.Generic;

 using LC = LeanCloud;


 public partial class ResManagerScript : MonoBehaviour {

   private long
    m_lastSync = 1486049373L;

   private int
    loaded;

 }
