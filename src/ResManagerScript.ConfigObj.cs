/*
 * Builds up a game object from a JSON description: configObj takes the string dictionary stored at
 * the given index of m_list and adds and fills Unity components on the object. The work runs in
 * three stages. First, top-level "info" keys set up a DrawableItemScript, the tag and the layer.
 * Next, each entry of the "info" array is matched on its "name" and adds colliders, rigidbodies,
 * child objects, sounds and gameplay scripts. Last, more top-level keys are copied onto whatever
 * gameplay scripts the array created. Child resources come from Resources.Load, from
 * makeObjectByLid, or from new GameObjects, and are wired into fields of the receiving scripts.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;

public partial class ResManagerScript : MonoBehaviour {
	/// <summary>
	/// Configures c_obj from entry c_index of m_list. Keys are read in a fixed order. Top-level
	/// DrawableItemScript settings come first, then the array entries in array order, then the
	/// top-level overrides, then the mirror flip, and last startL. Because of this order, an array
	/// entry sees the settings above it, and the overrides see the components the array added. Many
	/// values are read with explicit JsonData casts and no Contains check, so a missing key or a
	/// value of the wrong JSON type stops the call partway through.
	/// </summary>
	private void configObj(GameObject c_obj,int c_index){
		// Each m_list entry maps string keys to string values; only "updateTime" and "info" are
		// read here.
		Dictionary<string, string> item = m_list[c_index];
	
		// Runs before any component is added below, so only scripts already on c_obj receive
		// CustStart; DontRequireReceiver keeps the call silent when none has that method.
		c_obj.SendMessage("CustStart", SendMessageOptions.DontRequireReceiver);
	
		string _strTmp = string.Empty;

		// TryGetValue leaves _strTmp null when the key is absent, which the next test catches
		// along with the empty string.
		item.TryGetValue("updateTime", out _strTmp);
		if (_strTmp != null && _strTmp.Length > 0) {
			// Get-or-add pattern, repeated for every DrawableItemScript field below, so the object
			// ends up with one shared DrawableItemScript however many keys are present.
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			// The value must be a plain integer string; long.Parse throws otherwise, and that
			// happens before "info" is read.
			_tmp.m_lastUpdate = long.Parse(_strTmp);
		}


		// Reset so a failed lookup of "info" yields null rather than the old updateTime text.
		_strTmp = string.Empty;
		item.TryGetValue("info", out _strTmp);
		// Without "info" the method ends here, so neither the resFace flip nor startL at the end
		// runs for such an entry.
		if (_strTmp==null) {
			return;
		}

		// The whole rest of the method reads this one parsed tree; the top-level keys and the
		// "array" list both live under it.
		JsonData _infoObj = JsonMapper.ToObject (_strTmp);
		if (_infoObj.Contains ("color") && _infoObj["color"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			// ToString keeps the JSON text of the value, so a number given as color becomes its
			// digits as a string.
			_tmp.m_color=(string) _infoObj["color"].ToString();
		}

		if (_infoObj.Contains ("tag") && _infoObj["tag"] != null) {
			// Unity accepts only tags defined in the project tag list, so the string must name one
			// of them.
			c_obj.tag = (string) _infoObj["tag"].ToString();
		}

		if (_infoObj.Contains ("physicsLayer") && _infoObj["physicsLayer"] != null) {
			// NameToLayer returns -1 for an unknown layer name, so the name must match a layer
			// defined in the project.
			c_obj.layer= LayerMask.NameToLayer((string)_infoObj["physicsLayer"].ToString());

		}

		if (_infoObj.Contains ("physics") && _infoObj["physics"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			// physics, canRotate, autoRotate and the other int settings below use a direct int
			// cast, so the JSON must hold an integer, not a float or a string.
			_tmp.m_physics = (int)_infoObj["physics"];
		}

		if (_infoObj.Contains ("replaceMode") && _infoObj["replaceMode"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			// replaceMode and replaceSameTypeMode must be JSON booleans for the bool cast to work.
			_tmp.m_replaceMode =(bool) _infoObj["replaceMode"];
		}

		if (_infoObj.Contains ("replaceSameTypeMode") && _infoObj["replaceSameTypeMode"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			_tmp.m_replaceSameTypeMode =(bool) _infoObj["replaceSameTypeMode"];
		}

		if (_infoObj.Contains ("canRotate") && _infoObj["canRotate"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			_tmp.m_canRotate = (int)_infoObj["canRotate"];
		}

		if (_infoObj.Contains ("autoRotate") && _infoObj["autoRotate"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			_tmp.m_autoRotate = (int)_infoObj["autoRotate"];
		}

		if (_infoObj.Contains ("canUsePenSize") && _infoObj["canUsePenSize"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			_tmp.m_canUsePenSize =(int) _infoObj["canUsePenSize"];
		}

		if (_infoObj.Contains ("canChangeDirection") && _infoObj["canChangeDirection"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			_tmp.m_canChangeDirection = (int)_infoObj["canChangeDirection"];
		}

		if (_infoObj.Contains ("holdLeft") && _infoObj["holdLeft"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			// The four hold values are set independently; an edge missing from the JSON keeps the
			// component's default.
			_tmp.m_holdLeft = (int)_infoObj["holdLeft"];
		}
		if (_infoObj.Contains ("holdRight") && _infoObj["holdRight"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			_tmp.m_holdRight = (int)_infoObj["holdRight"];
		}
		if (_infoObj.Contains ("holdTop") && _infoObj["holdTop"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			_tmp.m_holdTop = (int)_infoObj["holdTop"];
		}
		if (_infoObj.Contains ("holdBottom") && _infoObj["holdBottom"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			_tmp.m_holdBottom = (int)_infoObj["holdBottom"];
		}

		if (_infoObj.Contains ("hAlign") && _infoObj["hAlign"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			// hAlign and vAlign are stored as raw ints; this method attaches no meaning to them.
			_tmp.m_hAlign = (int)_infoObj["hAlign"];
		}

		if (_infoObj.Contains ("vAlign") && _infoObj["vAlign"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			_tmp.m_vAlign = (int)_infoObj["vAlign"];
		}
		if (_infoObj.Contains ("canTimer") && _infoObj["canTimer"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			_tmp.m_canTimer = (int)_infoObj["canTimer"];
		}

		if (_infoObj.Contains ("canSpeedScale") && _infoObj["canSpeedScale"] != null) {
			DrawableItemScript _tmp = c_obj.GetComponent<DrawableItemScript>();
			if(_tmp==null){
				_tmp = c_obj.AddComponent<DrawableItemScript>();
			}
			_tmp.m_canSpeedScale = (int)_infoObj["canSpeedScale"];
		}


		// Each array element is an object whose "name" picks a branch. The tests are separate ifs,
		// not else-ifs, so every branch compares against the same name, and an unknown name leaves
		// the element unused.
		if(_infoObj.Contains ("array")){
		JsonData _array = _infoObj["array"];
	
				if(_array!=null)
			for(int i=0;i<_array.Count;i++){

			JsonData _jd = _array[i];


			// "rb" adds a Rigidbody2D to c_obj itself. The keys m, g, k, lockX, lockY and lockZ
			// are all required.
			if(_jd["name"].ToString()=="rb"){

				Rigidbody2D _rd = c_obj.AddComponent<Rigidbody2D>();

					_rd.mass = (float)_jd["m"];
					_rd.gravityScale=(float)_jd["g"];
					// A dynamic body (k false) also sets m_physics to 1 on the DrawableItemScript,
					// overriding any "physics" value set above.
					if(!(bool)_jd["k"]){
						c_obj.GetComponent<DrawableItemScript>().m_physics = 1;
					}
					_rd.isKinematic = (bool)_jd["k"];


				// Each lock ORs its freeze flag in or ANDs it out, so the three locks combine. For
				// example, lockX true, lockY false and lockZ true give FreezePositionX |
				// FreezeRotation.
				if((bool)_jd["lockX"]){
					_rd.constraints= _rd.constraints | RigidbodyConstraints2D.FreezePositionX;
				}else{
						_rd.constraints=  _rd.constraints & ~RigidbodyConstraints2D.FreezePositionX;
				}

				if((bool)_jd["lockY"]){
					_rd.constraints= _rd.constraints | RigidbodyConstraints2D.FreezePositionY;
				}else{
						
						_rd.constraints=  _rd.constraints & ~RigidbodyConstraints2D.FreezePositionY;
				}
				// In 2D the only rotation is about Z, so lockZ maps to FreezeRotation.
				if((bool)_jd["lockZ"]){
					_rd.constraints= _rd.constraints | RigidbodyConstraints2D.FreezeRotation;
				}else{
						_rd.constraints=  _rd.constraints & ~RigidbodyConstraints2D.FreezeRotation;
				}
			}
			// "box2d" puts a BoxCollider2D on c_obj. With tag "active" or "attack", it puts the
			// collider instead on a new child that reports to c_obj.
			if(_jd["name"].ToString()=="box2d"){

				
				GameObject _g = c_obj;

				if(_jd.Contains("tag") &&_jd["tag"]!=null){
					if(_jd["tag"].ToString()=="active"){


						// The position is set before parenting and the parent assignment keeps the
						// world position, so the child sits at the parent's origin. Scale is set
						// after parenting, so the child's local scale is exactly 1.
						_g = new GameObject();
						_g.transform.position = c_obj.transform.position;
						_g.transform.parent = c_obj.transform;
						_g.transform.localScale =new Vector3(1,1,1);
						_g.name = "active";
						_g.layer = c_obj.layer;


						// The child copies layer and tag from c_obj, so these must already be set
						// by the top-level "tag" and "physicsLayer" keys processed above.
						_g.tag = c_obj.tag;
						// A kinematic body lets the child's trigger report contacts while it
						// follows its parent instead of falling under physics.
						Rigidbody2D _rd = _g.AddComponent<Rigidbody2D>();
						_rd.isKinematic = true;


						// m_recv points back to the parent, so the child's collision events go to
						// c_obj.
						CollisionOrTiggerScript _cs1=_g.AddComponent<CollisionOrTiggerScript>();
						_cs1.m_recv = c_obj;
					}

					if(_jd["tag"].ToString()=="attack"){
						

						_g = new GameObject();
						_g.transform.position = c_obj.transform.position;
						_g.transform.parent = c_obj.transform;
						_g.transform.localScale =new Vector3(1,1,1);
						_g.name = "attack";
						_g.layer = c_obj.layer;

						_g.tag = c_obj.tag;
						Rigidbody2D _rd = _g.AddComponent<Rigidbody2D>();
						_rd.isKinematic = true;
						
						CollisionOrTiggerScript _cs1=_g.AddComponent<CollisionOrTiggerScript>();
						_cs1.m_recv = c_obj;
					}
				}

					BoxCollider2D _bc = _g.AddComponent<BoxCollider2D>();
					// A negative w or h keeps the size BoxCollider2D picks for itself. Both must
					// still be present, since the test reads them.
					if((float)_jd["w"]>=0 && (float)_jd["h"]>=0){
						_bc.size = new Vector2((float)_jd["w"],(float)_jd["h"]);
					}

					// The offset changes only when both x and y are given; otherwise the collider
					// stays centred.
					if(_jd.Contains("x") &&_jd["x"]!=null&&_jd.Contains("y") &&_jd["y"]!=null){
						_bc.offset = new Vector2((float)_jd["x"],(float)_jd["y"]);
					}

					_bc.isTrigger = (bool)_jd["t"];

				// The same tag test runs again after the collider exists. An active or attack
				// collider is then handed to EnemyCommonScript, if c_obj has one, so that script
				// can refer to its own trigger boxes.
				if(_jd.Contains("tag") &&_jd["tag"]!=null){
					if(_jd["tag"].ToString()=="active"){
						EnemyCommonScript _ec = c_obj.GetComponent<EnemyCommonScript>();
						if(_ec){
							_ec.m_activeTrigger = _bc;
						}
					}

					if(_jd["tag"].ToString()=="attack"){
						EnemyCommonScript _ec = c_obj.GetComponent<EnemyCommonScript>();
						if(_ec){
							_ec.m_attTrigger = _bc;
						}
					}
				}

			}

			// "res" attaches a child resource. The lid prefix chooses its source: "pre:" loads a
			// prefab, "audioFile:" builds a silent AudioSource, and any other lid goes through
			// makeObjectByLid.
			if(_jd["name"].ToString()=="res"){
				string _lid = _jd["lid"].ToString();


				GameObject _tmpObj = null;
				// The length tests need text after each prefix, so a lid of exactly "pre:" falls
				// through to makeObjectByLid.
				if(_lid.Length>4 && _lid.Substring(0,4)=="pre:"){
				
					_tmpObj = (GameObject)Resources.Load(_lid.Substring(4));
					// The prefab asset is cloned so that changes below touch the copy and not the
					// asset; the copy stays inactive unless the tag handling below activates it.
					_tmpObj= (GameObject)GameObject.Instantiate(_tmpObj);
					_tmpObj.transform.parent = c_obj.transform;
					_tmpObj.SetActive(false);

				}else if(_lid.Length>10 && _lid.Substring(0,10)=="audioFile:"){
				
					_tmpObj = new GameObject();
					_tmpObj.transform.parent = c_obj.transform;

					AudioSource _as=_tmpObj.AddComponent<AudioSource>();

					// The clip path is the text after the 10-character "audioFile:" prefix; a
					// missing clip leaves clip null.
					_as.clip = (AudioClip)Resources.Load(_lid.Substring(10), typeof(AudioClip));

					_as.loop = false;
					_as.playOnAwake = false;

				}else{
					_tmpObj = makeObjectByLid(_lid);
					_tmpObj.transform.parent = c_obj.transform;
					// Only lids handled by makeObjectByLid are passed to DontDestroyOnLoad; prefab
					// copies and audio objects are not.
					DontDestroyOnLoad(_tmpObj);
				}

				// Each of these three optional keys sets the parent again, which has no further
				// effect once the parent is already c_obj.
				if(_jd.Contains("objTag") &&_jd["objTag"]!=null){
					_tmpObj.transform.parent = c_obj.transform;
					_tmpObj.tag = _jd["objTag"].ToString();
				}
				
				if(_jd.Contains("layer") &&_jd["layer"]!=null){
					_tmpObj.transform.parent = c_obj.transform;
					_tmpObj.layer =LayerMask.NameToLayer(_jd["layer"].ToString());
				}


				if(_jd.Contains("objName") &&_jd["objName"]!=null){
					_tmpObj.transform.parent = c_obj.transform;
					_tmpObj.name =_jd["objName"].ToString();
				}

				// Defaults are local origin and unit scale. Each is replaced only when all three
				// axes are present, so giving x and y without z keeps (0,0,0).
				Vector3 _p = new Vector3(0,0,0);
				Vector3 _s = new Vector3(1,1,1);

				if(_jd.Contains("x") &&_jd["x"]!=null&&_jd.Contains("y") &&_jd["y"]!=null &&_jd.Contains("z") &&_jd["z"]!=null){
					_p = new Vector3((float)_jd["x"],(float)_jd["y"], (float)_jd["z"]);
				}

				if(_jd.Contains("scaleX") &&_jd["scaleX"]!=null&&_jd.Contains("scaleY") &&_jd["scaleY"]!=null &&_jd.Contains("scaleZ") &&_jd["scaleZ"]!=null){
					_s = new Vector3((float)_jd["scaleX"],(float)_jd["scaleY"],(float)_jd["scaleZ"]);
				}

				// A non-empty tag routes the child to a role on the owner's scripts. With no tag,
				// or an empty one, the else branch below only places and activates it.
				if(_jd.Contains("tag") &&_jd["tag"]!=null && _jd["tag"].ToString().Length>0){
					if(_jd["tag"].ToString()=="gun"){

						//tag as gun
						_tmpObj.transform.parent = c_obj.transform;
						// The gun is the only tagged role that activates the child. Other tagged
						// children keep their current active state, so a "pre:" copy stays
						// inactive for its owner script to enable.
						_tmpObj.transform.localScale =_s;
						_tmpObj.transform.localPosition =_p;
						_tmpObj.SetActive(true);
						_tmpObj.name="gun";

						PlayerScript _ps=	c_obj.GetComponent<PlayerScript>();
						if(_ps){
							_ps.m_gun = _tmpObj;
							_ps.m_itemGun = _lid;
							_ps.gunPosAddr = _p;

							// This world-space assignment replaces the localPosition set above and
							// ignores the parent's scale and rotation. For example, with the
							// parent at (10,2,0) and _p (0.5,0.3,0), the gun ends at (10.5,2.3,0),
							// even if the parent is scaled 2x.
							_tmpObj.transform.position = c_obj.transform.position+_ps.gunPosAddr;


							// GunScript gets the player back-reference only when both the player
							// and the gun script exist.
							GunScript _gs = _tmpObj.GetComponent<GunScript>();
							if(_gs){
								_gs.m_playerInfo = _ps;
							}				
						}
					}

					if(_jd["tag"].ToString()=="slug"){
						//slug input
						_tmpObj.transform.localScale =_s;
						_tmpObj.transform.localPosition =_p;
						

						// A slug goes to EnemyCommonScript and to PlayerScript, to each one
						// present, and _p becomes their shared gunPosAddr.
						EnemyCommonScript _ec=	c_obj.GetComponent<EnemyCommonScript>();
						if(_ec){
							_ec.m_slug = _tmpObj;
							_ec.gunPosAddr = _p;
						}


						PlayerScript _ps=	c_obj.GetComponent<PlayerScript>();
						if(_ps){
							_ps.m_slug = _tmpObj;
							_ps.gunPosAddr = _p;
						}


					}

					if(_jd["tag"].ToString()=="swordSlug"){
						//slug input
						_tmpObj.transform.localScale =_s;
						_tmpObj.transform.localPosition =_p;
						
						

						// swordSlug uses its own offset field, m_swordSlugPosAddr, so it does not
						// disturb the slug and gun offsets.
						EnemyCommonScript _ec=	c_obj.GetComponent<EnemyCommonScript>();
						if(_ec){
							_ec.m_swordSlug = _tmpObj;
							_ec.m_swordSlugPosAddr = _p;
						}


						PlayerScript _ps=	c_obj.GetComponent<PlayerScript>();
						if(_ps){
							_ps.m_swordSlug = _tmpObj;
							_ps.m_swordSlugPosAddr = _p;
						}
						

					}

					// "slugFire" and "gunFire" are handled alike. Like a slug, they overwrite
					// gunPosAddr, so of several entries that set it, the last one processed wins.
					if(_jd["tag"].ToString()=="slugFire"||_jd["tag"].ToString()=="gunFire"){
						//slug fire
						_tmpObj.transform.localScale =_s;
						_tmpObj.transform.localPosition =_p;
						

						EnemyCommonScript _ec=	c_obj.GetComponent<EnemyCommonScript>();
						if(_ec){
							_ec.gunfire= _tmpObj;
							_ec.gunPosAddr = _p;
						}


						PlayerScript _ps=	c_obj.GetComponent<PlayerScript>();
						if(_ps){
							_ps.gunfire= _tmpObj;
							_ps.gunPosAddr = _p;
						}
						
					}

					if(_jd["tag"].ToString()=="reward"){
						_tmpObj.transform.localScale =_s;
						_tmpObj.transform.localPosition =_p;


						ItemCommonScript _ic=	c_obj.GetComponent<ItemCommonScript>();
						if(_ic){
							_ic.m_reward = _tmpObj;
							// A reward always counts at least once. For example, m_rewardCount 0
							// becomes 1, while 3 stays 3.
							if(_ic.m_rewardCount<1){
								_ic.m_rewardCount =1;
							}
						}

					}

					if(_jd["tag"].ToString()=="unatkEffect"){
						_tmpObj.transform.localScale =_s;
						_tmpObj.transform.localPosition =_p;


						ItemCommonScript _ic=	c_obj.GetComponent<ItemCommonScript>();
						// ItemCommonScript takes priority. Only when it is absent is the effect
						// given to BoxScript and EnemyCommonScript, to both if both exist.
						if(_ic){
							_ic.m_unattackEffect = _tmpObj;
						}else{
							BoxScript _bs=	c_obj.GetComponent<BoxScript>();
							if(_bs){
								_bs.m_unattackEffect = _tmpObj;
							}
							EnemyCommonScript _es=	c_obj.GetComponent<EnemyCommonScript>();
							if(_es){
								_es.m_unattackEffect = _tmpObj;
							}
						}
					}



					// The tag is matched exactly as written here, "destoryEffect", while the field
					// it sets is m_destroyEffect.
					if(_jd["tag"].ToString()=="destoryEffect"){
						_tmpObj.transform.localScale =_s;
						_tmpObj.transform.localPosition =_p;


						ItemCommonScript _ic=	c_obj.GetComponent<ItemCommonScript>();
						if(_ic){
							_ic.m_destroyEffect = _tmpObj;
						}else{

							// When there is no ItemCommonScript, the player, the box and the enemy
							// each receive the effect if present.
							PlayerScript _ps=	c_obj.GetComponent<PlayerScript>();
							if(_ps){
								_ps.m_destroyEffect = _tmpObj;
							}
							
							BoxScript _bs=	c_obj.GetComponent<BoxScript>();
							if(_bs){
								_bs.m_destroyEffect = _tmpObj;
							}

							EnemyCommonScript _es=	c_obj.GetComponent<EnemyCommonScript>();
							if(_es){
								_es.m_destroyEffect = _tmpObj;
							}
						}

					}

					if(_jd["tag"].ToString()=="unatkSound"){
						_tmpObj.transform.localScale =_s;
						_tmpObj.transform.localPosition =_p;
						
						
						ItemCommonScript _ic=	c_obj.GetComponent<ItemCommonScript>();
						if(_ic){
							// The owner stores the child's AudioSource. GetComponent gives null
							// when the child has none, for example a "pre:" prefab with no audio.
							_ic.m_unatkSound = _tmpObj.GetComponent<AudioSource>();
						}else{
							BoxScript _bs=	c_obj.GetComponent<BoxScript>();
							if(_bs){
								_bs.m_unatkSound = _tmpObj.GetComponent<AudioSource>();
							}
							
							EnemyCommonScript _es=	c_obj.GetComponent<EnemyCommonScript>();
							if(_es){
								_es.m_unatkSound = _tmpObj.GetComponent<AudioSource>();
							}
						}
						
					}


					if(_jd["tag"].ToString()=="destroySound"){
						_tmpObj.transform.localScale =_s;
						_tmpObj.transform.localPosition =_p;
						
						
						ItemCommonScript _ic=	c_obj.GetComponent<ItemCommonScript>();
						if(_ic){
							_ic.m_destroySound = _tmpObj.GetComponent<AudioSource>();
						}else{
							BoxScript _bs=	c_obj.GetComponent<BoxScript>();
							if(_bs){
								_bs.m_destroySound = _tmpObj.GetComponent<AudioSource>();
							}
							
							EnemyCommonScript _es=	c_obj.GetComponent<EnemyCommonScript>();
							if(_es){
								_es.m_destroySound = _tmpObj.GetComponent<AudioSource>();
							}
						}
					}

					if(_jd["tag"].ToString()=="gunSound"){
						_tmpObj.transform.localScale =_s;
						_tmpObj.transform.localPosition =_p;
						
						
						// PlayerScript takes priority; EnemyCommonScript gets the sound only when
						// there is no player script.
						PlayerScript _ps=	c_obj.GetComponent<PlayerScript>();
						if(_ps){
							_ps.gunSound = _tmpObj.GetComponent<AudioSource>();
						}else{
							EnemyCommonScript _es=	c_obj.GetComponent<EnemyCommonScript>();
							if(_es){
								_es.gunSound = _tmpObj.GetComponent<AudioSource>();
							}
						}
						
					}



				}else{
				// An untagged child is placed and always activated, and a CollisionOrTiggerScript
				// on it is pointed at c_obj so that its events reach the owner.
				_tmpObj.transform.localScale =_s;
				_tmpObj.transform.localPosition =_p;
				_tmpObj.SetActive(true);

				CollisionOrTiggerScript _cs=	_tmpObj.GetComponent<CollisionOrTiggerScript>();
				if(_cs){
					_cs.m_recv = c_obj;
				}
			}

			}



			// "prefab" instantiates the prefab at "path" as a plain child. The log reads m_lid
			// from DrawableItemScript, so that component must already exist on c_obj.
			if(_jd["name"].ToString()=="prefab"){
				Debug.Log("res: "+c_obj.GetComponent<DrawableItemScript>().m_lid +" "+_jd["path"].ToString());
				GameObject _tmpObj =(GameObject) Resources.Load(_jd["path"].ToString());
					_tmpObj=(GameObject) GameObject.Instantiate(_tmpObj);

					_tmpObj.transform.parent = c_obj.transform;

					if(_jd.Contains("scaleX") &&_jd["scaleX"]!=null&&_jd.Contains("scaleY") &&_jd["scaleY"]!=null){
						// Scale is set only when both scaleX and scaleY are present, with z fixed
						// at 1.
						_tmpObj.transform.localScale = new Vector3((float)_jd["scaleX"],(float)_jd["scaleY"], 1);
					}

					if(_jd.Contains("x") &&_jd["x"]!=null&&_jd.Contains("y") &&_jd["y"]!=null){
						// Local position is set only when both x and y are present, with z fixed
						// at 0; without them the copy keeps the world position it had when
						// instantiated.
						_tmpObj.transform.localPosition = new Vector3((float)_jd["x"],(float)_jd["y"], 0);
					}
			}


			// "circle2d" needs r and t, while its offset is optional; the collider goes on c_obj
			// itself.
			if(_jd["name"].ToString()=="circle2d"){
				CircleCollider2D _cc = c_obj.AddComponent<CircleCollider2D>();
				_cc.radius = (float)_jd["r"];

				if(_jd.Contains("x") &&_jd["x"]!=null&&_jd.Contains("y") &&_jd["y"]!=null){
					_cc.offset = new Vector2((float)_jd["x"],(float)_jd["y"]);
				}

				_cc.isTrigger = (bool)_jd["t"];
			}



			if(_jd["name"].ToString()=="playerInfo"){
				// Unlike itemInfo and the other info entries, this one reuses an existing
				// PlayerScript, so a repeated playerInfo overwrites values instead of adding a
				// second script.
				PlayerScript _ps= c_obj.GetComponent<PlayerScript>();
				
				if(_ps==null){
					_ps = c_obj.AddComponent<PlayerScript>();
				}

				// A single hp value fills both current and max, so the player starts at full
				// health.
				float _tmp = (float)_jd["hp"];
				_ps.m_hp =_tmp;
				_ps.m_hpMax=_tmp;
				_ps.m_atk =(float) _jd["atk"];
				_ps.jumpForce =(int) _jd["jumpForce"];
				_ps.jumpForceTime =(int) _jd["jumpTime"];

				if(_jd.Contains("destroyEffect") &&_jd["destroyEffect"]!=null){
					
					string _uid = _jd["destroyEffect"].ToString();
					
					// A "pre:" effect stores the prefab asset itself, not a clone, which differs
					// from the "res" branch; any other value becomes an object from
					// makeObjectByLid and is not parented here.
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
						GameObject _tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						_ps.m_destroyEffect =_tmpObj;
					}else{
						GameObject _tmpObj = makeObjectByLid(_uid);
						_ps.m_destroyEffect =_tmpObj;
					}
				}

			}

			if(_jd["name"].ToString()=="itemInfo"){
				// AddComponent, not get-or-add, so each itemInfo entry adds a new
				// ItemCommonScript. The GetComponent calls later in this method return only one of
				// them.
				ItemCommonScript _ps= c_obj.AddComponent<ItemCommonScript>();

				// Both materials are loaded by fixed resource paths, and each info branch that has
				// these fields repeats the load.
				_ps.m_whiteMat = (Material)	Resources.Load("Mat/WhiteMat");
				_ps.m_defMat =	(Material)	Resources.Load("Mat/DefMat");

				float _tmp = (float)_jd["hp"];
				// An hp of zero or below marks the object as not using HP, but the value is still
				// stored. For example, hp 0 gives dontUseHP true with m_hp and m_hpMax both 0, and
				// hp 5 gives dontUseHP false with 5 and 5.
				if(_tmp>0){
					_ps.dontUseHP = false;
					_ps.m_hp =_tmp;
					_ps.m_hpMax=_tmp;
				}else{
					_ps.dontUseHP = true;
					_ps.m_hp =_tmp;
					_ps.m_hpMax=_tmp;
				}

				// Effect keys follow the playerInfo rule: "pre:" gives a prefab reference and
				// anything else gives a makeObjectByLid object.
				if(_jd.Contains("unatkEffect") &&_jd["unatkEffect"]!=null){

				string _uid = _jd["unatkEffect"].ToString();

					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
						GameObject _tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						_ps.m_unattackEffect =_tmpObj;
					}else{
						GameObject _tmpObj = makeObjectByLid(_uid);
						_ps.m_unattackEffect =_tmpObj;
					}
				}

				if(_jd.Contains("destroyEffect") &&_jd["destroyEffect"]!=null){
					
					string _uid = _jd["destroyEffect"].ToString();
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
						GameObject _tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						_ps.m_destroyEffect =_tmpObj;
					}else{
						GameObject _tmpObj = makeObjectByLid(_uid);
						_ps.m_destroyEffect =_tmpObj;
					}
				}

					// Sound sources use three forms. "pre:" gives a cloned prefab, "file:" (five
					// characters) gives a new silent one-shot AudioSource, and anything else goes
					// through makeObjectByLid.
					if(_jd.Contains("unatkSound") &&_jd["unatkSound"]!=null){
						string _uid = _jd["unatkSound"].ToString();

						GameObject _tmpObj = null;

						if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){		
							_tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
							if(_tmpObj) _tmpObj = (GameObject)GameObject.Instantiate(_tmpObj);
						}else if(_uid.Length>5 && _uid.Substring(0,5)=="file:"){
							_tmpObj = new GameObject();
							AudioSource _as=_tmpObj.AddComponent<AudioSource>();
							
							_as.clip = (AudioClip)Resources.Load(_uid.Substring(5), typeof(AudioClip));
							
							_as.loop = false;
							_as.playOnAwake = false;
						}else{
							_tmpObj = makeObjectByLid(_uid);
						}
						// This runs for every branch; with "pre:", _tmpObj is a copy of the
						// prefab. A null result throws here, unlike the destroySound blocks, which
						// test _tmpObj first.
						_tmpObj.transform.parent = c_obj.transform;
						_tmpObj.transform.position = c_obj.transform.position;
						_ps.m_unatkSound = _tmpObj.GetComponent<AudioSource>();
					}
					
					// destroySound follows the same three forms as unatkSound, but attaches only
					// when an object was produced, so a missing prefab leaves m_destroySound
					// unchanged.
					if(_jd.Contains("destroySound") &&_jd["destroySound"]!=null){
						
						string _uid = _jd["destroySound"].ToString();
						
						GameObject _tmpObj = null;
						
						if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){		
							_tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
							if(_tmpObj) _tmpObj = (GameObject)GameObject.Instantiate(_tmpObj);
						}else if(_uid.Length>5 && _uid.Substring(0,5)=="file:"){
							_tmpObj = new GameObject();
							AudioSource _as=_tmpObj.AddComponent<AudioSource>();
							
							_as.clip = (AudioClip)Resources.Load(_uid.Substring(5), typeof(AudioClip));
							
							_as.loop = false;
							_as.playOnAwake = false;
						}else{
							_tmpObj = makeObjectByLid(_uid);
						}
						if(_tmpObj){
							// The sound child is parented and moved onto c_obj, so a positional
							// AudioSource plays from the owner.
							_tmpObj.transform.parent = c_obj.transform;
							_tmpObj.transform.position = c_obj.transform.position;
							_ps.m_destroySound = _tmpObj.GetComponent<AudioSource>();
						}
					}
			}

			if(_jd["name"].ToString()=="boxInfo"){
				// boxInfo repeats the itemInfo setup on a new BoxScript: the materials, the HP
				// rule, two effects and two sounds.
				BoxScript _ps= c_obj.AddComponent<BoxScript>();

				_ps.m_whiteMat = (Material)	Resources.Load("Mat/WhiteMat");
				_ps.m_defMat =	(Material)	Resources.Load("Mat/DefMat");
				float _tmp = (float)_jd["hp"];	
				if(_tmp>0){
					_ps.dontUseHP = false;
					_ps.m_hp =_tmp;
					_ps.m_hpMax=_tmp;
				}else{
					_ps.dontUseHP = true;
					_ps.m_hp =_tmp;
					_ps.m_hpMax=_tmp;
				}
					if(_jd.Contains("unatkEffect") &&_jd["unatkEffect"]!=null){
					
						string _uid = _jd["unatkEffect"].ToString();
						
						if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
							GameObject _tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
							_ps.m_unattackEffect =_tmpObj;
						}else{
							GameObject _tmpObj = makeObjectByLid(_uid);
							_ps.m_unattackEffect =_tmpObj;
						}
					}
					
					if(_jd.Contains("destroyEffect") &&_jd["destroyEffect"]!=null){
						
						string _uid = _jd["destroyEffect"].ToString();
						
						if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
							GameObject _tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
							_ps.m_destroyEffect =_tmpObj;
						}else{
							GameObject _tmpObj = makeObjectByLid(_uid);
							_ps.m_destroyEffect =_tmpObj;
						}
					}
					
					// Same three-form sound lookup as in itemInfo. The result is parented and read
					// without a null check.
					if(_jd.Contains("unatkSound") &&_jd["unatkSound"]!=null){
						string _uid = _jd["unatkSound"].ToString();
						
						GameObject _tmpObj = null;
						
						if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){		
							_tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
							if(_tmpObj) _tmpObj = (GameObject)GameObject.Instantiate(_tmpObj);
						}else if(_uid.Length>5 && _uid.Substring(0,5)=="file:"){
							_tmpObj = new GameObject();
							AudioSource _as=_tmpObj.AddComponent<AudioSource>();
							
							_as.clip = (AudioClip)Resources.Load(_uid.Substring(5), typeof(AudioClip));
							
							_as.loop = false;
							_as.playOnAwake = false;
						}else{
							_tmpObj = makeObjectByLid(_uid);
						}
						_tmpObj.transform.parent = c_obj.transform;
						_tmpObj.transform.position = c_obj.transform.position;
						_ps.m_unatkSound = _tmpObj.GetComponent<AudioSource>();
					}
					
					if(_jd.Contains("destroySound") &&_jd["destroySound"]!=null){
						
						string _uid = _jd["destroySound"].ToString();
						
						GameObject _tmpObj = null;
						
						if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){		
							_tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
							if(_tmpObj) _tmpObj = (GameObject)GameObject.Instantiate(_tmpObj);
						}else if(_uid.Length>5 && _uid.Substring(0,5)=="file:"){
							_tmpObj = new GameObject();
							AudioSource _as=_tmpObj.AddComponent<AudioSource>();
							
							_as.clip = (AudioClip)Resources.Load(_uid.Substring(5), typeof(AudioClip));
							
							_as.loop = false;
							_as.playOnAwake = false;
						}else{
							_tmpObj = makeObjectByLid(_uid);
						}
						if(_tmpObj){
							_tmpObj.transform.parent = c_obj.transform;
							_tmpObj.transform.position = c_obj.transform.position;
							_ps.m_destroySound = _tmpObj.GetComponent<AudioSource>();
						}
					}
			}

			if(_jd["name"].ToString()=="oreItemInfo"){
				// oreItemInfo adds OreItemScript. mode and time are required ints, followed by the
				// shared HP, effect and sound setup.
				OreItemScript _ps= c_obj.AddComponent<OreItemScript>();

				_ps.m_oreMode= (int)_jd["mode"];
				_ps.m_workTime= (int)_jd["time"];

				_ps.m_whiteMat = (Material)	Resources.Load("Mat/WhiteMat");
				_ps.m_defMat =	(Material)	Resources.Load("Mat/DefMat");

				float _tmp = (float)_jd["hp"];	
				if(_tmp>0){
					_ps.dontUseHP = false;
					_ps.m_hp =_tmp;
					_ps.m_hpMax=_tmp;
				}else{
					_ps.dontUseHP = true;
					_ps.m_hp =_tmp;
					_ps.m_hpMax=_tmp;
				}


				if(_jd.Contains("unatkEffect") &&_jd["unatkEffect"]!=null){
					
					string _uid = _jd["unatkEffect"].ToString();
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
						GameObject _tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						_ps.m_unattackEffect =_tmpObj;
					}else{
						GameObject _tmpObj = makeObjectByLid(_uid);
						_ps.m_unattackEffect =_tmpObj;
					}
				}
				
				if(_jd.Contains("destroyEffect") &&_jd["destroyEffect"]!=null){
					
					string _uid = _jd["destroyEffect"].ToString();
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
						GameObject _tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						_ps.m_destroyEffect =_tmpObj;
					}else{
						GameObject _tmpObj = makeObjectByLid(_uid);
						_ps.m_destroyEffect =_tmpObj;
					}
				}
				
				// Same sound handling as the other info branches, with no null check before
				// parenting.
				if(_jd.Contains("unatkSound") &&_jd["unatkSound"]!=null){
					string _uid = _jd["unatkSound"].ToString();
					
					GameObject _tmpObj = null;
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){		
						_tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						if(_tmpObj) _tmpObj = (GameObject)GameObject.Instantiate(_tmpObj);
					}else if(_uid.Length>5 && _uid.Substring(0,5)=="file:"){
						_tmpObj = new GameObject();
						AudioSource _as=_tmpObj.AddComponent<AudioSource>();
						
						_as.clip = (AudioClip)Resources.Load(_uid.Substring(5), typeof(AudioClip));
						
						_as.loop = false;
						_as.playOnAwake = false;
					}else{
						_tmpObj = makeObjectByLid(_uid);
					}
					_tmpObj.transform.parent = c_obj.transform;
					_tmpObj.transform.position = c_obj.transform.position;
					_ps.m_unatkSound = _tmpObj.GetComponent<AudioSource>();
				}
				
				if(_jd.Contains("destroySound") &&_jd["destroySound"]!=null){
					
					string _uid = _jd["destroySound"].ToString();
					
					GameObject _tmpObj = null;
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){		
						_tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						if(_tmpObj) _tmpObj = (GameObject)GameObject.Instantiate(_tmpObj);
					}else if(_uid.Length>5 && _uid.Substring(0,5)=="file:"){
						_tmpObj = new GameObject();
						AudioSource _as=_tmpObj.AddComponent<AudioSource>();
						
						_as.clip = (AudioClip)Resources.Load(_uid.Substring(5), typeof(AudioClip));
						
						_as.loop = false;
						_as.playOnAwake = false;
					}else{
						_tmpObj = makeObjectByLid(_uid);
					}
					if(_tmpObj){
						_tmpObj.transform.parent = c_obj.transform;
						_tmpObj.transform.position = c_obj.transform.position;
						_ps.m_destroySound = _tmpObj.GetComponent<AudioSource>();
					}
				}
			}



			if(_jd["name"].ToString()=="enemyInfo"){
				// enemyInfo adds a new EnemyCommonScript. hp, atk, moveType, attType, destoryType,
				// walkWidth, testS and testH are all required.
				EnemyCommonScript _ps= c_obj.AddComponent<EnemyCommonScript>();
			

				_ps.m_whiteMat = (Material)	Resources.Load("Mat/WhiteMat");
				_ps.m_defMat =	(Material)	Resources.Load("Mat/DefMat");


				float _tmp = (float)_jd["hp"];	
				if(_tmp>0){
					_ps.dontUseHP = false;
					_ps.m_hp =_tmp;
					_ps.m_hpMax=_tmp;
				}else{
					_ps.dontUseHP = true;
					_ps.m_hp =_tmp;
					_ps.m_hpMax=_tmp;
				}
			
				// attType is read here only to log it; the stored value comes from the line
				// setting m_attType below.
				Debug.Log("enemyInfo"+(int)_jd["attType"]);

				_ps.m_atk =(float) _jd["atk"];

				_ps.m_moveType =(int) _jd["moveType"];
				_ps.m_attType =(int) _jd["attType"];
				_ps.m_destoryType =(int) _jd["destoryType"];


				// m_size is copied out, its x changed, and the copy written back, so y and z keep
				// their current values; a top-level "attType" applied later overrides m_attType.
				Vector3 _targetRePos = _ps.m_size;
				_targetRePos.x = (float)_jd["walkWidth"];
				_ps.m_size = _targetRePos;
				_ps.m_walkTestYAddr =(float) _jd["testS"];
				_ps.m_walkHight =(float) _jd["testH"];

				if(_jd.Contains("unatkEffect") &&_jd["unatkEffect"]!=null){
					
					string _uid = _jd["unatkEffect"].ToString();
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
						GameObject _tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						_ps.m_unattackEffect =_tmpObj;
					}else{
						GameObject _tmpObj = makeObjectByLid(_uid);
						_ps.m_unattackEffect =_tmpObj;
					}
				}
				
				if(_jd.Contains("destroyEffect") &&_jd["destroyEffect"]!=null){
					
					string _uid = _jd["destroyEffect"].ToString();
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
						GameObject _tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						_ps.m_destroyEffect =_tmpObj;
					}else{
						GameObject _tmpObj = makeObjectByLid(_uid);
						_ps.m_destroyEffect =_tmpObj;
					}
				}

				// The unatkSound and destroySound for enemies follow the same rules as for items.
				if(_jd.Contains("unatkSound") &&_jd["unatkSound"]!=null){
					string _uid = _jd["unatkSound"].ToString();
					
					GameObject _tmpObj = null;
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){		
						_tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						if(_tmpObj) _tmpObj = (GameObject)GameObject.Instantiate(_tmpObj);
					}else if(_uid.Length>5 && _uid.Substring(0,5)=="file:"){
						_tmpObj = new GameObject();
						AudioSource _as=_tmpObj.AddComponent<AudioSource>();
						
						_as.clip = (AudioClip)Resources.Load(_uid.Substring(5), typeof(AudioClip));
						
						_as.loop = false;
						_as.playOnAwake = false;
					}else{
						_tmpObj = makeObjectByLid(_uid);
					}
					_tmpObj.transform.parent = c_obj.transform;
					_tmpObj.transform.position = c_obj.transform.position;
					_ps.m_unatkSound = _tmpObj.GetComponent<AudioSource>();
				}
				
				if(_jd.Contains("destroySound") &&_jd["destroySound"]!=null){
					
					string _uid = _jd["destroySound"].ToString();
					
					GameObject _tmpObj = null;
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){		
						_tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						if(_tmpObj) _tmpObj = (GameObject)GameObject.Instantiate(_tmpObj);
					}else if(_uid.Length>5 && _uid.Substring(0,5)=="file:"){
						_tmpObj = new GameObject();
						AudioSource _as=_tmpObj.AddComponent<AudioSource>();
						
						_as.clip = (AudioClip)Resources.Load(_uid.Substring(5), typeof(AudioClip));
						
						_as.loop = false;
						_as.playOnAwake = false;
					}else{
						_tmpObj = makeObjectByLid(_uid);
					}
					if(_tmpObj){
						_tmpObj.transform.parent = c_obj.transform;
						_tmpObj.transform.position = c_obj.transform.position;
						_ps.m_destroySound = _tmpObj.GetComponent<AudioSource>();
					}
				}

			}


			if(_jd["name"].ToString()=="slugInfo"){
				// slugInfo requires every field from atk to angleAddr; type is read with a string
				// cast, so it must be a JSON string.
				SlugCommonScript _ps= c_obj.AddComponent<SlugCommonScript>();
				
				_ps.m_atk =(float) _jd["atk"];
				_ps.m_speed =(float) _jd["speed"];
				_ps.m_type = (string)_jd["type"];

				_ps.m_fixed = (bool)_jd["fixed"];
				_ps.m_attackStaticBox = (bool)_jd["attackStaticBox"];

				_ps.m_penetration=(bool)_jd["penetration"];
				_ps.m_arrow=(bool)_jd["arrow"];
				_ps.m_angleAddr=(float)_jd["angleAddr"];


				if(_jd.Contains("explosion") &&_jd["explosion"]!=null){
					
					string _uid = _jd["explosion"].ToString();
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
						GameObject _tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						_ps.m_explosion =_tmpObj;
					}else{
						// A lid-built explosion is renamed, parented and given a uniform scale
						// from its own x, with z 1. For example, a local scale of (0.8,0.5,2)
						// becomes (0.8,0.8,1).
						GameObject _tmpObj = makeObjectByLid(_uid);
						_ps.m_explosion =_tmpObj;
						_ps.m_explosion.name = "explosion";
						float _s = _ps.m_explosion.transform.localScale.x;
						_ps.m_explosion.transform.parent = c_obj.transform;
						_ps.m_explosion.transform.localScale = new Vector3(_s,_s,1);
						// The explosion is kept across scene loads, together with the other
						// lid-built template objects.
						DontDestroyOnLoad(_ps.m_explosion);
					}
				}

				// defSound is the slug's only sound, and it follows the three-form lookup.
				if(_jd.Contains("defSound") &&_jd["defSound"]!=null){
					string _uid = _jd["defSound"].ToString();
					
					GameObject _tmpObj = null;
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){		
						_tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						if(_tmpObj) _tmpObj = (GameObject)GameObject.Instantiate(_tmpObj);
					}else if(_uid.Length>5 && _uid.Substring(0,5)=="file:"){
						_tmpObj = new GameObject();
						AudioSource _as=_tmpObj.AddComponent<AudioSource>();
						
						_as.clip = (AudioClip)Resources.Load(_uid.Substring(5), typeof(AudioClip));
						
						_as.loop = false;
						_as.playOnAwake = false;
					}else{
						_tmpObj = makeObjectByLid(_uid);
					}
					_tmpObj.transform.parent = c_obj.transform;
					_tmpObj.transform.position = c_obj.transform.position;
					_ps.m_defSound = _tmpObj.GetComponent<AudioSource>();
				}

			}

			if(_jd["name"].ToString()=="gunInfo"){
				// gunInfo needs speed, slugMax, type, lineCount, timer, pA to pD, atk, atkRate and
				// the three firePos axes.
				GunScript _gs= c_obj.AddComponent<GunScript>();
				_gs.m_slugSpeed =(float) _jd["speed"];
				_gs.m_slugMax =(int) _jd["slugMax"];
				_gs.m_type =(int) _jd["type"];
				_gs.m_lineCount =(int) _jd["lineCount"];
				_gs.m_fireTime =(int) _jd["timer"];

				_gs.m_pA =(float) _jd["pA"];
				_gs.m_pB =(float) _jd["pB"];
				_gs.m_pC =(float) _jd["pC"];
				_gs.m_pD =(float) _jd["pD"];
				
				_gs.m_slugAtk =(float) _jd["atk"];
				_gs.m_atkCoefficient =(float) _jd["atkRate"];
				// firePos takes all three axes from the JSON, with no defaults.
				_gs.m_firePos =new Vector3((float) _jd["firePosX"],(float) _jd["firePosY"],(float) _jd["firePosZ"]);


				// slug, slugDust and slugFire share one rule. "pre:" stores the prefab asset,
				// while a lid object is renamed, parented, given a uniform x-based scale and kept
				// across loads.
				if(_jd.Contains("slug") &&_jd["slug"]!=null){
					
					string _uid = _jd["slug"].ToString();
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
						
						_gs.m_slug = (GameObject)Resources.Load(_uid.Substring(4));
					}else{
						_gs.m_slug = makeObjectByLid(_uid);
						_gs.m_slug.name = "slug";
						float _s = _gs.m_slug.transform.localScale.x;
						_gs.m_slug.transform.parent = c_obj.transform;
						_gs.m_slug.transform.localScale = new Vector3(_s,_s,1);
						DontDestroyOnLoad(_gs.m_slug);
					}
				}
				
				if(_jd.Contains("slugDust") &&_jd["slugDust"]!=null){
					
					string _uid = _jd["slugDust"].ToString();
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
						
						_gs.m_slugDust = (GameObject)Resources.Load(_uid.Substring(4));
					}else{
						_gs.m_slugDust = makeObjectByLid(_uid);
						_gs.m_slugDust.name = "slugDust";
						float _s = _gs.m_slugDust.transform.localScale.x;
						_gs.m_slugDust.transform.parent = c_obj.transform;
						_gs.m_slugDust.transform.localScale = new Vector3(_s,_s,1);
						DontDestroyOnLoad(_gs.m_slugDust);
					}
				}
				
				if(_jd.Contains("slugFire") &&_jd["slugFire"]!=null){
					
					string _uid = _jd["slugFire"].ToString();
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
						
						_gs.m_fire = (GameObject)Resources.Load(_uid.Substring(4));
					}else{
						_gs.m_fire = makeObjectByLid(_uid);
                        _gs.m_fire.name = "slugFire";
                        float _s = _gs.m_fire.transform.localScale.x;
						_gs.m_fire.transform.parent = c_obj.transform;
						_gs.m_fire.transform.localScale = new Vector3(_s,_s,1);
						DontDestroyOnLoad(_gs.m_fire);
					}
				}


				// The gun sound uses the three-form lookup, and the result becomes m_gunSound.
				if(_jd.Contains("sound") &&_jd["sound"]!=null){
					string _uid = _jd["sound"].ToString();
					
					GameObject _tmpObj = null;
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){		
						_tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						if(_tmpObj) _tmpObj = (GameObject)GameObject.Instantiate(_tmpObj);
					}else if(_uid.Length>5 && _uid.Substring(0,5)=="file:"){
						_tmpObj = new GameObject();
						AudioSource _as=_tmpObj.AddComponent<AudioSource>();
						
						_as.clip = (AudioClip)Resources.Load(_uid.Substring(5), typeof(AudioClip));
						
						_as.loop = false;
						_as.playOnAwake = false;
					}else{
						_tmpObj = makeObjectByLid(_uid);
					}
					_tmpObj.transform.parent = c_obj.transform;
					_tmpObj.transform.position = c_obj.transform.position;
					_gs.m_gunSound = _tmpObj.GetComponent<AudioSource>();
				}

			}



			if(_jd["name"].ToString()=="dustInfo"){

					// Get-or-add, so dust settings can join an ItemCommonScript created by an
					// earlier itemInfo entry.
					ItemCommonScript _ps =	c_obj.GetComponent<ItemCommonScript>();
					if(_ps==null){
						_ps= c_obj.AddComponent<ItemCommonScript>();
					}


				// The dust template is not parented. It sits at world (0,0,-1) and copies c_obj's
				// local scale and rotation at this moment.
				GameObject _tmpObj = new GameObject();

				_tmpObj.transform.position = new Vector3(0,0,-1);
				_tmpObj.transform.localScale = c_obj.transform.localScale;
				_tmpObj.transform.rotation = c_obj.transform.rotation;

				SpriteRenderer _sr =_tmpObj.AddComponent<SpriteRenderer>();

				Texture2D _tex =  (Texture2D)Resources.Load((string)_jd["tex"]);
				// The sprite is cut from the texture at the given pixel rect, with its pivot at
				// the centre. x, y, w and h must be integers, and the rect must fit inside the
				// texture.
				Sprite _spr = Sprite.Create(_tex, new Rect((int)_jd["x"], (int)_jd["y"], (int)_jd["w"],(int)_jd["h"]), new Vector2(0.5f, 0.5f));
				
				_sr.sprite = _spr;

				Rigidbody2D _rd = _tmpObj.AddComponent<Rigidbody2D>();
				_rd.mass = (float)_jd["mass"];
				_rd.angularDrag =(float)_jd["ad"];
				_rd.gravityScale=(float)_jd["g"];

				// The sprite is assigned before this collider is added, so Unity can size the box
				// from the sprite bounds.
				BoxCollider2D _bc = _tmpObj.AddComponent<BoxCollider2D>();


				_tmpObj.layer = LayerMask.NameToLayer("dust");
				_tmpObj.tag = "dust";
				// The template is left inactive, with layer and tag "dust". Only the tags "min",
				// "mid" and "big" store it on the item; any other tag leaves it referenced
				// nowhere.
				_tmpObj.SetActive(false);


				if((string)_jd["tag"]=="min"){
					_ps.m_dustMin =null;
					_ps.m_dustMinCount = (int)_jd["count"];
					_ps.m_dustMinType =(string)_jd["type"];
					_tmpObj.name = "dustMin";
					// pointX and pointY give the point stored for this dust size, with z fixed at
					// 0.
					_ps.m_dustMinFPoint = new Vector3((float)_jd["pointX"],(float)_jd["pointY"],0);
					_ps.m_dustMin = _tmpObj;
				}
				
				if((string)_jd["tag"]=="mid"){
					_ps.m_dustMid =null;
					_ps.m_dustMidCount = (int)_jd["count"];
					_ps.m_dustMidType =(string)_jd["type"];
					_tmpObj.name = "dustMid";
					_ps.m_dustMidFPoint = new Vector3((float)_jd["pointX"],(float)_jd["pointY"],0);
					_ps.m_dustMid = _tmpObj;

				}
				
				if((string)_jd["tag"]=="big"){
					_ps.m_dustBig =null;
					_ps.m_dustBigCount = (int)_jd["count"];
					_ps.m_dustBigType =(string)_jd["type"];
					_tmpObj.name = "dustBig";
					_ps.m_dustBigFPoint = new Vector3((float)_jd["pointX"],(float)_jd["pointY"],0);
					_ps.m_dustBig = _tmpObj;

				}
			}

			if(_jd["name"].ToString()=="loadPointInfo"){
				LoadPointScript _lp = c_obj.AddComponent<LoadPointScript>();
				_lp.m_sceneName = (string)_jd["scene"];
				_lp.m_type =(string)_jd["type"];

				// The type "enter" names the object EnterPoint, and any other type names it
				// EnterAndExitPoint.
				if(_lp.m_type=="enter"){
					c_obj.name ="EnterPoint";
				}else{
					c_obj.name ="EnterAndExitPoint";
				}
			}

			if(_jd["name"].ToString()=="switchInfo"){
				// switchInfo needs key and type, and takes an optional unatkEffect and unatkSound
				// under the usual lookup rules.
				SwitchScript _lp = c_obj.AddComponent<SwitchScript>();
				_lp.m_keyLid = (string)_jd["key"];

				_lp.m_type =(string)_jd["type"];

					if(_jd.Contains("unatkEffect") &&_jd["unatkEffect"]!=null){
						
						string _uid = _jd["unatkEffect"].ToString();
						
						if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
							GameObject _tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
							_lp.m_unattackEffect =_tmpObj;
						}else{
							GameObject _tmpObj = makeObjectByLid(_uid);
							_lp.m_unattackEffect =_tmpObj;
						}
					}

					if(_jd.Contains("unatkSound") &&_jd["unatkSound"]!=null){
						string _uid = _jd["unatkSound"].ToString();
						
						GameObject _tmpObj = null;
						
						if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){		
							_tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
							if(_tmpObj) _tmpObj = (GameObject)GameObject.Instantiate(_tmpObj);
						}else if(_uid.Length>5 && _uid.Substring(0,5)=="file:"){
							_tmpObj = new GameObject();
							AudioSource _as=_tmpObj.AddComponent<AudioSource>();
							
							_as.clip = (AudioClip)Resources.Load(_uid.Substring(5), typeof(AudioClip));
							
							_as.loop = false;
							_as.playOnAwake = false;
						}else{
							_tmpObj = makeObjectByLid(_uid);
						}
						_tmpObj.transform.parent = c_obj.transform;
						_tmpObj.transform.position = c_obj.transform.position;
						_lp.m_unatkSound = _tmpObj.GetComponent<AudioSource>();
					}
			}


			if(_jd["name"].ToString()=="fieldInfo"){
					ItemCommonScript _ps =	c_obj.GetComponent<ItemCommonScript>();
					if(_ps==null){
						_ps= c_obj.AddComponent<ItemCommonScript>();
					}
				// The four-slot array is created only once, so later fieldInfo entries fill slots
				// without clearing those already set.
				if(_ps.m_fieldLid==null){
					_ps.m_fieldLid = new string[4];
				}

				// The keys "1" to "4" map to slots 0 to 3; a key that is left out keeps the slot's
				// old value.
				if(_jd.Contains("1")){
					_ps.m_fieldLid[0] = (string)_jd["1"];
				}
				
				if(_jd.Contains("2")){
					_ps.m_fieldLid[1] = (string)_jd["2"];
				}
				
				if(_jd.Contains("3")){
					_ps.m_fieldLid[2] = (string)_jd["3"];
				}
				
				if(_jd.Contains("4")){
					_ps.m_fieldLid[3] = (string)_jd["4"];
				}
				
				
			}

			if(_jd["name"].ToString()=="getRewardInfo"){
				// getRewardInfo needs base, reward, count, rate, useThemeIndex and tag.
				GetRewardScript _grs = c_obj.AddComponent<GetRewardScript>();

				_grs.m_baseReward = (string)_jd["base"];
				_grs.m_rewardLid = (string)_jd["reward"];
				
				_grs.m_rewardCount = (int)_jd["count"];
				_grs.m_rewardRate =(int) _jd["rate"];
				_grs.m_useThemeIndex = (bool)_jd["useThemeIndex"];

				string _tag =(string)_jd["tag"];
				// Only a non-empty tag is stored, so an empty string keeps the component's default
				// tag.
				if(_tag!=null && _tag.Length>0){
					_grs.m_tag =_tag;
				}


			}

			if(_jd["name"].ToString()=="CollisionOrTiggerInfo"){
				// Adds a bare CollisionOrTiggerScript; this path does not set m_recv.
				CollisionOrTiggerScript _cs=	c_obj.AddComponent<CollisionOrTiggerScript>();
			}

			if(_jd["name"].ToString()=="oreInfo"){
				OreScript _os =	c_obj.AddComponent<OreScript>();
				// OreScript gets a reference to this manager as m_rm.
				_os.m_rm = this;

				if(_jd.Contains("levelInfo") &&_jd["levelInfo"]!=null){
						JsonData _levelArray = _jd["levelInfo"];//as json array
						
						// Each level element is turned back into JSON text and passed to addInfo
						// in array order; a levelInfo that is not an array is ignored.
						if(_levelArray.IsArray){		
							for(int li=0;li<_levelArray.Count;li++){
							
								_os.addInfo(_levelArray[li].ToJson());
							}
						}
					}
			}


			if(_jd["name"].ToString()=="rewardInfo"){	
				// rewardInfo needs every key read below. Several JSON keys differ from the field
				// names: "atnR" sets m_atkR, "mt" sets m_t, "s" sets m_count and "itemName" sets
				// m_name.
				RewardCommonScript _pr =	c_obj.AddComponent<RewardCommonScript>();

				_pr.m_playSound =(bool) _jd["playSound"];
				_pr.m_canEat = (bool)_jd["canEat"];
				_pr.m_category = (string)_jd["category"];
				_pr.m_type =(string) _jd["type"];
				_pr.m_t =(string) _jd["mt"];
				_pr.m_index =(string) _jd["index"];
				_pr.m_name =(string) _jd["itemName"];
				_pr.m_level =(int) _jd["level"];
				_pr.m_count = (int)_jd["s"];
				_pr.m_atkR =(float) _jd["atnR"];
				_pr.m_defR = (float)_jd["defR"];
				_pr.m_intR = (float)_jd["intR"];
				_pr.m_resR = (float)_jd["resR"];
				_pr.m_hpR =(float) _jd["hpR"];
				_pr.m_mpR = (float)_jd["mpR"];
				_pr.m_atkSpeedR =(float) _jd["atkSpeedR"];
				_pr.m_speedR = (float)_jd["speedR"];
				_pr.m_showType=(string)_jd["showType"];
				// slug is read through ToString, so any JSON type is accepted here, unlike the
				// string casts above.
				_pr.m_slugLid=_jd["slug"].ToString();

				// An effect follows the usual rule: a "pre:" prefab reference, or a
				// makeObjectByLid object otherwise.
				if(_jd.Contains("effect") &&_jd["effect"]!=null){
					string _uid = _jd["effect"].ToString();
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){
						GameObject _tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						_pr.m_effect =_tmpObj;
					}else{
						GameObject _tmpObj = makeObjectByLid(_uid);
						_pr.m_effect =_tmpObj;
					}
				}


				if(_jd.Contains("sound") &&_jd["sound"]!=null){
					string _uid = _jd["sound"].ToString();
					
					GameObject _tmpObj = null;
					
					if(_uid.Length>4 && _uid.Substring(0,4)=="pre:"){		
						_tmpObj = (GameObject)Resources.Load(_uid.Substring(4));
						if(_tmpObj) _tmpObj = (GameObject)GameObject.Instantiate(_tmpObj);
					}else if(_uid.Length>5 && _uid.Substring(0,5)=="file:"){
						_tmpObj = new GameObject();
						AudioSource _as=_tmpObj.AddComponent<AudioSource>();
						
						_as.clip = (AudioClip)Resources.Load(_uid.Substring(5), typeof(AudioClip));
						
						_as.loop = false;
						_as.playOnAwake = false;
					}else{
						_tmpObj = makeObjectByLid(_uid);
					}
					_tmpObj.transform.parent = c_obj.transform;
					_tmpObj.transform.position = c_obj.transform.position;
					_pr.m_sound = _tmpObj.GetComponent<AudioSource>();
				}
			}



			
				// Each animation entry stores its whole element, including "name", as JSON text in
				// the matching DrawableItemScript field; this method does not parse the contents.
				if(_jd["name"].ToString()=="standAni"){
					
					DrawableItemScript _tmp =	c_obj.GetComponent<DrawableItemScript>();
					if(_tmp==null){
						_tmp = c_obj.AddComponent<DrawableItemScript>();
					}

					if(_tmp!=null){
						_tmp.m_standAniJson = _jd.ToJson();
					}
				}
				
				if(_jd["name"].ToString()=="walkAni"){
					
					DrawableItemScript _tmp =	c_obj.GetComponent<DrawableItemScript>();
					if(_tmp==null){
						_tmp = c_obj.AddComponent<DrawableItemScript>();
					}
					
					if(_tmp!=null){
						_tmp.m_walkAniJson = _jd.ToJson();
					}
				}

				if(_jd["name"].ToString()=="runAni"){
					
					DrawableItemScript _tmp =	c_obj.GetComponent<DrawableItemScript>();
					if(_tmp==null){
						_tmp = c_obj.AddComponent<DrawableItemScript>();
					}
					
					if(_tmp!=null){
						_tmp.m_runAniJson = _jd.ToJson();
					}
				}
				
				if(_jd["name"].ToString()=="jumpAni"){
					
					DrawableItemScript _tmp =	c_obj.GetComponent<DrawableItemScript>();
					if(_tmp==null){
						_tmp = c_obj.AddComponent<DrawableItemScript>();
					}
					
					if(_tmp!=null){
						_tmp.m_jumpAniJson = _jd.ToJson();
					}
				}

				if(_jd["name"].ToString()=="jumpDownAni"){
					
					DrawableItemScript _tmp =	c_obj.GetComponent<DrawableItemScript>();
					if(_tmp==null){
						_tmp = c_obj.AddComponent<DrawableItemScript>();
					}
					
					if(_tmp!=null){
						_tmp.m_jumpDownAniJson = _jd.ToJson();
					}
				}
				
				if(_jd["name"].ToString()=="attackAni"){
					
					DrawableItemScript _tmp =	c_obj.GetComponent<DrawableItemScript>();
					if(_tmp==null){
						_tmp = c_obj.AddComponent<DrawableItemScript>();
					}
					
					if(_tmp!=null){
						_tmp.m_attackAniJson = _jd.ToJson();
					}
				}
				
				if(_jd["name"].ToString()=="unattackAni"){
					
					DrawableItemScript _tmp =	c_obj.GetComponent<DrawableItemScript>();
					if(_tmp==null){
						_tmp = c_obj.AddComponent<DrawableItemScript>();
					}
					
					if(_tmp!=null){
						_tmp.m_unattackAniJson = _jd.ToJson();
					}
				}				

				if(_jd["name"].ToString()=="endAni"){
					
					DrawableItemScript _tmp =	c_obj.GetComponent<DrawableItemScript>();
					if(_tmp==null){
						_tmp = c_obj.AddComponent<DrawableItemScript>();
					}
					
					if(_tmp!=null){
						_tmp.m_endAniJson = _jd.ToJson();
					}
				}


			// workAni, speelAni, excavateAni and showAni use the same get-or-add and store as the
			// other animation names.
			if(_jd["name"].ToString()=="workAni"){
				
				DrawableItemScript _tmp =	c_obj.GetComponent<DrawableItemScript>();
				if(_tmp==null){
					_tmp = c_obj.AddComponent<DrawableItemScript>();
				}
				
				if(_tmp!=null){
					_tmp.m_workAniJson = _jd.ToJson();
				}
			}

				if(_jd["name"].ToString()=="speelAni"){
					
					DrawableItemScript _tmp =	c_obj.GetComponent<DrawableItemScript>();
					if(_tmp==null){
						_tmp = c_obj.AddComponent<DrawableItemScript>();
					}
					
					if(_tmp!=null){
						_tmp.m_speelAniJson = _jd.ToJson();
					}
				}
			
			
			if(_jd["name"].ToString()=="excavateAni"){
				
				DrawableItemScript _tmp =	c_obj.GetComponent<DrawableItemScript>();
				if(_tmp==null){
					_tmp = c_obj.AddComponent<DrawableItemScript>();
				}
				
				if(_tmp!=null){
					_tmp.m_excavateAniJson = _jd.ToJson();
				}
			}
				if(_jd["name"].ToString()=="showAni"){
					
					DrawableItemScript _tmp =	c_obj.GetComponent<DrawableItemScript>();
					if(_tmp==null){
						_tmp = c_obj.AddComponent<DrawableItemScript>();
					}
					
					if(_tmp!=null){
						_tmp.m_showAniJson = _jd.ToJson();
					}
				}

			

			}//end for...
			}//end arr

		// Top-level enemy and item keys are handled after the array, because the scripts they fill
		// are created by the array entries; without such an entry each value is skipped.
		if (_infoObj.Contains ("standTime") && _infoObj["standTime"] != null) {
			EnemyCommonScript _tmp =	c_obj.GetComponent<EnemyCommonScript>();
			if(_tmp){
				_tmp.standTime=(int)_infoObj["standTime"];
			}
		}

		// This test has no body, so stillWhenUnact has no effect in this method.
		if (_infoObj.Contains ("stillWhenUnact") && _infoObj["stillWhenUnact"] != null) {
		}
		
		if (_infoObj.Contains ("flyRa") && _infoObj["flyRa"] != null) {
			EnemyCommonScript _tmp =	c_obj.GetComponent<EnemyCommonScript>();
			if(_tmp){
				_tmp.m_flyRa=(int)_infoObj["flyRa"];
			}
		}
		
		if (_infoObj.Contains ("flyRb") && _infoObj["flyRb"] != null) {
			EnemyCommonScript _tmp =	c_obj.GetComponent<EnemyCommonScript>();
			if(_tmp){
				_tmp.m_flyRb=(int)_infoObj["flyRb"];
			}
		}
		
		if (_infoObj.Contains ("moveR") && _infoObj["moveR"] != null) {
			EnemyCommonScript _tmp =	c_obj.GetComponent<EnemyCommonScript>();
			if(_tmp){
				_tmp.m_moveR=(int)_infoObj["moveR"];
			}
		}

		// A top-level attType runs after enemyInfo and so replaces the value set there.
		if (_infoObj.Contains ("attType") && _infoObj["attType"] != null) {
			EnemyCommonScript _tmp =	c_obj.GetComponent<EnemyCommonScript>();
			if(_tmp){
				_tmp.m_attType=(int)_infoObj["attType"];
			}
		}
		
	
		// speed goes to each of PlayerScript, EnemyCommonScript and ItemCommonScript that is
		// present.
		if (_infoObj.Contains ("speed") && _infoObj["speed"] != null) {
			PlayerScript _tmp1 = c_obj.GetComponent<PlayerScript>();
			if(_tmp1){
				_tmp1.m_speed=(float)_infoObj["speed"];
			}

			EnemyCommonScript _tmp =	c_obj.GetComponent<EnemyCommonScript>();
			if(_tmp){
				_tmp.m_speed=(float)_infoObj["speed"];
			}
			
			ItemCommonScript _itmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_itmp){
				_itmp.m_speed=(float)_infoObj["speed"];
			}

		}
		
		
		// A top-level hp resets both max and current HP on the item but leaves dontUseHP as the
		// itemInfo entry set it.
		if (_infoObj.Contains ("hp") && _infoObj["hp"] != null) {
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_hpMax=(float)_infoObj["hp"] ;
				_tmp.m_hp=_tmp.m_hpMax;
			}
		}
		
		if (_infoObj.Contains ("mp") && _infoObj["mp"] != null) {
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_mpMax=(float)_infoObj["mp"] ;
				_tmp.m_mp=_tmp.m_mpMax;
			}
		}
		
		// From here, item stats are copied one key at a time. Each must be a number, and each is
		// skipped when the object has no ItemCommonScript.
		if (_infoObj.Contains ("atkR") && _infoObj["atkR"] != null) {

			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_atkR =(float) _infoObj["atkR"] ;
			}
		}
		
		if (_infoObj.Contains ("defR") && _infoObj["defR"] != null) {

			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_defR=(float)_infoObj["defR"] ;

			}
		}
		
		if (_infoObj.Contains ("def") && _infoObj["def"] != null) {

			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_def =(float) _infoObj["def"] ;
				
			}
		}
		
		if (_infoObj.Contains ("iceAttR") && _infoObj["iceAttR"] != null) {

			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_iceAttR =(float) _infoObj["iceAttR"] ;
				
			}
		}
		
		if (_infoObj.Contains ("iceDefR") && _infoObj["iceDefR"] != null) {

			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_iceDefR =(float) _infoObj["iceDefR"] ;
				
			}
		}
		
		if (_infoObj.Contains ("fireAttR") && _infoObj["fireAttR"] != null) {

			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_fireAttR =(float) _infoObj["fireAttR"] ;
				
			}
		}
		
		if (_infoObj.Contains ("fireDefR") && _infoObj["fireDefR"] != null) {

			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_fireDefR =(float) _infoObj["fireDefR"] ;
				
			}
		}
		
		if (_infoObj.Contains ("poisonAttR") && _infoObj["poisonAttR"] != null) {

			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_poisonAttR =(float) _infoObj["poisonAttR"] ;
				
			}
		}
		
		if (_infoObj.Contains ("poisonDefR") && _infoObj["poisonDefR"] != null) {

			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_poisonDefR =(float) _infoObj["poisonDefR"] ;
				
			}
		}
		
		if (_infoObj.Contains ("flashAttR") && _infoObj["flashAttR"] != null) {

			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_flashAttR =(float) _infoObj["flashAttR"] ;
				
			}
		}
		
		if (_infoObj.Contains ("flashDefR") && _infoObj["flashDefR"] != null) {

			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_flashDefR =(float) _infoObj["flashDefR"] ;
				
			}
		}




		// atkR through poisonDefR are applied again from the same keys, which leaves the values
		// set above unchanged.
		if (_infoObj.Contains ("atkR") && _infoObj["atkR"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_atkR =(float) _infoObj["atkR"] ;
			}
		}
		
		if (_infoObj.Contains ("defR") && _infoObj["defR"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_defR=(float)_infoObj["defR"] ;
			}
		}

		if (_infoObj.Contains ("iceAttR") && _infoObj["iceAttR"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_iceAttR =(float) _infoObj["iceAttR"] ;
				
			}
		}
		
		if (_infoObj.Contains ("iceDefR") && _infoObj["iceDefR"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_iceDefR =(float) _infoObj["iceDefR"] ;
				
			}
		}
		
		if (_infoObj.Contains ("fireAttR") && _infoObj["fireAttR"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_fireAttR =(float) _infoObj["fireAttR"] ;
				
			}
		}
		
		if (_infoObj.Contains ("fireDefR") && _infoObj["fireDefR"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_fireDefR =(float) _infoObj["fireDefR"] ;
				
			}
		}
		
		if (_infoObj.Contains ("poisonAttR") && _infoObj["poisonAttR"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_poisonAttR =(float) _infoObj["poisonAttR"] ;
				
			}
		}
		
		if (_infoObj.Contains ("poisonDefR") && _infoObj["poisonDefR"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_poisonDefR =(float) _infoObj["poisonDefR"] ;
				
			}
		}
		
		// These blocks read the keys "flashAtt" and "flashDef", which differ from "flashAttR" and
		// "flashDefR" above, and set the fields of those names.
		if (_infoObj.Contains ("flashAtt") && _infoObj["flashAtt"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_flashAtt =(float) _infoObj["flashAtt"] ;
				
			}
		}
		
		if (_infoObj.Contains ("flashDef") && _infoObj["flashDef"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_flashDef =(float) _infoObj["flashDef"] ;
				
			}
		}

		if (_infoObj.Contains ("level") && _infoObj["level"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_level =(int) _infoObj["level"];
				
			}
		}


		if (_infoObj.Contains ("durability") && _infoObj["durability"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_durability =(int) _infoObj["durability"];
				
			}
		}


		if (_infoObj.Contains ("standTestHeight") && _infoObj["standTestHeight"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				// standTestHeight, walkHight and walkTestYAddr are cast to int here, so fractional
				// JSON values do not match this cast.
				_tmp.m_standTestHeight =(int) _infoObj["standTestHeight"];
				
			}
		}

		if (_infoObj.Contains ("walkHight") && _infoObj["walkHight"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_walkHight =(int) _infoObj["walkHight"];
				
			}
		}
		if (_infoObj.Contains ("walkTestYAddr") && _infoObj["walkTestYAddr"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_walkTestYAddr =(int) _infoObj["walkTestYAddr"];
				
			}
		}


		if (_infoObj.Contains ("rewardCount") && _infoObj["rewardCount"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_rewardCount =(int) _infoObj["rewardCount"];
				
			}
		}

		if (_infoObj.Contains ("sizeW") && _infoObj["sizeW"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				// m_size is changed one axis at a time in place, so each of sizeW, sizeH and sizeZ
				// may be given alone.
				_tmp.m_size.x =(float) _infoObj["sizeW"];
				
			}
		}
		
		if (_infoObj.Contains ("sizeH") && _infoObj["sizeH"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_size.y =(float) _infoObj["sizeH"];
				
			}
		}
		
		if (_infoObj.Contains ("sizeZ") && _infoObj["sizeZ"] != null) {
			
			ItemCommonScript _tmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_tmp){
				_tmp.m_size.z =(float) _infoObj["sizeZ"];
				
			}
		}



		// canKick goes to each of PlayerScript, EnemyCommonScript and ItemCommonScript that is
		// present.
		if (_infoObj.Contains ("canKick") && _infoObj["canKick"] != null) {
			
			PlayerScript _tmpp =	c_obj.GetComponent<PlayerScript>();
			if(_tmpp){
				_tmpp.m_canKick =(int) _infoObj["canKick"];
			}

			EnemyCommonScript _tmp =	c_obj.GetComponent<EnemyCommonScript>();
			if(_tmp){
				_tmp.m_canKick =(int) _infoObj["canKick"];
			}
			
			ItemCommonScript _itmp =	c_obj.GetComponent<ItemCommonScript>();
			if(_itmp){
				_itmp.m_canKick =(int) _infoObj["canKick"];
			}


		}


		// The equipment keys store text on PlayerScript only; ToString accepts any JSON type.
		if (_infoObj.Contains ("itemSword") && _infoObj["itemSword"] != null) {

			PlayerScript _tmpp =	c_obj.GetComponent<PlayerScript>();
			if(_tmpp){
				_tmpp.m_itemSword =  _infoObj["itemSword"].ToString();
			}
		}
		if (_infoObj.Contains ("itemShield") && _infoObj["itemShield"] != null) {
			
			PlayerScript _tmpp =	c_obj.GetComponent<PlayerScript>();
			if(_tmpp){
				_tmpp.m_itemShield =  _infoObj["itemShield"].ToString();
			}
		}


		if (_infoObj.Contains ("itemGun") && _infoObj["itemGun"] != null) {
			
			PlayerScript _tmpp =	c_obj.GetComponent<PlayerScript>();
			if(_tmpp){
				_tmpp.m_itemGun =  _infoObj["itemGun"].ToString();
			}
		}

		if (_infoObj.Contains ("itemH") && _infoObj["itemH"] != null) {
			
			PlayerScript _tmpp =	c_obj.GetComponent<PlayerScript>();
			if(_tmpp){
				_tmpp.m_itemH =  _infoObj["itemH"].ToString();
			}
		}
		if (_infoObj.Contains ("itemB") && _infoObj["itemB"] != null) {
			
			PlayerScript _tmpp =	c_obj.GetComponent<PlayerScript>();
			if(_tmpp){
				_tmpp.m_itemB =  _infoObj["itemB"].ToString();
			}
		}
		if (_infoObj.Contains ("itemF") && _infoObj["itemF"] != null) {
			
			PlayerScript _tmpp =	c_obj.GetComponent<PlayerScript>();
			if(_tmpp){
				_tmpp.m_itemF =  _infoObj["itemF"].ToString();
			}
		}
		
		if (_infoObj.Contains ("itemHa") && _infoObj["itemHa"] != null) {
			
			PlayerScript _tmpp =	c_obj.GetComponent<PlayerScript>();
			if(_tmpp){
				_tmpp.m_itemHa =  _infoObj["itemHa"].ToString();
			}
		}
		if (_infoObj.Contains ("itemHb") && _infoObj["itemHb"] != null) {
			
			PlayerScript _tmpp =	c_obj.GetComponent<PlayerScript>();
			if(_tmpp){
				_tmpp.m_itemHb =  _infoObj["itemHb"].ToString();
			}
		}



		// A top-level jumpTime replaces the jumpTime from playerInfo.
		if (_infoObj.Contains ("jumpTime") && _infoObj["jumpTime"] != null) {
			PlayerScript _ps =	c_obj.GetComponent<PlayerScript>();
			if(_ps ){
				_ps.jumpForceTime =(int) _infoObj["jumpTime"];
			}
			Debug.Log("config info");
		}

		ItemCommonScript _ds = c_obj.GetComponent<ItemCommonScript>();
		// A negative resFace mirrors the object by negating its x scale. For example, (2,1,1)
		// becomes (-2,1,1), and running configObj again on the same object flips it back.
		if(_ds &&_ds.resFace<0){
			c_obj.transform.localScale = new Vector3(c_obj.transform.localScale.x*-1,c_obj.transform.localScale.y,c_obj.transform.localScale.z);
		}

		DrawableItemScript _dds = c_obj.GetComponent<DrawableItemScript>();
		if(_dds){

			// startL runs last, so the DrawableItemScript sees every value and animation JSON set
			// above. It is skipped when no step created the component.
			_dds.startL();
		}
	}
}
