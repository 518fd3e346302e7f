/*
 * A trigger that sends the player to m_sceneName. It reacts only after startRun and once m_canUse
 * is on, which happens 29 physics steps after Start or when the player leaves the trigger. On
 * entry it swaps the player object for a persistent copy and keeps the slug objects. It also marks
 * the scene info for game mode and hands the scene name to the main camera.
 */
using UnityEngine;

public class LoadPointScript : MonoBehaviour
{
    public string m_sceneName;
    public string m_type;
    public int m_runing;
    public bool m_canUse = false;
    private DrawableItemScript m_itemInfo;
    public float m_face = 1.0f;
    public int m_activeTime = 30;
    
    // Use this for initialization
    void Start()
    {
        m_canUse = false;
        m_activeTime = 30;
    }

    void FixedUpdate()
    {
        if (m_activeTime > 0)
        {
            m_activeTime--;
        }
        if (m_activeTime == 1)
        {
            m_canUse = true;
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (m_runing == 0)
        {
            return;
        }
        if (m_canUse && other.gameObject.tag == "Player" && m_sceneName.Length > 0)
        {
            // The player's parent is renamed so the Find below returns it; the clone takes the
            // same name once the original is destroyed.
            other.gameObject.transform.parent.name = "FixedPlayer";
            GameObject tobjPlayer = GameObject.Find("FixedPlayer");
            GameObject tobj = (GameObject)Instantiate(tobjPlayer);
            tobj.name = "FixedPlayer";
            tobj.transform.position = tobjPlayer.transform.position;
            Destroy(tobjPlayer);

            PlayerScript ps = tobj.GetComponent<PlayerScript>();
            if (ps)
            {
                if (ps.m_slug)
                {
                    GameObject.DontDestroyOnLoad(ps.m_slug);
                }
                if (ps.m_swordSlug)
                {
                    GameObject.DontDestroyOnLoad(ps.m_swordSlug);
                }
            }

            if (tobj)
            {
                GameObject.DontDestroyOnLoad(tobj);
            }


            // Cleared here; OnTriggerExit2D sets it again when the player leaves.
            m_canUse = false;

            GameObject tobjSceneInfo = GameObject.Find("SceneInfo");
            if (tobjSceneInfo == null)
            {
                tobjSceneInfo = GameObject.Find("DefSceneInfo");
            }
            if (tobjSceneInfo)
            {
                SceneLoadConfigScript tSlc = tobjSceneInfo.GetComponent<SceneLoadConfigScript>();

                tSlc.m_command = "gameMode";
            }

            if (tobjSceneInfo)
            {
                GameObject.DontDestroyOnLoad(tobjSceneInfo);
            }
            Time.timeScale = 1.0f;
            GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
            GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0, 0, 1);
            Camera.main.GetComponent<CameraConMainScript>().m_nextScene = m_sceneName;
            Camera.main.GetComponent<CameraConMainScript>().m_act = 5;

        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            m_canUse = true;
        }
    }

    public void startRun()
    {
        DrawableItemScript ds = gameObject.GetComponent<DrawableItemScript>();
        m_itemInfo = ds;
        // Direction 0 gives -1; any other direction, or no DrawableItemScript, gives 1.
        if (ds && ds.m_direction == 0)
        {
            m_face = -1.0f;
        }
        else
        {
            m_face = 1.0f;
        }

        m_runing = 1;
    }

    public void endRun()
    {
        m_runing = 0;
    }
}
