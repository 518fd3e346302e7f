/*
 * Lets solid objects pass through m_ground while they overlap this object's trigger. In each
 * physics step where a non-trigger collider stays inside, collisions between that object's
 * colliders and m_ground are ignored. On exit they are restored, unless the object is tagged slug.
 */
using UnityEngine;

public class OWGroundScript : MonoBehaviour
{
    public BoxCollider2D m_ground;

    // Use this for initialization
    void Start()
    {
    }

    void FixedUpdate()
    {
    }

    void OnTriggerStay2D(Collider2D other)
    {
       // Trigger colliders in the area are left unaffected.
       if(other.isTrigger)
        {
            return;
        }

        ignoreThis(other.gameObject);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.isTrigger)
        {
            return;
        }

        //把slug当成人类，不然下去之后天花板会把人卡住起不来；以后这里做个设定
        if (other.gameObject.tag != "slug")
        {
            cancelIgnoreThis(other.gameObject);
        }
    }

    /// <summary>
    /// Box and circle colliders are taken only from the object itself, polygon colliders also from
    /// its children; cancelIgnoreThis walks the same sets to undo this.
    /// </summary>
    public void ignoreThis(GameObject c_obj)
    {
        BoxCollider2D[] cols = c_obj.GetComponents<BoxCollider2D>();
        foreach (BoxCollider2D col in cols)
        {
            Physics2D.IgnoreCollision(col, m_ground, true);
        }

        CircleCollider2D[] cols2 = c_obj.GetComponents<CircleCollider2D>();
        foreach (CircleCollider2D col in cols2)
        {
            Physics2D.IgnoreCollision(col, m_ground, true);
        }

        PolygonCollider2D[] cols3 = c_obj.GetComponentsInChildren<PolygonCollider2D>();
        foreach (PolygonCollider2D col in cols3)
        {
            Physics2D.IgnoreCollision(col, m_ground, true);
        }
    }

    public void cancelIgnoreThis(GameObject c_obj)
    {
        BoxCollider2D[] cols = c_obj.GetComponents<BoxCollider2D>();
        foreach (BoxCollider2D col in cols)
        {
            Physics2D.IgnoreCollision(col, m_ground, false);
        }

        CircleCollider2D[] cols2 = c_obj.GetComponents<CircleCollider2D>();
        foreach (CircleCollider2D col in cols2)
        {
            Physics2D.IgnoreCollision(col, m_ground, false);
        }

        PolygonCollider2D[] cols3 = c_obj.GetComponentsInChildren<PolygonCollider2D>();
        foreach (PolygonCollider2D col in cols3)
        {
            Physics2D.IgnoreCollision(col, m_ground, false);
        }
    }
}
