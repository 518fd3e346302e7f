/*
 * Drives an enemy ship that stays at a fixed height and pushes its Rigidbody2D along x to keep a
 * set distance ahead of its target, playing an attack animation when it is near that distance.
 * FixedUpdate does the steering on each physics tick. OnTriggerEnter2D turns hits from slug-tagged
 * objects into effects and damage. onDestroyThis unregisters the ship and lets it spin briefly
 * before it is removed.
 */
using System;
using UnityEngine;

public class EnemyShipScript : ItemCommonScript
{
	private float m_d;

	private bool getit;

	private int m_time;

	public float speedNeedX;

	public float speedNeedY;
	
	private void Start()
	{
		m_speed = 0f;
		this.getit = false;
		this.m_d = (float)UnityEngine.Random.Range(1, 100) / 100f * GDataClassScript.Instance.getScreenWidthInGame() - GDataClassScript.Instance.getScreenWidthInGame() / 2f;
		this.m_time = 0;
		this.speedNeedX = 0f;
		this.speedNeedY = 0f;
		this.m_lastPos = base.transform.position;
		// Random.Range with int arguments excludes the upper bound, so the distance kept is a
		// whole number from 6 to 9.
		this.m_distance = (float)UnityEngine.Random.Range(6, 10);
		// A zero start position means it has not been captured yet; FixedUpdate records the real
		// position on its first tick.
		m_startPos = new Vector3(0, 0, 0);
	}
	
	public float m_distance = 8f;
	public GameObject m_enemy;
	
	private Vector3 m_lastPos;
	
	private Vector3 m_lastTargetPos;
	
	private int m_lockSpeedT;
	
	private Vector2 m_lockSpeed;
	
	private Vector3 m_startPos;
	
	private int m_attackT;
	
	public Rigidbody2D m_body;
	
	private void FixedUpdate()
	{
		base.FixedUpdate();
		if (m_startPos.x == 0 && m_startPos.y == 0) {
			m_startPos = transform.position;
		}
		if (m_hp<=0) {
			return;
		}
		if (m_attackT>0) {
			m_attackT --;
		}
		if (m_body == null)
		{
			m_body = GetComponentInChildren<Rigidbody2D>();
		}
		// While the lock countdown runs, velocity is forced to m_lockSpeed and all steering is
		// skipped.
		if (this.m_lockSpeedT > 0)
		{
			this.m_lockSpeedT--;
			m_body.velocity = m_lockSpeed;
			return;
		}
		else
		{
			// m and n are how far the ship and the target moved since the last tick; they are
			// compared so that a ship that is too close does not outrun the target.
			var m = this.transform.position - this.m_lastPos;
			
			if(m_target==null){
				return;
			}
			
			var n = m_target.transform.position - this.m_lastTargetPos;
			
			// Pins the ship to its starting height so that forces only steer x.
			this.transform.position = new Vector3(this.transform.position.x, m_startPos.y, this.transform.position.z);
			
			if(this.transform.position.x<m_target.transform.position.x){
				if(m_body.velocity.x<30){
					m_body.AddForce(new Vector2(30,0));
				}
			}else{
				// Here the ship is at or to the right of the target. With m_distance 8 and the
				// target at x 0, a ship at x 10 gives |10-8| = 2 < 3 and attacks. At x 12 the gap
				// of 4 is too wide, and dis > 8 pushes it left. At x 4 it is pushed right.
				float dis = this.transform.position.x - m_target.transform.position.x;
				if(Mathf.Abs(dis - (float)m_distance) < 3){
					Debug.Log("=========");
					
					if (m_attackT<=0) {
						GetComponentInChildren<Animator>().SetTrigger("attack");
						// The attack fires at most once per 200 fixed ticks, counted down near the
						// top of FixedUpdate.
						this.m_attackT = 200;
					}
				}else if(dis<m_distance){
					if(m.x <= n.x){
						m_body.AddForce(new Vector2(30,0));
					}
				}else if(dis>m_distance){
					// Leftward force stops once leftward speed reaches 6, far below the rightward
					// cap of 30.
					if(m_body.velocity.x>-6){
						m_body.AddForce(new Vector2(-50,0));
					}
				}
			}
			
			// Both positions are saved after steering, so the next tick's deltas cover exactly one
			// tick.
			this.m_lastTargetPos = m_target.transform.position;
			
			this.m_lastPos = base.transform.position;
			
			return;
		}
	}

	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag=="slug"){
			var slugScript =other.GetComponent<SlugCommonScript>();
			// Slugs with m_fixed set are ignored entirely.
			if(slugScript.m_fixed){
				return;
			}
			showUnatkEffect(other.transform.position,slugScript.m_moveAngle-180);
			showDustMinWhenUnatk(other.transform.position);
			if(m_unatkSound){
				m_unatkSound.Play();
			}
			// Only slugs on the playerSlug layer deal damage; other slugs only trigger the hit
			// effects and sound.
			if(other.gameObject.layer == LayerMask.NameToLayer("playerSlug")){
				if(m_defMat && m_whiteMat)
				{
					var sprite = GetComponent<SpriteRenderer>();
					sprite.material = m_whiteMat;
					this.setToWhite = 6;
				}
				
				var child_s = other.GetComponent<SlugCommonScript>();
				if(child_s!=null)
				{
					m_destroyAngle = child_s.m_moveAngle;
					m_slugInfo = child_s;
					onUnattack(other.gameObject,child_s.m_atk);
				}else{
					onUnattack(other.gameObject,1);
				}
			}
		}
	}

	public override int onDestroyThis()
	{
		EnemyManagerCScript ins = base.GetComponent<EnemyManagerCScript>();
		if(ins){
			ins.removeFromManager();
		}
		
		// The ship is not removed at once; it gets a rotation component and is destroyed one
		// second later.
		gameObject.AddComponent<AutoRotateScript>().m_angle=new Vector3(0,0,10);
		Destroy(gameObject, 1);
		
		return 1;
	}
	
	void OnBecameInvisible()
	{
		if(m_time > 500 )
		{
			Destroy (gameObject);
		}  
	}
}
