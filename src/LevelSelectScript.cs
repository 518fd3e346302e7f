/*
 * Lists the check points from ScenePosManagerScript as level buttons and starts the chosen level.
 * Each button stores its check point's "detph" value as its index, and a click copies that into
 * GDataClassScript's m_sceneDetph before calling loadLevel. loadLevel marks the scene info for
 * game mode on "autoMap" and keeps it across the load. It then moves the player to the next scene,
 * tells the main camera to go to "maptest", and destroys the panel two levels above this object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectScript : MonoBehaviour
{
    public GameObject m_content;
    // Use this for initialization
    void Start()
    {
        relist ();
    }

    public void startLevel()
    {
        GDataClassScript.Instance.m_sceneDetph = 1;
        loadLevel();

    }

    public void nextLevel()
    {
        GDataClassScript.Instance.m_sceneDetph++;
        loadLevel();
    }

    /// <summary>
    /// Uses "SceneInfo" when present, else "DefSceneInfo"; with neither, the scene change still
    /// goes ahead.
    /// </summary>
    public void loadLevel()
    {
        GameObject tobjSceneInfo = GameObject.Find("SceneInfo");
        if (tobjSceneInfo == null)
        {
            tobjSceneInfo = GameObject.Find("DefSceneInfo");
        }
        if (tobjSceneInfo)
        {
            SceneLoadConfigScript tSlc = tobjSceneInfo.GetComponent<SceneLoadConfigScript>();

            if (tSlc)
            {
                tSlc.m_command = "gameMode";
                tSlc.m_mapName = "autoMap";
            }
        }

        if (tobjSceneInfo)
        {
            GameObject.DontDestroyOnLoad(tobjSceneInfo);
        }
        Time.timeScale = 1.0f;
        // At depth 0, this object's position, truncated to whole units, is saved together with
        // m_playerLoadPos set to 1.
        if (GDataClassScript.Instance.m_sceneDetph == 0) 
		{
			GDataClassScript.Instance.m_playerLoadPos = 1;
			GDataClassScript.Instance.m_playerSavedPosX = (int)(gameObject.transform.position.x);
			GDataClassScript.Instance.m_playerSavedPosY = (int)(gameObject.transform.position.y);
		}
		PlayerScript tPlayerScript = GameObject.Find("Player").GetComponent<PlayerScript>();
		tPlayerScript.m_lastSceneFrame = "tiled";
		GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().setPlayerToNextScene(1);

		GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
		GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0, 0, 1);
		Camera.main.GetComponent<CameraConMainScript>().m_nextScene = "maptest";
		Camera.main.GetComponent<CameraConMainScript>().m_act = 5;


        // Destroys the panel that holds this list, two levels above this object.
        Destroy(gameObject.transform.parent.parent.gameObject);
    }

    public void onButtonClick(GameObject c_obj)
    {

        GameObject tObj = c_obj;
        ButtonInfoScript info = tObj.GetComponent<ButtonInfoScript>();
        GDataClassScript.Instance.m_sceneDetph = info.m_buttonIndex;
        loadLevel();

    }

    void relist()
    {
        List<LitJson.JsonData> tList = ScenePosManagerScript.getCheckPoints();

        // Buttons start at (18, -18) and step 208 down. For two check points tY ends at -434, so
        // the content height becomes 434 + 16 = 450.
        float tX = 18;
        float tY = -18;
        float tH = 200;
        float tSpace = 8;

        for (int i = 0; i < tList.Count; i++)
        {
            LitJson.JsonData tJd = tList[i];

            GameObject tObjButton = (GameObject)Resources.Load("UILevelSelectTabPre");
            tObjButton = (GameObject)Instantiate(tObjButton);
            tObjButton.transform.parent = m_content.transform;
            tObjButton.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            RectTransform tRtButon = tObjButton.GetComponent<RectTransform>();
            tRtButon.anchoredPosition = new Vector2(tX, tY);
            tRtButon.sizeDelta = new Vector2(m_content.GetComponent<RectTransform>().sizeDelta.x, tH);
            ButtonInfoScript bis = tObjButton.GetComponent<ButtonInfoScript>();
            // The JSON "detph" value becomes the depth that onButtonClick loads.
            bis.m_buttonIndex = (int)(tJd["detph"]);
            bis.m_bottomText.GetComponent<Text>().text = tJd["name"].ToString();

            tObjButton.AddComponent<TableViewCellClickScript>().m_msgReceiver = this.gameObject;

            tY -= (tH + tSpace);

        }

	    m_content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (m_content.GetComponent<RectTransform> ().sizeDelta.x, (tY) * -1 + 16);

    }

    // Update is called once per frame
    void Update()
    {

    }
}
