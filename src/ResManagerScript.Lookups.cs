/*
 * Queries and maintains the in-memory resource table m_list, in which each record is a string
 * dictionary with keys such as "lid", "theme", "id", "type", "restype", "file" and "level". Every
 * query calls loadRes first and then scans m_list from the start. Themes are matched as bracketed
 * tokens, so a record whose theme holds "[forest]" matches the query "forest". Lookups either
 * build GameObjects through makeObject, return records or lids directly, or pick one at random or
 * by closeness to a requested level. loadFormCache and loadFormCacheByLid read ".inf" JSON files
 * from m_path back into records through addRes, saveAResByLid writes those files, and
 * getResJsonByLid produces the JSON and bytes for one record in the same key layout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

public partial class ResManagerScript : MonoBehaviour {

  /// <summary>
  /// Collects theme strings in first-seen order without duplicates, skipping records whose theme is
  /// the empty string. Whole theme strings are compared, so "[a][b]" and "[a]" are kept as two
  /// separate entries.
  /// </summary>
  public List<string> getThemes() {
    loadRes();

    List<string> themes = new List<string>();
    string none = string.Empty;
    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string theme = string.Empty;
      dic.TryGetValue("theme", out theme);

      if (theme == none) {
        continue;
      }

      // ret becomes 1 when the theme is already in the list; the scan is linear, so the whole
      // method is quadratic in the number of distinct themes.
      int ret = 0;
      foreach (string str in themes) {
        if (theme == str) {
          ret = 1;
          break;
        }
      }

      if (ret == 1) {
        continue;
      }

      themes.Add(theme);
    }

    return themes;
  }

  /// <summary>
  /// Builds one GameObject per non-deleted record whose theme contains "[c_theme]". When a record's
  /// non-empty id equals the m_resSceneIndex of an object already built, that object's m_mulRes is
  /// raised by one instead of building another. For example, ids "5", "5", "7" give two objects,
  /// and the "5" object gets one extra m_mulRes.
  /// </summary>
  public List<GameObject> getResInTheme(string c_theme) {
    loadRes();

    List<GameObject> resList = new List<GameObject>();

    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string deleted = string.Empty;
      // TryGetValue sets deleted to null when the key is absent, which is why null is checked
      // before the comparison.
      dic.TryGetValue("deleted", out deleted);
      if (deleted != null && deleted == "yes") {
        continue;
      }

      string theme = string.Empty;
      dic.TryGetValue("theme", out theme);

      // IndexOf is called on theme directly, so every record reached here needs a "theme" entry.
      if (theme.IndexOf("[" + c_theme + "]") >= 0) {
        int ret = 0;

        string id;
        dic.TryGetValue("id", out id);
        // Records with a missing or empty id are never merged and always produce their own object.
        if (id != null && id.Length > 0) {
          for (int j = 0; j < resList.Count; j++) {
            GameObject go = resList[j];
            if (id == go.GetComponent<DrawableItemScript>().m_resSceneIndex) {
              Debug.Log("id: " + id);
              go.GetComponent<DrawableItemScript>().m_mulRes = go.GetComponent<DrawableItemScript>().m_mulRes + 1;
              ret = 1;
              break;
            }
          }
        }
        // makeObject receives the index into m_list, not the record itself, so the loop index must
        // stay aligned with m_list.
        if (ret == 0) {
          resList.Add(makeObject(i));
        }
      }
    }

    return resList;
  }

  /// <summary>
  /// Same merging as getResInTheme, but the record's type must also equal c_type exactly. Null
  /// theme or type values, and list entries without a DrawableItemScript, are skipped instead of
  /// being dereferenced.
  /// </summary>
  public List<GameObject> getResByType(string c_theme, string c_type) {
    loadRes();

    List<GameObject> resList = new List<GameObject>();

    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string deleted = string.Empty;
      dic.TryGetValue("deleted", out deleted);
      if (deleted != null && deleted == "yes") {
        continue;
      }

      string theme = string.Empty;
      dic.TryGetValue("theme", out theme);

      string type = string.Empty;
      dic.TryGetValue("type", out type);

      if (theme != null && type != null && theme.IndexOf("[" + c_theme + "]") > -1 && type == c_type) {
        int ret = 0;

        string id;
        dic.TryGetValue("id", out id);
        if (id != null && id.Length > 0) {
          for (int j = 0; j < resList.Count; j++) {
            GameObject go = resList[j];
            if (go) {
              DrawableItemScript di = go.GetComponent<DrawableItemScript> ();
              if (di && id == di.m_resSceneIndex) {
                go.GetComponent<DrawableItemScript>().m_mulRes = go.GetComponent<DrawableItemScript>().m_mulRes + 1;
                ret = 1;
                break;
              }
            }
          }
        }
        if (ret == 0) {
          resList.Add(makeObject(i));
        }
      }
    }

    return resList;
  }

  /// <summary>
  /// Returns an object for every record with the theme token and an id equal to c_index, with no
  /// merging and no check of "deleted".
  /// </summary>
  public List<GameObject> getResByIndex(string c_theme, string c_index) {
    loadRes();

    List<GameObject> resList = new List<GameObject>();

    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string theme = string.Empty;
      dic.TryGetValue("theme", out theme);

      string id = string.Empty;
      dic.TryGetValue("id", out id);

      if (theme.IndexOf("[" + c_theme + "]") >= 0 && id == c_index) {
        resList.Add(makeObject(i));
      }
    }

    return resList;
  }

  /// <summary>
  /// Lists the lid of every record in the theme, deleted ones included; a record without a "lid"
  /// key contributes a null entry.
  /// </summary>
  public List<string> getResLidInTheme(string c_theme) {
    loadRes();

    List<string> resList = new List<string>();

    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string theme = string.Empty;
      dic.TryGetValue("theme", out theme);

      if (theme.IndexOf("[" + c_theme + "]") >= 0) {
        string lid = string.Empty;
        dic.TryGetValue("lid", out lid);
        resList.Add(lid);
      }
    }

    return resList;
  }

  /// <summary>
  /// Finds the first record whose lid matches and whose restype is "pre", loads the prefab at its
  /// "file" path from Resources and returns its RewardCommonScript. Returns null when no record
  /// qualifies.
  /// </summary>
  public RewardCommonScript getRewardInfo(string c_lid) {
    loadRes();

    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string lid = string.Empty;
      string theme = string.Empty;
      string id = string.Empty;
      string type = string.Empty;
      string layer = string.Empty;
      string locale = string.Empty;
      string resType = string.Empty;
      string parameterA = string.Empty;
      string parameterB = string.Empty;
      string parameterC = string.Empty;
      string path = string.Empty;
      string price = string.Empty;

      dic.TryGetValue("lid", out lid);
      dic.TryGetValue("theme", out theme);
      dic.TryGetValue("id", out id);
      dic.TryGetValue("type", out type);
      dic.TryGetValue("layer", out layer);
      dic.TryGetValue("locale", out locale);
      dic.TryGetValue("restype", out resType);
      dic.TryGetValue("parametera", out parameterA);
      dic.TryGetValue("parameterb", out parameterB);
      dic.TryGetValue("parameterc", out parameterC);
      dic.TryGetValue("file", out path);
      dic.TryGetValue("price", out price);

      // A matching lid with any other restype is passed over, and the scan continues.
      if (lid == c_lid && resType == "pre") {
        GameObject go = (GameObject) Resources.Load(path);
        RewardCommonScript rcs = go.GetComponent<RewardCommonScript>();

        return rcs;
      }
    }

    return null;
  }

  /// <summary>
  /// Returns the record stored in m_list itself, so any change the caller makes to it changes the
  /// table.
  /// </summary>
  public Dictionary<string, string> getInfoByLid(string c_lid) {
    loadRes();

    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string lid = string.Empty;
      dic.TryGetValue("lid", out lid);

      if (lid == c_lid) {
        return dic;
      }
    }

    return null;
  }

  /// <summary>
  /// Among records whose id equals c_index, picks the one with the highest level that does not
  /// exceed c_level. For example, levels 1, 3 and 5 with c_level 4 give the level-3 record. Because
  /// curLevel starts at 0, a record with level 0 or below is never chosen, and null is returned
  /// when nothing qualifies.
  /// </summary>
  public Dictionary<string, string> getInfoByIndexAndLevel(string c_index, int c_level) {
    loadRes();

    int curLevel = 0;
    Dictionary<string, string> resDic = null;

    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string lid = string.Empty;
      dic.TryGetValue("lid", out lid);

      string index = string.Empty;
      dic.TryGetValue("id", out index);

      if (index == c_index) {
        int level = getInt(i, "level");
        // Strict less-than means that on equal levels the earliest record in m_list is kept.
        if (curLevel < level && level <= c_level) {
          resDic = dic;
          curLevel = level;
        }
      }
    }

    return resDic;
  }

  /// <summary>
  /// Returns every record with id c_index whose lid contains "template", ordered by how close its
  /// level is to c_level. For example, levels 2, 5 and 9 with c_level 6 have distances 4, 1 and 3
  /// and come back as 5, 9, 2.
  /// </summary>
  public List<Dictionary<string, string>> getInfosByIndexAndLevel(string c_theme, string c_index, int c_level) {
    loadRes();

    List<Dictionary<string, string>> resDic = new List<Dictionary<string, string>>();
    List<int> levelList = new List<int>();

    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string strTheme = string.Empty;
      dic.TryGetValue("theme", out strTheme);

      string lid = string.Empty;
      dic.TryGetValue("lid", out lid);

      string index = string.Empty;
      dic.TryGetValue("id", out index);

      string locale = string.Empty;
      dic.TryGetValue("locale", out locale);

      string type = string.Empty;
      dic.TryGetValue("type", out type);

      string resType = string.Empty;
      dic.TryGetValue("restype", out resType);

      // Unlike the other lookups, the theme is compared for exact equality here, not as a
      // bracketed token; an empty c_theme turns the filter off.
      if (c_theme.Length > 0 && c_theme != strTheme) {
        continue;
      }

      if (lid.IndexOf("template") < 0) {
        continue;
      }

      int level = 0;
      // For prefab records the level comes from the loaded prefab's ItemCommonScript, so every
      // call loads each qualifying prefab; other records read the stored "level" value.
      if (resType == "pre") {
        string path = string.Empty;
        dic.TryGetValue("file", out path);

        GameObject go = (GameObject) Resources.Load(path);
        if (go) {
          ItemCommonScript ics = go.GetComponent<ItemCommonScript>();
          if (ics) {
            level = ics.m_level;
          }
        }
      }
      else {
        level = getInt(i, "level");
      }

      if (index == c_index) {
        resDic.Add(dic);
        levelList.Add(level);
      }
    }

    // An exchange sort over the two parallel lists, swapping both together so each level stays
    // paired with its record; only a strictly smaller distance causes a swap.
    for (int i = 0; i < resDic.Count; i++) {
      for (int j = i + 1; j < resDic.Count; j++) {
        if (Math.Abs(levelList[j] - c_level) < Math.Abs(levelList[i] - c_level)) {
          int tempLevel = levelList[i];
          levelList[i] = levelList[j];
          levelList[j] = tempLevel;
          Dictionary<string, string> tempDic = resDic[i];
          resDic[i] = resDic[j];
          resDic[j] = tempDic;
        }
      }
    }

    return resDic;
  }

  /// <summary>
  /// Filters by theme token, id and type, where a null or empty argument turns that filter off,
  /// keeps records whose level lies in the inclusive range c_startLevel to c_endLevel, and returns
  /// one of them at random, or null if none match.
  /// </summary>
  public Dictionary<string, string> getLidByIndexAndLevelRandom(string c_theme, string c_index, string c_type, int c_startLevel, int c_endLevel) {
    loadRes();

    List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();

    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string theme = string.Empty;
      dic.TryGetValue("theme", out theme);

      string lid = string.Empty;
      dic.TryGetValue("lid", out lid);

      string id = string.Empty;
      dic.TryGetValue("id", out id);

      string locale = string.Empty;
      dic.TryGetValue("locale", out locale);

      string type = string.Empty;
      dic.TryGetValue("type", out type);

      string resType = string.Empty;
      dic.TryGetValue("restype", out resType);

      // theme is used without a null check once c_theme is given, so a record missing "theme" must
      // not reach this point.
      if (c_theme != null && c_theme.Length > 0 && theme.IndexOf("[" + c_theme + "]") < 0) {
        continue;
      }

      if (c_index != null && c_index.Length > 0 && c_index != id) {
        continue;
      }

      if (c_type != null && c_type.Length > 0 && c_type != type) {
        continue;
      }

      int level = 0;
      if (resType == "pre") {
        string path = string.Empty;
        dic.TryGetValue("file", out path);

        GameObject go = (GameObject) Resources.Load(path);
        if (go) {
          ItemCommonScript ics = go.GetComponent<ItemCommonScript>();
          if (ics) {
            level = ics.m_level;
          }
        }
      }
      else {
        level = getInt(i, "level");
      }

      if (level >= c_startLevel && level <= c_endLevel) {
        // Dictionary.Add throws on an existing key, so the old entry is removed first. This writes
        // the computed level, including a prefab's m_level, back into the shared record in m_list.
        if (dic.ContainsKey("level")) {
          dic.Remove("level");
        }
        dic.Add("level", level.ToString());
        list.Add(dic);
      }
    }

    // With integer arguments Random.Range excludes its upper bound, so every index from 0 to Count
    // - 1 can be chosen.
    if (list.Count > 1) {
      return list[UnityEngine.Random.Range(0, list.Count)];
    }
    else if (list.Count == 1) {
      return list[0];
    }

    return null;
  }

  /// <summary>
  /// Returns the m_list position of the first record with this lid, or -1 when none has it.
  /// </summary>
  public int getIndexByLid(string c_lid) {
    loadRes();

    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string lid = string.Empty;
      dic.TryGetValue("lid", out lid);

      if (lid == c_lid) {
        return i;
      }
    }

    return -1;
  }

  /// <summary>
  /// Returns the "mat" of the first record with this lid. That is null when the record has no
  /// "mat", and empty when no record has the lid.
  /// </summary>
  public string getMatByLid(string c_lid) {
    loadRes();

    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string lid = string.Empty;
      dic.TryGetValue("lid", out lid);

      if (lid == c_lid) {
        string mat = string.Empty;
        dic.TryGetValue("mat", out mat);
        return mat;
      }
    }

    return string.Empty;
  }

  /// <summary>
  /// Returns the index of the first record with the theme token and id. A non-empty c_mat also
  /// requires an exact "mat" match; c_mat is read with .Length, so it must not be null.
  /// </summary>
  public int getIndexByTheme(string c_theme, string c_index, string c_mat = "") {
    loadRes();

    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string theme = string.Empty;
      dic.TryGetValue("theme", out theme);

      string id = string.Empty;
      dic.TryGetValue("id", out id);

      string mat = string.Empty;
      dic.TryGetValue("mat", out mat);
      if (c_mat.Length > 0) {
        if (theme.IndexOf("[" + c_theme + "]") >= 0 && id == c_index && mat == c_mat) {
          return i;
        }
      }
      else {
        if (theme.IndexOf("[" + c_theme + "]") >= 0 && id == c_index) {
          return i;
        }
      }
    }

    return -1;
  }

  /// <summary>
  /// Collects the lids of all records with the theme token and id. If c_color is given and some of
  /// them have that "color", one of those is returned at random; otherwise one from the full set;
  /// empty when nothing matches.
  /// </summary>
  public string getLidByThemeRandom(string c_theme, string c_index, string c_color = null) {
    loadRes();

    List<string> haveColorList = new List<string>();
    List<string> noColorList = new List<string>();
    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string theme = string.Empty;
      dic.TryGetValue("theme", out theme);

      string id = string.Empty;
      dic.TryGetValue("id", out id);

      if (theme.IndexOf("[" + c_theme + "]") >= 0 && id == c_index) {
        string lid = null;
        dic.TryGetValue("lid", out lid);
        noColorList.Add(lid);

        if (c_color != null) {
          string color = getString(i, "color");
          if (color != null && color == c_color) {
            haveColorList.Add(lid);
          }
        }
      }
    }

    if (haveColorList.Count > 0) {
      return haveColorList[UnityEngine.Random.Range(0, haveColorList.Count)];
    }

    if (noColorList.Count > 0) {
      return noColorList[UnityEngine.Random.Range(0, noColorList.Count)];
    }

    return string.Empty;
  }

  /// <summary>
  /// Filters as getLidByIndexAndLevelRandom does (without the type filter), sorts the candidates by
  /// distance from c_level with colour matches ahead on ties, and returns one of the first three at
  /// random. For example, levels 4, 5, 3 and 8 with c_level 4 have distances 0, 1, 1 and 4, so the
  /// level-8 record can never be picked.
  /// </summary>
  public string getLidByThemeAndLevelRandom(string c_theme, string c_index, int c_level, string c_color = null) {
    loadRes();

    List<string> colorList = new List<string>();
    List<string> lidList = new List<string>();
    List<int> levelList = new List<int>();
    
    int index = 0;
    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string theme = string.Empty;
      dic.TryGetValue("theme", out theme);

      string id = string.Empty;
      dic.TryGetValue("id", out id);

      string locale = string.Empty;
      dic.TryGetValue("locale", out locale);

      string type = string.Empty;
      dic.TryGetValue("type", out type);

      string resType = string.Empty;
      dic.TryGetValue("restype", out resType);

      if (c_theme != null && c_theme.Length > 0 && theme.IndexOf("[" + c_theme + "]") < 0) {
        continue;
      }

      if (c_index != null && c_index.Length > 0 && c_index != id) {
        continue;
      }

      int level = 0;
      if (resType == "pre") {
        string path = string.Empty;
        dic.TryGetValue("file", out path);

        GameObject go = (GameObject) Resources.Load(path);
        if (go) {
          ItemCommonScript ics = go.GetComponent<ItemCommonScript>();
          if (ics) {
            level = ics.m_level;
          }
        }
      }
      else {
        level = getInt(i, "level");
      }

      string lid = null;
      dic.TryGetValue("lid", out lid);
      lidList.Add(lid);
      levelList.Add(level);

      // "t" marks a record whose colour equals c_color; with no c_color every record is "f" and
      // ties stay as sorted.
      string colorStr = "f";
      if (c_color != null) {
        string color = getString(i, "color");
        if (color != null && color == c_color) {
          colorStr = "t";
        }
      }
      colorList.Add(colorStr);
    }

    for (int i = 0; i < lidList.Count; i++) {
      for (int j = i + 1; j < lidList.Count; j++) {
        if (Math.Abs(levelList[j] - c_level) < Math.Abs(levelList[i] - c_level)) {
          int tempLevel = levelList[i];
          levelList[i] = levelList[j];
          levelList[j] = tempLevel;
          string tempLid = lidList[i];
          lidList[i] = lidList[j];
          lidList[j] = tempLid;
          tempLid = colorList[i];
          colorList[i] = colorList[j];
          colorList[j] = tempLid;
        }

        // This runs after the possible swap above, so it compares the pair as it now stands and
        // only moves a "t" entry ahead of an "f" entry of equal distance.
        if (Math.Abs(levelList[j] - c_level) == Math.Abs(levelList[i] - c_level)) {
          if (colorList[i] != colorList[j] && colorList[j] == "t") {
            int tempLevel = levelList[i];
            levelList[i] = levelList[j];
            levelList[j] = tempLevel;
            string tempLid = lidList[i];
            lidList[i] = lidList[j];
            lidList[j] = tempLid;
            tempLid = colorList[i];
            colorList[i] = colorList[j];
            colorList[j] = tempLid;
          }
        }
      }
    }

    // The random pick is limited to the three closest candidates, or fewer when the list is
    // shorter.
    int count = 3;
    if (lidList.Count < count) {
      count = lidList.Count;
    }

    if (lidList.Count > 0) {
      return lidList[UnityEngine.Random.Range(0, count)];
    }

    return string.Empty;
  }

  /// <summary>
  /// Returns the lid of the first record with the theme token and id whose colour equals c_color.
  /// Without such a record, or when c_color is null, it returns the first match's lid, and null
  /// when nothing matches.
  /// </summary>
  public string getLidByTheme(string c_theme, string c_index, string c_color = null) {
    loadRes();

    string firstLid = null;
    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string theme = string.Empty;
      dic.TryGetValue("theme", out theme);

      string id = string.Empty;
      dic.TryGetValue("id", out id);

      if (theme.IndexOf("[" + c_theme + "]") >= 0 && id == c_index) {
        string lid = null;
        dic.TryGetValue("lid", out lid);

        if (firstLid == null) {
          firstLid = lid;
        }

        if (c_color != null) {
          string color = getString(i, "color");
          if (color != null && color == c_color) {
            return lid;
          }
        }
      }
    }

    return firstLid;
  }

  /// <summary>
  /// Among records with the theme token and id, returns the lid whose level is closest to c_level,
  /// the earliest on ties. Records whose colour is set and differs from c_color are skipped, while
  /// records with no colour stay eligible. For example, c_level 3 with levels 1, 4 and 6 picks the
  /// level-4 record.
  /// </summary>
  public string getLidByThemeByLevel(string c_theme, string c_index, int c_level, string c_color = null) {
    loadRes();

    string firstLid = null;
    // The starting distance of 10000 means any candidate nearer than that replaces the null
    // result.
    int resLevel = 10000;
    for (int i = 0; i < m_list.Count; i++) {
      Dictionary<string, string> dic = m_list[i];

      string theme = string.Empty;
      dic.TryGetValue("theme", out theme);

      string id = string.Empty;
      dic.TryGetValue("id", out id);

      int level = getInt(i, "level");
      // Negative levels are treated as 0 when measuring distance.
      if (level < 0) {
        level = 0;
      }

      if (theme.IndexOf("[" + c_theme + "]") >= 0 && id == c_index) {
        string lid = null;
        dic.TryGetValue("lid", out lid);

        if (c_color != null) {
          string color = getString(i, "color");

          if (color != null && color != c_color) {
            continue;
          }
        }

        if (Math.Abs(c_level - level) < resLevel) {
          firstLid = lid;
          resLevel = Math.Abs(c_level - level);
        }
      }
    }

    return firstLid;
  }

  /// <summary>
  /// Only makes sure the table is loaded; it returns null for every lid.
  /// </summary>
  public Sprite getIconByLid(string c_lid) {
    loadRes();
    return null;
  }

  /// <summary>
  /// Reads each "*.inf" JSON file directly inside m_path, turns it into a record with addRes, then
  /// rebuilds the objects in the AutoMapShowScript on this GameObject whose m_lid equals the loaded
  /// lid.
  /// </summary>
  public void loadFormCache() {
    DirectoryInfo info = new DirectoryInfo(m_path);

    FileInfo[] files = info.GetFiles("*.inf", SearchOption.TopDirectoryOnly);
    for (int j = 0; j < files.Length; j++) {
      // The file path is m_path plus the bare file name, so m_path must end with a directory
      // separator.
      string content = File.ReadAllText(m_path + files[j].Name);
      JsonData data = JsonMapper.ToObject(content);

      Dictionary<string, string> res = new Dictionary<string, string>();
      res.Add("info", content);
      // These keys are read without a presence check, unlike the optional ones below that are
      // guarded with Contains.
      res.Add("lid", data["lid"].ToString());
      res.Add("theme", data["theme"].ToString());
      res.Add("id", data["id"].ToString());
      res.Add("type", data["type"].ToString());
      res.Add("layer", data["layer"].ToString());
      // Records loaded from files are always marked with locale "server", whatever the file says.
      res.Add("locale", "server");
      res.Add("restype", data["restype"].ToString());
      res.Add("mat", data["mat"].ToString());
      res.Add("price", data["price"].ToString());
      // JsonData is cast to IDictionary to test whether a key is present before reading it.
      if (((IDictionary) data).Contains("updateTime")) {
        res.Add("updateTime", data["updateTime"].ToString());
      }
      if (((IDictionary) data).Contains("texType")) {
        // The JSON texture fields texType, texSize and texScale are stored under the record keys
        // parametera, parameterb and parameterc.
        res.Add("parametera", data["texType"].ToString());
      }
      if (((IDictionary) data).Contains("texSize")) {
        res.Add("parameterb", data["texSize"].ToString());
      }
      if (((IDictionary) data).Contains("texScale")) {
        res.Add("parameterc", data["texScale"].ToString());
      }
      // The JSON "path" becomes the record's "file", which the lookups above pass to
      // Resources.Load or read from disk.
      res.Add("file", data["path"].ToString());
      if (((IDictionary) data).Contains("tiledX") && data["tiledX"] != null) {
        res.Add("tiledX", data["tiledX"].ToString());
      }
      if (((IDictionary) data).Contains("tiledY") && data["tiledY"] != null) {
        res.Add("tiledY", data["tiledY"].ToString());
      }
      if (((IDictionary) data).Contains("note") && data["note"] != null) {
        res.Add("note", data["note"].ToString());
      }
      if (((IDictionary) data).Contains("deleted") && data["deleted"] != null) {
        res.Add("deleted", data["deleted"].ToString());
      }

      addRes(res);

      string lid = data["lid"].ToString();
      AutoMapShowScript amss = gameObject.GetComponent<AutoMapShowScript>();
      if (amss) {
        for (int i = 0; i < amss.m_resList.Count; i++) {
          GameObject go = amss.m_resList[i];

          DrawableItemScript dis = go.GetComponent<DrawableItemScript>();
          // Each DrawableItemScript is used without a null check, so every object in m_resList
          // needs one.
          if (dis.m_lid == lid) {
            // The list slot is replaced with a newly made object; the old object is not touched
            // here.
            amss.m_resList[i] = makeObjectByLid(lid);
          }
        }
      }
    }
  }

  /// <summary>
  /// The single-file form of loadFormCache, reading m_path + c_lid + ".inf" and building the record
  /// and replacing map objects the same way.
  /// </summary>
  public void loadFormCacheByLid(string c_lid) {
    string content = File.ReadAllText(m_path + c_lid + ".inf");
    JsonData data = JsonMapper.ToObject(content);

    Dictionary<string, string> res = new Dictionary<string, string>();
    res.Add("info", content);
    res.Add("lid", data["lid"].ToString());
    res.Add("theme", data["theme"].ToString());
    res.Add("id", data["id"].ToString());
    res.Add("type", data["type"].ToString());
    res.Add("layer", data["layer"].ToString());
    res.Add("locale", "server");
    res.Add("restype", data["restype"].ToString());
    res.Add("mat", data["mat"].ToString());
    res.Add("price", data["price"].ToString());
    if (((IDictionary) data).Contains("updateTime")) {
      res.Add("updateTime", data["updateTime"].ToString());
    }
    if (((IDictionary) data).Contains("texType")) {
      res.Add("parametera", data["texType"].ToString());
    }
    if (((IDictionary) data).Contains("texSize")) {
      res.Add("parameterb", data["texSize"].ToString());
    }
    if (((IDictionary) data).Contains("texScale")) {
      res.Add("parameterc", data["texScale"].ToString());
    }
    res.Add("file", data["path"].ToString());
    if (((IDictionary) data).Contains("tiledX") && data["tiledX"] != null) {
      res.Add("tiledX", data["tiledX"].ToString());
    }
    if (((IDictionary) data).Contains("tiledY") && data["tiledY"] != null) {
      res.Add("tiledY", data["tiledY"].ToString());
    }
    if (((IDictionary) data).Contains("note") && data["note"] != null) {
      res.Add("note", data["note"].ToString());
    }
    if (((IDictionary) data).Contains("deleted") && data["deleted"] != null) {
      res.Add("deleted", data["deleted"].ToString());
    }

    addRes(res);

    string lid = data["lid"].ToString();
    AutoMapShowScript amss = gameObject.GetComponent<AutoMapShowScript>();
    if (amss) {
      for (int i = 0; i < amss.m_resList.Count; i++) {
        GameObject go = amss.m_resList[i];

        DrawableItemScript dis = go.GetComponent<DrawableItemScript>();
        if (dis.m_lid == lid) {
          amss.m_resList[i] = makeObjectByLid(lid);
        }
      }
    }
  }

  /// <summary>
  /// Writes the binary payload as lid.wav for "sound" or lid.png for "tex" and "texPro", then
  /// always writes c_info to lid.inf. FileMode.Create and WriteAllText both replace existing files.
  /// Bytes for any other type, or null bytes, are not written.
  /// </summary>
  public void saveAResByLid(string c_lid, string c_info, string c_type, byte[] c_byte) {
    string path = m_path;
    string lid = c_lid;

    if (c_byte != null) {
      if (c_type == "sound") {
        FileStream fin = new FileStream(path + lid + ".wav", FileMode.Create);
        fin.Write(c_byte, 0, c_byte.Length);
        fin.Flush();
        fin.Close();
        fin.Dispose();
      }
      else if (c_type == "tex" || c_type == "texPro") {
        FileStream fin = new FileStream(path + lid + ".png", FileMode.Create);
        fin.Write(c_byte, 0, c_byte.Length);
        fin.Flush();
        fin.Close();
        fin.Dispose();
      }
    }

    File.WriteAllText(path + lid + ".inf", c_info);
  }

  /// <summary>
  /// Builds the JSON description and the binary payload for one record, in the key layout that
  /// loadFormCache reads back and with the file names saveAResByLid writes. c_lid must exist in
  /// m_list, because the returned index is used directly. The record itself is changed: its locale
  /// becomes "server" and, for sound and texture types, its "file" is pointed at the lid-named file
  /// under m_path.
  /// </summary>
  public string getResJsonByLid(string c_lid, out string c_type, out byte[] c_byte) {
    int index = getIndexByLid(c_lid);

    string path = m_path;
    string lid = c_lid;

    Dictionary<string, string> dic = m_list[index];

    string theme = string.Empty;
    string id = string.Empty;
    string mat = string.Empty;
    string type = string.Empty;
    string layer = string.Empty;
    string resType = string.Empty;
    string paraA = string.Empty;
    string paraB = string.Empty;
    string paraC = string.Empty;
    string file = string.Empty;
    string price = string.Empty;
    string tiledX = string.Empty;
    string tiledY = string.Empty;
    string note = string.Empty;
    string deleted = string.Empty;

    dic.TryGetValue("theme", out theme);
    dic.TryGetValue("id", out id);
    dic.TryGetValue("mat", out mat);
    dic.TryGetValue("type", out type);
    dic.TryGetValue("layer", out layer);
    dic.TryGetValue("restype", out resType);
    dic.TryGetValue("parametera", out paraA);
    dic.TryGetValue("parameterb", out paraB);
    dic.TryGetValue("parameterc", out paraC);
    dic.TryGetValue("file", out file);
    dic.TryGetValue("price", out price);
    dic.TryGetValue("tiledX", out tiledX);
    dic.TryGetValue("tiledY", out tiledY);
    dic.TryGetValue("note", out note);
    dic.TryGetValue("deleted", out deleted);

    // Remove followed by Add sets the key whether or not it was present.
    dic.Remove("locale");
    dic.Add("locale", "server");

    string info = null;
    dic.TryGetValue("info", out info);
    // A missing "info" is parsed as an empty string, and a null parse result is replaced by a new
    // JsonData, so the fields below are set on an object either way.
    if (info == null) {
      info = string.Empty;
    }
    JsonData data = JsonMapper.ToObject(info);
    if (data == null) {
      data = new JsonData();
    }

    byte[] bytes = null;
    if (resType == "sound") {
      AudioClip audioClip = (AudioClip) Resources.Load(file);
      // The clip is written to a fixed "a.wav" under persistentDataPath and read back to get WAV
      // bytes; each call overwrites that file.
      SavWav.Save(Application.persistentDataPath + "/a.wav", audioClip);

      FileStream fin = new FileStream(Application.persistentDataPath + "/a.wav", FileMode.Open, FileAccess.Read);
      int size = (int) fin.Length;
      bytes = new byte[size];
      int r = fin.Read(bytes, 0, bytes.Length);
      fin.Close();

      dic.Remove("file");
      dic.Add("file", path + lid + ".wav");
    }
    else if (resType == "tex" || resType == "texPro") {
      Texture2D texture = (Texture2D) Resources.Load(file);
      if (texture) {
        Debug.Log("load from res: " + file);
        // Copies the raw data into a new Texture2D of the same size and format and encodes that
        // copy to PNG.
        Texture2D writableTexture = new Texture2D(texture.width, texture.height, texture.format, texture.mipmapCount > 1);
        writableTexture.LoadRawTextureData(texture.GetRawTextureData());
        writableTexture.Apply();
        bytes = writableTexture.EncodeToPNG();
      }
      else {
        Debug.Log("load from file: " + file);
        // When the texture is not found in Resources, "file" is treated as a file-system path and
        // its bytes are used as they are.
        FileStream fin = new FileStream(file, FileMode.Open, FileAccess.Read);
        int size = (int) fin.Length;
        bytes = new byte[size];
        int r = fin.Read(bytes, 0, bytes.Length);
        fin.Close();
      }

      dic.Remove("file");
      dic.Add("file", path + lid + ".png");
    }

    c_byte = bytes;
    c_type = resType;
    data["lid"] = lid;
    data["theme"] = theme;
    data["id"] = id;
    data["type"] = type;
    data["layer"] = layer;
    data["locale"] = "server";
    data["restype"] = resType;
    // Prefab records keep their Resources path, sound records point to lid.wav, and every other
    // restype gets lid.png.
    if (resType != null && resType == "pre") {
      data["path"] = file;
    }
    else {
      if (resType == "sound") {
        data["path"] = path + lid + ".wav";
      }
      else {
        data["path"] = path + lid + ".png";
      }
    }
    data["mat"] = mat;
    data["price"] = price;
    // updateTime is always written as "0".
    data["updateTime"] = "0";
    data["texType"] = paraA;
    if (paraB != null && paraB.Length > 0) {
      // Numeric fields are parsed with int.Parse, so a non-numeric stored value throws, and the
      // result is stored as a JSON long.
      data["texSize"] = (long) int.Parse(paraB);
    }
    if (paraC != null && paraC.Length > 0) {
      data["texScale"] = (long) int.Parse(paraC);
    }
    if (tiledX != null && tiledX.Length > 0) {
      data["tiledX"] = (long) int.Parse(tiledX);
    }
    if (tiledY != null && tiledY.Length > 0) {
      data["tiledY"] = (long) int.Parse(tiledY);
    }
    if (note != null && note.Length > 0) {
      data["note"] = note;
    }
    if (deleted != null && deleted.Length > 0) {
      data["deleted"] = deleted;
    }
    else {
      // A record with no "deleted" value is written out as "no".
      data["deleted"] = "no";
    }
    if (((IDictionary) data).Contains("array")) {
      JsonData arrayData = data["array"];
      if (arrayData != null) {
        for (int i = 0; i < arrayData.Count; i++) {
          JsonData subData = arrayData[i];
          // Each element of "array" must have a "name" entry; those named "rewardInfo" get their
          // "index" set to this lid.
          if (subData["name"].ToString() == "rewardInfo") {
            subData["index"] = c_lid;
          }
        }
      }
    }

    string save = data.ToJson();

    return save;
  }
}
