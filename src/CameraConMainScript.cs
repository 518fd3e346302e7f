using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The main camera's controller: follows the player inside the map's frame (or a locked arena),
/// moves the parallax backgrounds, shows modal UIs, runs timed slow motion, and fades the scene
/// mask out at start and in before loading the next scene.
/// </summary>
public class CameraConMainScript : MonoBehaviour {

    public GameObject targetObj;
    /// <summary>
    /// 0 idle, 2 follow targetObj, 5 fade the mask in and load m_nextScene.
    /// </summary>
    public int m_act = 0;
    public string m_nextScene = string.Empty;
    // The map's extent in world units; the followed view stays inside it.
    public Vector3 m_frameMin;
    public Vector3 m_frameMax;
    public GameObject m_ui;
    // A fight zone that locks the view inside its box until it is cleared.
    public EnemyManagerScript m_enemyCommon;
    public AudioSource m_defBgm;

    GameObject m_otherTarget = null;
    int m_otherMode = 0;
    int m_otherT = 0;

    GameObject m_bkA = null;
    GameObject m_bkB = null;
    GameObject m_bkC = null;
    GameObject m_bkD = null;
    AutoMapShowScript m_map = null;

    float m_timeScale = 1.0f;
    int m_timeScaleT = 0;

    GameObject m_mask = null;
    int m_maskAct = 0;
    GameObject m_uiMask = null;

	// Use this for initialization
	void Start () {
        sceneShow(false);
	}
	
	// Update is called once per frame
	void Update () {
        // Counted in frames, so slow motion lasts the same number of frames at any scale. A scale
        // changed by someone else meanwhile (e.g. a pause) is left alone.
        if(m_timeScaleT > 0) {
            m_timeScaleT--;
            if(m_timeScaleT == 0 && Time.timeScale == m_timeScale) {
                Time.timeScale = 1.0f;
            }
        }

        if(m_act == 5) {
            m_maskAct = 0;
            // The caller has spread "UIMask" over the screen; it turns opaque in 10 frames and
            // then the next scene loads.
            Image l_img = getMaskImage();
            if(l_img && l_img.color.a < 1.0f) {
                Color l_color = l_img.color;
                l_img.color = new Color(l_color.r, l_color.g, l_color.b, Mathf.Min(1.0f, l_color.a + 0.1f));
                return;
            }
            m_act = 0;
            Application.LoadLevel(m_nextScene);
            return;
        }

        if(m_maskAct == -1) {
            Image l_img = getMaskImage();
            if(l_img && l_img.color.a > 0.0f) {
                Color l_color = l_img.color;
                l_img.color = new Color(l_color.r, l_color.g, l_color.b, Mathf.Max(0.0f, l_color.a - 0.05f));
                return;
            }
            shrinkMask();
            m_maskAct = 0;
        }
	}

    void LateUpdate () {
        if(m_act == 2) {
            Vector3 l_dest = transform.position;
            GameObject l_target = targetObj;

            if(m_otherTarget) {
                if(m_otherMode == 2 && targetObj) {
                    // Mode 2 keeps both in view: the point halfway between the target and the
                    // other object, for as long as the other object lives.
                    l_dest.x = (targetObj.transform.position.x + m_otherTarget.transform.position.x) / 2.0f;
                    l_dest.y = (targetObj.transform.position.y + m_otherTarget.transform.position.y) / 2.0f;
                    l_target = null;
                } else {
                    // Mode 1 looks at the other object for m_otherT frames, then goes back.
                    l_target = m_otherTarget;
                    m_otherT--;
                    if(m_otherT <= 0) {
                        m_otherTarget = null;
                    }
                }
            }

            if(l_target) {
                l_dest.x = l_target.transform.position.x;
                l_dest.y = l_target.transform.position.y;
            }

            Vector2 l_half = getHalfView();
            if(m_frameMax.x > m_frameMin.x || m_frameMax.y > m_frameMin.y) {
                l_dest.x = clampView(l_dest.x, m_frameMin.x, m_frameMax.x, l_half.x);
                l_dest.y = clampView(l_dest.y, m_frameMin.y, m_frameMax.y, l_half.y);
            }
            if(m_enemyCommon) {
                l_dest.x = clampView(l_dest.x, m_enemyCommon.m_startPos.x, m_enemyCommon.m_endPos.x, l_half.x);
                l_dest.y = clampView(l_dest.y, m_enemyCommon.m_startPos.y, m_enemyCommon.m_endPos.y, l_half.y);
            }

            // Closes a fifth of the distance each frame, so a new target is reached smoothly.
            transform.position = Vector3.Lerp(transform.position, l_dest, 0.2f);
        }

        if(m_map) {
            moveBk(m_bkA, m_map.m_backgroundASize);
            moveBk(m_bkB, m_map.m_backgroundBSize);
            moveBk(m_bkC, m_map.m_backgroundCSize);
            moveBk(m_bkD, m_map.m_backgroundDSize);
        }
    }

    Vector2 getHalfView() {
        Camera l_cam = GetComponent<Camera>();
        if(l_cam == null || Screen.height <= 0) {
            return Vector2.zero;
        }
        return new Vector2(l_cam.orthographicSize * Screen.width / Screen.height, l_cam.orthographicSize);
    }

    /// <summary>
    /// Keeps a view of half size c_half inside c_min..c_max; a range smaller than the view is
    /// centred.
    /// </summary>
    float clampView(float c_pos, float c_min, float c_max, float c_half) {
        if(c_max - c_min <= c_half * 2) {
            return (c_min + c_max) / 2.0f;
        }
        return Mathf.Clamp(c_pos, c_min + c_half, c_max - c_half);
    }

    /// <summary>
    /// A background c_size times the map's size slides so that its low edge meets the view's low
    /// edge at the map's start and its high edge meets the view's high edge at the map's end; a
    /// smaller background moves less, so it looks farther away.
    /// </summary>
    void moveBk(GameObject c_bk, Vector2 c_size) {
        if(c_bk == null) {
            return;
        }
        Vector2 l_half = getHalfView();
        Vector3 l_pos = c_bk.transform.position;
        l_pos.x = bkPos(transform.position.x, m_map.transform.position.x, m_map.m_width * m_map.m_tiledWdith, c_size.x, l_half.x);
        l_pos.y = bkPos(transform.position.y, m_map.transform.position.y, m_map.m_height * m_map.m_tiledHeight, c_size.y, l_half.y);
        c_bk.transform.position = l_pos;
    }

    float bkPos(float c_cam, float c_min, float c_mapLen, float c_size, float c_half) {
        float l_range = c_mapLen - c_half * 2;
        float l_t = 0;
        if(l_range > 0) {
            l_t = Mathf.Clamp01((c_cam - c_half - c_min) / l_range);
        }
        return c_cam - c_half - l_t * (c_mapLen * c_size - c_half * 2);
    }

    void setBk() {
        if(m_map == null) {
            GameObject l_mapObj = GameObject.Find("MapEditor");
            if(l_mapObj) {
                m_map = l_mapObj.GetComponent<AutoMapShowScript>();
            }
        }
    }

    public void setBkA(GameObject c_bk) {
        m_bkA = c_bk;
        setBk();
    }

    public void setBkB(GameObject c_bk) {
        m_bkB = c_bk;
        setBk();
    }

    public void setBkC(GameObject c_bk) {
        m_bkC = c_bk;
        setBk();
    }

    public void setBkD(GameObject c_bk) {
        m_bkD = c_bk;
        setBk();
    }

    /// <summary>
    /// Turns the view to c_obj while following: mode 1 for 100 frames, mode 2 between the target
    /// and c_obj while c_obj lives.
    /// </summary>
    public void setOtherTarget(GameObject c_obj, int c_mode) {
        m_otherTarget = c_obj;
        m_otherMode = c_mode;
        m_otherT = 100;
    }

    public void setTimeScale(float c_scale, int c_frames) {
        m_timeScale = c_scale;
        m_timeScaleT = c_frames;
        Time.timeScale = c_scale;
    }

    /// <summary>
    /// Shows a modal UI, with c_mask behind it when given, and pauses the game; hideThisUI undoes
    /// it.
    /// </summary>
    public void showThisUI(GameObject c_ui, GameObject c_mask = null) {
        if(c_mask) {
            c_mask.SetActive(true);
        }
        m_uiMask = c_mask;
        if(c_ui) {
            c_ui.SetActive(true);
        }
        Time.timeScale = 0.0f;
    }

    public void hideThisUI(GameObject c_ui) {
        if(c_ui) {
            c_ui.SetActive(false);
        }
        if(m_uiMask) {
            m_uiMask.SetActive(false);
            m_uiMask = null;
        }
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Reveals the scene under "UIMask": c_now clears it at once, otherwise it fades out over 20
    /// frames. Either way it then shrinks to nothing so it stops covering the screen.
    /// </summary>
    public void sceneShow(bool c_now) {
        m_mask = GameObject.Find("UIMask");
        if(m_mask == null) {
            return;
        }
        m_maskAct = -1;
        if(c_now) {
            Image l_img = getMaskImage();
            if(l_img) {
                Color l_color = l_img.color;
                l_img.color = new Color(l_color.r, l_color.g, l_color.b, 0.0f);
            }
        }
    }

    Image getMaskImage() {
        if(m_mask == null) {
            m_mask = GameObject.Find("UIMask");
        }
        if(m_mask == null) {
            return null;
        }
        return m_mask.GetComponent<Image>();
    }

    void shrinkMask() {
        if(m_mask && m_mask.GetComponent<RectTransform>()) {
            m_mask.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        }
    }

    /// <summary>
    /// The player is dead outside test mode: shows the map's game-over UI.
    /// </summary>
    public void onButtonGameOver(BaseEventData c_data) {
        GameObject l_mapObj = GameObject.Find("MapEditor");
        if(l_mapObj == null) {
            return;
        }
        AutoMapShowScript l_map = l_mapObj.GetComponent<AutoMapShowScript>();
        if(l_map && l_map.m_gameGameEndUI) {
            showThisUI(l_map.m_gameGameEndUI);
        }
    }
}
