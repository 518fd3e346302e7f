/*
 * Runs a sword attack that has a cooldown. attackStart spawns a swing effect mirrored by m_face
 * and plays a sound, then blocks new attacks until FixedUpdate has counted m_time back down to
 * zero. getHitGameobject finds the first object on a line that lies on the ground, box, dbox or
 * enemy layers. When the sword touches something, OnCollisionEnter2D spawns a hit effect at the
 * contact point.
 */
using UnityEngine;

public class SwordScript : SlugCommonScript {
	public GameObject m_effect;
	public GameObject m_effectAttack;
	/// <summary>
	/// Offset from the sword to the swing effect. Only x is multiplied by m_face, so y and z stay
	/// the same on both sides.
	/// </summary>
	public Vector3 m_effectAddr = new Vector3(1.3f, 0, -8.0f);
	
	public AudioSource m_sound;
	public AudioSource m_soundAttack;
	
	public BoxCollider2D m_box;
	
	public bool m_active = true;
	public float m_face;
	/// <summary>
	/// Cooldown counter in physics steps. It is set to 16 when an attack starts and lowered by one
	/// in each FixedUpdate.
	/// </summary>
	public int m_time;
	
	// Use this for initialization
	void Start () {
		m_time = 0;
	}
	
	// Update is called once per physics step
	void FixedUpdate () {
		if(m_time > 0)
			m_time--;
	}
	
	public void attackStart()
	{
		if(!m_active)
			return;
		
		if(m_time > 0)
			return;
		// The attack is refused for the next 16 fixed steps. At Unity's default 0.02 s step, that
		// is about 0.32 s.
		m_time = 16;
		
		if(m_effect)
		{
			GameObject tmpGameobject = (GameObject)Instantiate(m_effect, 
					new Vector3(gameObject.transform.position.x + m_effectAddr.x * m_face, gameObject.transform.position.y + m_effectAddr.y, gameObject.transform.position.z + m_effectAddr.z), new Quaternion());
			// The x scale's sign is taken from m_face, so the effect faces the same way as the
			// sword whichever way the prefab was authored.
			tmpGameobject.transform.localScale = new Vector3(Mathf.Abs(tmpGameobject.transform.localScale.x) * m_face, tmpGameobject.transform.localScale.y, tmpGameobject.transform.localScale.z);
		}
		
		if(m_sound)
		{
			m_sound.Play();
		}
	}
	
	public GameObject getHitGameobject(Vector2 c_start, Vector2 c_end)
	{
		RaycastHit2D tmpHit;
        tmpHit = Physics2D.Linecast(c_start, c_end,
        1 << LayerMask.NameToLayer("ground") |1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox") |1 << LayerMask.NameToLayer("enemy"));
		
		// Only the first hit is checked. If that hit is the sword itself, the result is null even
		// when something lies further along the line.
		if(tmpHit && tmpHit.collider.gameObject != gameObject)
		{
			return tmpHit.collider.gameObject;
		}
		
		return null;
	}
	
	public void attackEnd()
	{
		gameObject.layer = LayerMask.NameToLayer("TransparentFX");
	}
	
	void OnCollisionEnter2D(Collision2D obj)
	{
		if(!m_active)
			return;
		
		if(m_effectAttack)
		{
			// The hit effect is placed 4 units in front of the sword in z so that it draws over
			// it.
			GameObject tmpGameobject = (GameObject)Instantiate(m_effectAttack, 
					new Vector3(obj.contacts[0].point.x, obj.contacts[0].point.y, gameObject.transform.position.z - 4), new Quaternion());
			
			// This sound is nested inside the effect check, so it plays only when m_effectAttack
			// is assigned.
			if(m_soundAttack)
			{
				m_soundAttack.Play();
			}
		}
	}
}
