/*
 * Runs an enemy encounter zone whose BoxCollider2D both sets the zone bounds and collects what
 * enters it. Enemies that enter are registered in a fixed 100-slot table and tagged with an
 * EnemyManagerCScript, which calls back into removeEnemy when they are destroyed; switches inside
 * are tracked in a list. The zone activates when the object named "Player" comes near its centre
 * or a "Playera" object enters. On activation it may lock the camera onto itself, start its own
 * music, turn switches off and start the ObjEnterScript spawners. When the last registered enemy
 * is removed while the zone is active and no spawner still has work, the zone runs its clear
 * sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManagerScript : ItemCommonScript {
    /// <summary>
    /// Scene to load on clear. The value "AUTOLOADNEXT" loads nothing and sends nothing here, and
    /// an empty value sends "onClear" to this object instead.
    /// </summary>
    public string m_toLoadSceneWhenClear = string.Empty;
    /// <summary>
    /// Destroys this object after clear; it is forced to false when the default music must fade
    /// back in, and FixedUpdate then destroys the object once the fade ends.
    /// </summary>
    public bool m_delWhenClear = true;

    /// <summary>
    /// Parallel to m_arrayTag: a slot is in use when its tag is 1 and free when it is 0, and
    /// getEnemyCount counts tags, not non-null entries.
    /// </summary>
    private GameObject[] m_array;
    private int[] m_arrayTag;

    /// <summary>
    /// When true, an enemy leaving the trigger is unregistered, which can itself clear the zone.
    /// </summary>
    public bool m_removeEnemyWhenTrigger = true;
    /// <summary>
    /// When true, clearing asks the camera script for a slowed time scale.
    /// </summary>
    public bool m_timeScaleWhenClear = true;

    /// <summary>
    /// 0 while idle, 1 once activated; removeEnemy clears the zone only in state 1, and nothing in
    /// this class sets it back to 0.
    /// </summary>
    private int m_action;
    /// <summary>
    /// When true, activation sets the camera's m_enemyCommon to this zone; it is set to false and
    /// the camera released on clear.
    /// </summary>
    public bool m_lockScreen = true;

    public ObjEnterScript m_enterA;
    public ObjEnterScript m_enterB;
    public ObjEnterScript m_enterC;
    public ObjEnterScript m_enterD;

    /// <summary>
    /// Upper corner of the collider bounds, paired with the lower corner stored in m_startPos in
    /// Start.
    /// </summary>
    public Vector2 m_endPos;

    /// <summary>
    /// When non-empty, the reward is handed to the map's putToTiled with this value instead of
    /// going through onPutReward.
    /// </summary>
    public string m_putToTiled = string.Empty;

    /// <summary>
    /// Switch objects currently inside the trigger, created on first use.
    /// </summary>
    private List<GameObject> m_switchList;

    public AudioSource m_music;
    /// <summary>
    /// Music fade state for FixedUpdate: 0 none, 1 fade in m_music, 2 fade in the camera's default
    /// music and then destroy this object.
    /// </summary>
    private int m_musicT;

    public int m_sx;
    public int m_sy;
    public int m_w;
    public int m_h;
    
    // Use this for initialization
    private void Start () {
        // Capacity is fixed at 100; addEnemy leaves any enemy beyond that unregistered.
        m_array = new GameObject[100];
        m_arrayTag = new int[100];
        m_action = 0;
        for (int i = 0; i < 100; i++) {
            m_array[i] = null;
            m_arrayTag[i] = 0;
        }

        // Requires a BoxCollider2D. With bounds from (2,1) to (10,5) the zone is 8 wide and 4
        // high, sizes that OnTriggerStay2D uses for its proximity test.
        BoxCollider2D m_box2D = GetComponent<BoxCollider2D>();
        m_startPos.x = m_box2D.bounds.min.x;
        m_startPos.y = m_box2D.bounds.min.y;
        m_endPos.x = m_box2D.bounds.max.x;
        m_endPos.y = m_box2D.bounds.max.y;
    }

    public void addEnemy(GameObject c_obj) {
        // The duplicate check runs first, so an enemy that enters the trigger again is not
        // registered twice.
        for (int i = 0; i < 100; i++) {
            if (m_array[i] == c_obj) {
                return;
            }
        }
        // Takes the first free slot; if all 100 are taken, the enemy is not registered and gets no
        // callback component.
        for (int i = 0; i < 100; i++) {
            if (m_arrayTag[i] == 0) {
                m_array[i] = c_obj;
                m_arrayTag[i] = 1;
                // The callback component lets the enemy unregister itself from its own OnDestroy.
                EnemyManagerCScript m_enemyM = c_obj.gameObject.AddComponent<EnemyManagerCScript>();
                if (m_enemyM) {
                    m_enemyM.m_enemyManager = this;
                }
                return;
            }
        }
    }

    /// <summary>
    /// Linear search by reference; an object that was never registered changes nothing.
    /// </summary>
    public void removeEnemy(GameObject c_obj) {
        for (int i = 0; i < 100; i++) {
            if (m_array[i] == c_obj) {
                m_array[i] = null;
                m_arrayTag[i] = 0;
                // The callback component is unlinked before it is destroyed, so it does not call
                // back into this zone again.
                EnemyManagerCScript m_enemyM = c_obj.gameObject.GetComponent<EnemyManagerCScript>();
                if (m_enemyM) {
                    m_enemyM.m_enemyManager = null;
                    GameObject.Destroy(m_enemyM);
                }
                // Clearing needs an empty table, an activated zone and a main camera.
                if (getEnemyCount() <= 0 && (m_action == 1) && Camera.main) {
                    // Set to 1 when a spawner still has work. Spawners A to D are checked in order
                    // and checking stops at the first that blocks: an idle one (m_action 0) is
                    // started and blocks, and a running one blocks while isAllEnter returns 0. The
                    // check repeats on the next removal that empties the table.
                    int m_entered = 0;
                    if (m_entered == 0 && m_enterA) {
                        if (m_enterA.m_action == 0) {
                            m_enterA.actionThis(this);
                            m_entered = 1;
                        } else {
                            if (m_enterA.isAllEnter() == 0) {
                                m_entered = 1;
                            }
                        }
                    }
                    if (m_entered == 0 && m_enterB) {
                        if (m_enterB.m_action == 0) {
                            m_enterB.actionThis(this);
                            m_entered = 1;
                        } else {
                            if (m_enterB.isAllEnter() == 0) {
                                m_entered = 1;
                            }
                        }
                    }
                    if (m_entered == 0 && m_enterC) {
                        if (m_enterC.m_action == 0) {
                            m_enterC.actionThis(this);
                            m_entered = 1;
                        } else {
                            if (m_enterC.isAllEnter() == 0) {
                                m_entered = 1;
                            }
                        }
                    }
                    if (m_entered == 0 && m_enterD) {
                        if (m_enterD.m_action == 0) {
                            m_enterD.actionThis(this);
                            m_entered = 1;
                        } else {
                            if (m_enterD.isAllEnter() == 0) {
                                m_entered = 1;
                            }
                        }
                    }
                    // Clear sequence, run only when no spawner blocked.
                    if (m_entered == 0) {
                        m_lockScreen = false;
                        Camera.main.GetComponent<CameraConMainScript>().m_enemyCommon = null;
                        if (m_timeScaleWhenClear) {
                            // Requests a slowed time scale from the camera script.
                            Camera.main.GetComponent<CameraConMainScript>().setTimeScale(0.1f, 100);
                        }
                        // Switches that were turned off on activation are turned back on.
                        if (m_switchList != null && m_switchList.Count > 0) {
                            foreach (GameObject m_obj in m_switchList) {
                                m_obj.GetComponent<SwitchScript>().trunOn();
                            }
                        }
                        // Looked up lazily; this requires a "MapEditor" object carrying
                        // AutoMapShowScript.
                        if (m_mapInfo == null) {
                            m_mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
                        }
                        if (m_putToTiled.Length > 0) {
                            m_mapInfo.putToTiled(m_putToTiled, m_rewardLid, this);
                        } else {
                            onPutReward();
                        }
                        // The reward fields are reset once the reward has been handed over.
                        m_rewardCount = 0;
                        m_rewardLid = string.Empty;

                        // When the zone has its own music and the camera has default music, the
                        // default music restarts at volume 0 and FixedUpdate fades it in, so
                        // deleting the zone waits for that fade.
                        if (m_music && (Camera.main.GetComponent<CameraConMainScript>().m_defBgm)) {
                            Camera.main.GetComponent<CameraConMainScript>().m_defBgm.volume = 0;
                            Camera.main.GetComponent<CameraConMainScript>().m_defBgm.Play();
                            m_musicT = 2;
                            m_delWhenClear = false;
                        }
                        if (m_music) {
                            m_music.Stop();
                        }
                        if (m_toLoadSceneWhenClear.Length > 0) {
                            switch (m_toLoadSceneWhenClear) {
                                // "AUTOLOADNEXT" neither loads a scene nor sends onClear here.
                                case "AUTOLOADNEXT":
                                    break;
                                default:
                                    Application.LoadLevel(m_toLoadSceneWhenClear);
                                    break;
                            }
                        } else {
                            gameObject.SendMessage("onClear", SendMessageOptions.DontRequireReceiver);
                        }
                        if (m_enterA) {
                            // Destroy on a component removes only that ObjEnterScript, not the
                            // GameObject it sits on.
                            GameObject.Destroy(m_enterA);
                        }
                        if (m_enterB) {
                            GameObject.Destroy(m_enterB);
                        }
                        if (m_enterC) {
                            GameObject.Destroy(m_enterC);
                        }
                        if (m_enterD) {
                            GameObject.Destroy(m_enterD);
                        }
                        if (m_delWhenClear) {
                            // Unity defers Destroy to the end of the frame, so the slug handling
                            // below still runs.
                            GameObject.Destroy(gameObject);
                        }

                        // Every root object tagged "slug" on the "enemySlug" layer gets onHandle
                        // with a null first argument, false and its own position.
                        GameObject[] m_go2 = GameObject.FindGameObjectsWithTag("slug");
                        foreach (GameObject m_tmpObj in m_go2) {
                            if (m_tmpObj.transform.parent == null) {
                                if (m_tmpObj.layer == LayerMask.NameToLayer("enemySlug")) {
                                    m_tmpObj.GetComponent<SlugCommonScript>().onHandle(null, false, m_tmpObj.transform.position);
                                }
                            }
                        }
                    } else {
                        Debug.Log("don't all enter");
                    }
                }
                return;
            }
        }
    }

    /// <summary>
    /// Returns 0 to 100, the number of occupied slots.
    /// </summary>
    public int getEnemyCount() {
        int count = 0;
        for(int i = 0; i < 100; i++) {
            if (m_arrayTag[i] == 1) {
                count++;
            }
        }
        return count;
    }

    private void FixedUpdate() {
        if (m_musicT == 1) {
            // Volume rises 0.005 per fixed step, so a fade from 0 to 1 takes 200 steps.
            m_music.volume += 0.005f;
            if (m_music.volume >= 1.0f) {
                m_musicT = 0;
            }
        }
        if (m_musicT == 2) {
            AudioSource m_src = Camera.main.GetComponent<CameraConMainScript>().m_defBgm;
            // If the camera's default music is gone, the fade stops and this object is not
            // destroyed by this branch.
            if (m_src == null) {
                m_musicT = 0;
            } else {
                m_src.volume += 0.005f;
                if (m_src.volume >= 1.0f) {
                    m_musicT = 0;
                    // This is the deferred deletion for the case where clear forced m_delWhenClear
                    // to false.
                    GameObject.Destroy(gameObject);
                }
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D other) {
        // A switch is added on each entry, and OnTriggerExit2D removes one entry on each exit.
        if (other.gameObject.GetComponent<SwitchScript>()) {
            if (m_switchList == null) {
                m_switchList = new List<GameObject>();
            }
            m_switchList.Add(other.gameObject);
        }

        // A "Playera" object activates the zone at once, with no distance test and no music
        // change; since m_action is not checked here, each such entry repeats the activation.
        if (other.tag == "Playera") {
            m_target = other.gameObject;

            if (m_lockScreen) {
                Camera.main.GetComponent<CameraConMainScript>().m_enemyCommon = this;
            }
            m_action = 1;

            float m_basePoint = Mathf.Pow(1.3f, GDataClassScript.Instance.m_sceneDetph) * 10 * 10;
            // Requires a "MapEditor" object with ResManagerScript.
            ResManagerScript m_res = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();

            if (m_switchList != null && m_switchList.Count > 0) {
                foreach (GameObject m_obj in m_switchList) {
                    m_obj.GetComponent<SwitchScript>().trunOff();
                }
            }

            if (m_enterA && m_enterA.m_actionMode == 1) {
                // Picks a random enemy within six levels of the scene depth; at depth 10 that is
                // levels 4 to 16. Spawner A uses "sfGame" with a count of 4, while B to D use
                // "Game" with a count of 0.
                Dictionary<string, string> m_dd = m_res.getLidByIndexAndLevelRandom("sfGame", null, "enemy", GDataClassScript.Instance.m_sceneDetph - 6, GDataClassScript.Instance.m_sceneDetph + 6);
                if (m_dd != null) {
                    m_enterA.m_objALid = m_dd["lid"];
                    m_enterA.m_objACount = 4;
                }

                // The spawner is started even when no enemy was found, keeping its previous
                // m_objALid.
                m_enterA.actionThis(this);
                m_enterA.m_target = other.gameObject;
            }
            if (m_enterB && m_enterB.m_actionMode == 1) {
                Dictionary<string, string> m_dd = m_res.getLidByIndexAndLevelRandom("Game", null, "enemy", GDataClassScript.Instance.m_sceneDetph - 6, GDataClassScript.Instance.m_sceneDetph + 6);
                if (m_dd != null) {
                    m_enterB.m_objALid = m_dd["lid"];
                    m_enterB.m_objACount = 0;
                    Debug.Log("obj B: " + m_enterB.m_objACount);
                }
                m_enterB.actionThis(this);
                m_enterB.m_target = other.gameObject;
            }
            if (m_enterC && m_enterC.m_actionMode == 1) {
                Dictionary<string, string> m_dd = m_res.getLidByIndexAndLevelRandom("Game", null, "enemy", GDataClassScript.Instance.m_sceneDetph - 6, GDataClassScript.Instance.m_sceneDetph + 6);
                if (m_dd != null) {
                    m_enterC.m_objALid = m_dd["lid"];
                    m_enterC.m_objACount = 0;
                    Debug.Log("obj C: " + m_enterC.m_objACount);
                }
                m_enterC.actionThis(this);
                m_enterC.m_target = other.gameObject;
            }
            if (m_enterD && m_enterD.m_actionMode == 1) {
                Dictionary<string, string> m_dd = m_res.getLidByIndexAndLevelRandom("Game", null, "enemy", GDataClassScript.Instance.m_sceneDetph - 6, GDataClassScript.Instance.m_sceneDetph + 6);
                if (m_dd != null) {
                    m_enterD.m_objALid = m_dd["lid"];
                    m_enterD.m_objACount = 0;
                    Debug.Log("obj a: " + m_enterD.m_objACount);
                }
                m_enterD.actionThis(this);
                m_enterD.m_target = other.gameObject;
            }
        }

        if (other.tag == "enemy") {
            // Registration also attaches the callback component that unregisters the enemy on
            // destruction.
            addEnemy(other.gameObject);
        }
    }

    public void OnTriggerStay2D(Collider2D other) {
        // Runs only while the zone is idle and only for the object named exactly "Player" with tag
        // "Player".
        if (m_action == 0) {
            if (other.tag == "Player") {
                if (other.name != "Player") {
                    return;
                }
                // The player must be within a third of the zone's width and height of this
                // object's position; for a zone 8 wide, |dx| may be at most about 2.67.
                if (Mathf.Abs(transform.position.x - other.gameObject.transform.position.x) > (m_endPos.x - m_startPos.x) / 3.0f) {
                    return;
                }
                if (Mathf.Abs(transform.position.y - other.gameObject.transform.position.y) > (m_endPos.y - m_startPos.y) / 3.0f) {
                    return;
                }
                m_target = other.gameObject;

                if (m_lockScreen) {
                    Camera.main.GetComponent<CameraConMainScript>().m_enemyCommon = this;
                }
                m_action = 1;

                // The camera's default music is stopped and the zone's music starts at volume 0,
                // then FixedUpdate fades it in through state 1.
                if (m_music) {
                    if (Camera.main.GetComponent<CameraConMainScript>().m_defBgm) {
                        Camera.main.GetComponent<CameraConMainScript>().m_defBgm.Stop();
                    }
                    m_music.volume = 0;
                    m_musicT = 1;
                    m_music.Play();
                }

                float m_basePoint = Mathf.Pow(1.3f, GDataClassScript.Instance.m_sceneDetph) * 10 * 10;
                ResManagerScript m_res = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();

                if (m_switchList != null && m_switchList.Count > 0) {
                    foreach (GameObject m_obj in m_switchList) {
                        m_obj.GetComponent<SwitchScript>().trunOff();
                    }
                }

                // Spawner A receives the target only when it is started, while B to D receive it
                // even when they are not in mode 1.
                if (m_enterA && m_enterA.m_actionMode == 1) {
                    m_enterA.actionThis(this);
                    m_enterA.m_target = other.gameObject;
                }
                if (m_enterB) {
                    if (m_enterB.m_actionMode == 1) {
                        m_enterB.actionThis(this);
                    }
                    m_enterB.m_target = other.gameObject;
                }
                if (m_enterC) {
                    if (m_enterC.m_actionMode == 1) {
                        m_enterC.actionThis(this);
                    }
                    m_enterC.m_target = other.gameObject;
                }
                if (m_enterD) {
                    if (m_enterD.m_actionMode == 1) {
                        m_enterD.actionThis(this);
                    }
                    m_enterD.m_target = other.gameObject;
                }
            }
        }
    }

    public void OnTriggerExit2D(Collider2D other) {
        if (other.gameObject.GetComponent<SwitchScript>()) {
            if (m_switchList == null) {
                m_switchList = new List<GameObject>();
            }
            // A switch that leaves is turned back on and dropped from the list.
            other.gameObject.GetComponent<SwitchScript>().trunOn();
            m_switchList.Remove(other.gameObject);
        }

        if (m_removeEnemyWhenTrigger) {
            if (other.tag == "enemy") {
                removeEnemy(other.gameObject);
            }
        }
    }
}
