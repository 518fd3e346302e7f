/*
 * Spawns objects from up to three slots, A, B and C, inside a rectangle on a tick schedule, once
 * started by actionThis or by a Player entering its trigger. Every slot with a prefab or a
 * non-empty Lid and spawns left waits for its start tick, then spawns one object every few ticks
 * at a random point on a tile marked "f" and more than 3 units from the target. Spawned objects
 * get target, facing and mode and go to an optional EnemyManagerScript; when no slot has spawns
 * left, m_allEnter becomes 1.
 */
using UnityEngine;

public class ObjEnterScript : MonoBehaviour {

	public bool m_randomPos = true;

	/// <summary>
	/// Any nonzero value lets FixedUpdate run the schedule; actionThis sets it to 1.
	/// </summary>
	public int m_action = 0;
	public int m_actionMode = 1;
	public bool m_actionWhenTrigger = false;

	public GameObject m_target = null;

	// 怪物A出生信息
	public GameObject m_objA = null;
	/// <summary>
	/// When both are set, a non-empty m_objALid is spawned instead of the m_objA prefab.
	/// </summary>
	public string m_objALid = string.Empty;
	/// <summary>
	/// Value of m_time, in physics ticks since activation, from which this slot may spawn.
	/// </summary>
	public long m_objAStart = 0;
	/// <summary>
	/// Ticks counted since this slot's last spawn; it starts at 0, so the first spawn also waits
	/// m_objATime ticks.
	/// </summary>
	private int m_objALast = 0;
	/// <summary>
	/// Spawns left; once it reaches 0 the slot no longer keeps the spawner running.
	/// </summary>
	public int m_objACount = 1;
	public int m_objATime = 3;
	public bool m_objASetTarget = true;
	public bool m_objASetFace = true;
	public string m_objAMode = string.Empty;
	public GameObject m_objAShowEffect = null;

	// 怪物B出生信息
	public GameObject m_objB = null;
	/// <summary>
	/// Slot B fields work the same way as the slot A fields.
	/// </summary>
	public string m_objBLid = string.Empty;
	public long m_objBStart = 0;
	private int m_objBLast = 0;
	public int m_objBCount = 1;
	public int m_objBTime = 3;
	public bool m_objBSetTarget = true;
	public bool m_objBSetFace = true;
	public string m_objBMode = string.Empty;
	public GameObject m_objBShowEffect = null;

	// 怪物C出生信息
	public GameObject m_objC = null;
	/// <summary>
	/// Slot C fields work the same way as the slot A fields.
	/// </summary>
	public string m_objCLid = string.Empty;
	public long m_objCStart = 0;
	private int m_objCLast = 0;
	public int m_objCCount = 1;
	public int m_objCTime = 3;
	public bool m_objCSetTarget = true;
	public bool m_objCSetFace = true;
	public string m_objCMode = string.Empty;
	public GameObject m_objCShowEffect = null;
	
	/// <summary>
	/// Spawn rectangle corners; Start fills them from a BoxCollider2D's bounds, and actionThis with
	/// a manager replaces them with the manager's m_startPos and m_endPos.
	/// </summary>
	public Vector2 m_minPos = new Vector2();
	public Vector2 m_maxPos = new Vector2();

	/// <summary>
	/// Lets the spawner destroy its own object when finished, but only when it has no manager.
	/// </summary>
	public bool m_autoDelete = true;

	/// <summary>
	/// Physics ticks since activation; reset by Start and by each actionThis call.
	/// </summary>
	private long m_time = 0;
	/// <summary>
	/// Set to 1 once no slot has spawns left; read through isAllEnter, and it stops all further
	/// ticks.
	/// </summary>
	public int m_allEnter = 0;

	private EnemyManagerScript m_manager = null;
	private AutoMapShowScript m_mapInfo = null;

	// Use this for initialization
	void Start () {
		// Start runs before this object's first FixedUpdate; if actionThis was called earlier,
		// these collider bounds replace the manager's area and m_time is zeroed again.
		BoxCollider2D t_collider = this.GetComponent<BoxCollider2D>();
		if (t_collider) {
			m_minPos.x = t_collider.bounds.min.x;
			m_minPos.y = t_collider.bounds.min.y;
			m_maxPos.x = t_collider.bounds.max.x;
			m_maxPos.y = t_collider.bounds.max.y;
		}
		m_time = 0;
	}

	/// <summary>
	/// Starts or restarts the schedule: m_time goes back to 0 but spawn counts and per-slot tick
	/// counters are kept, so a later call only shifts the start ticks. A null manager keeps the
	/// current area, target and any manager set earlier.
	/// </summary>
	public void actionThis(EnemyManagerScript c_manager){
		if (c_manager) {
			m_manager = c_manager;
			m_minPos = c_manager.m_startPos;
			m_maxPos = c_manager.m_endPos;
			if(m_target == null){
				m_target = m_manager.m_target;
			}
		}
		m_action = 1;
		m_time = 0;
	}

	public int isAllEnter(){
		return m_allEnter;
	}

	void FixedUpdate () {
		if (m_action != 0) {
			if(m_allEnter == 0){
				m_time++;
				bool t_flag = false;
				if (m_objA || (m_objALid != null && m_objALid.Length > 0)) {
					if(m_objACount > 0){
						// Worked timing: with m_objAStart 0 and m_objATime 3, m_objALast reaches 3
						// on tick 4, so spawns happen at m_time 4, 7, 10 and so on until
						// m_objACount is used up.
						if( m_time >= m_objAStart){
							if(m_objALast >= m_objATime){
								// The map component is looked up by name on the first spawn of any
								// slot and kept for all slots.
								if(m_mapInfo == null){
									m_mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
								}

								// Random.Range with ints returns 1 to 99, so each point lies 1% to
								// 99% across the area and never on its edge; this first point is
								// always overwritten in the loop below.
								Vector3 t_rndPos = new Vector3(m_minPos.x + (m_maxPos.x - m_minPos.x)*Random.Range(1,100)/100f, m_minPos.y + (m_maxPos.y - m_minPos.y)*Random.Range(1,100)/100f, -1);

								int t_time = 0;
								// Up to 50 tries for a point more than 3 units from the target
								// (with no target the distance test always passes) that also sits
								// on a tile whose m_resSceneIndex is "f".
								while(t_time ++ < 50){
									t_rndPos = new Vector3(m_minPos.x + (m_maxPos.x - m_minPos.x)*Random.Range(1,100)/100f, m_minPos.y + (m_maxPos.y - m_minPos.y)*Random.Range(1,100)/100f, -1);

									Vector2 t_atMidPos = new Vector2(t_rndPos.x, t_rndPos.y);
									float t_dis = 100;
									if(m_target){
										t_dis = Vector2.Distance(new Vector2(m_target.transform.position.x, m_target.transform.position.y), t_atMidPos);
									}
									DrawableItemScript t_scene = m_mapInfo.getTiledInfoByPos(t_rndPos.x, t_rndPos.y);
									if(t_dis > 3 && t_scene && (t_scene.m_resSceneIndex == "f")){
										break;
									}
								}
								// On failure the whole FixedUpdate returns: this slot neither
								// spawns nor advances its counter, later slots are skipped this
								// tick, and the attempt repeats next tick.
								if(t_time >= 50){
									return;
								}
								
								// With random placement off the spawn goes at the spawner's own
								// position, yet a valid random point must still be found first.
								if(m_randomPos == false){
									t_rndPos = transform.gameObject.transform.position;
								}
								// Each spawn gets a z offset from the remaining count, e.g. counts
								// 3, 2, 1 give 0.003, 0.002, 0.001, so successive spawns do not
								// share a depth.
								t_rndPos += new Vector3(0, 0, 0.001f*m_objACount);

								GameObject t_enemy = null;
								// With a show effect, the effect object is spawned and handed the
								// Lid with show type "put"; otherwise the map creates the Lid's
								// object directly.
								if(m_objALid != null && m_objALid.Length > 0){
									if(m_objAShowEffect){
										t_enemy = (GameObject) Instantiate(m_objAShowEffect, t_rndPos, transform.rotation);
										ItemCommonScript t_com = t_enemy.GetComponent<ItemCommonScript>();
										t_com.m_rewardLid = m_objALid;
										t_com.m_rewardShowType = "put";
									}else{
										t_enemy = m_mapInfo.putObjectToScene(m_objALid, t_rndPos);
									}

								}else if(m_objA){
									// Prefab spawns use the spawner's rotation and receive a
									// startRun message, which they may ignore.
									t_enemy = (GameObject) Instantiate(m_objA, t_rndPos, transform.rotation);
									t_enemy.SendMessage("startRun", SendMessageOptions.DontRequireReceiver);
								}
								
								m_objALast = 0;
								m_objACount --;

								// The ItemCommonScript may sit on the spawned root or on one of
								// its children.
								ItemCommonScript t_item = t_enemy.GetComponent<ItemCommonScript>();
								if(t_item == null){
									t_item = t_enemy.GetComponentInChildren<ItemCommonScript>();
								}
								if(t_item){
									if(m_objASetTarget && m_target){
										t_item.m_target = m_target;
										if(m_objASetFace){
											// Facing depends on the spawner's x, not the spawned
											// object's: 1 when the spawner is left of the target,
											// otherwise -1.
											if(transform.position.x < m_target.transform.position.x){
												t_item.faceT = 1;
											}else{
												t_item.faceT = -1;
											}
											t_item.updateFace();
										}
									}
									if(m_objAMode.Length > 0){
										t_item.setModeTo(m_objAMode);
									}
								}
								
								// Spawned objects are registered with the manager only when one
								// was given to actionThis.
								if(m_manager){
									m_manager.addEnemy(t_enemy);
								}
							}
							// Counts every eligible tick, including the one that just spawned and
							// reset it to 0.
							m_objALast ++;
						}
						// A slot with spawns left keeps the spawner running; the tick that uses
						// the last spawn already counts as finished.
						if(m_objACount > 0) t_flag = true;
					}
				}
				// Slot B repeats slot A's steps with its own fields, after slot A in the same
				// tick.
				if (m_objB || (m_objBLid != null && m_objBLid.Length > 0)) {
					if(m_objBCount > 0){
						if( m_time >= m_objBStart){
							if(m_objBLast >= m_objBTime){
								if(m_mapInfo == null){
									m_mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
								}
								
								
								Vector3 t_rndPos = new Vector3(m_minPos.x + (m_maxPos.x - m_minPos.x)*Random.Range(1,100)/100f, m_minPos.y + (m_maxPos.y - m_minPos.y)*Random.Range(1,100)/100f, -1);
								
								int t_time = 0;
								while(t_time ++ < 50){
									t_rndPos = new Vector3(m_minPos.x + (m_maxPos.x - m_minPos.x)*Random.Range(1,100)/100f, m_minPos.y + (m_maxPos.y - m_minPos.y)*Random.Range(1,100)/100f, -1);
									
									Vector2 t_atMidPos = new Vector2(t_rndPos.x, t_rndPos.y);
									float t_dis = 100;
									if(m_target){
										t_dis = Vector2.Distance(new Vector2(m_target.transform.position.x, m_target.transform.position.y), t_atMidPos);
									}
									DrawableItemScript t_scene = m_mapInfo.getTiledInfoByPos(t_rndPos.x, t_rndPos.y);
									if(t_dis > 3 && t_scene && (t_scene.m_resSceneIndex == "f")){
										break;
									}
								}
								if(t_time >= 50){
									return;
								}
								if(m_randomPos == false){
									t_rndPos = transform.gameObject.transform.position;
								}
								t_rndPos += new Vector3(0, 0, 0.001f*m_objBCount);
								
								GameObject t_enemy = null;
								if(m_objBLid != null && m_objBLid.Length > 0){
									if(m_objBShowEffect){
										t_enemy = (GameObject) Instantiate(m_objBShowEffect, t_rndPos, transform.rotation);
										ItemCommonScript t_com = t_enemy.GetComponent<ItemCommonScript>();
										t_com.m_rewardLid = m_objBLid;
										t_com.m_rewardShowType = "put";
									}else{
										t_enemy = m_mapInfo.putObjectToScene(m_objBLid, t_rndPos);
									}
									
								}else if(m_objB){
									t_enemy = (GameObject) Instantiate(m_objB, t_rndPos, transform.rotation);
									t_enemy.SendMessage("startRun", SendMessageOptions.DontRequireReceiver);
								}
								
								m_objBLast = 0;
								m_objBCount --;

								ItemCommonScript t_item = t_enemy.GetComponent<ItemCommonScript>();
								if(t_item == null){
									t_item = t_enemy.GetComponentInChildren<ItemCommonScript>();
								}
								if(t_item){
									if(m_objBSetTarget && m_target){
										t_item.m_target = m_target;
										if(m_objBSetFace){
											if(transform.position.x < m_target.transform.position.x){
												t_item.faceT = 1;
											}else{
												t_item.faceT = -1;
											}
											t_item.updateFace();
										}
									}
									if(m_objBMode.Length > 0){
										t_item.setModeTo(m_objBMode);
									}
								}
								
								if(m_manager){
									m_manager.addEnemy(t_enemy);
								}
							}
							m_objBLast ++;
						}
						if(m_objBCount > 0) t_flag = true;
					}
				}
				// Slot C repeats the same steps last in each tick.
				if (m_objC || (m_objCLid != null && m_objCLid.Length > 0)) {
					if(m_objCCount > 0){
						if( m_time >= m_objCStart){
							if(m_objCLast >= m_objCTime){
								if(m_mapInfo == null){
									m_mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
								}
								
								
								Vector3 t_rndPos = new Vector3(m_minPos.x + (m_maxPos.x - m_minPos.x)*Random.Range(1,100)/100f, m_minPos.y + (m_maxPos.y - m_minPos.y)*Random.Range(1,100)/100f, -1);
								
								int t_time = 0;
								while(t_time ++ < 50){
									t_rndPos = new Vector3(m_minPos.x + (m_maxPos.x - m_minPos.x)*Random.Range(1,100)/100f, m_minPos.y + (m_maxPos.y - m_minPos.y)*Random.Range(1,100)/100f, -1);
									
									Vector2 t_atMidPos = new Vector2(t_rndPos.x, t_rndPos.y);
									float t_dis = 100;
									if(m_target){
										t_dis = Vector2.Distance(new Vector2(m_target.transform.position.x, m_target.transform.position.y), t_atMidPos);
									}
									DrawableItemScript t_scene = m_mapInfo.getTiledInfoByPos(t_rndPos.x, t_rndPos.y);
									if(t_dis > 3 && t_scene && (t_scene.m_resSceneIndex == "f")){
										break;
									}
								}
								if(t_time >= 50){
									return;
								}
								
								if(m_randomPos == false){
									t_rndPos = transform.gameObject.transform.position;
								}
								t_rndPos += new Vector3(0, 0, 0.001f*m_objCCount);
								
								GameObject t_enemy = null;
								if(m_objCLid != null && m_objCLid.Length > 0){
									if(m_objCShowEffect){
										t_enemy = (GameObject) Instantiate(m_objCShowEffect, t_rndPos, transform.rotation);
										ItemCommonScript t_com = t_enemy.GetComponent<ItemCommonScript>();
										t_com.m_rewardLid = m_objCLid;
										t_com.m_rewardShowType = "put";
									}else{
										t_enemy = m_mapInfo.putObjectToScene(m_objCLid, t_rndPos);
									}
									
								}else if(m_objC){
									t_enemy = (GameObject) Instantiate(m_objC, t_rndPos, transform.rotation);
									t_enemy.SendMessage("startRun", SendMessageOptions.DontRequireReceiver);
								}
								
								m_objCLast = 0;
								m_objCCount --;
								
								ItemCommonScript t_item = t_enemy.GetComponent<ItemCommonScript>();
								if(t_item == null){
									t_item = t_enemy.GetComponentInChildren<ItemCommonScript>();
								}
								if(t_item){
									if(m_objCSetTarget && m_target){
										t_item.m_target = m_target;
										if(m_objCSetFace){
											if(transform.position.x < m_target.transform.position.x){
												t_item.faceT = 1;
											}else{
												t_item.faceT = -1;
											}
											t_item.updateFace();
										}
									}
									if(m_objCMode.Length > 0){
										t_item.setModeTo(m_objCMode);
									}
								}
								if(m_manager){
									m_manager.addEnemy(t_enemy);
								}
							}
							m_objCLast ++;
						}
						if(m_objCCount > 0) t_flag = true;
					}
				}
				// With a manager present the object is kept even when m_autoDelete is set;
				// completion is reported only through m_allEnter.
				if(t_flag == false){
					if(m_manager == null && m_autoDelete){
						Destroy (this.gameObject);
					}
					m_allEnter = 1;
				}
			}
		}
	}

	/// <summary>
	/// Only objects tagged Player start the spawner, and only when m_actionWhenTrigger is set; each
	/// entry makes that object the target and restarts m_time.
	/// </summary>
	public virtual void OnTriggerEnter2D(Collider2D other) {
		if(m_actionWhenTrigger == true){
			if(other.gameObject.tag == "Player"){
				m_target = other.gameObject;
				// Passing null keeps the current area and any manager set earlier.
				actionThis(null);
			}
		}
	}
}
