using UnityEngine;

/// <summary>
/// Fades this object's sprite out over m_hideTime frames as AutoHideScript does, then destroys the
/// object. The deleting mirror of AutoShowScript.
/// </summary>
public class AutoHideAndDeleteScript : AutoHideScript {

    protected override void onHidden() {
        Destroy(gameObject);
    }
}
