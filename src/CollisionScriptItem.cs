using UnityEngine;

/// <summary>
/// A collision forwarded by CollisionOrTiggerScript: the object whose collider was hit and the
/// collision.
/// </summary>
public class CollisionScriptItem {
    public GameObject m_obj;
    public Collision2D m_other;
}
