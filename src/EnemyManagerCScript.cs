using UnityEngine;

/// <summary>
/// Added to each registered enemy so that destroying the enemy unregisters it from its arena
/// manager.
/// </summary>
public class EnemyManagerCScript : MonoBehaviour {
    public EnemyManagerScript m_enemyManager;

    // Use this for initialization
    private void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
	
	}

    public void removeFromManager() {
        if (m_enemyManager) {
            m_enemyManager.removeEnemy(gameObject);
        }
    }

    /// <summary>
    /// Covers enemies destroyed without leaving the trigger, so the arena can still detect that it
    /// is clear.
    /// </summary>
    private void OnDestroy() {
        removeFromManager();
    }
}
