/*
 * Builds and reads per-entry component descriptions kept in m_list, a list of string dictionaries
 * where each entry's "info" value holds serialized JSON. Every add method except addEquip and
 * addFieldInfo follows one path. It parses the entry's current "info" text with LitJson, makes
 * sure there is an "array" member, appends one new object whose "name" field tags its kind, then
 * serializes the whole document back into "info". addFieldInfo instead merges into a single
 * "fieldInfo" object, and addEquip chains addRes, setInt and addRewardInfo to create four
 * equipment entries. getIconInResUseInfo calls loadRes before its lookup; the add methods do not,
 * so m_list must already hold the target index.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using LeanCloud;
using LitJson;
public partial class ResManagerScript : MonoBehaviour
{
    /// <summary>
    /// Returns a sprite cut from the texture of the entry whose lid is c_lid. It returns null when
    /// the index falls outside m_list (negative included), restype is missing or not tex/texPro,
    /// the texture didn't load, or getJson gives no iconInfo data. loadRes runs first so that
    /// getIndexByLid searches a loaded m_list.
    /// </summary>
    public Sprite getIconInResUseInfo(string c_lid)
    {
        loadRes();
        int index = getIndexByLid(c_lid);
        if (index < 0 || index >= m_list.Count)
        {
            return null;
        }

        Dictionary<string, string> d = m_list[index];
        string restype = null; 
        string locale = null; 
        string path = null;
        string parametera;
        string parameterb;
        string parameterc;

        // TryGetValue leaves a missing key's variable null, so an absent restype falls through to
        // the final null return and an absent locale takes the file-reading branch below.
        d.TryGetValue("restype", out restype);
        d.TryGetValue("locale", out locale);
        d.TryGetValue("parametera", out parametera);
        d.TryGetValue("parameterb", out parameterb);
        d.TryGetValue("parameterc", out parameterc);
        d.TryGetValue("file", out path);

        // The rectangle comes from the iconInfo record that addIconInfo appends; when getJson
        // gives null, no sprite is built even if the texture loads.
        JsonData theData = getJson(index, "iconInfo");
        if (restype != null)
        {
            if(restype.Equals("tex") || restype.Equals("texPro"))
            {
                Texture2D texture = null;

                // Any locale other than "loc", null included, treats path as a file-system path
                // and decodes the raw bytes; "loc" treats it as a Resources path inside the build.
                if (locale != "loc")
                {
                    FileStream fil = new FileStream(path, FileMode.Open, FileAccess.Read);
                    int len = (int)fil.Length;
                    byte[] bits = new byte[len];
                    int r = fil.Read(bits, 0, bits.Length);           // 读取图片

                    // The 1x1 size is only a starting size: LoadImage resizes the texture to the
                    // decoded image's dimensions. Point filtering keeps each pixel as a hard-edged
                    // block when the sprite is scaled.
                    texture = new Texture2D(1, 1);
                    texture.LoadImage(bits);
                    texture.filterMode = FilterMode.Point;
                    texture.Apply();
                    fil.Close();
                }
                else
                {
                    // A missing asset gives null and the method returns null; an asset at path
                    // that isn't a Texture2D makes the cast throw InvalidCastException.
                    texture = (Texture2D)Resources.Load(path);
                }
                int x = 0;
                int y = 0;
                int w = 16;
                int h = 16;

                if (texture != null && theData != null)
                {
                    // LitJson's explicit int conversion needs these members stored as integers,
                    // which is how addIconInfo writes them.
                    x = (int)theData["x"];
                    y = (int)theData["y"];
                    w = (int)theData["w"];
                    h = (int)theData["h"];

                    // A negative x or y anchors the rectangle to the far edge: with a
                    // 64-pixel-wide texture and w 16, x -1 becomes 64 - 16 = 48, the last 16-pixel
                    // column. Unity texture coordinates start at the bottom, so a negative y
                    // selects the top row.
                    if(x < 0)
                    {
                        x = texture.width - w;
                    }
                    if(y < 0)
                    {
                        y = texture.height - h;
                    }

                    // The pivot at (0.5, 0.5) centres the sprite on its rectangle; the rectangle
                    // must lie inside the texture bounds for Sprite.Create to accept it.
                    Sprite s = Sprite.Create(texture, new Rect(x, y, w, h), new Vector2(0.5f, 0.5f));
                    return s;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Appends an animation record to entry c_index's info array under short keys: s holds c_count,
    /// l c_len, t c_timer, twe c_timerWhenEnd and dwe c_delWhenEnd. Calling it twice adds two
    /// records rather than replacing one.
    /// </summary>
    public void addAni(int c_index, string c_name, int c_x, int c_y, int c_len, int c_count, int c_timer = 8, int c_timerWhenEnd = 8, List<Dictionary<string, string>> c_commondList = null, int c_delWhenEnd = 0, int c_loop = 1)
    {
        // The list indexer throws ArgumentOutOfRangeException for an index outside m_list, before
        // anything is changed.
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        // A missing info key leaves oldInfo null, so it is reset to empty text before parsing.
        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        // Malformed info text makes JsonMapper.ToObject throw, and the entry keeps its old info
        // because nothing is written until the end.
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = c_name;
        newData["s"] = c_count;
        newData["x"] = c_x;
        newData["y"] = c_y;
        newData["l"] = c_len;
        newData["t"] = c_timer;
        newData["twe"] = c_timerWhenEnd;
        newData["dwe"] = c_delWhenEnd;
        newData["loop"] = c_loop;

        if (c_commondList != null)
        {
            // Add on this fresh JsonData makes it a JSON array, so commands serializes as a list
            // of {i, c} objects in c_commondList order.
            newData["commands"] = new JsonData();
            for (int i = 0; i < c_commondList.Count; i++)
            {
                Dictionary<string, string> commonHit = c_commondList[i];
                JsonData commonObj = new JsonData();

                string sIndex;
                int iIndex = 0;
                string command;

                commonHit.TryGetValue("index", out sIndex);
                commonHit.TryGetValue("command", out command);

                // A missing or empty index becomes 0. Any other text goes through int.Parse, which
                // throws FormatException for non-numeric input and OverflowException beyond Int32
                // range, leaving info unchanged.
                if(sIndex != null && sIndex.Length > 0)
                {
                    iIndex = int.Parse(sIndex);
                }
                if (command == null)
                {
                    command = string.Empty;
                }

                commonObj["i"] = iIndex;
                commonObj["c"] = command;
                newData["commands"].Add(commonObj);
            }
        }

        // The cast lets the key test go through IDictionary.Contains, because reading
        // oldJD["array"] while it is absent would throw. The fresh JsonData becomes an array on
        // its first Add.
        if(((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        // The entry is written only after the whole new document is serialized, so an exception
        // earlier in the method leaves info as it was.
        oldInfo = oldJD.ToJson();
        // Remove followed by Add replaces the value; Add alone would throw ArgumentException
        // whenever info already existed.
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }
    /// <summary>
    /// Appends a record named rb: m holds c_mass, g holds c_g, k the kinematic flag and
    /// lockX/lockY/lockZ the per-axis flags. By default k is true and only Z is locked.
    /// </summary>
    public void addRb(int c_index, float c_mass, float c_g, bool c_isKinematic = true, bool c_lockX = false, bool c_lockY = false, bool c_lockZ = true)
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "rb";
        newData["m"] = c_mass;
        newData["g"] = c_g;

        newData["k"] = c_isKinematic;
        newData["lockX"] = c_lockX;
        newData["lockY"] = c_lockY;
        newData["lockZ"] = c_lockZ;

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }
    /// <summary>
    /// Appends a box2d record with size w/h, offset x/y and t holding c_isTirgger; tag is always
    /// written, as empty text by default.
    /// </summary>
    public void addBox2d(int c_index, float c_w, float c_h, float c_x = 0, float c_y = 0, bool c_isTirgger = false, string c_tag = "")
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "box2d";
        newData["w"] = c_w;
        newData["h"] = c_h;

        newData["x"] = c_x;
        newData["y"] = c_y;
        newData["t"] = c_isTirgger;
        newData["tag"] = c_tag;

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }
    /// <summary>
    /// Appends a prefab record with the path, a position and a scale; scale defaults to 1 on both
    /// axes.
    /// </summary>
    public void addPrefab(int c_index, string c_path, float c_x = 0, float c_y = 0, float c_scaleX = 1, float c_scaleY = 1)
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "prefab";
        newData["path"] = c_path;

        newData["x"] = c_x;
        newData["y"] = c_y;
        newData["scaleX"] = c_scaleX;
        newData["scaleY"] = c_scaleY;

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }
    /// <summary>
    /// Appends a res record that refers to another entry by c_lid, always writing tag, a 3D
    /// position and scale. objName, objTag and layer are written only when non-empty, so readers
    /// find them absent rather than empty. These three are read through Length without a null
    /// check, so callers must pass non-null strings.
    /// </summary>
    public void addResOrPrefab(int c_index, string c_lid, string c_tag = "", string c_objTag = "", string c_layer = "", float c_x = 0, float c_y = 0, float c_z = 0, float c_scaleX = 1, float c_scaleY = 1, float c_scaleZ = 1, string c_objName = "Object")
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "res";
        newData["lid"] = c_lid;
        newData["tag"] = c_tag;

        newData["x"] = c_x;
        newData["y"] = c_y;
        newData["z"] = c_z;
        newData["scaleX"] = c_scaleX;
        newData["scaleY"] = c_scaleY;
        newData["scaleZ"] = c_scaleZ;

        if (c_objName.Length > 0)
        {
            newData["objName"] = c_objName;
        }

        if (c_objTag.Length > 0)
        {
            newData["objTag"] = c_objTag;
        }

        if (c_layer.Length > 0)
        {
            newData["layer"] = c_layer;
        }

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }
    /// <summary>
    /// Appends a circle2d record: r from c_r, offset x/y, and t from c_isTirgger.
    /// </summary>
    public void addCircle2d(int c_index, float c_r, float c_x = 0, float c_y = 0, bool c_isTirgger = false)
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "circle2d";
        newData["r"] = c_r;

        newData["x"] = c_x;
        newData["y"] = c_y;
        newData["t"] = c_isTirgger;

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }
    /// <summary>
    /// Appends a boxInfo record with hp. Each effect or sound name is written only when non-null
    /// and non-empty, so null and "" both leave the key absent.
    /// </summary>
    public void addBoxInfo(int c_index, float c_hp, string c_unatkEffect = "", string c_unatkSound = "", string c_destroyEffect = "", string c_destroySound = "")
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "boxInfo";
        newData["hp"] = c_hp;

        if (c_unatkEffect != null && c_unatkEffect.Length > 0)
        {
            newData["unatkEffect"] = c_unatkEffect;
        }
        if (c_unatkSound != null && c_unatkSound.Length > 0)
        {
            newData["unatkSound"] = c_unatkSound;
        }
        if (c_destroyEffect != null && c_destroyEffect.Length > 0)
        {
            newData["destroyEffect"] = c_destroyEffect;
        }
        if (c_destroySound != null && c_destroySound.Length > 0)
        {
            newData["destroySound"] = c_destroySound;
        }
        
        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }

    /// <summary>
    /// Appends an oreItemInfo record; c_workTime is stored under time and hp is always written, 0
    /// when omitted. Effect and sound names follow the same omit-when-empty rule as addBoxInfo.
    /// </summary>
    public void addOreItemInfo(int c_index, int c_mode, int c_workTime, float c_hp = 0, string c_unatkEffect = "", string c_unatkSound = "", string c_destroyEffect = "", string c_destroySound = "")
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "oreItemInfo";

        newData["mode"] = c_mode;
        newData["time"] = c_workTime;

        newData["hp"] = c_hp;

        if (c_unatkEffect != null && c_unatkEffect.Length > 0)
        {
            newData["unatkEffect"] = c_unatkEffect;
        }
        if (c_unatkSound != null && c_unatkSound.Length > 0)
        {
            newData["unatkSound"] = c_unatkSound;
        }
        if (c_destroyEffect != null && c_destroyEffect.Length > 0)
        {
            newData["destroyEffect"] = c_destroyEffect;
        }
        if (c_destroySound != null && c_destroySound.Length > 0)
        {
            newData["destroySound"] = c_destroySound;
        }

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }

    /// <summary>
    /// Appends an enemyInfo record. moveType, attType and destoryType are stored as integers while
    /// hp, atk, walkWidth, testS and testH are floats, so readers must convert each with the
    /// matching type. Optional effect and sound names are left out when null or empty.
    /// </summary>
    public void addEnemyInfo(int c_index, float c_hp, float c_atk, int c_moveType, int c_attType, int c_destoryType, float c_walkWidth = 1.6f, float c_testS = 0.5f, float c_testH = 1.6f, string c_unatkEffect = "", string c_unatkSound = "", string c_destroyEffect = "", string c_destroySound = "")
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "enemyInfo";
        newData["moveType"] = c_moveType;
        newData["attType"] = c_attType;
        newData["destoryType"] = c_destoryType;
        newData["hp"] = c_hp;

        newData["atk"] = c_atk;
        newData["walkWidth"] = c_walkWidth;
        newData["testS"] = c_testS;
        newData["testH"] = c_testH;
        if(c_unatkEffect != null && c_unatkEffect.Length > 0)
        {
            newData["unatkEffect"] = c_unatkEffect;
        }
        if (c_unatkSound != null && c_unatkSound.Length > 0)
        {
            newData["unatkSound"] = c_unatkSound;
        }
        if (c_destroyEffect != null && c_destroyEffect.Length > 0)
        {
            newData["destroyEffect"] = c_destroyEffect;
        }
        if (c_destroySound != null && c_destroySound.Length > 0)
        {
            newData["destroySound"] = c_destroySound;
        }

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }

    /// <summary>
    /// Appends a playerInfo record with integer jumpForce and jumpTime (defaults 5000 and 30) and
    /// float hp and atk. destroyEffect is written only when non-empty.
    /// </summary>
    public void addPlayerInfo(int c_index, float c_hp, float c_atk, int c_jumpForce = 5000, int c_jumpTime = 30, string c_destroyEffect = "")
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "playerInfo";
        newData["jumpForce"] = c_jumpForce;
        newData["jumpTime"] = c_jumpTime;

        newData["hp"] = c_hp;
        newData["atk"] = c_atk;

        if (c_destroyEffect != null && c_destroyEffect.Length > 0)
        {
            newData["destroyEffect"] = c_destroyEffect;
        }

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }

    /// <summary>
    /// Appends a slugInfo record. c_angle is stored under the key angleAddr and c_type is always
    /// written, even when empty, while explosion and defSound are omitted when null or empty.
    /// </summary>
    public void addSlugInfo(int c_index, float c_atk, float c_speed, string c_explosion = "", string c_defSound = "", string c_type = "", bool c_fixed = false, bool c_attackStaticBox = true, bool c_penetration = false, bool c_arrow = false, float c_angle = 0)
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "slugInfo";
        newData["atk"] = c_atk;
        newData["speed"] = c_speed;

        newData["type"] = c_type;
        newData["fixed"] = c_fixed;
        newData["attackStaticBox"] = c_attackStaticBox;
        newData["penetration"] = c_penetration;
        newData["arrow"] = c_arrow;

        newData["angleAddr"] = c_angle;

        if (c_explosion != null && c_explosion.Length > 0)
        {
            newData["explosion"] = c_explosion;
        }
        if (c_defSound != null && c_defSound.Length > 0)
        {
            newData["defSound"] = c_defSound;
        }

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }

    /// <summary>
    /// Appends a gunInfo record whose keys partly differ from the parameter names: c_slugSpeed goes
    /// to speed and c_fire to slugFire. slugMax and atk default to -1. c_slug, although required,
    /// is also dropped when empty.
    /// </summary>
    public void addGunInfo(int c_index, string c_slug, string c_slugDust = "", string c_fire = "", string c_sound = "", int c_slugMax = -1, float c_firePosX = 0, float c_firePosY = 0, float c_firePosZ = 0, float c_slugSpeed = 0.3f, int c_timer = 10, int c_type = 0, int c_lineCount = 1, float c_pA = 0, float c_pB = 0, float c_pC = 0, float c_pD = 0, float c_atk = -1, float c_atkRate = 1)
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "gunInfo";

        newData["firePosX"] = c_firePosX;
        newData["firePosY"] = c_firePosY;
        newData["firePosZ"] = c_firePosZ;
        newData["slugMax"] = c_slugMax;
        newData["speed"] = c_slugSpeed;
        newData["timer"] = c_timer;
        newData["type"] = c_type;
        newData["pA"] = c_pA;
        newData["pB"] = c_pB;
        newData["pC"] = c_pC;
        newData["pD"] = c_pD;
        newData["lineCount"] = c_lineCount;

        newData["atk"] = c_atk;
        newData["atkRate"] = c_atkRate;

        if (c_slug != null && c_slug.Length > 0)
        {
            newData["slug"] = c_slug;
        }
        if (c_slugDust != null && c_slugDust.Length > 0)
        {
            newData["slugDust"] = c_slugDust;
        }
        if (c_fire != null && c_fire.Length > 0)
        {
            newData["slugFire"] = c_fire;
        }
        if (c_sound != null && c_sound.Length > 0)
        {
            newData["sound"] = c_sound;
        }

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }

    /// <summary>
    /// Appends a dustInfo record; the c_f range parameters land under startX, endX, startY and
    /// endY, defaulting to 0, 0, 10 and 30. x, y, w, h and count are integers, and mass, ad, g, the
    /// ranges and pointX/pointY are floats.
    /// </summary>
    public void addDustInfo(int c_index, string c_tag, string c_tex, int c_x, int c_y, int c_w, int c_h, string c_type, int c_count, float c_fStartX = 0, float c_fEndX = 0, float c_fStartY = 10, float c_fEndY = 30, float c_pointX = 0.01f, float c_pointY = 0.01f, float c_mass = 0.1f, float c_g = 1, float c_ad = 0.05f)
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "dustInfo";
        newData["tag"] = c_tag;
        newData["tex"] = c_tex;
        newData["count"] = c_count;
        newData["type"] = c_type;

        newData["x"] = c_x;
        newData["y"] = c_y;
        newData["w"] = c_w;
        newData["h"] = c_h;

        newData["mass"] = c_mass;
        newData["ad"] = c_ad;
        newData["g"] = c_g;

        newData["startX"] = c_fStartX;
        newData["startY"] = c_fStartY;
        newData["endX"] = c_fEndX;
        newData["endY"] = c_fEndY;

        newData["pointX"] = c_pointX;
        newData["pointY"] = c_pointY;

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }
    /// <summary>
    /// Appends the iconInfo rectangle that getIconInResUseInfo reads back. The values are stored as
    /// integers to match that method's int conversions, and a negative x or y there means measuring
    /// from the right or top edge.
    /// </summary>
    public void addIconInfo(int c_index, int c_x, int c_y, int c_w, int c_h)
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "iconInfo";

        newData["x"] = c_x;
        newData["y"] = c_y;
        newData["w"] = c_w;
        newData["h"] = c_h;

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }
    /// <summary>
    /// Creates four reward entries (helmet, breastplate, gloves and boots) from the same texture
    /// c_path and level c_level; c_id "3" yields lids such as templateHelmet3. setInt and
    /// addRewardInfo target m_list.Count - 1, so each must run right after its addRes and before
    /// the next one.
    /// </summary>
    public void addEquip(string c_id, string c_path, int c_level)
    {
        Dictionary<string, string> hit = addRes("templateHelmet" + c_id, "[Blue],[Bluea],[Game]", string.Empty, string.Empty, "reward", "0", "loc", "texPro", "s", "18", "8", c_path);
        setInt(m_list.Count - 1, "vAlign", 1, false);

        addRewardInfo(m_list.Count - 1, true, true, "equip", "clothes_h", "templateHelmet" + c_id, "Helmet", "c", c_level, string.Empty, string.Empty, string.Empty, 1, 0, 0, 0, 0, 0, 0, 0, 0, "jump");
        // tiledX is 6, 7, 8 and 9 for the four pieces in order, with tiledY 0 for all.
        // Dictionary.Add throws ArgumentException if the dictionary from addRes already holds
        // either key.
        hit.Add("tiledX", "6");
        hit.Add("tiledY", "0");

        hit = addRes("templateBreastplate" + c_id, "[Blue],[Bluea],[Game]", string.Empty, string.Empty, "reward", "0", "loc", "texPro", "s", "18", "8", c_path);
        setInt(m_list.Count - 1, "vAlign", 1, false);

        addRewardInfo(m_list.Count - 1, true, true, "equip", "clothes_b", "templateBreastplate" + c_id, "Breastplate", "c", c_level, string.Empty, string.Empty, string.Empty, 1, 0, 0, 0, 0, 0, 0, 0, 0, "jump");
        hit.Add("tiledX", "7");
        hit.Add("tiledY", "0");

        hit = addRes("templateGloves" + c_id, "[Blue],[Bluea],[Game]", string.Empty, string.Empty, "reward", "0", "loc", "texPro", "s", "18", "8", c_path);
        setInt(m_list.Count - 1, "vAlign", 1, false);

        addRewardInfo(m_list.Count - 1, true, true, "equip", "clothes_hb", "templateGloves" + c_id, "Gloves", "c", c_level, string.Empty, string.Empty, string.Empty, 1, 0, 0, 0, 0, 0, 0, 0, 0, "jump");
        hit.Add("tiledX", "8");
        hit.Add("tiledY", "0");

        hit = addRes("templateBoots" + c_id, "[Blue],[Bluea],[Game]", string.Empty, string.Empty, "reward", "0", "loc", "texPro", "s", "18", "8", c_path);
        setInt(m_list.Count - 1, "vAlign", 1, false);

        addRewardInfo(m_list.Count - 1, true, true, "equip", "clothes_f", "templateBoots" + c_id, "Boots", "c", c_level, string.Empty, string.Empty, string.Empty, 1, 0, 0, 0, 0, 0, 0, 0, 0, "jump");
        hit.Add("tiledX", "9");
        hit.Add("tiledY", "0");
    }
    /// <summary>
    /// Appends a switchInfo record where key holds c_keylid and type is always written. The unatk
    /// effect and sound default to null and are omitted when null or empty.
    /// </summary>
    public void addSwitchInfo(int c_index, string c_keylid, string c_type = "", string c_unatkEffect = null, string c_unatkSound = null)
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "switchInfo";
        newData["key"] = c_keylid;
        newData["type"] = c_type;

        if (c_unatkEffect != null && c_unatkEffect.Length > 0)
        {
            newData["unatkEffect"] = c_unatkEffect;
        }
        if (c_unatkSound != null && c_unatkSound.Length > 0)
        {
            newData["unatkSound"] = c_unatkSound;
        }

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }
    /// <summary>
    /// Unlike the other add methods, keeps one fieldInfo object per entry and stores c_field under
    /// the decimal text of c_pos. addFieldInfo(i, 2, "a") then addFieldInfo(i, 2, "b") leaves
    /// {"name":"fieldInfo","2":"b"}, while a different c_pos adds another key.
    /// </summary>
    public void addFieldInfo(int c_index, int c_pos, string c_field)
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }

        JsonData theData = oldJD["array"];
        JsonData newData = null;
        // The loop does not stop at the first match, so if several fieldInfo objects exist, the
        // last one is the one updated.
        for(int i = 0; i < theData.Count; i++)
        {
            JsonData jd = theData[i];
            if(jd["name"].ToString() == "fieldInfo")
            {
                newData = jd;
            }
        }
        // With no match, a new object is appended first and filled afterwards; this works because
        // the array holds the same JsonData instance.
        if(newData == null)
        {
            newData = new JsonData();
            theData.Add(newData);
        }
        
        newData["name"] = "fieldInfo";
        newData[c_pos.ToString()] = c_field;
        
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }
    /// <summary>
    /// Appends a loadPointInfo record pairing a scene name with a type that defaults to enter.
    /// </summary>
    public void addLoadPointInfo(int c_index, string c_scene, string c_type = "enter")
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "loadPointInfo";
        newData["scene"] = c_scene;
        newData["type"] = c_type;

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }

    /// <summary>
    /// Appends a getRewardInfo record: base and reward take the two reward strings, count and rate
    /// are integers, tag defaults to empty and useThemeIndex to true.
    /// </summary>
    public void addGetRewardInfo(int c_index, string c_baseReward, string c_reward, int c_rewardCount, int c_rewardCountRate, string c_tag = "", bool c_useThemeIndex = true)
    {
        Dictionary<string, string> dic = m_list[c_index];
        string oldInfo = string.Empty;

        dic.TryGetValue("info", out oldInfo);
        if (oldInfo == null)
        {
            oldInfo = string.Empty;
        }
        JsonData oldJD = JsonMapper.ToObject(oldInfo);

        JsonData newData = new JsonData();
        newData["name"] = "getRewardInfo";
        newData["base"] = c_baseReward;
        newData["reward"] = c_reward;
        newData["count"] = c_rewardCount;
        newData["rate"] = c_rewardCountRate;
        newData["tag"] = c_tag;
        newData["useThemeIndex"] = c_useThemeIndex;

        if (((IDictionary)oldJD).Contains("array") == false)
        {
            oldJD["array"] = new JsonData();
        }
        oldJD["array"].Add(newData);
        oldInfo = oldJD.ToJson();
        dic.Remove("info");
        dic.Add("info", oldInfo);
    }
}
