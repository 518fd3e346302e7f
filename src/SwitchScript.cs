/*
 * A switch that turns on when an object whose DrawableItemScript lid equals m_keyLid touches it,
 * by collision or by trigger. Turning on plays m_sound_on and sets animation status 6 on both the
 * drawable and the Animator. It also makes every box collider a trigger, so objects pass through.
 * trunOff plays m_sound_off, sets status 0 and makes the colliders solid again. Each matching
 * contact calls trunOn again, even when the switch is already on.
 */
using UnityEngine;

public class SwitchScript : ItemCommonScript {
	public bool m_isOn = false;
	public string m_keyLid = "";
	public AudioSource m_sound_on;
	public AudioSource m_sound_off;
	public string m_type = "scene";

	// Use this for initialization
	void Start () {
	
	}
	
	public void trunOn() {
		m_isOn = true;
		if (m_sound_on) {
			m_sound_on.Play ();
		}
		DrawableItemScript g = this.gameObject.GetComponent<DrawableItemScript> ();
		if (g) {
			g.setAniStatus (6);
		}
		if (m_ani == null) {
			m_ani = this.gameObject.GetComponent<Animator> ();
		}
		if (m_ani) {
			m_ani.SetInteger ("status", 6);
		}
		{
			BoxCollider2D[] c = this.gameObject.GetComponents<BoxCollider2D> ();
			foreach (BoxCollider2D c1 in c) {
				c1.isTrigger = true;
			}
		}
	}

	public void trunOff() {
		m_isOn = false;
		if (m_sound_off) {
			m_sound_off.Play ();
		}
		DrawableItemScript g = this.gameObject.GetComponent<DrawableItemScript> ();
		if (g) {
			g.setAniStatus (0);
		}
		if (m_ani == null) {
			m_ani = this.gameObject.GetComponent<Animator> ();
		}
		if (m_ani) {
			m_ani.SetInteger ("status", 0);
		}
		{
			BoxCollider2D[] c = this.gameObject.GetComponents<BoxCollider2D> ();
			foreach (BoxCollider2D c1 in c) {
				c1.isTrigger = false;
			}
		}
	}

	public virtual void OnCollisionEnter2D (Collision2D obj)  
	{  
		// The key is matched by lid, not by object, so any item with that lid opens the switch.
		GameObject g2 = obj.collider.gameObject;
		DrawableItemScript g = g2.gameObject.GetComponent<DrawableItemScript> ();
		if (g && g.m_lid == m_keyLid) {
			trunOn ();
		}
	}  

	public virtual void OnTriggerEnter2D(Collider2D other)  
	{  
		GameObject g2 = other.gameObject;
		DrawableItemScript g = g2.gameObject.GetComponent<DrawableItemScript> ();
		if (g && g.m_lid == m_keyLid) {
			trunOn ();
		}
	}  
}
