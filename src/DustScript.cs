/*
 * Moves a dust object onto the "dust" physics layer once it is falling after a short delay; when
 * told it has landed, it fires an animation trigger and attaches a component that hides and
 * deletes it.
 */
using UnityEngine;

public class DustScript : MonoBehaviour {
    public Rigidbody2D m_b;
    /// <summary>
    /// Number of FixedUpdate steps before a falling piece may change layer; with the default 15,
    /// the switch can happen from the fifteenth step on.
    /// </summary>
    public int m_time = 15;
    private int m_t;

    // Use this for initialization
    private void Start () {
        m_t = 0;
    }
	
    public void onDroppedOnGround() {
        Animator m_animator = gameObject.GetComponent<Animator>();
        if (m_animator) {
            m_animator.SetTrigger("droppedOnGround");
        }
        AutoHideAndDeleteScript m_auto = gameObject.AddComponent<AutoHideAndDeleteScript>();
        m_auto.setTime(100);
    }

	private void FixedUpdate () {
        // The counter stops at 10000, so it never grows without bound on long-lived dust.
        if (m_t < 10000) {
            m_t++;
        }
        // The Rigidbody2D is looked up lazily if it was not assigned, and the layer check is
        // skipped while there is none.
        if (m_b == null) {
            m_b = gameObject.GetComponent<Rigidbody2D>();
        }
        if (m_b) {
            if (m_b.velocity.y < 0 && m_t >= m_time) {
                gameObject.layer = LayerMask.NameToLayer("dust");
            }
        }
    }
}
