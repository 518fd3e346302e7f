/*
 * Drives one enemy each physics tick through a countdown state machine in FixedUpdate. Freeze
 * (stillT), knockback inertia, death (killedT), hurt (unattackT), standing (standT) and attacking
 * (attackT) are checked in that order, and each returns early while active, so movement for the
 * chosen m_moveType runs only when every countdown is idle. Hits arrive through the collision and
 * trigger callbacks or the relayed recvTrigger messages and go into onUnattack, which lowers hp,
 * sets those countdowns and builds an hp bar; at zero hp it calls deleteThis, and the onDeleteThis
 * override picks a death style from m_destoryType. startRun must be called to set facing, start
 * position and stats and to enable running; endRun stops it.
 */
using UnityEngine;

public class EnemyCommonScript : ItemCommonScript
{

	/// <summary>
	/// Spawn offset for muzzle flashes and slugs. x is multiplied by faceT, so the offset mirrors
	/// when the enemy turns: with x = 0.5, facing left spawns at -0.5.
	/// </summary>
	public Vector3 gunPosAddr = new Vector3 (0, 0, 0);
	/// <summary>
	/// Spawn offset for the sword slug in onFire; x is mirrored by faceT in the same way as
	/// gunPosAddr.
	/// </summary>
	public Vector3 m_swordSlugPosAddr = new Vector3 (0, 0, 0);

	public GameObject m_slug;
	public AudioSource gunSound;
	public AudioSource m_waitSound;
	public AudioSource m_flySound;
	public GameObject gunfire;
	public bool gunfireRotate = false;
	public GameObject m_gun;
	/// <summary>
	/// Filled in Start from m_gun; used by onFire and by the lock-angle calls.
	/// </summary>
	public GunScript m_gunInfo=null;
	public GameObject m_swordSlug;
	/////////////

	[Header("---------------------------")]
	public bool m_showHpBar = true;

	/// <summary>
	/// Force applied when a stand ends in jump move types 7, 8 and 9; x takes its sign from faceT
	/// in 7 and 8 and from m_moveBack in 9, and y is used as is.
	/// </summary>
	public Vector3 m_jumpForce=new Vector3(10000,10000,0);
	/// <summary>
	/// Wave length and height for fly type 4: y = startY + cos(360 * (x - startX) / m_flyRa) *
	/// m_flyRb, with Mathf.Cos in radians. With the defaults, moving 1 unit from the start gives
	/// cos(0.9) ≈ 0.62, so y is about 0.81 above start.
	/// </summary>
	public float m_flyRa = 400;
	public float m_flyRb = 1.3f;

	/// <summary>
	/// Distance used in two ways: the length of each random leg in type 12, and the patrol span for
	/// types 10 and 11, which walk between startX - m_moveR and startX.
	/// </summary>
	public float m_moveR = 4;
	public GameObject m_hpBar;
	public GameObject m_rainDust;
	/// <summary>
	/// 1 makes the walk step run against resFace. Type 9 toggles it after every jump, and type 10
	/// toggles it at walls and patrol ends.
	/// </summary>
	public int m_moveBack = 0;

	/// <summary>
	/// (0,0) works as "no target chosen" in types 12 and 13, so a real target at the world origin
	/// cannot be told apart from no target.
	/// </summary>
	public Vector2 m_targetPos = new Vector2(0,0);
	/// <summary>
	/// Grows by a random turn each time type 12 picks a new leg; never wrapped.
	/// </summary>
	public float m_targetAngle = 0;

	/// <summary>
	/// Counts OnCollisionStay2D calls against box or ground; above 10 it forces a stand and resets
	/// to 0.
	/// </summary>
	public int m_stayT = 0;

	private float lenRate = 1;

	/// <summary>
	/// Ticks left in the current stand. The end-of-stand action (flip, jump, new leg) runs when it
	/// reaches 1, not 0.
	/// </summary>
	private int standT = 0;
	public int standTime = 30;
	/// <summary>
	/// Set to 1000 when an attack starts, which keeps FixedUpdate in the attack branch until
	/// onAttackEnd or the "attackEnd" command clears it, or 1000 ticks pass.
	/// </summary>
	private int attackT = 0;
	/// <summary>
	/// Hurt-animation ticks; FixedUpdate holds status 4 until it reaches 1.
	/// </summary>
	private int unattackT = 0;
	/// <summary>
	/// Ticks to wait after death before the object is destroyed; set by onDeleteThis per
	/// m_destoryType.
	/// </summary>
	private int killedT = 0;

	/// <summary>
	/// Freeze ticks with the animator paused. -1 marks "thawed" so the freeze branch is not entered
	/// again until a new value is set.
	/// </summary>
	private int stillT = 0;

	/// <summary>
	/// Starts true and is cleared on the first tick the enemy is not standing; nothing here sets it
	/// true again. Type 8 flips at each stand end once it is false.
	/// </summary>
	bool m_fristOnGround = true;

	/// <summary>
	/// True while type 13 is stepping toward its chosen tile centre.
	/// </summary>
	private bool m_tiledMoving = false;

	/// <summary>
	/// Types 12, 13 and 14 have their own branches in FixedUpdate and return before the shared
	/// walking code; every other value goes through the isWalking path below them.
	/// </summary>
	public int m_moveType = 1;//0:not move;1:normal;2:normalWithStand;3:normalWithStandForce;4:fly;5:player go;6:player back;7:jump&stand;8:jump&go;9:jump&jump;
	//10:left or right loop move; 11 turn around
	//12 random move;
	//13 player nearby，from and to in map
	//14 squre random

	private bool m_tiledAttackWaiting = false;

	/// <summary>
	/// Force given to the slug for m_attType 1; x is multiplied by faceT.
	/// </summary>
	public Vector3 m_attForce = new Vector3(160,190,0);

	/// <summary>
	/// Type 13 chases the player only when the player is within this many tiles on both axes and a
	/// path exists.
	/// </summary>
	public int m_activeRangeByTiled = 2;

	/// <summary>
	/// When true, startAttack is ignored while an attack is queued by onAttackEnd's Invoke.
	/// </summary>
	public bool m_moveByTiled = true;

	/// <summary>
	/// When true, a hit plays the hurt animation through unattackT instead of freezing the enemy
	/// with stillT.
	/// </summary>
	public bool m_useUnatkAni = false;
	/// <summary>
	/// Number of freeze ticks at Start for an intro animation; onShowAniEnd can end the freeze
	/// early.
	/// </summary>
	public int m_useShowAni = 0;

	public EnemyShipScript m_onShip;
	/// <summary>
	/// 1 while an attack is in progress, 0 once the target is lost.
	/// </summary>
	private int m_attackinScene;
	public bool m_canBreakWhenAttack;
	/// <summary>
	/// While set, the enemy stays tagged "dust" until the player touches it, which activates it.
	/// </summary>
	public BoxCollider2D m_activeTrigger;
	/// <summary>
	/// Slug launch style in onFire: 0 fires along the facing, 1 lobs the slug with m_attForce and
	/// zero speed, 2 aims at the player.
	/// </summary>
	public int m_attType;
	public BoxCollider2D m_attTrigger;
	/// <summary>
	/// Chooses the death handling in onDeleteThis (0 to 5).
	/// </summary>
	public int m_destoryType;
	public BoxCollider2D m_box2d;
	/// <summary>
	/// In type 12, if above 0 and the target is closer than this with a clear line, the target's
	/// position replaces the random leg.
	/// </summary>
	public float m_moveToTargetInOtherMode;
	public GunScript m_gunWhenDestroy;
	/// <summary>
	/// Grid pathfinder for type 13; added to the object on first use.
	/// </summary>
	public FindWayScript m_findWay;



	/// <summary>
	/// Runs after base.Start: it reads the map item to set facing, caches the gun component and
	/// applies the optional intro freeze.
	/// </summary>
	void Start ()
	{
		base.Start ();

		if (m_activeTrigger) {
			// A dormant enemy is tagged "dust" and is only retagged "enemy" when its activation
			// trigger fires.
			base.gameObject.tag = "dust";
		}


		// Forces the attack ratio to 1 before configAttribute uses it, so with m_atkR = 1 the
		// attack becomes twice attackBase.
		m_atkR = 1;
		updateItemInfo ();

		if(m_useShowAni>0){
			// The freeze branch of FixedUpdate then holds the enemy still for this many ticks.
			stillT = m_useShowAni;
		}

		if (m_gun) {
			// Without m_gun this stays null and the gun calls in onFire and the lock-angle methods
			// do nothing.
			m_gunInfo = m_gun.GetComponent<GunScript> ();
		}
	}


	/// <summary>
	/// Per-tick state machine. The order of the early returns matters: a frozen, knocked-back,
	/// dead, hurt, standing or attacking enemy never reaches its movement code on that tick.
	/// </summary>
	private void FixedUpdate ()
	{

		// A dormant or stopped enemy skips everything, including base.FixedUpdate.
		if (m_runing == 0) {
			return;
		}

		// Freeze returns before base.FixedUpdate, so the base tick is paused too. A plain hit sets
		// 6, giving 6 still ticks; on the sixth the animator speed goes back to 1 and the value
		// becomes -1.
		if (stillT > 0) {
			stillT--;
			if (stillT == 0) {
				if (m_ani) {
					m_ani.speed = 1;
				}
				stillT = -1;
			}
			return;
		}

		base.FixedUpdate ();



		// Knockback damping. While m_inertiaT > 1 it counts down and the velocity is scaled by 0.8
		// each tick (10 becomes 8, then 6.4). At 1 the damping goes on until both velocity parts
		// are at or below 0.00001, then the state ends on that same tick.
		if (m_useInertia != 0 && m_inertiaT != 0) {//hit and wallop
			if (m_inertiaT <= 1) {
				if (Mathf.Abs (m_rigidBody.velocity.x) <= 0.00001f) {
					if (Mathf.Abs (m_rigidBody.velocity.y) <= 0.00001f) {
						m_inertiaT = 0;
						return;
					}
				}
			}
			if (m_inertiaT > 1) {
				m_inertiaT--;
			}
			Vector2 vol = m_rigidBody.velocity;
			vol.x *= 0.8f;
			vol.y *= 0.8f;
			m_rigidBody.velocity = vol;
			return;
		}

		if (m_itemInfo == null) {
			m_itemInfo = base.GetComponent<DrawableItemScript> ();
		}
		//////////////////////////////////////////dead
		if (killedT > 0) {
			killedT--;
		}

		// A dead enemy waits in status 5 until killedT runs out, then is destroyed. The optional
		// effect is spawned 6 times at random points inside the sprite bounds: Random.Range(1,
		// 100) gives 1 to 99, so for a 2-unit-wide sprite x lands between pos - 0.98 and pos +
		// 0.98.
		if (m_hp <= 0) {
			if (killedT <= 0) {
				if (m_destroyEffect) {
					for (int i = 0; i < 6; i++) {//flash
						Vector2 pos = (Vector2)(this.transform.position);
						if (m_sRender == null) {
							m_sRender = GetComponent<SpriteRenderer> ();
						}
						if (m_sRender) {
							pos.x = this.transform.position.x - m_sRender.bounds.size.x / 2 + m_sRender.bounds.size.x * Random.Range (1, 100) / 100;
							pos.y = this.transform.position.y - m_sRender.bounds.size.y / 2 + m_sRender.bounds.size.y * Random.Range (1, 100) / 100;			
						}
						// z = -1 puts the effect in front of sprites drawn at z = 0.
						GameObject slugEffect = (GameObject)Object.Instantiate (m_destroyEffect, new Vector3 (pos.x, pos.y, -1), this.transform.rotation);
					}
				}
				GameObject.Destroy (this.gameObject);
			} else {
				if (m_itemInfo) {
					m_itemInfo.setAniStatus (5);
				}
			}
			return;
		}
		//////////////////////////////////////////ani
		if (m_ani == null) {
			m_ani = GetComponent<Animator> ();
		}
		// Hurt hold: status 4 every tick, and on reaching 1 the unattack flag is cleared and
		// status 0 restored. Movement is skipped for the whole countdown.
		if (unattackT > 0) {
			unattackT--;
			if (unattackT == 1) {
				if (m_ani) {
					m_ani.SetBool ("unattack", false);
				}
				if (m_itemInfo) {
					m_itemInfo.setAniStatus (0);
				}
			} else {
				if (m_itemInfo) {
					m_itemInfo.setAniStatus (4);
				}
			}
			return;
		}
		///////////////////////////////////////////move
		if (m_onShip) {//on ship
			return;
		}

		// Ground flags for this tick: iCanWalkOnround is whether there is ground to walk onto,
		// isFrist is whether the enemy is standing.
		int iCanWalkOnround = 0;
		if (isCanWalkOnRound ()) {
			iCanWalkOnround = 1;
		}
		int isFrist = 0;

		if (isStand ()) {
			isFrist = 1;
		}
		// Game mode 2 treats the enemy as always grounded with walkable ground ahead, so edge and
		// fall checks never stop it.
		if (GDataClassScript.Instance.m_gameMode == 2) {
			iCanWalkOnround = 1;
			isFrist = 1;
		}
		if (isFrist == 0) {
			m_fristOnGround = false;
		}

		//standT
		if (standT > 0) {
			standT--;
			if (standT == 1) {
				if (m_waitSound) {
					m_waitSound.Play ();
				}
				// Walkers turn around after each stand.
				if (m_moveType == 1 || m_moveType == 2 || m_moveType == 5 || m_moveType == 11) {//flip
					faceT = faceT * -1;
					Flip (faceT);
				}
				if (m_moveType == 12) {
					// Random.Range(0, 90) gives 0 to 89, so the angle grows by 225 to 314 each
					// leg, and the next target lies m_moveR away along the new angle.
					m_targetAngle += Random.Range (0, 90) - 45 + 270;
					m_targetPos = new Vector2 (transform.position.x, transform.position.y) + GDataClassScript.Instance.getLinePosByAngle (m_moveR, m_targetAngle);
				}
				if (m_moveType == 7) {
					// Type 7 turns when blocked, or when it is within 1 unit of the map's left
					// edge or 1.8 units of its right edge (map width × tile width), then jumps.
					bool bLaw = isMetGroundOrBox ();
					if (bLaw) {
						faceT = faceT * -1;
						Flip (faceT);
					} else {
						if ((this.transform.position.x - m_itemInfo.m_map.gameObject.transform.position.x < 1) ||
						   (this.transform.position.x - m_itemInfo.m_map.gameObject.transform.position.x > (m_itemInfo.m_map.m_width * m_itemInfo.m_map.m_tiledWdith - 1.8f))) {
							faceT = faceT * -1;
							Flip (faceT);
						}
					}

					if (m_rigidBody == null)
						m_rigidBody = GetComponent<Rigidbody2D> ();
					// The jump is applied only when the enemy is not rising, so a stand that ends
					// in mid-jump does not stack forces.
					if (m_rigidBody.velocity.y <= 0) {
						m_rigidBody.AddForce (new Vector2 (this.m_jumpForce.x * faceT * -1, this.m_jumpForce.y));
					}
				}
				if (m_moveType == 8) {
					// Type 8 jumps forward each stand but turns around once it has been off the
					// ground.
					if (m_fristOnGround == false) {
						faceT = faceT * -1;
						Flip (faceT);
					}
					if (m_rigidBody == null)
						m_rigidBody = GetComponent<Rigidbody2D> ();
					if (m_rigidBody.velocity.y <= 0) {
						m_rigidBody.AddForce (new Vector2 (this.m_jumpForce.x * faceT * -1, this.m_jumpForce.y));
					}
				}
				// Type 9 alternates the jump direction by m_moveBack, toggling it after every
				// stand.
				if (m_moveType == 9) {
					if (m_rigidBody == null)
						m_rigidBody = GetComponent<Rigidbody2D> ();
					if (m_rigidBody.velocity.y <= 0) {
						if (this.m_moveBack == 1)
							m_rigidBody.AddForce (new Vector2 (this.m_jumpForce.x * -1, this.m_jumpForce.y));
						else
							m_rigidBody.AddForce (new Vector2 (this.m_jumpForce.x * 1, this.m_jumpForce.y));
					}
					if (m_moveBack == 1)
						m_moveBack = 0;
					else
						m_moveBack = 1;
				}
				// Type 10 takes one extra step at the end of a stand, in the direction m_moveBack
				// selects.
				if (m_moveType == 10) {
					if (m_moveBack == 1) {
						this.transform.Translate (new Vector3 (this.m_speed * this.resFace * -1, 0, 0));
					} else {
						this.transform.Translate (new Vector3 (this.m_speed * this.resFace, 0, 0));
					}
				}
			} else {
				if (m_itemInfo) {
					m_itemInfo.setAniStatus (0);
				}
			}
			return;
		}

		// Attack hold: horizontal motion is stopped but gravity still acts. At 1 the attack flag
		// is cleared and idle restored; usually onAttackEnd sets the counter to 0 first.
		if (attackT > 0) {//attack
			attackT--;
			if (m_rigidBody != null)
				m_rigidBody.velocity = new Vector2 (0, m_rigidBody.velocity.y);

			if (m_itemInfo) {
				m_itemInfo.setAniStatus (3);
			}

			if (attackT == 1) {
				if (m_ani) {
					m_ani.SetBool ("attack", false);
				}
				if (m_itemInfo) {
					m_itemInfo.setAniStatus (0);
				}
			}
			return;
		}

		// Random roaming: walk straight toward m_targetPos by m_speed per tick, and stand when it
		// is reached or the way is blocked. The stand end picks the next leg.
		if (m_moveType == 12) {//random
			// No leg yet (the sentinel value): pick the first one from the current position.
			if (m_targetPos == new Vector2 (0, 0)) {
				m_targetAngle += Random.Range (0, 90) - 45 + 270;
				m_targetPos = new Vector2 (transform.position.x, transform.position.y) + GDataClassScript.Instance.getLinePosByAngle (m_moveR, m_targetAngle);
			}
			if (m_target && m_moveToTargetInOtherMode>0) {//attack in Tiled
				if (GDataClassScript.Instance.getLineLen(transform.position.x,transform.position.y,m_target.transform.position.x,m_target.transform.position.y)<m_moveToTargetInOtherMode) {
					RaycastHit2D[] hit;
					Vector2 vec = new Vector2 ();
					// Line of sight to the target through ground, box, dbox, bground and enemy
					// layers; any solid collider other than this enemy blocks the chase.
					hit = Physics2D.LinecastAll ( new Vector2 (transform.position.x, transform.position.y),new Vector2 (m_target.transform.position.x, m_target.transform.position.y), 
						(1 << LayerMask.NameToLayer ("ground")) 
						| (1 << LayerMask.NameToLayer ("box")) 
						| (1 << LayerMask.NameToLayer ("dbox")) 
						| (1 << LayerMask.NameToLayer ("bground"))
						| (1 << LayerMask.NameToLayer ("enemy")));
					float minLen = 40;
					bool hitThing = false;
					foreach (RaycastHit2D _hit in hit) {
						if (_hit) {
							if (!_hit.collider.isTrigger && _hit.collider.gameObject != this.gameObject) {
								hitThing = true;
								break;
							}
						}
					}
					if (!hitThing) {
						m_targetPos = new Vector2 (m_target.transform.position.x, m_target.transform.position.y);
					}
				}
			}

			Vector2 curPos = new Vector2 (transform.position.x, transform.position.y);
			// Arrival is taken as within 0.1 units, since fixed steps rarely land exactly on the
			// point.
			if (Vector2.Distance (curPos, m_targetPos) < 0.1f) {
				standT = standTime;

			} else {
				float a = GDataClassScript.Instance.getLineAngle (transform.position.x, transform.position.y, m_targetPos.x, m_targetPos.y);
				Vector2 changeP = GDataClassScript.Instance.getLinePosByAngle (m_speed, a);
				if (m_mapInfo == null) {
					m_mapInfo = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ();
				}
				// Looks up the tile the step would land in by integer division: x = 3.7 with tile
				// width 1 gives column 3. A water tile stops the step and starts a stand instead.
				DrawableItemScript info = m_mapInfo.getTiledInfo ((int)((transform.position.x + changeP.x) / m_mapInfo.m_tiledWdith), (int)((transform.position.y + changeP.y) / m_mapInfo.m_tiledHeight));
				if (info && info.m_type == "water") {
					standT = standTime;
					return;
				}

				transform.position += new Vector3 (changeP.x, changeP.y, 0);


				// The allowed area is [0, tileWidth × mapWidth) by [0, tileHeight × mapHeight);
				// leaving it starts a stand, and the step just taken is kept.
				if (transform.position.x < 0 || transform.position.x >= m_mapInfo.m_tiledWdith * m_mapInfo.m_width || 
					transform.position.y < 0 || transform.position.y >= m_mapInfo.m_tiledHeight * m_mapInfo.m_height) {
					standT = standTime;
					return;
				}

				// Faces the target when there is one, otherwise the point it walks to.
				if (m_target) {//flip
					if (transform.position.x > m_target.transform.position.x) {
						faceT = -1;
					} else {
						faceT = 1;
					}
				} else {
					if (m_targetPos.x > transform.position.x) {
						faceT = 1;
					} else {
						faceT = -1;
					}
				}
				Flip (faceT);
			}
			return;
		}

		// Tile-by-tile movement. With no tile chosen it plans one step on a walkability grid;
		// otherwise it glides toward the chosen tile's centre, then stands 30 ticks and plans
		// again. The player is looked up by name every tick.
		if (m_moveType == 13) {//player nearby，from and to in map

			m_target = GameObject.Find ("Player");
			if (m_target == null) {
				return;
			}

			if (m_targetPos == new Vector2 (0, 0)) {
				// Forces the pause between tile steps to 30 ticks for this mode.
				standTime = 30;
				//find way
				if (m_mapInfo == null) {
					m_mapInfo = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ();
				}

				Point cur = new Point ();
				cur.x = (int)(transform.position.x / m_mapInfo.m_tiledWdith);
				cur.y = (int)(transform.position.y / m_mapInfo.m_tiledHeight);

				Point target = new Point ();
				target.x = (int)(m_target.transform.position.x / m_mapInfo.m_tiledWdith);
				target.y = (int)(m_target.transform.position.y / m_mapInfo.m_tiledHeight);

				Point monsterOut = new Point ();
				monsterOut.x = m_itemInfo.m_startTiledX;
				monsterOut.y = m_itemInfo.m_startTiledY;

				int width = m_mapInfo.m_width;
				int height = m_mapInfo.m_height;

				if (m_findWay == null) {
					m_findWay = this.gameObject.AddComponent<FindWayScript> ();
				}
				// R is indexed [y, x]. In the first pass only tiles marked "f" are walkable (1);
				// the enemy's own cell and the player's cell are forced to 1 so the path can start
				// and end there.
				m_findWay.R = new byte[height, width];
				m_findWay.m_width = width;
				m_findWay.m_height = height;

				for (int x = 0; x < m_findWay.m_width; x++) {
					for (int y = 0; y < m_findWay.m_height; y++) {
						DrawableItemScript tmpInfo = m_mapInfo.getTiledInfo (x, y);
						if (tmpInfo && tmpInfo.m_resSceneIndex == "f") {//nothing
							m_findWay.R [y, x] = 1;
						} else {
							m_findWay.R [y, x] = 0;
						}
					}
				}
				m_findWay.R [cur.y, cur.x] = 1;
				m_findWay.R [target.y, target.x] = 1;

				//first mode
				int mode = 0;//0 none 1  target 2 monsterout
				// Mode 1 (chase) needs the player within m_activeRangeByTiled tiles on both axes
				// and a path to it. Otherwise mode 2 rebuilds the grid with "e" tiles also
				// walkable and tries to path back to the enemy's start tile. With neither, it
				// stays put.
				if (Mathf.Abs (cur.x - target.x) <= m_activeRangeByTiled && Mathf.Abs (cur.y - target.y) <= m_activeRangeByTiled
					&& m_findWay.FindWay (cur, target) != null) {
					mode = 1;
				} else {//second mode
					for (int x = 0; x < m_findWay.m_width; x++) {
						for (int y = 0; y < m_findWay.m_height; y++) {
							DrawableItemScript tmpInfo = m_mapInfo.getTiledInfo (x, y);
							if (tmpInfo) {

								if (tmpInfo.m_resSceneIndex == "e" || tmpInfo.m_resSceneIndex == "f") {//nothing
									m_findWay.R [y, x] = 1;	
									continue;
								}
							}
							{
								m_findWay.R [y, x] = 0;	
							}
						}
					}
					m_findWay.R [cur.y, cur.x] = 1;
					m_findWay.R [monsterOut.y, monsterOut.x] = 1;
					if (m_findWay.FindWay (cur, monsterOut) != null) {
						mode = 2;
					}
				}
				if (mode == 0) {
					return;
				}

				// Scans only the four side neighbours: the centre and the diagonals (both x and y
				// differ) are skipped, as are cells off the map.
				for (int x = cur.x - 1; x <= cur.x + 1; x++) {
					for (int y = cur.y - 1; y <= cur.y + 1; y++) {
						if (x == cur.x && y == cur.y) {
							continue;
						}
						if (x != cur.x && y != cur.y) {
							continue;
						}
						if (x < 0 || x >= m_mapInfo.m_width) {
							continue;
						}
						if (y < 0 || y >= m_mapInfo.m_height) {
							continue;
						}

						// The player is next door in chase mode, so attack instead of moving.
						if (mode == 1 && x == target.x && y == target.y) {//target
							PlayerScript player = m_target.GetComponent<PlayerScript> ();
							if (player) {
								startAttack ();
							}
							return;
						}
						if (mode == 2 && x == monsterOut.x && y == monsterOut.y) {
							m_mapInfo.moveItemOnTiled (this.gameObject, x, y);
							// Target is the centre of the tile: with 1×1 tiles, cell (3, 5) gives
							// (3.5, 5.5).
							m_targetPos = new Vector2 (x * m_mapInfo.m_tiledWdith + m_mapInfo.m_tiledWdith / 2, y * m_mapInfo.m_tiledHeight + m_mapInfo.m_tiledHeight / 2);
							return;
						}
						// The builder loops only write 0 and 1, so a 3 here was written by the
						// FindWay call on the fresh grid; that neighbour is taken as the next
						// step.
						if (m_findWay.R [y, x] == 3) {
							m_mapInfo.moveItemOnTiled (this.gameObject, x, y);
							m_targetPos = new Vector2 (x * m_mapInfo.m_tiledWdith + m_mapInfo.m_tiledWdith / 2, y * m_mapInfo.m_tiledHeight + m_mapInfo.m_tiledHeight / 2);
							return;
						}
					}
				}

			} else {
				Vector2 curPos = new Vector2 (transform.position.x, transform.position.y);
				if (Vector2.Distance (curPos, m_targetPos) < 0.1f) {
					m_tiledMoving = false;
					standT = standTime;
					// Resetting to the sentinel makes the next tick after the stand plan again.
					m_targetPos = new Vector2 (0, 0);
				} else {
					m_tiledMoving = true;
					float a = GDataClassScript.Instance.getLineAngle (transform.position.x, transform.position.y, m_targetPos.x, m_targetPos.y);
					Vector2 changeP = GDataClassScript.Instance.getLinePosByAngle (m_speed, a);
					if (m_mapInfo == null) {
						m_mapInfo = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ();
					}
					DrawableItemScript info = m_mapInfo.getTiledInfo ((int)((transform.position.x + changeP.x) / m_mapInfo.m_tiledWdith), (int)((transform.position.y + changeP.y) / m_mapInfo.m_tiledHeight));
					if (info && info.m_type == "water") {
						standT = standTime;
						return;
					}
					transform.position += new Vector3 (changeP.x, changeP.y, 0);
					// Ties z to y (y = 20 gives z = 2), so depth follows the vertical position.
					transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.y / 10);

					if (transform.position.x < 0 || transform.position.x >= m_mapInfo.m_tiledWdith * m_mapInfo.m_width || 
						transform.position.y < 0 || transform.position.y >= m_mapInfo.m_tiledHeight * m_mapInfo.m_height) {
						standT = standTime;
						return;
					}

					if (m_targetPos.x > transform.position.x) {
						faceT = 1;
					} else {
						faceT = -1;
					}
					Flip (faceT);
				}
			}
			return;
		}

		// Chases the player's current position in a straight line every tick, with the same water
		// and map-bound checks as type 12.
		if (m_moveType == 14) {//squre
			if (m_target == null) {
				m_target = GameObject.Find ("Player");
			}
			if (m_target == null) {
				return;
			}
			m_targetPos = m_target.transform.position;

			Vector2 curPos = new Vector2 (transform.position.x, transform.position.y);
			if (Vector2.Distance (curPos, m_targetPos) < 0.1f) {
				standT = standTime;
				
			} else {
				float a = GDataClassScript.Instance.getLineAngle (transform.position.x, transform.position.y, m_targetPos.x, m_targetPos.y);
				Vector2 changeP = GDataClassScript.Instance.getLinePosByAngle (m_speed, a);
				if (m_mapInfo == null) {
					m_mapInfo = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ();
				}
				DrawableItemScript info = m_mapInfo.getTiledInfo ((int)((transform.position.x + changeP.x) / m_mapInfo.m_tiledWdith), (int)((transform.position.y + changeP.y) / m_mapInfo.m_tiledHeight));
				if (info && info.m_type == "water") {
					standT = standTime;
					return;
				}
				transform.position += new Vector3 (changeP.x, changeP.y, 0);
				
				
				if (transform.position.x < 0 || transform.position.x >= m_mapInfo.m_tiledWdith * m_mapInfo.m_width || 
					transform.position.y < 0 || transform.position.y >= m_mapInfo.m_tiledHeight * m_mapInfo.m_height) {
					standT = standTime;
					return;
				}
				
				if ( m_target) {//flip
					if (transform.position.x > m_target.transform.position.x) {
						faceT = -1;
					} else {
						faceT = 1;
					}
				} else {
					if (m_targetPos.x > transform.position.x) {
						faceT = 1;
					} else {
						faceT = -1;
					}
				}
				Flip (faceT);
			}
			return;
		}



		// Shared path for the remaining types: isWalking starts as 1 and each type's rules may
		// clear it and start a stand.
		int isWalking = 1;

		// Blocked by ground or a box: stand, and type 10 also reverses m_moveBack. Not blocked:
		// stand at a ledge unless the type is 3, which walks off edges.
		if (m_moveType == 1 || m_moveType == 3 || m_moveType == 5 || m_moveType == 10 || m_moveType == 11) {
			bool bLaw = isMetGroundOrBox ();
			if (bLaw) {//stand and flip
				isWalking = 0;
				standT = standTime;
				if (m_moveType == 10) {
					if (m_moveBack == 0)
						m_moveBack = 1;
					else
						m_moveBack = 0;
				}
			}
			if (!bLaw) {//walk
				if (iCanWalkOnround == 0 && m_moveType != 3) {//nothing
					isWalking = 0;
					standT = standTime;
				}
				// Type 10 patrols between startX - m_moveR and startX. Crossing either end stands
				// it and sets m_moveBack, so the extra step at the stand end heads back inside.
				if (m_moveType == 10) {//stop and trun by LR
					if (this.transform.position.x < m_startPos.x - m_moveR) {
						isWalking = 0;
						standT = standTime;
						m_moveBack = 1;
					}
					if (this.transform.position.x > m_startPos.x) {
						isWalking = 0;
						standT = standTime;
						m_moveBack = 0;
					}
				}
				// Type 11 checks only the bound it is walking toward, using faceT; its stand-end
				// flip then turns it around.
				if (m_moveType == 11) {//stop and turn
					if (faceT < 0) {
						if (this.transform.position.x < m_startPos.x - m_moveR) {
							isWalking = 0;
							standT = standTime;
							m_moveBack = 1;
						}
					}
					if (faceT > 0) {
						if (this.transform.position.x > m_startPos.x) {
							isWalking = 0;
							standT = standTime;
							m_moveBack = 0;
						}							
					}


				}
			}
		}

		if (m_moveType == 0) {
			isWalking = 0;
		}

		// Type 2 walks off ledges but still stands at walls.
		if (m_moveType == 2) {
			if (!isMetGroundOrBox ()) {
				isWalking = 1;
			} else {
				standT = standTime;
				isWalking = 0;
			}
		}

		if (m_moveType == 4) {
			isWalking = 1;
		}

		// Angle is taken from a point 1 unit above the target to this enemy. Negating the step's y
		// moves the enemy vertically toward that point. The x step uses only its size, negated, so
		// the horizontal direction follows the object's local axis after updateFace.
		if (m_moveType == 6) {//player go
			if (m_target) {
				float a = GDataClassScript.Instance.getLineAngle (m_target.transform.position.x, m_target.transform.position.y + 1, transform.position.x, transform.position.y);
				Vector2 changeP = GDataClassScript.Instance.getLinePosByAngle (m_speed, a);
				if (m_target.transform.position.x > transform.position.x) {//flip
					faceT = 1;
				} else {
					faceT = -1;
				}
				updateFace ();

				this.transform.Translate (new Vector3 (Mathf.Abs (changeP.x) * -1, changeP.y * -1, 0));
			}
			isWalking = 0;
		}

		// Jump types only move through forces; touching ground starts a stand, and the stand end
		// applies the jump.
		if (m_moveType == 7 || m_moveType == 8 || m_moveType == 9) {//jump
			if (isFrist == 1) {
				standT = standTime;
			}
			isWalking = 0;
		}


		// One step of m_speed per tick along the local x axis; the default speed from
		// configAttribute is 0.02 × (1 + speedR).
		if (isWalking == 1) {

			Vector3 posInit = this.transform.position;
			if (m_moveType == 11) {
				this.transform.Translate (new Vector3 (this.m_speed * this.resFace, 0, 0));
			} else {
				if (m_moveBack == 1) {
					this.transform.Translate (new Vector3 (this.m_speed * this.resFace * -1, 0, 0));
				} else {
					this.transform.Translate (new Vector3 (this.m_speed * this.resFace, 0, 0));
				}
			}
			if (m_moveType == 4) {
				// Type 4 replaces y with the wave around the start height and sets z to 0.
				this.transform.position = new Vector3 (this.transform.position.x, m_startPos.y + Mathf.Cos (360 * (this.transform.position.x - m_startPos.x) / m_flyRa) * m_flyRb, 0);
			}

			if (m_mapInfo == null) {
				m_mapInfo = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ();
			}

			// Stepping while the item's own type is "water" undoes this tick's step and starts a
			// stand.
			if (m_itemInfo) {//in some tiled
				if (m_itemInfo.m_type == "water") {
					standT = standTime;
					this.transform.position = posInit;
				}
			}


			if (m_ani) {
				m_ani.SetBool ("walk", true);
			}
			// Status 1 is walking on ground and 2 is in the air, where the rigid body's velocity
			// is copied to the item for its animation; status 0 is idle.
			if (m_itemInfo) {
				if (isFrist == 1) {//on ground
					m_itemInfo.setAniStatus (1);
				} else {//in air
					m_itemInfo.setAniStatus (2);
					if (m_rigidBody == null)
						m_rigidBody = base.gameObject.GetComponent<Rigidbody2D> ();
					if (m_rigidBody) {
						m_itemInfo.m_curSpeed = m_rigidBody.velocity;
					}
				}
			}
		} else {
			if (m_ani) {
				m_ani.SetBool ("walk", false);

			}
			if (m_itemInfo) {
				if (isFrist == 1) {//on ground
					m_itemInfo.setAniStatus (0);
				} else {//in air
					m_itemInfo.setAniStatus (2);
					if (m_rigidBody == null)
						m_rigidBody = base.gameObject.GetComponent<Rigidbody2D> ();
					if (m_rigidBody) {
						m_itemInfo.m_curSpeed = m_rigidBody.velocity;
					}
				}
			}
		}
	}


	/// <summary>
	/// Animation event ending the intro freeze: 1 makes the next tick thaw the animator and set
	/// stillT to -1.
	/// </summary>
	void onShowAniEnd(){
		Debug.Log ("onShowAniEnd");
		stillT = 1;
	}

	/// <summary>
	/// Turns the enemy to face the other way.
	/// </summary>
	void onStandATime ()
	{
		faceT = faceT * -1;
		Flip (faceT);
		Animator ani = GetComponent<Animator> ();
	}

	/// <summary>
	/// Melee hit through an animation event: spawns the flash at the target's position plus the
	/// mirrored offset, then damages the target with this enemy as the source. If that leaves the
	/// target's hp at 0 or below, the target is dropped and this enemy's hp bar is destroyed.
	/// </summary>
	public void onAttack ()
	{
		if (m_target) {
			ItemCommonScript slugInfo = m_target.GetComponent<ItemCommonScript> ();
			if (slugInfo) {
				if (gunfire) {
					GameObject gunfireObj = (GameObject)Object.Instantiate (gunfire, new Vector3 (m_target.transform.position.x + this.gunPosAddr.x * this.faceT, m_target.transform.position.y + this.gunPosAddr.y, this.transform.position.z + this.gunPosAddr.z), new Quaternion ());
					// Copies the prefab's world scale as a local scale.
					gunfireObj.transform.localScale = gunfire.transform.lossyScale;

					if (gunfireRotate) {
						if (faceT > 0) {
							gunfireObj.transform.Rotate (new Vector3 (0, 0, -180));
						} else {
							gunfireObj.transform.Rotate (new Vector3 (0, 0, 180));
						}
					} else {
						// Without rotation, a left-facing flash is mirrored through its own Flip
						// if it has one, else by negating scale.x.
						if (faceT < 0) {
							ItemCommonScript gunfireItem = gunfireObj.GetComponent<ItemCommonScript> ();
							if (gunfireItem) {
								gunfireItem.faceT = faceT;
								gunfireItem.Flip (faceT);
							} else {
								Vector3 scale = gunfireObj.transform.localScale;
								scale.x *= -1;
								gunfireObj.transform.localScale = scale;
							}
						}
					}


					gunfireObj.SetActive (true);
					// Flashes remove themselves after 5 seconds.
					GameObject.Destroy (gunfireObj, 5);
				}
				float hp = slugInfo.onUnattack (this.gameObject, 0, this);

				if (hp <= 0) {//pk over
					if (m_hpBar) {
						GameObject.Destroy (m_hpBar);
						m_hpBar = null;
					}
					m_target = null;
				} else {
				}
			}
		}
	}

	/// <summary>
	/// Ends an attack. With a target still set, the next attack is queued after m_atkSpeed seconds
	/// and marked as waiting, so startAttack cannot start a second one early; attack() clears the
	/// mark. attackT = 0 frees FixedUpdate to move again.
	/// </summary>
	public void onAttackEnd ()
	{
		Debug.Log ("onAttackEnd");
		if (m_target == null) {
			m_attackinScene = 0;
		} else {

			m_tiledAttackWaiting = true;
			Invoke ("attack", m_atkSpeed);
		}


		if (m_ani) {
			m_ani.SetInteger ("status", 0);
		}
		attackT = 0;
	}

	/// <summary>
	/// Guard in front of attack(): needs a target, and in tiled mode skips the call while an attack
	/// is already queued.
	/// </summary>
	public void startAttack ()
	{
		if (m_target == null) {
			return;
		}
		if (m_moveByTiled) {
			if (m_tiledAttackWaiting) {
				return;
			}
		}
		attack ();

	}

	/// <summary>
	/// Puts the enemy in the attack state: attackT = 1000 holds FixedUpdate in the attack branch
	/// until an end event. It plays animator status 3, or the item's frame animation when there is
	/// no Animator. A target without ItemCommonScript is dropped.
	/// </summary>
	public void attack ()
	{
		if (m_target == null) {
			return;
		}
		ItemCommonScript slugInfo = m_target.GetComponent<ItemCommonScript> ();
		if (slugInfo) {
			attackT = 1000;
			m_attackinScene = 1;
			if (m_ani == null) {
				m_ani = this.gameObject.GetComponent<Animator> ();
			}
			if (m_ani) {
				m_ani.SetInteger ("status", 3);
				
			} else if (m_itemInfo && m_itemInfo.m_attackAniInfo != null) {
				m_itemInfo.setAniStatus (3);
			} else {
				
			}
		} else {
			m_attackinScene = 0;
			m_target = null;
		}
		m_tiledAttackWaiting = false;
	}

	/// <summary>
	/// Dispatcher for string events from animations: "attack" fires, "showAtkEffect" spawns a
	/// flash, "attackEnd" ends or renews the attack hold, and "destory" removes the enemy.
	/// </summary>
	public void onAniCommand (string c_command)
	{
		if (c_command == "attack") {
			onFire ();
		}
		if (c_command == "showAtkEffect") {
			if (gunfire) {
				GameObject _gunfire = (GameObject)Object.Instantiate (gunfire, new Vector3 (this.transform.position.x + this.gunPosAddr.x * this.faceT, this.transform.position.y + this.gunPosAddr.y, this.transform.position.z + this.gunPosAddr.z), new Quaternion ());
				// The flash is turned 90 degrees one way or the other by facing.
				if (faceT > 0) {
					_gunfire.transform.Rotate (new Vector3 (0, 0, -90));
				} else {
					_gunfire.transform.Rotate (new Vector3 (0, 0, 90));
				}
				_gunfire.SetActive (true);
			}
		}
		// With a target the hold is renewed (1000), so the enemy stays in the attack branch;
		// without one it is released.
		if (c_command == "attackEnd") {
			attackT = 0;
			if (m_target) {
				if (m_itemInfo) {
					m_itemInfo.setAniStatus (0);
				}
				attackT = 1000;
			}
		}

		if (c_command == "destory") {
			GameObject.Destroy (this.gameObject);
		}
	}

	/// <summary>
	/// Hands the current target to the gun so it tracks it.
	/// </summary>
	public void startLockAngle(){
		if (m_gunInfo) {
			m_gunInfo.startLockAngle(m_target);
		}
	}


	/// <summary>
	/// Releases the gun's target, then ends the attack, which may queue the next one.
	/// </summary>
	public void endLockAngle(){
		if (m_gunInfo) {
			m_gunInfo.m_target = null;
			m_gunInfo.endLockAngle();
		}

		onAttackEnd ();
	}

	/// <summary>
	/// Fires everything configured: the gun, its sound, a 5-second muzzle flash, a slug and a sword
	/// slug. Each slug takes this enemy's attack and elemental values at the moment of firing.
	/// </summary>
	public void onFire ()
	{
		if (m_gunInfo) {
			m_gunInfo.fire();
		}

		if (gunSound) {
			gunSound.Play ();
		}
		if (gunfire) {
			GameObject gunfireObj = (GameObject)Object.Instantiate (gunfire, new Vector3 (this.transform.position.x + this.gunPosAddr.x * this.faceT, this.transform.position.y + this.gunPosAddr.y, this.transform.position.z + this.gunPosAddr.z), new Quaternion ());

			if (gunfireRotate) {
				if (faceT > 0) {
					gunfireObj.transform.Rotate (new Vector3 (0, 0, -180));
				}
			}

			gunfireObj.SetActive (true);
			GameObject.Destroy (gunfireObj, 5);
		}
		if (m_slug) {
			GameObject slugObj = null;
			// A rotation of -180 about z for right-facing types 0 and 1 turns the slug to fly
			// right; the z angle is then copied to m_moveAngle.
			slugObj = (GameObject)Object.Instantiate (m_slug, new Vector3 (this.transform.position.x + this.gunPosAddr.x * this.faceT, this.transform.position.y + this.gunPosAddr.y, this.transform.position.z + this.gunPosAddr.z), new Quaternion ());
			slugObj.SetActive (true);
			if (m_attType == 0 || m_attType == 1) {
				if (faceT > 0) {
					slugObj.transform.Rotate (new Vector3 (0, 0, -180));
				}
			}
			slugObj.name = m_slug.name;
			float speed = slugObj.GetComponent<SlugCommonScript> ().m_speed;
			SlugCommonScript slugScript = slugObj.GetComponent<SlugCommonScript> ();
			if (m_attType == 0) {

			}

			if (m_attType == 1) {
				slugScript.m_speed = 0;

				Rigidbody2D _gunbody = slugObj.GetComponent<Rigidbody2D> ();
				if (_gunbody) {
					_gunbody.AddForce (new Vector2 (faceT * m_attForce.x, m_attForce.y));
				}

			}
			// The target is reset to the object named "Player" on every shot, even for types that
			// do not aim, so onAttackEnd's repeat check sees that object.
			m_target = GameObject.Find ("Player");
			if (m_attType == 2) {

				if (m_target) {
					float a = GDataClassScript.Instance.getLineAngle (slugObj.transform.position.x, slugObj.transform.position.y, m_target.transform.position.x, m_target.transform.position.y+1);
					// The angle to a point 1 unit above the player, minus 180, is applied as a
					// rotation on top of the prefab's orientation.
					a -= 180;
					
					slugObj.transform.Rotate (new Vector3 (0, 0, a));
				}
			}
			
			slugScript.m_moveAngle = slugObj.transform.eulerAngles.z;

			slugScript.m_atk = m_atk;
			slugScript.m_fireAtt = m_fireAtt;
			slugScript.m_iceAtt = m_iceAtt;
			slugScript.m_flashAtt = m_flashAtt;
			slugScript.m_poisonAtt = m_poisonAtt;
		}
		if (m_swordSlug) {
			GameObject swordSlugObj = null;
			swordSlugObj = (GameObject)Object.Instantiate (m_swordSlug, new Vector3 (this.transform.position.x + this.m_swordSlugPosAddr.x * this.faceT, this.transform.position.y + this.m_swordSlugPosAddr.y, this.transform.position.z + this.m_swordSlugPosAddr.z), new Quaternion ());


			if (faceT > 0) {
				swordSlugObj.transform.Rotate (new Vector3 (0, 0, -180));
			}

			swordSlugObj.name = m_swordSlug.name;

			// Put on the enemySlug layer so the game's collision rules for enemy shots apply to
			// it.
			swordSlugObj.layer = LayerMask.NameToLayer ("enemySlug");

			SlugCommonScript swordSlugScript = swordSlugObj.GetComponent<SlugCommonScript> ();
			float swordSlugSpeed = swordSlugScript.m_speed;

			swordSlugScript.m_moveAngle = swordSlugObj.transform.eulerAngles.z;
			
			swordSlugScript.m_atk = m_atk;
			swordSlugScript.m_fireAtt = m_fireAtt;
			swordSlugScript.m_iceAtt = m_iceAtt;
			swordSlugScript.m_flashAtt = m_flashAtt;
			swordSlugScript.m_poisonAtt = m_poisonAtt;
			
			swordSlugObj.SetActive (true);

		}

	}

	/// <summary>
	/// Touching a box, an enemy or the ground starts a stand, which turns walkers around. A slug
	/// hit is handled once on entry unless it deals damage while staying.
	/// </summary>
	void OnCollisionEnter2D (Collision2D obj)
	{
		GameObject other = obj.collider.gameObject;

		if (m_runing == 0) {
			return;
		}

		if (other.tag == "box" || other.tag == "enemy" || other.tag == "ground") {
			standT = standTime;
		}

		if (other.tag == "slug") {
			SlugCommonScript _slugInfo = other.GetComponent<SlugCommonScript> ();

			// A fixed slug does not hurt an enemy riding a ship.
			if (m_onShip && _slugInfo.m_fixed) {
				return;
			}
			if (_slugInfo && _slugInfo.m_attackWhenStay) {
				return;
			}

			if (_slugInfo) {
				// Keeps the slug's angle and info for the death and knockback handling.
				m_destroyAngle = _slugInfo.m_moveAngle;
				m_slugInfo = _slugInfo;
				onUnattack (other.gameObject, _slugInfo.m_atk, _slugInfo);
			} else {
				// An object tagged "slug" without the slug script deals 1 damage.
				onUnattack (other.gameObject, 1, null);
			}
		}
	}

	/// <summary>
	/// Slugs marked m_attackWhenStay deal damage on every stay callback. Resting against a box or
	/// the ground for more than 10 callbacks also starts a stand, so the enemy does not stay
	/// pressed into a wall.
	/// </summary>
	void OnCollisionStay2D (Collision2D obj)
	{
		GameObject other = obj.collider.gameObject;
		if (m_runing == 0) {
			return;
		}
		if (other.tag == "slug") {
			SlugCommonScript _slugInfo = other.GetComponent<SlugCommonScript> ();
			if (m_onShip && _slugInfo.m_fixed) {
				return;
			}
			if (_slugInfo && _slugInfo.m_attackWhenStay) {
				m_destroyAngle = _slugInfo.m_moveAngle;
				m_slugInfo = _slugInfo;
				onUnattack (other.gameObject, _slugInfo.m_atk, _slugInfo);
			} else {

			}
		}
		if (other.tag == "box" || other.tag == "ground") {
			m_stayT++;
			if (m_stayT > 10) {
				standT = standTime;
				m_stayT = 0;
			}
		}
	}

	/// <summary>
	/// The hp bar is parented to the main UI, not to the enemy, so it has to be destroyed here.
	/// </summary>
	void OnDestroy ()
	{
		if (m_hpBar) {
			GameObject.Destroy (m_hpBar);
			m_hpBar = null;
		}
	}

	/// <summary>
	/// The activation and attack checks come before the m_runing guard, so a dormant enemy can
	/// still be woken. Both need a solid player collider and a scene mode above 1.
	/// </summary>
	void OnTriggerEnter2D (Collider2D other)
	{

		if (m_activeTrigger && other.gameObject.tag == "Player" && other.isTrigger == false && m_itemInfo && m_itemInfo.m_sceneMode > 1) {
			// Waking removes the activation trigger and retags the enemy, so this branch runs
			// once.
			m_runing = 1;
			base.gameObject.tag = "enemy";
			GameObject.Destroy (m_activeTrigger);
			m_activeTrigger = null;
			// Types 5 and 6 lock on to the player and turn to face it.
			if (m_moveType == 5 || m_moveType == 6) {
				m_target = other.gameObject;
				if (m_target) {
					if (m_target.transform.position.x > transform.position.x && faceT < 0) {
						faceT = 1;
						Flip (faceT);
					}
					if (m_target.transform.position.x < transform.position.x && faceT > 0) {
						faceT = -1;
						Flip (faceT);
					}
				}
			}
			return;
		}
		if (m_attTrigger && other.gameObject.tag == "Player" && other.isTrigger == false && m_itemInfo && m_itemInfo.m_sceneMode > 1) {
			m_target = other.gameObject;
			if (m_moveType == 5 && m_target) {
				if (m_target.transform.position.x > transform.position.x && faceT < 0) {
					faceT = 1;
					Flip (faceT);
				}
				if (m_target.transform.position.x < transform.position.x && faceT > 0) {
					faceT = -1;
					Flip (faceT);
				}
			}

			// Sets the attack hold without calling startAttack; the animation events drive the
			// attack from here.
			attackT = 1000;
			return;
		}


		if (m_runing == 0) {
			return;
		}

		if (other.tag == "slug") {
			SlugCommonScript _slugInfo = other.GetComponent<SlugCommonScript> ();

			if (m_onShip && _slugInfo.m_fixed) {
				return;
			}

			if (_slugInfo && _slugInfo.m_attackWhenStay) {
				return;
			}

			if (_slugInfo) {
				m_destroyAngle = _slugInfo.m_moveAngle;
				m_slugInfo = _slugInfo;
				onUnattack (other.gameObject, _slugInfo.m_atk, _slugInfo);
			} else {
				onUnattack (other.gameObject, 1, null);
			}
		}
	}

	void OnTriggerStay2D (Collider2D other)
	{
		if (m_runing == 0) {
			return;
		}
		if (other.tag == "slug") {
			SlugCommonScript _slugInfo = other.GetComponent<SlugCommonScript> ();

			if (m_onShip && _slugInfo.m_fixed) {
				return;
			}

			if (_slugInfo && _slugInfo.m_attackWhenStay) {
				m_destroyAngle = _slugInfo.m_moveAngle;
				m_slugInfo = _slugInfo;
				onUnattack (other.gameObject, _slugInfo.m_atk, _slugInfo);
			} else {
			}
		}

	}

	/// <summary>
	/// The player leaving the attack trigger drops the target.
	/// </summary>
	void OnTriggerExit2D (Collider2D other)
	{
		
		if (m_attTrigger && other.gameObject.tag == "Player" && other.isTrigger == false && m_itemInfo && m_itemInfo.m_sceneMode > 1) {
			m_target = null;
			return;
		}
	}

	public void recvCollisionEnter2D (CollisionScriptItem c_other)
	{
		
	}

	public void recvCollisionExit2D (CollisionScriptItem c_other)
	{
		
	}

	/// <summary>
	/// Same waking and attack logic as OnTriggerEnter2D for triggers on child objects named
	/// "active" and "attack". In networked play it also sends the "active" command over the
	/// PhotonView.
	/// </summary>
	public void recvTriggerEnter2D (TiggerScriptItem c_other)
	{
		Collider2D other = c_other.m_other;

		if (c_other.m_obj.name == "active" && other.gameObject.tag == "Player" && other.isTrigger == false && m_itemInfo && m_itemInfo.m_sceneMode > 1) {
			m_runing = 1;

			if (GDataClassScript.Instance.m_gameMode == 1 && GetComponent<PhotonView> ()) {
				GetComponent<PhotonView> ().RPC ("runCommand", (PhotonPlayer)null, "active","");
			}


			base.gameObject.tag = "enemy";
			GameObject.Destroy (m_activeTrigger);
			m_activeTrigger = null;
			if (m_moveType == 5 || m_moveType == 6) {
				m_target = other.gameObject;
				if (m_target) {
					if (m_target.transform.position.x > transform.position.x && faceT < 0) {
						faceT = 1;
						Flip (faceT);
					}
					if (m_target.transform.position.x < transform.position.x && faceT > 0) {
						faceT = -1;
						Flip (faceT);
					}
				}
			}
			return;
		}
		if (c_other.m_obj.name == "attack") {
			if (GDataClassScript.Instance.m_userPhotonServer && GetComponent<PhotonView> ()) {
				// Sent whenever the Photon server flag is on and a view exists, before the player
				// checks below.
				GetComponent<PhotonView> ().RPC ("runCommand", (PhotonPlayer)null, "active", "");
			}

			if (other.gameObject.tag == "Player" && other.isTrigger == false && m_itemInfo && m_itemInfo.m_sceneMode > 1) {
				m_target = other.gameObject;
				if (m_moveType == 5 && m_target) {
					if (m_target.transform.position.x > transform.position.x && faceT < 0) {
						faceT = 1;
						Flip (faceT);
					}
					if (m_target.transform.position.x < transform.position.x && faceT > 0) {
						faceT = -1;
						Flip (faceT);
					}
				}
				
				// Unlike OnTriggerEnter2D, this path also starts the attack at once.
				attackT = 1000;
				startAttack ();
				return;
			}
		}


		if (other.tag == "ladder") {
		}


	}

	public void recvTriggerExit2D (TiggerScriptItem c_other)
	{
		Collider2D other = c_other.m_other;
		if (c_other.m_obj.name == "attack" && other.gameObject.tag == "Player" && other.isTrigger == false && m_itemInfo && m_itemInfo.m_sceneMode > 1) {
			m_target = null;
			return;
		}
	}

	/// <summary>
	/// Applies a hit and returns the remaining hp; a dormant or dead enemy returns 0 and takes no
	/// damage. A hit leads either to death handling or to freeze or hurt ticks, an hp-bar update,
	/// optional knockback and a hit sound.
	/// </summary>
	public override float onUnattack (GameObject c_other, float c_atk, ItemCommonScript c_slugInfo = null, string c_type = "")
	{


		if (m_runing == 0) {
			return 0;
		}

		if (m_hp <= 0) {
			return 0;
		}

		if (c_other.tag == "slug") {
			if (m_sRender == null) {
				m_sRender = base.gameObject.GetComponent<SpriteRenderer> ();
			}
			if (m_sRender) {

				SpriteRenderer renderer = m_sRender;
				// Swaps in the white material and sets setToWhite to 6 for the hit flash.
				renderer.material = m_whiteMat;
				setToWhite = 6;
			}
            if (m_unatkSound)
            {
                m_unatkSound.Play();
            }
		}

		if (m_rigidBody == null)
			m_rigidBody = GetComponent<Rigidbody2D> ();
		if (m_ani == null)
			m_ani = GetComponent<Animator> ();

		if (c_other.layer == LayerMask.NameToLayer ("superSlug")) {
			// The superSlug layer takes off 10000 hp whatever the attack value. With slug info the
			// damage comes from configItemEffect, and c_atk is not used.
			m_hp -= 10000;
		} else {
			if (c_slugInfo) {
				configItemEffect (c_slugInfo);
			} else {
				m_hp -= c_atk;
			}
		}

		// The bar is created on the first hit. It is placed above the enemy by m_size.y, or the
		// sprite height when that is 0 or less, converted to 1080-based screen coordinates, and
		// follows the enemy at that offset.
		if (m_showHpBar && m_hpBar == null) {
			GameObject newUIPictureObj = (GameObject)Resources.Load ("UIEnemyStatusBar");
			newUIPictureObj = Object.Instantiate<GameObject> (newUIPictureObj);
			if (GDataClassScript.Instance.m_mainUI) {
				newUIPictureObj.transform.parent = GDataClassScript.Instance.m_mainUI.transform;
			}
			GDataClassScript.Instance.handleUI (newUIPictureObj);
			float height = m_size.y;
			if (m_sRender == null) {
				m_sRender = base.gameObject.GetComponent<SpriteRenderer> ();
			}
			if (height <= 0 && m_sRender) {
				height = m_sRender.bounds.size.y;
			}
			newUIPictureObj.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (GDataClassScript.Instance.gameXtoScreen1080 (base.gameObject.transform.position.x), GDataClassScript.Instance.gameYtoScreen1080 (base.gameObject.transform.position.y + height));

			newUIPictureObj.GetComponentInChildren<UnityEngine.UI.Text> ().text = "LV." + m_level;
			newUIPictureObj.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);

			MoveToScriptForUI moveUI = newUIPictureObj.AddComponent<MoveToScriptForUI> ();
			moveUI.m_followObj = base.gameObject;
			moveUI.m_followAddr = new Vector2 (0, height);
			m_hpBar = newUIPictureObj;
		}

		if (m_hp <= 0) {//dead

			// Reports the kill to missions under the item's m_lid.
			MissionScript.runMisson ("clear", m_itemInfo.m_lid, 1);

			base.gameObject.tag = "dust";
			if(c_slugInfo && c_slugInfo.m_playerInfo){
				c_slugInfo.m_playerInfo.m_gunTarget = null;
			}
			// Experience is the level squared (level 5 gives 25). It goes to the slug's player,
			// and to the attacker itself when its item type is 1.
			m_expReward = m_level * m_level;
			if(m_expReward>0){
				if(c_slugInfo &&  c_slugInfo.m_playerInfo){
					c_slugInfo.m_playerInfo.onAddExp(m_expReward);
				}
				if(c_slugInfo && c_slugInfo.m_itemType == 1){
					PlayerScript pScript = (PlayerScript)c_slugInfo;
					pScript.onAddExp(m_expReward);
				}
			}

			deleteThis ();

			if(m_hpBar){
				m_hpBar.GetComponentInChildren<ProgressUIForCanvasScript>().setProgress (0,30,0);
			}
			// Removes the enemy after 5 seconds whatever killedT is set to.
			Destroy (this.gameObject, 5);

			if(!m_showRewardInAni){
				onPutReward();
				
			}


		} else {

			// Without the hurt animation, a slug with m_break > 0 freezes the enemy for m_break
			// ticks and a sourceless hit for 6. A slug with break 0 does not freeze.
			if (c_slugInfo) {			
				if (c_slugInfo.m_break > 0) {
					if (m_useUnatkAni) {
						unattackT = 100;
					} else {
						stillT = c_slugInfo.m_break;
						if (m_ani) {
							m_ani.speed = 0;
						}
					}
				}
			} else {
				if (m_useUnatkAni) {
					unattackT = 100;
				} else {
					stillT = 6;
					if (m_ani) {
						m_ani.speed = 0;
					}
				}
			}


			if (c_other && c_other.tag == "slug") {
				showUnatkEffect (c_other.transform.position, 0);
			} else {
				showUnatkEffect (this.gameObject.transform.position, 0);
			} 



			if (m_ani) {
				m_ani.SetBool ("unattack", true);
			}
			if (m_itemInfo) {
				m_itemInfo.setAniStatus (4);
			}

			// This overrides the value set above. unattackT ends as the slug's break or 6, and a
			// slug with break 0 leaves it unchanged. Freeze counts down first in FixedUpdate, then
			// the hurt hold.
			if (c_slugInfo) {
				if (c_slugInfo.m_break > 0) {
					unattackT = c_slugInfo.m_break;
				}
			} else {
				unattackT = 6;
			}

			if(m_showHpBar && m_hpBar){
				// Bar fill is the hp fraction: 15 of 20 gives 0.75.
				m_hpBar.GetComponentInChildren<ProgressUIForCanvasScript>().setProgress (m_hp/m_hpMax,-1,0);
			}

			//wallop
			if (c_slugInfo && c_slugInfo.m_wallop != 0) {
				// Knockback along the slug's direction with force m_wallop: 9 damped ticks, then
				// the damping continues until the enemy stops.
				m_inertiaT = 10;
				m_rigidBody.AddForce (GDataClassScript.Instance.getLinePosByAngle (c_slugInfo.m_wallop, c_slugInfo.m_moveAngle));
				m_inertiaFriction = 0.0004f;
			}

			if (m_unatkSound) {
				// The source is detached so it keeps playing after the enemy goes. It is destroyed
				// after 3 seconds, and after that the shared sound plays instead.
				m_unatkSound.transform.parent = null;
				m_unatkSound.Play();
				Destroy(m_unatkSound.gameObject,3);
			} else {
				GDataClassScript.Instance.m_commonUnAtkSound.Play ();
			}


			if (m_sRender == null) {
				m_sRender = base.GetComponent<SpriteRenderer> ();
			}
		}

		return m_hp;
	}

	/// <summary>
	/// Teardown on death: removes the hp bar, fires the death gun, plays a death sound, leaves the
	/// enemy manager, breaks the ship, drops the gun, then applies the death style chosen by
	/// m_destoryType.
	/// </summary>
	public override void onDeleteThis ()
	{

		if(m_hpBar){
			GameObject.Destroy(m_hpBar);
			m_hpBar = null;
		}

		if (m_gunWhenDestroy) {
			m_gunWhenDestroy.fire();
		}


		if (m_destroySound) {
			m_destroySound.transform.parent = null;
			m_destroySound.Play();
			Destroy(m_destroySound.gameObject,3);
		} else if (m_unatkSound) {
			m_unatkSound.transform.parent = null;
			m_unatkSound.Play();
			Destroy(m_unatkSound.gameObject,3);
		} else {
			GDataClassScript.Instance.m_commonUnAtkSound.Play ();
		}

		EnemyManagerCScript thisAuto = GetComponent<EnemyManagerCScript> ();
		if (thisAuto) {
			thisAuto.removeFromManager ();
		}
		this.gameObject.layer = LayerMask.NameToLayer ("dust");

		if (m_onShip) {
			EnemyShipScript shipscript = m_onShip.GetComponent<EnemyShipScript> ();
			// The ship takes 10000 damage and the enemy falls free under physics.
			shipscript.onUnattack (null, 10000);
			this.gameObject.transform.parent = null;
			m_rigidBody.isKinematic = false;
		}
		
		for (int i = 0; i < 6; i++) {
		}

		
		
		// The gun becomes loose debris: its script is removed and it falls with mass 0.3 and
		// gravity 4. It gets a force of 200 to 279 at angle 90, applied 0.5 units right of centre
		// so it spins, and is removed after 5 seconds.
		if (m_gun) {
			GameObject gun = m_gun;
			m_gun = null;
			gun.transform.parent = null;
			
			GunScript gunScript = gun.GetComponent<GunScript> ();
			if (gunScript) {
				Destroy (gunScript);
			}
			gun.tag = "dust";
			gun.layer = LayerMask.NameToLayer ("dust");
			Rigidbody2D _gunbody = gun.GetComponent<Rigidbody2D> ();
			if (_gunbody == null) {
				_gunbody = gun.AddComponent<Rigidbody2D> ();
			}
			_gunbody.mass = 0.3f;
			_gunbody.gravityScale = 4;
			
			
			Vector2 dir = GDataClassScript.Instance.getLinePosByAngle (Random.Range (200, 280), 90);
			_gunbody.AddForceAtPosition (dir, new Vector2 (this.transform.position.x + 0.5f, this.transform.position.y + 0.1f), ForceMode2D.Force);
			gun.AddComponent<SimGroundScript> ().setLen (1, 0.5f);

			gun.GetComponent<SimGroundScript> ().loadShadow ();

			Destroy (gun, 5);
		}
		
		if (m_reward) {
			
		}

		// 0 destroys on the next tick. 1 waits 10000 ticks, so the 5-second Destroy from
		// onUnattack removes it first. 2 is a physics ragdoll for 100 ticks.
		if (m_destoryType == 0) {
			killedT = 0;
		}
		if (m_destoryType == 1) {
			killedT = 10000;
		}
		if (m_destoryType == 2) {
			killedT = 100;

			if (m_rigidBody) {
				m_rigidBody.isKinematic = false;
			}
			if (m_box2d) {
				m_box2d.isTrigger = false;
			}
			PolygonCollider2D[] boxs = base.gameObject.GetComponentsInChildren<PolygonCollider2D> ();
			foreach (PolygonCollider2D _box in boxs) {
				_box.isTrigger = true;
			}
		}
		// Type 3 spawns one effect, pops the body up with force 1200 (except in game mode 2) and
		// flips it upside down by making scale.y negative.
		if (m_destoryType == 3) {
			if (m_destroyEffect != null) {
				Vector2 pos = (Vector2)(this.gameObject.transform.position);

				GameObject slugEffect = (GameObject)Object.Instantiate (m_destroyEffect, new Vector3 (pos.x, pos.y, -1), this.transform.rotation);
				for (int i = 0; i < 0; i++) {//flash
					pos.x = this.transform.position.x - m_sRender.bounds.size.x / 2 + m_sRender.bounds.size.x * Random.Range (1, 100) / 100;
					pos.y = this.transform.position.y - m_sRender.bounds.size.y / 2 + m_sRender.bounds.size.y * Random.Range (1, 100) / 100;
					slugEffect = (GameObject)Object.Instantiate (m_destroyEffect, new Vector3 (pos.x, pos.y, -1), this.transform.rotation);
				}
			}
			
			if (GDataClassScript.Instance.m_gameMode != 2) {
				if (m_box2d) {
					m_box2d.isTrigger = false;
				}
				if (m_rigidBody) {
					m_rigidBody.isKinematic = false;
					m_rigidBody.AddForce (new Vector2 (0, 1200));
				}
			}
			
			
			Vector3 s = this.gameObject.transform.localScale;
			s.y = Mathf.Abs (s.y) * -1;
			this.gameObject.transform.localScale = s;
			
			killedT = 100;
		}
		// Type 4 is type 3 with the polygon colliders turned into triggers, and it moves to
		// TransparentFX instead of dust.
		if (m_destoryType == 4) {
			if (m_destroyEffect != null) {
				Vector2 pos = (Vector2)(this.gameObject.transform.position);
				Object.Instantiate (m_destroyEffect, new Vector3 (pos.x, pos.y, -1), this.transform.rotation);
				for (int i = 0; i < 0; i++) {//flash
					pos.x = this.transform.position.x - m_sRender.bounds.size.x / 2 + m_sRender.bounds.size.x * Random.Range (1, 100) / 100;
					pos.y = this.transform.position.y - m_sRender.bounds.size.y / 2 + m_sRender.bounds.size.y * Random.Range (1, 100) / 100;
					GameObject slugEffect = (GameObject)Object.Instantiate (m_destroyEffect, new Vector3 (pos.x, pos.y, -1), this.transform.rotation);
				}
			}
			
			if (GDataClassScript.Instance.m_gameMode != 2) {
				if (m_box2d) {
					m_box2d.isTrigger = false;
				}
				PolygonCollider2D[] boxs = base.gameObject.GetComponentsInChildren<PolygonCollider2D> ();
				foreach (PolygonCollider2D _box in boxs) {
					_box.isTrigger = true;
				}
				if (m_rigidBody) {
					m_rigidBody.isKinematic = false;
					m_rigidBody.AddForce (new Vector2 (0, 1200));
				}
			}
			
			this.gameObject.layer = LayerMask.NameToLayer ("TransparentFX");
			
			Vector3 s = this.gameObject.transform.localScale;
			s.y = Mathf.Abs (s.y) * -1;
			this.gameObject.transform.localScale = s;
			killedT = 100;
		}
		// Type 5 shows dust and removes the enemy at once.
		if (m_destoryType == 5) {
			showDust (null);
			destroyThis ();		
		}
		
		if (m_destoryType != 4) {
			this.gameObject.layer = LayerMask.NameToLayer ("dust");
		}
	}

	/// <summary>
	/// "quick" mode sets m_walkHight to 3; other modes change nothing.
	/// </summary>
	public override void setModeTo(string c_mode){
		if(c_mode == "quick"){
			m_walkHight = 3;
		}
	}


	/// <summary>
	/// Attack growth per level; attackBase uses it as its power base.
	/// </summary>
	public static float getLevelR(){
		return 1.1f;
	}

	/// <summary>
	/// Facing comes from the map item: direction 0 gives faceT -1, anything else or no item gives
	/// 1.
	/// </summary>
	public void updateItemInfo(){
		DrawableItemScript mapEditor = this.gameObject.GetComponent<DrawableItemScript> ();
		m_itemInfo = mapEditor;
		if (mapEditor && mapEditor.m_direction == 0) {
			faceT = -1;
		} else {
			faceT = 1;
		}
		Flip (faceT);
	}

	/// <summary>
	/// Derives stats from the level. At level 10: hpMax = 1.05^10 × 10 ≈ 16.3, times (1 + hpR),
	/// never below 1. attackBase = 1.1^10 × 1.9 ≈ 4.93, and atk = (atkR + 1) × base, ≈ 9.86 with
	/// atkR 1. Elemental attacks are each ratio times base. Speed is 0.02 × (1 + speedR) per tick.
	/// </summary>
	public void configAttribute ()
	{

		m_hpMax = Mathf.Pow (1.05f, m_level) * 10;
		m_hpMax += m_hpMax * m_hpR;
		if (m_hpMax < 1) {
			m_hpMax = 1;
		}
		m_hp = m_hpMax;
		
		m_mpMax = Mathf.Pow (1.05f, m_level) * 10;
		m_mpMax += m_mpMax * m_mpR;
		m_mp = m_mpMax;
		
		float attackBase = Mathf.Pow (getLevelR(), m_level) * 10 * 0.19f;
		
		m_atk = m_atkR * attackBase + attackBase;
		
		m_int = m_intR * attackBase;
		
		m_fireAtt = m_fireAttR * attackBase;
		m_flashAtt = m_flashAttR * attackBase;
		m_poisonAtt = m_poisonAttR * attackBase;
		m_iceAtt = m_iceAttR * attackBase;
		m_speed = 0.02f + 0.02f * m_speedR;
	}


	/// <summary>
	/// Starts the enemy. An enemy with an activation trigger stays dormant until touched, except
	/// type 13, which always runs. m_startPos anchors the patrol bounds and fly wave, and hp and mp
	/// are refilled.
	/// </summary>
	public void startRun(){
		DrawableItemScript mapEditor = this.gameObject.GetComponent<DrawableItemScript> ();
		m_itemInfo = mapEditor;
		if (mapEditor && mapEditor.m_direction == 0) {
			faceT = -1;
		} else {
			faceT = 1;
		}
		Flip (faceT);
		
		
		if (m_activeTrigger == null) {
			m_runing = 1;
		}

		if (m_moveType == 13) {
			m_runing = 1;
		}

		m_startPos = transform.position;
		
		configAttribute ();
	}

	/// <summary>
	/// Stops all per-tick behaviour and hit handling until startRun or an activation trigger sets
	/// m_runing again.
	/// </summary>
	public void endRun(){
		m_runing = 0;
	}
}
