using UnityEngine;

/// <summary>
/// Reacts when a rising parent body touches an HP-using box: notifies the box and sends the body
/// back downward.
/// </summary>
public class ImpactBrickScript : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.tag == "box") {
			BoxScript foundBoxScript = other.gameObject.GetComponent<BoxScript>();
			if (foundBoxScript) {
				if (!foundBoxScript.dontUseHP) {
					// The velocity tested and changed is the parent's Rigidbody2D, so this object
					// must sit under a parent that has one.
					Rigidbody2D myRigidbody2D = gameObject.transform.parent.gameObject.GetComponent<Rigidbody2D>();
					// Acts only while moving upward faster than 0.1; a y speed of 0.05 or any
					// downward speed does nothing.
					if (myRigidbody2D.velocity.y > 0.1f) {
						foundBoxScript.onUnattack (gameObject, 1000f, null, string.Empty);
						if (gameObject.transform.parent) {
							Vector2 v = myRigidbody2D.velocity;
							// Keeps horizontal speed but replaces the upward speed with a slight
							// downward one, then adds a 100-unit downward force.
							v.y = -0.01f;
							myRigidbody2D.velocity = v;
							myRigidbody2D.AddForce ((Vector2)(new Vector3 (0f, -100f, 0f)));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same handling as the trigger path, so solid collisions with a box behave identically.
	/// </summary>
	void OnCollisionEnter2D(Collision2D obj) {
		if (obj.gameObject.tag == "box") {
			BoxScript foundBoxScript = obj.gameObject.GetComponent<BoxScript>();
			if (foundBoxScript) {
				if (!foundBoxScript.dontUseHP) {
					Rigidbody2D myRigidbody2D = gameObject.transform.parent.gameObject.GetComponent<Rigidbody2D>();
					if (myRigidbody2D.velocity.y > 0.1f) {
						foundBoxScript.onUnattack (gameObject, 1000f, null, string.Empty);
						if (gameObject.transform.parent) {
							Vector2 v = myRigidbody2D.velocity;
							v.y = -0.01f;
							myRigidbody2D.velocity = v;
							myRigidbody2D.AddForce ((Vector2)(new Vector3 (0f, -100f, 0f)));
						}
					}
				}
			}
		}
	}

}
