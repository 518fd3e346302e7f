using UnityEngine;

/// <summary>
/// A trigger event forwarded by CollisionOrTiggerScript: the object whose collider was touched and
/// the other collider.
/// </summary>
public class TiggerScriptItem {
    public GameObject m_obj;
    public Collider2D m_other;
}
