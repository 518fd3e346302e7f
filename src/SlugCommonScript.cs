/*
 * Moves a projectile on each physics step along m_moveAngle at m_speed plus m_baseSpeed,
 * optionally steering toward m_target. On each contact it decides whether the projectile bounces,
 * passes through or ends with effects. Collisions, triggers and the onDroppedOnGround message from
 * SimGroundScript all go into onHandle with the other object, a trigger flag and an effect
 * position. A null other object means the slug has landed, and it is removed with its sound and
 * effects. m_explosionShowed limits the explosion to one showing across onHandle and
 * onDestroyThis.
 */
using UnityEngine;

public class SlugCommonScript : ItemCommonScript {

	public string m_type = "";
	public Vector3 m_baseSpeed = new Vector3(0, 0, 0);
	public string m_explosionLid;
	public GameObject m_explosion;
	public AudioSource m_defSound;
	public bool m_attackStaticBox;
	public bool m_penetration;
	public bool m_arrow;
	public bool m_shock;
	public bool m_attackWhenStay;
	public bool m_followTarget;
	/// <summary>
	/// Counts the ground hits that may still reflect the slug. It is decremented on each ground hit
	/// while above 0.
	/// </summary>
	public int m_bounce;
	public int m_ice = 0;
	public int m_fire = 0;
	public bool m_fixed;
	/// <summary>
	/// Degrees rotated per physics step, applied only when positive.
	/// </summary>
	public float m_angleAddr = 0;
	/// <summary>
	/// Repeated enter events from the object stored here are ignored, so each object is handled
	/// once in a row.
	/// </summary>
	public GameObject m_lastObj = null;
	private bool m_explosionShowed = false;
	public GameObject m_ps;


	// Use this for initialization
	void Start () {
		if (m_rigidBody == null) {
			m_rigidBody = GetComponent<Rigidbody2D> ();
		}
		// A non-empty lid replaces any inspector-assigned explosion with the object that
		// ResManagerScript finds for it.
		if (m_explosionLid != null&&m_explosionLid.Length>0) {
			m_explosion = ResManagerScript.getGameObjectByLid (m_explosionLid);
		}
	}

	void FixedUpdate () {
		if (m_followTarget && m_target) {
			float angle = GDataClassScript.Instance.getLineAngle (this.transform.position.x, this.transform.position.y, m_target.transform.position.x, m_target.transform.position.y);
			// Turns m_moveAngle by a random 5 to 14 degrees toward the target's angle on each
			// step, so the heading wobbles around the target instead of snapping to it. The sprite
			// is rotated to match.
			if (angle < m_moveAngle) {
				m_moveAngle -= Random.Range (5, 15);
			} else {
				m_moveAngle += Random.Range (5, 15);
			}
			this.transform.eulerAngles = new Vector3 (0, 0, m_moveAngle);
		}
		// Fixed slugs never move on their own. Others step by a fixed amount per physics step, not
		// scaled by time.
		if (!m_fixed) {
			Vector2 v = getLinePosByAngle (m_speed, m_moveAngle);
			this.transform.position += new Vector3 (v.x, v.y, 0)+m_baseSpeed;
			if (m_angleAddr > 0) {
				this.transform.Rotate (new Vector3(0, 0, m_angleAddr));
			}
		}
	}

	void OnCollisionEnter2D (Collision2D other) {
		// Effects are placed at the first contact point, with z set to -8.
		onHandle (other.gameObject, other.collider.isTrigger, new Vector3(other.contacts[0].point.x, other.contacts[0].point.y, -8));
	}

	void OnTriggerEnter2D(Collider2D other) {
		// Triggers give no contact points, so the slug's own position is used.
		onHandle (other.gameObject, other.isTrigger, new Vector3(this.transform.position.x, this.transform.position.y, -8));
	}

	/// <summary>
	/// Reached when SimGroundScript reports landing. The slug is retagged and moved to the
	/// playerSlug layer, then ended through the null path of onHandle.
	/// </summary>
	public void onDroppedOnGround() {
		this.gameObject.tag = "slug";
		this.gameObject.layer = LayerMask.NameToLayer ("playerSlug"); 
		onHandle (null, true, this.transform.position);
	}
		
	public void onHandle(GameObject c_other, bool c_isTrigger, Vector3 c_pos) {
		// Slugs that attack while staying ignore every enter event here, including landing.
		if (m_attackWhenStay) {
			return ;
		}
		if (c_other == null) {
			if (m_destroySound) {
				// The sound is detached so it keeps playing after the slug is destroyed, and is
				// itself destroyed 3 seconds later.
				m_destroySound.gameObject.transform.parent = null;
				m_destroySound.Play ();
				this.gameObject.layer = LayerMask.NameToLayer ("dust");
				Destroy (m_destroySound.gameObject, 3);
			}
			if (m_destroyEffect) {
				GameObject g = (GameObject)Instantiate (m_destroyEffect, this.transform.position, new Quaternion ());
				g.SetActive (true);
				Destroy (g, 5);
			}
			if (m_explosion ) {
				GameObject g = (GameObject)Instantiate (m_explosion, this.transform.position, new Quaternion ());
				g.SetActive (true);
				Destroy (g, 5);
			}
			Destroy (this.gameObject);
			return ;
		}
		if (m_lastObj == c_other) {
			return ;
		}
		m_lastObj = c_other;
		if (m_bounce > 0) {
			if (c_other.tag == "ground") {
				m_bounce --;
				// Turns a negative heading into the 0 to 360 range so the reflection cases below
				// see positive angles, e.g. -30 becomes 330.
				if (m_moveAngle < 0) {
					m_moveAngle = 360 + m_moveAngle;
				}
				// Each bounce shows the non-attack effect, or the explosion when there is no such
				// effect.
				if (m_unattackEffect) {
					GameObject g = (GameObject)Instantiate (m_unattackEffect, this.transform.position, new Quaternion ());
					g.SetActive (true);
					Destroy (g, 5);
				} else if (m_explosion) {
					GameObject g = (GameObject)Instantiate (m_explosion, this.transform.position, new Quaternion ());
					g.SetActive (true);
					Destroy (g, 5);
				}
				{
					Vector2 addr = GDataClassScript.Instance.getLinePosByAngle (1, m_moveAngle + 90);
					float len = 1;
					// Four one-unit linecasts to the left, right, up and down, masked to the
					// ground layer, find which side the ground is on. The first non-trigger hit in
					// that order picks the mirror, and the handler returns without further
					// effects. When none hits, handling falls through below with the bounce
					// already spent.
					RaycastHit2D skew11 = Physics2D.Linecast (
						new Vector2 (
							this.transform.position.x,
							this.transform.position.y
						), new Vector2 (
							this.transform.position.x-len,
							this.transform.position.y
						), (1 << LayerMask.NameToLayer ("ground"))
					);
					RaycastHit2D skew12 = Physics2D.Linecast (
						new Vector2 (
							this.transform.position.x,
							this.transform.position.y
						), new Vector2 (
							this.transform.position.x+len,
							this.transform.position.y
						), (1 << LayerMask.NameToLayer ("ground"))
					);
					RaycastHit2D skew21 = Physics2D.Linecast (
						new Vector2 (
							this.transform.position.x,
							this.transform.position.y
						), new Vector2 (
							this.transform.position.x,
							this.transform.position.y+len
						), (1 << LayerMask.NameToLayer ("ground"))
					);
					RaycastHit2D skew22 = Physics2D.Linecast (
						new Vector2 (
							this.transform.position.x,
							this.transform.position.y
						), new Vector2 (
							this.transform.position.x,
							this.transform.position.y-len
						), (1 << LayerMask.NameToLayer ("ground"))
					);
					// Ground on the left mirrors the heading horizontally, e.g. 200 becomes -20
					// and 150 becomes 30.
					if (skew11 && !skew11.collider.isTrigger) {
						if (m_moveAngle > 180) {
							m_moveAngle = 0 -(m_moveAngle-180);
						} else {
							m_moveAngle = 180 - m_moveAngle;
						}
						this.gameObject.transform.eulerAngles = new Vector3 (
							this.gameObject.transform.eulerAngles.x, 
							this.gameObject.transform.eulerAngles.y,
							m_moveAngle
						);
						return ;
					} else if (skew12 && !skew12.collider.isTrigger) {
						if (m_moveAngle > 0) {
							m_moveAngle = 180 - m_moveAngle;
						} else {
							m_moveAngle = 180 + m_moveAngle;
						}
						this.gameObject.transform.eulerAngles = new Vector3 (
							this.gameObject.transform.eulerAngles.x, 
							this.gameObject.transform.eulerAngles.y,
							m_moveAngle
						);
						return ;
					} else if (skew21 && !skew21.collider.isTrigger) {
						if (m_moveAngle > 90) {
							m_moveAngle = 180 + (180 - m_moveAngle);
						} else {
							m_moveAngle = m_moveAngle * -1;
						}
						this.gameObject.transform.eulerAngles = new Vector3 (
							this.gameObject.transform.eulerAngles.x, 
							this.gameObject.transform.eulerAngles.y,
							m_moveAngle
						);
						return ;
					} else if (skew22 && !skew22.collider.isTrigger) {
						if (m_moveAngle > 270) {
							m_moveAngle = 360 - m_moveAngle;
						} else {
							m_moveAngle = 180 - (m_moveAngle - 180);
						}
						this.gameObject.transform.eulerAngles = new Vector3 (
							this.gameObject.transform.eulerAngles.x, 
							this.gameObject.transform.eulerAngles.y,
							m_moveAngle
						);
						return ;
					}
				}
			}
		}
		// For these ground tags, each box collider of that object is set to ignore this slug's box
		// collider, so the slug passes through from then on.
		if (c_other.tag == "owground" || c_other.tag == "moveGround" || c_other.tag == "bground") {
			BoxCollider2D[] c1 = c_other.GetComponents<BoxCollider2D> ();
			foreach (BoxCollider2D c2 in c1) {
				Physics2D.IgnoreCollision (c2, this.GetComponent<BoxCollider2D> (), true);
			}
			return ;
		}
		if (c_isTrigger) {
			// Only a non-fixed, non-penetrating slug ends on an enemy trigger, and only when the
			// trigger is not named "active" or "attack".
			if (!m_fixed && c_other.tag == "enemy" && c_other.name != "active" && c_other.name != "attack" && !m_penetration) {
				// In game mode 1, removal goes through deleteThisAtPhotonAndLoc instead of
				// Destroy.
				if (GDataClassScript.Instance.m_gameMode == 1) {
					deleteThisAtPhotonAndLoc ();
				} else if (m_ps) {
					this.gameObject.GetComponent<SpriteRenderer> ().material.color = new Color (0, 0, 0, 0);
					this.gameObject.layer = LayerMask.NameToLayer ("TransparentFX");
					ParticleSystem ps1 = m_ps.GetComponent<ParticleSystem> ();
					if (ps1) {
						ps1.Stop ();
					}
					m_speed = 0;
					GunScript a = this.gameObject.GetComponent<GunScript> ();
					if (a) {
						a.fire ();
					}
					Destroy (this.gameObject, 5);
				} else {
					GunScript a = this.gameObject.GetComponent<GunScript> ();
					if (a) {
						a.fire ();
					}
					Destroy (this.gameObject);
				}
			}
		} else {
			// The explosion appears at the contact point once. It is followed by the destroy
			// effect at the slug's position when one is set.
			if (m_explosion && !m_explosionShowed) {
				GameObject g1 = (GameObject)Instantiate (m_explosion, c_pos, new Quaternion ());
				g1.SetActive (true);
				Destroy (g1, 5);
				if (m_destroyEffect && !m_explosionShowed) {
					g1 = (GameObject)Instantiate (m_destroyEffect, this.transform.position, new Quaternion ());
					g1.SetActive (true);
					Destroy (g1, 5);
				}
				m_explosionShowed = true;
				// Checks whichever effect was spawned last; if it has a DrawableItemScript, its
				// lid is passed to putItemByLid at the contact point.
				if (g1.GetComponent<DrawableItemScript> ()) {
					putItemByLid (g1.GetComponent<DrawableItemScript> ().m_lid, c_pos.x, c_pos.y, c_pos.z, 5);
				}
			}
			if (!m_fixed) {
				// An arrow that hits the ground becomes a light falling body on the dust layer and
				// tag.
				if (c_other.tag == "ground" && m_arrow) {
					if (m_rigidBody == null) {
						m_rigidBody = GetComponent<Rigidbody2D> ();
					}
					m_rigidBody.mass = 0.1f;
					m_rigidBody.angularDrag = 0.05f;
					m_rigidBody.gravityScale = 1;
					this.gameObject.layer = LayerMask.NameToLayer ("dust"); 
					this.gameObject.tag = "dust";
					if (m_defSound) {
						m_defSound.Play ();
					}
					// An upward force of 30 to 39, applied 0.8 units to the right of centre, tips
					// the arrow as it drops.
					m_rigidBody.AddForceAtPosition (new Vector2 (0, Random.Range (30, 40)), new Vector2 (this.transform.position.x + 0.8f, this.transform.position.y + 0.01f));
					if (!m_penetration) {
						// Removing this script stops all further movement and handling; the object
						// itself is removed 5 seconds later.
						Destroy (this);
						if (GDataClassScript.Instance.m_gameMode == 1) {
							deleteThisAtPhotonAndLoc (5f);
						} else {
							Destroy (this.gameObject, 5);
						}
					}
				} else if (!m_penetration) {
					if (GDataClassScript.Instance.m_gameMode == 1) {
						deleteThisAtPhotonAndLoc (0.1f);
					} else if (m_fixed) {
						Destroy (this.gameObject, 0.1f);
					} else if (m_ps) {
						this.gameObject.GetComponent<SpriteRenderer> ().material.color = new Color (0, 0, 0, 0);
						this.gameObject.layer = LayerMask.NameToLayer ("TransparentFX");
						ParticleSystem ps1 = m_ps.GetComponent<ParticleSystem> ();
						if (ps1) {
							ps1.Stop ();
						}
						m_speed = 0;
						GunScript a = this.gameObject.GetComponent<GunScript> ();
						if (a) {
							a.fire ();
						}
						Destroy (this.gameObject, 5);
					} else {
						GunScript a = this.gameObject.GetComponent<GunScript> ();
						if (a) {
							a.fire ();
						}
						Destroy (this.gameObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows the explosion and destroy effect only if onHandle has not already shown them, and
	/// shakes the camera for shock slugs.
	/// </summary>
	public override int onDestroyThis() {
		if (m_explosion && !m_explosionShowed) {
			GameObject g1 = (GameObject)Instantiate (m_explosion, this.transform.position, new Quaternion ());
			g1.SetActive (true);
			Destroy (g1, 5);
			if (m_shock) {
				ShakeCameraScript.shakeCamera ();
			}
			if (m_destroyEffect && !m_explosionShowed) {
				g1 = (GameObject)Instantiate (m_destroyEffect, this.transform.position, new Quaternion ());
				g1.SetActive (true);
				Destroy (g1, 5);
			}
			m_explosionShowed = true;
		}

		return 1;
	}

	public virtual void OnBecameVisible() {
	}

	/// <summary>
	/// Non-fixed slugs are removed once their renderer is no longer seen by any camera.
	/// </summary>
	public virtual void OnBecameInvisible() {
		if (!m_fixed) {
			deleteThisAtPhotonAndLoc ();
		}
	}

	Vector2 getLinePosByAngle(float c_len, float c_angle) {
		Vector2 a = new Vector2 (0, 0);
		// Degrees become radians through c_angle / 360 * 6.28, so an angle of 90 with length 2
		// gives roughly (0, 2).
		a.x = Mathf.Cos (c_angle / 360 * 6.28f) * c_len;
		a.y = Mathf.Sin (c_angle / 360 * 6.28f) * c_len;
		return a;
	}
}
