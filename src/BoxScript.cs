/*
 * Physics behaviour for a falling, breakable item built on ItemCommonScript. FixedUpdate caps how
 * fast it falls and drops it straight down. Collisions may spawn impact effects on the ground.
 * They also stop colliding with dust or reward objects lying below it. Hard hits, and fast
 * enemy-tagged dust, destroy the box through onUnattack. onDestroyThis decides whether destruction
 * plays through an animation: it returns 1 when it does and 0 otherwise.
 */
using UnityEngine;

public class BoxScript : ItemCommonScript
{
	public bool m_useCollisionEffect = false;
	/// <summary>
	/// Relative speed against the "box" or "ground" layer above which the box calls onUnattack on
	/// itself with 1000.
	/// </summary>
	public float m_strong = 1000f;

	void Start ()
	{
		base.Start ();
		if (this.m_rigidBody == null) {
			this.m_rigidBody = GetComponent <Rigidbody2D> ();
		}
	}
	
	new void FixedUpdate ()
	{
		base.FixedUpdate ();
		if (this.m_rigidBody) {
			Vector2 vecV = this.m_rigidBody.velocity;
			// Caps downward speed at 10, e.g. -14 becomes -10; upward speed is untouched.
			if (vecV.y < (-10f)) {
				vecV.y = -10f;
			}
			// Any downward motion clears horizontal speed, so a falling box drops straight.
			if (vecV.y < 0) {
				vecV.x = 0;
			}
			this.m_rigidBody.velocity = vecV;
		}
	}
	
	public override void showUnatkEffect (Vector3 c_pos, float c_angle)
	{
		if (this.m_unatkSound) {
			this.m_unatkSound.Play ();
		}
		if (this.m_unattackEffect) {
			// The loop body runs exactly once; the copy is placed at z -8 and removed after 5
			// seconds.
			for (int i = 0; i < 1; i++) {
				GameObject obj = (GameObject)Instantiate (this.m_unattackEffect, new Vector3 (c_pos.x, c_pos.y, -8f), new Quaternion ());
				obj.SetActive (true);
				Destroy (obj, 5f);
			}
		}
	}
	
	public override void OnCollisionEnter2D (Collision2D obj)
	{
		base.OnCollisionEnter2D (obj);
		if (this.m_useCollisionEffect) {
			// Only ground hits faster than 1 make effects, one per contact point. Random.Range
			// with integers excludes the upper bound, so each scale axis is 4 to 11.
			if (obj.relativeVelocity.magnitude > 1f && this.m_unattackEffect && obj.gameObject.layer == LayerMask.NameToLayer ("ground")) {
				foreach (ContactPoint2D point in obj.contacts) {
					GameObject effectObj = (GameObject)Instantiate (this.m_unattackEffect, new Vector3 (point.point.x, point.point.y, -1f), this.transform.rotation);
					effectObj.SetActive (true);
					Vector3 scale = effectObj.transform.localScale;
					scale.x = 4 + UnityEngine.Random.Range (0, 8);
					scale.y = 4 + UnityEngine.Random.Range (0, 8);
					effectObj.transform.localScale = scale;
					Destroy (effectObj, 3.1f);
				}
			}
		}
		// Dust or reward objects whose position is below the box stop colliding with all of its
		// box, circle and polygon colliders, so it no longer rests on them.
		if (obj.gameObject.layer == LayerMask.NameToLayer ("dust") 
			|| obj.gameObject.layer == LayerMask.NameToLayer ("reward")) {
			if (obj.transform.position.y < this.transform.position.y) {
				Physics2D.IgnoreCollision (obj.gameObject.GetComponent <BoxCollider2D> (), 
				                           this.gameObject.GetComponent <BoxCollider2D> ());
				Physics2D.IgnoreCollision (obj.gameObject.GetComponent <BoxCollider2D> (), 
				                           this.gameObject.GetComponent <CircleCollider2D> ());
				Physics2D.IgnoreCollision (obj.gameObject.GetComponent <BoxCollider2D> (), 
				                           this.gameObject.GetComponent <PolygonCollider2D> ());
				
				Physics2D.IgnoreCollision (obj.gameObject.GetComponent <CircleCollider2D> (), 
				                           this.gameObject.GetComponent <BoxCollider2D> ());
				Physics2D.IgnoreCollision (obj.gameObject.GetComponent <CircleCollider2D> (), 
				                           this.gameObject.GetComponent <CircleCollider2D> ());
				Physics2D.IgnoreCollision (obj.gameObject.GetComponent <CircleCollider2D> (), 
				                           this.gameObject.GetComponent <PolygonCollider2D> ());
			}
		}
		if (obj.gameObject.layer == LayerMask.NameToLayer ("box") 
			|| obj.gameObject.layer == LayerMask.NameToLayer ("ground")) {
			if (obj.relativeVelocity.magnitude > this.m_strong) {
				this.onUnattack (this.gameObject, 1000f);
			}
		}
		// Enemy-tagged dust hitting faster than 8 is ignored from then on and breaks the box. The
		// tag is changed to "dust" either way, so this branch matches a given object only on its
		// first contact.
		if (obj.gameObject.layer == LayerMask.NameToLayer ("dust") && obj.gameObject.tag == "enemy") {
			if (obj.relativeVelocity.magnitude > 8f) {
				Physics2D.IgnoreCollision (obj.gameObject.GetComponent <BoxCollider2D> (), 
				                           this.gameObject.GetComponent <BoxCollider2D> ());
				Physics2D.IgnoreCollision (obj.gameObject.GetComponent <BoxCollider2D> (), 
				                           this.gameObject.GetComponent <CircleCollider2D> ());
				Physics2D.IgnoreCollision (obj.gameObject.GetComponent <BoxCollider2D> (), 
				                           this.gameObject.GetComponent <PolygonCollider2D> ());
				
				Physics2D.IgnoreCollision (obj.gameObject.GetComponent <CircleCollider2D> (), 
				                           this.gameObject.GetComponent <BoxCollider2D> ());
				Physics2D.IgnoreCollision (obj.gameObject.GetComponent <CircleCollider2D> (), 
				                           this.gameObject.GetComponent <CircleCollider2D> ());
				Physics2D.IgnoreCollision (obj.gameObject.GetComponent <CircleCollider2D> (), 
				                           this.gameObject.GetComponent <PolygonCollider2D> ());
				this.onUnattack (this.gameObject, 1000f);
			}
			obj.gameObject.tag = "dust";
		}
	}
	
	public override int onDestroyThis ()
	{
		// Forwards with no renderer, so the default renderer lookup applies.
		return onDestroyThis (null);
	}
	
	/// <summary>
	/// Returns 1 when an animation carries the destruction and 0 otherwise. Dust is shown first
	/// unless m_destroyInAni is set.
	/// </summary>
	public int onDestroyThis (SpriteRenderer c_sr = null)
	{
		SpriteRenderer sr = c_sr;
		if (sr == null) {
			if (this.m_sRender == null) {
				this.m_sRender = GetComponent <SpriteRenderer> ();
			}
			sr = this.m_sRender;
		}
		if (!this.m_destroyInAni) {
			showDust (c_sr);
		}
		DrawableItemScript drawInfo = this.gameObject.GetComponent <DrawableItemScript> ();
		if (this.m_ani == null) {
			this.m_ani = this.gameObject.GetComponent <Animator> ();
		}
		// An end animation on DrawableItemScript takes precedence over m_destroyInAni.
		if (drawInfo != null && drawInfo.m_endAniInfo != null) {
			drawInfo.setAniStatus (e_AniStatus.show);
			return 1;
		}
		if (this.m_destroyInAni) {
			if (this.m_ani) {
				// Sets the Animator integer "status" to 5, but only if an Animator was found.
				this.m_ani.SetInteger ("status", 5);
			}
			return 1;
		}
		return 0;
	}
}
