using UnityEngine;

/// <summary>
/// What the next map scene should do, carried across scene loads on "SceneInfo" (or the scene's own
/// "DefSceneInfo"); the scene that loads the next one sets the fields and keeps the object with
/// DontDestroyOnLoad. m_command is one of editMode, editorMode, photonEditMode, gameMode,
/// photonGameMode, searchMode or rewardMode.
/// </summary>
public class SceneLoadConfigScript : MonoBehaviour {

    public string m_command = string.Empty;
    public string m_mapName = string.Empty;
    public string m_mapFolder = string.Empty;
    // The map scene takes its theme from here, so it starts as the map's own default theme.
    public string m_theme = "Blue";
    public string m_tiledMap = string.Empty;
    // A map number to fetch instead of a random one; cleared once the search has used it.
    public string m_downloadThisServerMap = string.Empty;
}
