using UnityEngine;

/// <summary>
/// Holds the names of the map's mode numbers. DefEditMode names AutoMapShowScript.m_mode values (0
/// empty or loading, 1 editing), DefGameMode names GDataClassScript.m_gameMode values (1 the
/// networked game, whose clients leave physics to the players and enemies).
/// </summary>
public class SceneManagerScript : MonoBehaviour {

    public enum DefEditMode {
        Auto = 0,
        Edit = 1
    }

    public enum DefGameMode {
        Client = 1
    }
}
