/*
 * Damps a Rigidbody2D on every physics step. Both velocity axes are multiplied by m_force and the
 * angular velocity by m_force.x, so 0.9 removes a tenth each step. When m_randomForce is non-zero,
 * a falling body instead gets a sideways speed in [-m_randomForce/2, m_randomForce/2), first on
 * its first falling step and then every 10 to 79 falling steps.
 */
using UnityEngine;

public class SimFrictionForceScript : MonoBehaviour {
	public Vector2 m_force = new Vector2 (0.9f, 0.9f);
	private Rigidbody2D m_rb;
	public float m_randomForce = 0;
	private int m_randomForceTimer = 50;
	private int m_randomForceTime = 50;

	public void setForce(float c_f, float c_randomForce = 0) {
		m_force = new Vector2 (c_f, c_f);
		m_randomForce = c_randomForce;
	}

	// Use this for initialization
	void Start () {
		m_rb = this.gameObject.GetComponent<Rigidbody2D> ();
	}
		
	void FixedUpdate () {
		if (m_rb == null) {
			m_rb = this.gameObject.GetComponent<Rigidbody2D> ();
		}
		if (m_rb == null)
			return ;
		Vector2 v = m_rb.velocity;
		if (m_randomForce != 0 && v.y < 0) {
			if (m_randomForceTime++ >= m_randomForceTimer) {
				SimFrictionForceScript a = this.gameObject.GetComponent<SimFrictionForceScript> ();
				if (a) {
					Destroy (a);
				}
				v.x = Random.Range (0, m_randomForce) - m_randomForce / 2;
				m_randomForceTimer = Random.Range (10, 80);
				m_randomForceTime = 0;
			} else {
				v.x *= m_force.x;
				v.y *= m_force.y;
			}
		} else {
			v.x *= m_force.x;
			v.y *= m_force.y;
		}
		m_rb.velocity = v;

		float angularVelocity = m_rb.angularVelocity;
		angularVelocity *= m_force.x;
		m_rb.angularVelocity = angularVelocity;
	}
}
