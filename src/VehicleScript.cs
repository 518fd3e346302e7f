/*
 * A rideable vehicle on top of ItemCommonScript. seatThis takes a player in: it reparents the
 * player under m_main, disables the player's physics and gives the vehicle the player's tag and
 * layer. leaveThis reverses this, throws the player upward and, one second later, moves the
 * vehicle back to its start position. While ridden, FixedUpdate takes one hp per physics step
 * unless m_dontUseHp is set, and the rider is ejected at zero hp; slug hits also cost hp. jump,
 * fire and onButtonDirection handle input, and a downward linecast ahead of the vehicle decides
 * when it has landed.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class VehicleScript : ItemCommonScript
{
	public GameObject m_player;
	public PlayerScript m_playerInfo;
	public GameObject m_seat;
	public Vector3 m_seatAddr = new Vector3(0,1,0);
	private Vector3 m_startPos;
	public GunScript m_gun;
	public GameObject m_image;
	public GameObject m_main;
	/// <summary>
	/// 1 while airborne; the ground check in FixedUpdate sets it back to 0.
	/// </summary>
	public int jumping = 0;
	/// <summary>
	/// Physics steps after a jump during which the ground check is skipped, so the vehicle is not
	/// judged landed while still leaving the ground.
	/// </summary>
	public int jumpButtonT = 0;
	public float jumpHeight = 0;
	public float m_groundDistance = 1.4f;
	public GameObject m_note;
	public AudioSource m_startSound;
	public int m_confirmNeeded = 0;
	public float m_cost = 0;

	public bool m_dontUseHp = false;
	
	void goRun()
	{
	}
	
	public virtual void jump()
	{
		if(jumping == 0)
		{
			// Jumps only when not already rising, e.g. not while an earlier jump is still lifting
			// the body.
			if(m_rigidBody.velocity.y < 0.1f)
			{
				m_rigidBody.AddForce((Vector2)new Vector3(0, 800, 0));
				jumping = 1;
				
				jumpButtonT = 6;
			}
		}
	}
	
	public virtual void fire()
	{
		if(m_gun)
		{
			m_gun.fire();
			
			// Keeps ammunition topped up: whenever a shot leaves fewer than 10, the count is reset
			// to 100.
			if(m_gun.m_slugCount < 10)
			{
				m_gun.m_slugCount = 100;
			}
		}
	}

	public virtual void onButtonDirection(float c_angle)
	{
		// Angles below 90 face right (faceT 1) and all others face left; each call also moves
		// m_main by m_speed in that direction.
		if(c_angle < 90f)
		{
			faceT = 1;
		}
		else
		{
			faceT = -1;
		}

		updateFace();

		m_main.transform.Translate(new Vector3(m_speed * faceT, 0, 0));
	}
	
	void Start()
	{
		m_startPos = m_main.transform.position;

		if(m_gun)
		{
			m_gun.addExp(1000);
		}
	}
	
	public virtual void FixedUpdate()
	{
		{
			// Casts a line from 2 units ahead in the facing direction down 3 units, hitting only
			// the ground, box and OWGround layers.
			RaycastHit2D hit = Physics2D.Linecast(new Vector2(transform.position.x + 2f * faceT, transform.position.y),
											new Vector2(transform.position.x + 2f * faceT, transform.position.y - 3.0f),
											1 << LayerMask.NameToLayer("ground") |
											1 << LayerMask.NameToLayer("box") |
											1 << LayerMask.NameToLayer("OWGround"));

			if (hit)
			{
				Vector2 p = hit.point;

				if(jumpButtonT <= 0)
				{
					// Example: 1.2 units above the hit point, under the default m_groundDistance
					// of 1.4, counts as landed when not rising.
					jumpHeight = transform.position.y - hit.point.y;
					
					if(jumpHeight < m_groundDistance)
					{
						if(m_rigidBody.velocity.y < 0.1f)
						{
							if(m_playerInfo && m_hp > 0)
							{
								// The rider's last standing position is updated only while the
								// vehicle still has hp.
								m_playerInfo.m_lastStandPos = transform.position;
							}
							
							jumping = 0;
						}
					}
				}
				else
				{
					jumpButtonT--;
				}
			}
		}

		if(!m_dontUseHp)
		{
			if(m_player)
			{
				m_hp--;
			}
		
			if(m_proUI)
			{
				if(m_player)
				{
					m_proUI.setProgress(m_hp / m_hpMax, 30);
				}
				else
				{
					m_proUI.hideThis();
				}
			}
			
			// Seating sets hp to 1000, so without m_dontUseHp and without hits the ride ends after
			// about 1000 physics steps.
			if(m_hp <= 0)
			{
				if(m_player)
				{
					leaveThis();
				}
			}
		}
	}
	
	public virtual void updateAni(int c_runing)
	{
		// The rider's own animator is held at status 3 for as long as it is seated.
		m_playerInfo.m_f_ani.SetInteger("status", 3);
		
		if(jumping == 1)
		{
			if(m_ani)
			{
				m_ani.SetInteger("status", 3);
			}
		}
		else if(c_runing == 1)
		{
			if(m_ani)
			{
				m_ani.SetInteger("status", 2);
			}
		}
		else
		{				
			if(m_ani)
			{
				m_ani.SetInteger("status", 0);
			}
		}
	}

	public virtual void seatThis(GameObject c_player)
	{
		PlayerScript l_playerInfo = c_player.GetComponent<PlayerScript>();

		// The rider takes no attacks while seated; leaveThis turns this back off.
		l_playerInfo.cantRecvATK = true;


		m_player = c_player;
		m_playerInfo = l_playerInfo;

		m_playerInfo.m_canVehicle = null;
		m_playerInfo.m_vehicle = this;
		
		if(m_startSound)
		{
			m_startSound.Play();
		}
		
		m_hp = 1000;
		
		hideNote();
		
		// Cancels a pending return from an earlier leaveThis, so a quick re-entry does not
		// teleport the vehicle away.
		CancelInvoke("moveToStartPos");
		gameObject.tag = "Player";
		gameObject.layer = LayerMask.NameToLayer("player");
		l_playerInfo.jumping = 0;
		// With the rider's physics off, parenting to m_main is what carries it along.
		l_playerInfo.enableRigidbody2D(false);
		m_rigidBody.velocity = new Vector2(0,0);
		
		c_player.transform.parent = m_main.transform;
		
		FixedScript[] arr = m_seat.GetComponents<FixedScript>(); 
		foreach(FixedScript e in arr)
		{
			Debug.Log("find seat: " + e.identifier);
			
			if(e.identifier == "seat")
			{
				Debug.Log("find seat");
								
				// Each seat FixedScript with identifier "seat" receives the "Player" object at the
				// m_seatAddr offset.
				e.setFixedObj(GameObject.Find("Player").gameObject, m_seatAddr);
			}
		}
		
		faceT = m_playerInfo.faceT;
		updateFace();
	}
	
	public virtual void leaveThis()
	{
		// With no rider there is nothing to undo, so a repeated call does nothing.
		if(m_player == null)
		{
			return;
		}
		
		if(m_startSound)
		{
			m_startSound.Play();
		}
		
		m_player.transform.parent = null;
		m_playerInfo.enableRigidbody2D(true);		
		m_playerInfo.m_body.AddForce(new Vector2(0,800));
			
		m_playerInfo.m_vehicle = null;	
		m_playerInfo.jumping = 1;

		m_playerInfo.cantRecvATK = false;
				
		FixedScript[] arr = m_seat.GetComponents<FixedScript>(); 
		foreach(FixedScript e in arr)
		{
			Debug.Log("find seat: " + e.identifier);
			
			if(e.identifier == "seat")
			{
				Debug.Log("find seat");
								
				e.setFixedObj(null, new Vector3(0,0,0));
			}
		}
		
		// After one second, moveToStartPos restores the "vehicle" tag and "reward" layer and puts
		// m_main back at its start position.
		Invoke("moveToStartPos", 1f);

		if(m_ani)
		{
			m_ani.SetInteger("status", 0);
		}
		
		showNote();
		
		// Cleared last because the steps above still read the rider.
		m_player = null;
	}
	
	public void moveToStartPos()
	{
		gameObject.tag = "vehicle";
		gameObject.layer = LayerMask.NameToLayer("reward");
		m_main.transform.position = m_startPos;
	}


	public void showNote()
	{
		if(m_note)
		{
			m_note.AddComponent<AutoShowScript>().setTime(30);
		}
	}
	
	public void hideNote()
	{
		if(m_note)
		{
			m_note.AddComponent<AutoHideScript>().setTime(30);
		}
	}
	
	public void removeNote()
	{
		if(m_note)
		{
			m_note.AddComponent<AutoHideAndDeleteScript>().setTime(30);
		}
	}
	
	void OnCollisionEnter2D(Collision2D obj)
	{
		// Only objects tagged "slug" do damage, each costing its SlugCommonScript m_atk.
		if(obj.gameObject.tag != "slug") return;
		
		SlugCommonScript s = obj.gameObject.GetComponent<SlugCommonScript>();
		if(s)
		{
			m_hp -= s.m_atk;

			showDustMinWhenUnatk(obj.transform.position);
		}
	}
	
	/// <summary>
	/// Replaces the base trigger handling with nothing, so triggers have no effect on the vehicle.
	/// </summary>
	public override void OnTriggerEnter2D(Collider2D other)
	{
		
	}

	public override void updateFace()
	{
		Vector3 theScale = m_image.transform.localScale;
		// Keeps the scale's size but sets its sign to faceT * resFace.
		theScale.x = (Mathf.Abs(theScale.x)) * faceT*(resFace);
		m_image.transform.localScale = theScale;
	}
}
