using UnityEngine;

/// <summary>
/// Passes this object's 2D trigger and collision events on to m_recv as recvTriggerEnter2D,
/// recvTriggerExit2D, recvCollisionEnter2D and recvCollisionExit2D, so a parent can tell its child
/// hit boxes apart (e.g. "active" and "attack") by the item's m_obj. With m_recv unset the events
/// go to this object's own scripts.
/// </summary>
public class CollisionOrTiggerScript : MonoBehaviour {

    public GameObject m_recv;

    GameObject getRecv() {
        if(m_recv) {
            return m_recv;
        }
        return gameObject;
    }

    void OnTriggerEnter2D(Collider2D c_other) {
        TiggerScriptItem l_item = new TiggerScriptItem();
        l_item.m_obj = gameObject;
        l_item.m_other = c_other;
        getRecv().SendMessage("recvTriggerEnter2D", l_item, SendMessageOptions.DontRequireReceiver);
    }

    void OnTriggerExit2D(Collider2D c_other) {
        TiggerScriptItem l_item = new TiggerScriptItem();
        l_item.m_obj = gameObject;
        l_item.m_other = c_other;
        getRecv().SendMessage("recvTriggerExit2D", l_item, SendMessageOptions.DontRequireReceiver);
    }

    void OnCollisionEnter2D(Collision2D c_other) {
        CollisionScriptItem l_item = new CollisionScriptItem();
        l_item.m_obj = gameObject;
        l_item.m_other = c_other;
        getRecv().SendMessage("recvCollisionEnter2D", l_item, SendMessageOptions.DontRequireReceiver);
    }

    void OnCollisionExit2D(Collision2D c_other) {
        CollisionScriptItem l_item = new CollisionScriptItem();
        l_item.m_obj = gameObject;
        l_item.m_other = c_other;
        getRecv().SendMessage("recvCollisionExit2D", l_item, SendMessageOptions.DontRequireReceiver);
    }
}
