using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A one-button dialog ("ui/UICommonDlg"). The caller sets the title, the button text and m_tag,
/// which says what the button does: "cave" goes down to the next storey.
/// </summary>
public class CommonDlgScript : MonoBehaviour {

    public string m_tag = string.Empty;
    public Text m_title;
    public Text m_buttonText;

    /// <summary>
    /// The button's handler. For "cave" this does what a level-select entry does for the next
    /// depth: the map scene is reloaded in game mode with an auto map one storey deeper, and the
    /// player is carried over.
    /// </summary>
    public void onButtonOk() {
        hideThis();

        if(m_tag != "cave") {
            return;
        }

        GameObject l_sceneInfo = GameObject.Find("SceneInfo");
        if(l_sceneInfo == null) {
            l_sceneInfo = GameObject.Find("DefSceneInfo");
        }
        if(l_sceneInfo) {
            SceneLoadConfigScript l_config = l_sceneInfo.GetComponent<SceneLoadConfigScript>();
            if(l_config) {
                l_config.m_command = "gameMode";
                l_config.m_mapName = "autoMap";
            }
            GameObject.DontDestroyOnLoad(l_sceneInfo);
        }
        Time.timeScale = 1.0f;

        // Leaving the surface stores where to come back to, as a cave entered on foot does.
        GameObject l_player = GameObject.Find("Player");
        if(GDataClassScript.Instance.m_sceneDetph == 0 && l_player) {
            GDataClassScript.Instance.m_playerLoadPos = 1;
            GDataClassScript.Instance.m_playerSavedPosX = (int)l_player.transform.position.x;
            GDataClassScript.Instance.m_playerSavedPosY = (int)l_player.transform.position.y;
        }
        GDataClassScript.Instance.m_sceneDetph++;

        if(l_player) {
            l_player.GetComponent<PlayerScript>().m_lastSceneFrame = "tiled";
        }
        GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().setPlayerToNextScene(1);

        // The mask covers the screen while the camera fades it in and loads the scene.
        GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
        GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0, 0, 1);
        Camera.main.GetComponent<CameraConMainScript>().m_nextScene = "maptest";
        Camera.main.GetComponent<CameraConMainScript>().m_act = 5;
    }

    /// <summary>
    /// Fades the dialog out and deletes it; a dialog already fading out is left to finish.
    /// </summary>
    public void hideThis() {
        if(gameObject.GetComponent<AutoHideUIScript>()) {
            return;
        }
        // A fade-in still running would fight the fade-out.
        AutoShowForUI l_show = gameObject.GetComponent<AutoShowForUI>();
        if(l_show) {
            Destroy(l_show);
        }
        AutoHideUIScript l_hide = gameObject.AddComponent<AutoHideUIScript>();
        l_hide.setTime(0.1f, 0.0f);
        l_hide.m_timer = 0;
        l_hide.m_delWhenHide = true;
    }

    /// <summary>
    /// Sent while the dialog's request is on its way (e.g. the nickname being registered): its
    /// buttons stop taking presses until onWaitEnd.
    /// </summary>
    public void onWait() {
        setButtons(false);
    }

    public void onWaitEnd() {
        setButtons(true);
    }

    void setButtons(bool c_on) {
        foreach(Button l_button in gameObject.GetComponentsInChildren<Button>()) {
            l_button.interactable = c_on;
        }
    }
}
