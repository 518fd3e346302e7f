/*
 * Runs the shared behaviour of a placed map object in a 2D Unity game that is kept in step over
 * Photon: it holds stats, takes hits, drops rewards, breaks into debris and removes itself. Start
 * resolves the sprite, facing, size, bounds and effect prefabs. Collisions and triggers with
 * "slug"-tagged objects go to onUnattack, which lowers m_hp through configItemEffect or by a flat
 * amount and flashes the sprite white until FixedUpdate restores it; at zero HP it awards
 * experience, drops the reward and calls deleteThisAtPhotonAndLoc. Deletion goes through
 * onDeleteThis, which spawns debris with showDust, then to destroyThis, which clears the object's
 * map grid cell and destroys it locally or through PhotonNetwork. Several methods are PunRPC
 * targets, so remote copies repeat damage, deletion and object placement.
 */
using UnityEngine;

public class ItemCommonScript : MonoBehaviour {
	//---------------------------
	//player
	public float faceT = -1;
	/// <summary>
	/// Second sign factor on the x scale in Flip and updateFace; -1 mirrors the art for both
	/// facings.
	/// </summary>
	public float resFace = 1;
	public int m_level = 1;
	public long m_exp;
	/// <summary>
	/// Caps healing in useItme, scales percentage heals (m_hpR) there, and is the denominator of
	/// the progress bar ratio in onUnattack.
	/// </summary>
	public float m_hpMax;
	public float m_hp;
	public float m_mp;
	public float m_mpMax;
	public float m_speed = 0.13f;

	public float m_wallop = 800;//攻击距离
	public float m_atkSpeed = 0.8f;// 攻击速度 
	public float m_moveAngle = 0;
	public float m_dex=0.1f;
	public float m_agl = 0.1f;
	public float m_dexM =10f;
	public float m_aglM = 10f;
	public float m_hardValue = 1;//硬度-》影响gun的威力
    public float m_durability = -1;// 耐久
	//---------------------------------------
	public float m_atk = 0;
	/// <summary>
	/// Used as a fraction: physical damage is atk × (1 − m_def), so 0.25 removes a quarter and 1 or
	/// more blocks it all. m_fireDef works the same way against m_fireAtt.
	/// </summary>
	public float m_def = 0;
	public float m_int = 0;
	/// <summary>
	/// Subtracted flat from the incoming m_int: int 30 against res 10 deals 20. The poison, ice and
	/// lightning defences are also flat subtractions.
	/// </summary>
	public float m_res = 0;
	public float m_iceAtt =0;
	public float m_iceDef = 0;
	public float m_fireAtt =0; 
	public float m_fireDef = 0;
	public float m_poisonAtt =0;
	public float m_poisonDef =0;
	public float m_flashAtt =0;
	public float m_flashDef =0;
	[Header("---------------------------")]
	public int m_break = 6;//间断 破坏强度
	[Header("---------------------------")]
	public float m_hpR;
	public float m_mpR;
	public float m_atkSpeedR;// 攻击速度
	public float m_speedR; 
	public float m_jumpR; 
	public float m_atkR;
	public float m_defR;
	public float m_intR;
	public float m_resR;
	public float m_iceAttR;
	public float m_iceDefR;
	public float m_fireAttR; 
	public float m_fireDefR; 
	public float m_poisonAttR;
	public float m_poisonDefR;
	public float m_flashAttR;
	public float m_flashDefR;
	//------------------
	public int m_canKick = 0;

	//---------------------------
	[Header("---------------------------")]
	public string m_unattackEffectLid;//被打 被控制
	public GameObject m_unattackEffect;
	public AudioSource m_unatkSound;

	public string m_destroyEffectLid;//物品损毁
	public GameObject m_destroyEffect;
	public AudioSource m_destroySound;
	public float m_destroyAngle = 0;
	public SlugCommonScript m_slugInfo; 
	public bool m_destroyInAni = false;//onDeleteThis时 在动画状态时播放

	public bool m_autoEffectWhenUnAtk;//无损毁的效果时 显示受损效果

	//---------------------------
	[Header("---------------------------")]
	public Material m_whiteMat,m_defMat;
	/// <summary>
	/// White-flash countdown in physics steps. onUnattack applies m_whiteMat and sets 6;
	/// FixedUpdate lowers it to 1, then restores m_defMat and sets 0, so the flash lasts six steps.
	/// </summary>
	public int setToWhite = 0;

	public GameObject m_rewardIcon;//掉落物品

	public GameObject m_reward;
	public bool m_showRewardInAni = false;//onDeleteThis时 在动画状态掉落物品
	public int m_rewardIndex = -1;//物品的序号
	public string m_rewardLid = string.Empty;
	public float m_rewardRate = 1;//概率
	public int m_rewardCount = 1;
	public string m_rewardShowType = "autoIcon";//object icon
	public long m_expReward = 0;//杀掉该物替换后获得的经验

	//---------------------------
	[Header("---------------------------")]
	public PlayerScript m_playerInfo;

	public Rigidbody2D m_rigidBody;
	public SpriteRenderer m_sRender;
	public Animator m_ani;
	public Material m_mat;
	/// <summary>
	/// When true, OnCollisionEnter2D ignores slugs, and onUnattack only plays the hit effect and
	/// returns the unchanged HP.
	/// </summary>
	public bool dontUseHP = false;

	//---------------------------
	[Header("---------------------------")]
	public Vector3 m_size =new Vector3(-1,-1,-1);
	/// <summary>
	/// Offsets of the spawn rectangle for min and mid dust and for smoke, relative to the object's
	/// position. A component above 10000 counts as unset, and configSize replaces it from the
	/// sprite bounds or with ±1.5.
	/// </summary>
	public Vector3 m_boundsStart = new Vector3(60000, 60000, 60000);
	public Vector3 m_boundsEnd = new Vector3(60000, 60000, 60000);
	/// <summary>
	/// Vertical drop of the ledge probe in isCanWalkOnRound.
	/// </summary>
	public float m_walkHight = 1.6f;
	/// <summary>
	/// Height above the pivot where all three linecast probes start.
	/// </summary>
	public float m_walkTestYAddr = 0.4f;
	/// <summary>
	/// Length of the downward probe in isStand; with the defaults it runs from 0.4 above the pivot
	/// to 0.04 below it.
	/// </summary>
	public float m_standTestHeight =0.44f;
	/// <summary>
	/// Countdown in physics steps; a negative value disables it. When FixedUpdate brings it to zero
	/// or below, it spawns dust, drops the reward and schedules destruction.
	/// </summary>
	public int m_showDustTimer = -1;
	//--------speed min------------
	[Header("---------------------------")]
	[Tooltip("注释")]
	public string m_dustMinType;
	public GameObject m_dustMin;
	public int m_dustMinCount = 0;
	public long m_dustMinModeSupported = 0;//支持的灰尘动画 0=随机角度 ， 1=沿着阻力方向
	public bool m_dustMinAutoScale = false;
	public bool m_custMinAutoDust = true;
	public float m_custMinFStartAngle = 0;
	public float m_custMinFEndAngle = 360;
    public float m_custMinFStartForce;
    public float m_custMinFEndForce = 50;
    public float m_custMinFriction;
	public float m_custMinFrictionRandomForce = 0;
	public Vector3 m_dustMinFPoint = new Vector3(0.01f, 0.01f, 0);
    /// <summary>
    /// A positive value adds a SimGroundScript to each min dust piece through setLen with this
    /// value and m_custMinSimGroundR; zero or less skips it. The Mid and Big fields follow the same
    /// rule.
    /// </summary>
    public float m_custMinSimGroundLen = 1;
	public float m_custMinSimGroundR = 0.5f;
	public bool m_custMinSimGroundUseShadow = false;//载入了影子部份
    /// <summary>
    /// Zero gives the dust no collider. A positive value adds a square BoxCollider2D with that
    /// side, and a negative value adds one at its default size. Any nonzero value also puts the
    /// piece on the "dust" layer and tag. Mid and Big follow the same rule.
    /// </summary>
    public float m_custMinUseBox = 0;
    public float m_custMinMass = 0.1f;
    public float m_custMinGravityScale = 1;
    public float m_custMinAngularDrag = 0.05f;
	//--------speed mid------------
	[Header("---------------------------")]
	public string m_dustMidType;
    public GameObject m_dustMid;
    public int m_dustMidCount = 0;
	public long m_dustMidModeSupported = 0;//支持的灰尘动画 0=随机角度 ， 1=沿着阻力方向
    public bool m_custMidAutoDust = true;
    public bool m_dustMidAutoScale = true;
    public float m_custMidFStartAngle = 40;
    public float m_custMidFEndAngle = 150;
    public float m_custMidFStartForce = 10;
    public float m_custMidFEndForce = 60;
    public float m_custMidFriction;
    public float m_custMidFrictionRandomForce = 0;
	public Vector3 m_dustMidFPoint = new Vector3(0.01f, 0.01f, 0);
    public float m_custMidSimGroundLen = 1;
	public float m_custMidSimGroundR = 0.5f;
	public bool m_custMidSimGroundUseShadow = false;//载入了影子部份
	public float m_custMidUseBox = 0;
	public float m_custMidMass = 0.19f;
    public float m_custMidGravityScale = 1;
    public float m_custMidAngularDrag = 0.05f;
	//--------speed big------------
	[Header("---------------------------")]
	public string m_dustBigType;
    public GameObject m_dustBig;
    public int m_dustBigCount = 0;
	public long m_dustBigModeSupported = 0;//支持的灰尘动画 0=随机角度 ， 1=沿着阻力方向
    public bool m_custBigAutoDust = true;
    public bool m_dustBigAutoScale = true;
    public float m_custBigFStartAngle = 70;
    public float m_custBigFEndAngle = 110;
    public float m_custBigFStartForce = 100;
    public float m_custBigFEndForce = 300;
    public float m_custBigFriction;
    public float m_custBigFrictionRandomForce = 0;
	public Vector3 m_dustBigFPoint = new Vector3(0.01f, 0.01f, 0);
    public float m_custBigSimGroundLen = 1;
	public float m_custBigSimGroundR = 0.5f;
	public bool m_custBigSimGroundUseShadow = true;//载入了影子部份
	public float m_custBigUseBox = 0;
	public float m_custBigMass = 0.6f;
    public float m_custBigGravityScale = 1;
    public float m_custBigAngularDrag = 0.05f;
	//--------dust----------
	[Header("---------------------------")]
	public GameObject m_dustL;
    public GameObject m_dustR;
    public GameObject m_dustT;
    public GameObject m_dustB;
    public GameObject m_dustTL;
    public GameObject m_dustTR;
    public GameObject m_dustBL;
    public GameObject m_dustBR;
    //--------smoke----------
    [Header("---------------------------")]
    public GameObject m_smoke;
    public int m_smokeCount = 0;
    public bool m_smokeAutoScale = true;
    public float m_smokeFStartAngle = 0;
    public float m_smokeFEndAngle = 360;
    /// <summary>
    /// True spaces the smoke launch angles evenly from start toward end; false picks each angle at
    /// random in that range.
    /// </summary>
    public bool m_smokeAngleEven = true;
    public float m_smokeFStartForce = 10;
    public float m_smokeFEndForce = 40;
    public float m_smokeFriction = 0.9f;
    public float m_smokeMass = 0.1f;
    public float m_smokeGravityScale = 0;
    public float m_smokeAngularDrag = 0.05f;
	/// <summary>
	/// Sets fixedAngle on each smoke rigidbody so the pieces do not spin.
	/// </summary>
	public bool m_smokeFixed = true;
	public bool m_showDustWhenUnattack;//受到攻击时打滚的灰尘
	//--------UI----------
    [Header("---------------------------")]
    public ProgressUIScript m_proUI;
    public GameObject m_target;
    public Vector3 m_startPos;
    /// <summary>
    /// Written as 1 by startRun and 0 by endRun.
    /// </summary>
    public int m_runing = 0;
	public DrawableItemScript m_itemInfo;
	public AutoMapShowScript m_mapInfo;
	public ResManagerScript m_rm;
    //--------inertia----------
    public int m_useInertia = 0;
    public int m_inertiaT = 0;
    public float m_inertiaSpeed = 0;
    public float m_inertiaAngle = 0;
    public float m_inertiaFriction = 0;
	//------------
	public string[] m_fieldLid;
	public int m_itemType;//0=block 1=monster , 2 : skill object ,3= skill effect
	public string m_toolType = string.Empty;
	public bool m_showTab = true;//获取信息时 不显示提示信息
	// Use this for initialization

    //--------------base function----------------------
	public virtual void Start () {
		setToWhite = 0;
		m_startPos = transform.position;
		m_fieldLid = new string[4];
		updateItemInfo();
		if(m_sRender == null)
		{
			m_sRender = gameObject.GetComponent<SpriteRenderer>();
		}
		configSize();
        // A null or empty lid leaves any effect prefab assigned in the inspector untouched.
        if (m_unattackEffectLid != null && m_unattackEffectLid.Length > 0)
        {
            m_unattackEffect = ResManagerScript.getGameObjectByLid(m_unattackEffectLid);
        }

		if(m_destroyEffectLid != null && m_destroyEffectLid.Length > 0)
		{
            m_destroyEffect = ResManagerScript.getGameObjectByLid(m_destroyEffectLid);
		}
	}
	
	// Update is called once per frame
	public virtual void FixedUpdate () {
		// With a start value of 3 the timer reads 2, 1 and 0 over three steps and fires on the
		// third. The return skips the flash handling for that step.
		if(m_showDustTimer >= 0)
		{
			m_showDustTimer --;
			if(m_showDustTimer <= 0)
			{
				showDust();
				onPutReward();
				Destroy(gameObject,5);
				return;
			}
		}
		// The flash is undone only when a default material exists. Above 1 the counter just counts
		// down; at exactly 1 it restores m_defMat. If there is still no renderer the counter stays
		// at 1 and the restore is tried again next step.
		if(m_defMat)
		{
			if(setToWhite > 1)
			{
				setToWhite --;
			}else{
				if(setToWhite == 1)
				{
					if(m_sRender == null)
					{
						m_sRender = gameObject.GetComponent<SpriteRenderer>();
					}
					if(m_sRender)
					{
						m_sRender.material = m_defMat;
						setToWhite = 0;
					}
				}
			}
		}
	}
	/// <summary>
	/// Fills only the size and bounds components that still hold their sentinels: a negative size
	/// or a bounds value above 10000. Values set in the inspector are kept.
	/// </summary>
	public void configSize()
	{
		if(m_sRender)
		{
			if(m_size.x < 0)
			{
				m_size.x = m_sRender.bounds.size.x;
			}
			if(m_size.y < 0)
			{
				m_size.y = m_sRender.bounds.size.y;
			}
			if(m_boundsStart.x > 10000)
			{
				// Bounds are stored relative to the object's position: a sprite whose min x is 3.2
				// on an object at x 4 gives m_boundsStart.x = -0.8.
				m_boundsStart.x = m_sRender.bounds.min.x - transform.position.x;
			}
			if(m_boundsStart.y > 10000)
			{
				m_boundsStart.y = m_sRender.bounds.min.y - transform.position.y;
			}
			if(m_boundsEnd.x > 10000)
			{
				m_boundsEnd.x = m_sRender.bounds.max.x - transform.position.x;
			}
			if(m_boundsEnd.y > 10000)
			{
				m_boundsEnd.y = m_sRender.bounds.max.y - transform.position.y;
			}
		}
		// Second pass for when there is no renderer and for z, which the sprite pass never sets.
		if(m_size.x < 0)
		{
			m_size.x = 1;
		}
		if(m_size.y < 0)
		{
			m_size.y = 1;
		}
		if(m_size.z < 0)
		{
			m_size.z = 1;
		}
		if(m_boundsStart.x > 10000)
		{
			m_boundsStart.x = -1.5f;
		}
		if(m_boundsStart.y > 10000)
		{
			m_boundsStart.y = -1.5f;
		}
		if(m_boundsStart.z > 10000)
		{
			m_boundsStart.z = -1.5f;
		}
		if(m_boundsEnd.x > 10000)
		{
			m_boundsEnd.x = 1.5f;
		}
		if(m_boundsEnd.y > 10000)
		{
			m_boundsEnd.y = 1.5f;
		}
		if(m_boundsEnd.z > 10000)
		{
			m_boundsEnd.z = 1.5f;
		}
	}

	/// <summary>
	/// Keeps the magnitude of the x scale and sets its sign to face × resFace. For example, an x
	/// scale of -2 with face 1 and resFace 1 becomes 2.
	/// </summary>
	public void Flip(float face)
	{
		Vector3 aS = transform.localScale;
        aS.x = Mathf.Abs(aS.x) * face * resFace;
        transform.localScale = aS;
	}

    public void updateItemInfo()
    {
        // Caches the DrawableItemScript. Facing changes only when m_canChangeDirection is nonzero:
        // m_direction 0 gives -1 and any other value gives 1. Otherwise faceT and the scale keep
        // their current values.
        DrawableItemScript c_info = gameObject.GetComponent<DrawableItemScript>();
        m_itemInfo = c_info;
        if (c_info && c_info.m_canChangeDirection != 0)
        {
            if(c_info && c_info.m_direction == 0)
            {
                faceT = -1;
            }else{
                faceT = 1;
            }
            Flip(faceT);
        }    
    }

    public void drawRewardIcon(Sprite c_s,DrawableItemScript c_info )
    {
        // The old icon is removed with DestroyImmediate before the new one is built. A null sprite
        // just clears the icon; c_info is read only when a sprite is given.
        if (m_rewardIcon)
        {
            DestroyImmediate(m_rewardIcon);
        }
        if (c_s)
        {
            m_rewardIcon = new GameObject();
            SpriteRenderer aSR = m_rewardIcon.AddComponent<SpriteRenderer>();

            aSR.sprite = c_s;
			// Scales the icon to one world unit: bounds of 0.5 × 0.25 at scale 1 give a scale of
			// (2, 4).
			m_rewardIcon.transform.localScale = new Vector3(1 / aSR.bounds.size.x, 1 / aSR.bounds.size.y, 1);
			// Alignment 0 raises the icon by half the owner's sprite height, or by 0.8 without a
			// renderer. Other values put it at the owner's position. The z of -0.1 draws it in
			// front.
			if(c_info.m_vAlign == 0)//Art Auto pos
			{
				if(m_sRender == null)
				{
					m_sRender = gameObject.GetComponent<SpriteRenderer>();
				}
				SpriteRenderer c_SR = m_sRender;
				if(c_SR)
				{
					m_rewardIcon.transform.position = gameObject.transform.position + new Vector3(0,c_SR.bounds.size.y/2,-0.1f);
				}else{
					m_rewardIcon.transform.position = gameObject.transform.position + new Vector3(0,0.8f,-0.1f);
				}
			}else{
            	m_rewardIcon.transform.position = gameObject.transform.position + new Vector3(0,0,-0.1f);
			}
            // Parenting happens after the world position and scale are set. Unity keeps the world
            // pose when transform.parent is assigned, and the icon then follows the object.
            m_rewardIcon.transform.parent = gameObject.transform;
        }
    }

	public virtual void OnCollisionEnter2D (Collision2D obj) {
        // Requires m_itemInfo when a PhotonView is present, because the physics flag is read from
        // it.
        GameObject aObj = obj.collider.gameObject;

        // A touching player asks Photon for ownership of this object. If the item's physics flag
        // is 1, its rigidbody is switched from kinematic to dynamic.
        if (aObj.tag == "Player")
        {
			PhotonView pv = GetComponent<PhotonView>();
			if(pv)
			{
                pv.RequestOwnership();
                if (m_itemInfo.m_physics == 1)
                {
                    GetComponent<Rigidbody2D>().isKinematic = false;
                }
				Debug.Log("RequestOwnership");
			}
        }
        // For slug hits, the slug's move angle is stored in m_destroyAngle for the directional
        // dust mode in showDust.
        if (aObj.tag == "slug" && dontUseHP == false)
        {
            SlugCommonScript aInfo = aObj.gameObject.GetComponent<SlugCommonScript>();
            if(aInfo != null)
            {
                m_destroyAngle = aInfo.m_moveAngle;
                m_slugInfo = aInfo;
				// Objects on the "box" layer ignore slugs whose m_attackStaticBox is false.
				if(gameObject.layer == LayerMask.NameToLayer("box") && aInfo.m_attackStaticBox == false)
				{

				}else
					onUnattack(aObj.gameObject , aInfo.m_atk , aInfo);
            }else{
                // A slug-tagged object without a SlugCommonScript deals a flat 1 point.
                onUnattack(aObj.gameObject , 1);
            }
        }
	}
	
	public virtual void OnTriggerEnter2D (Collider2D other) {
		// The trigger version has no box-layer exception and no dontUseHP check; onUnattack itself
		// turns a hit into effect-only when dontUseHP is set.
		if(other.tag == "slug")
		{
            SlugCommonScript aInfo = other.gameObject.GetComponent<SlugCommonScript>();
            if (aInfo != null)
            {
                m_destroyAngle = aInfo.m_moveAngle;
                m_slugInfo = aInfo;
                onUnattack(other.gameObject, aInfo.m_atk , aInfo);
            }else{
                onUnattack(other.gameObject , 1);
            }
		}
	}

    public void useItme(ItemCommonScript c_info)
    {
        // Applies a consumable c_info: first its flat hp and mp, then its percentage of this
        // object's maxima. Values are clamped only at the top. With max 200, hp 150 and an item
        // with 20 and 0.1, the result is 190 and the text reads HP+40. If the sum were 230 it
        // would clamp to 200 and show +50.
        float aPreHP = m_hp, aPreMP = m_mp;
        m_hp += c_info.m_hp;
        m_mp += c_info.m_mp;
        m_hp += c_info.m_hpR * m_hpMax;
        m_mp += c_info.m_mpR * m_mpMax;
        if (m_hp > m_hpMax)
        {
            m_hp = m_hpMax;
        }
        if (m_mp > m_mpMax)
        {
            m_mp = m_mpMax;
        }
        // The text uses the truncated difference after clamping; gains are green and losses red.
        if (m_hp - aPreHP > 0)
        {
            GDataClassScript.Instance.showTextToObj(gameObject, "HP+" + ((int)(m_hp - aPreHP)).ToString(), Color.green, m_size.y, 1, default(Vector2), 100);
        }
        if (m_hp - aPreHP < 0)
        {
            GDataClassScript.Instance.showTextToObj(gameObject, "HP-" + ((int)(m_hp - aPreHP)).ToString(), Color.red, m_size.y, 1, default(Vector2), 100);
        }
        if (m_mp - aPreMP > 0)
        {
            GDataClassScript.Instance.showTextToObj(gameObject, "MP+" + ((int)(m_mp - aPreMP)).ToString(), Color.green, m_size.y, 1, default(Vector2), 100);
        }
        if (m_mp - aPreMP < 0)
        {
            GDataClassScript.Instance.showTextToObj(gameObject, "MP-" + ((int)(m_mp - aPreMP)).ToString(), Color.red, m_size.y, 1, default(Vector2), 100);
        }
    }
	public void configItemEffect(ItemCommonScript c_info)
	{
		// A null attacker costs exactly 1 HP and skips all channels and text.
		if(c_info == null)
		{
			m_hp --;
			return;
		}
		// aShowHurt and aTimer are handed to showTextToObj. aTimer is 40 on a landscape screen and
		// 100 otherwise.
		Vector2 aShowHurt = default(Vector2);
		float aTemp = 0;
		int aGoOn1 = 0,aTimer = 100;

		if(Screen.width > Screen.height)
		{
			aTimer = 40;
		}
		// Six channels are summed one after another, each clamped at zero before it is subtracted.
		// Trace: atk 50, def 0.2 → 40; int 30, res 10 → 20; fire 10, fireDef 0.5 → 5; poison 4
		// against 6 → 0; total 65, so hp 60 ends at -5 and the final floor sets it to 0.
		aTemp = c_info.m_atk * (1 - m_def);
		if(aTemp < 0)
		{
			aTemp = 0;
		}
		m_hp -= aTemp;
		// The x offset is −faceT × 3..7 (the integer Range excludes 8) and y is 10..14. A new
		// offset is drawn for each channel so the numbers do not stack.
		aShowHurt = new Vector2(faceT * -1 * UnityEngine.Random.Range(3 , 8) , UnityEngine.Random.Range(10 , 15));
		// Text and broadcasts happen only when m_showTab is set and the game mode is at least 1;
		// the HP change happens regardless.
		if(m_showTab && GDataClassScript.Instance.m_gameMode >= 1)
		{
			if(aTemp > 0)
            {
				// Physical, magic and fire damage is sent to the other clients as a runCommand
				// with the tags "atn", "matt" and "fatt" and the value rounded to one decimal.
				// Only the number display depends on m_showEffectTag.
				if(GDataClassScript.Instance.m_userPhotonServer)
					GetComponent<PhotonView>().RPC("runCommand",PhotonTargets.Others,"atn" , aTemp.ToString("f1"));
				if(GDataClassScript.Instance.m_showEffectTag)
					GDataClassScript.Instance.showTextToObj(gameObject , "-" + aTemp.ToString("f1") ,  new Color(1,0.3f,0.3f), m_size.y , aGoOn1 , aShowHurt , aTimer); 
            }else{
                // Zero damage from a positive attack shows a red localized message from getStr. A
                // zero attack shows nothing.
                if (c_info.m_atk > 0)
                {
                    GDataClassScript.Instance.showTextToObj(gameObject, GDataClassScript.Instance.getStr("物理攻击无效"), Color.red, m_size.y, aGoOn1, aShowHurt, aTimer);
                }
            }
		}
		aTemp = c_info.m_int - m_res;
		if(aTemp < 0)
		{
			aTemp = 0;
		}
		m_hp -= aTemp;
		aShowHurt = new Vector2(faceT * -1 * UnityEngine.Random.Range(3 , 8) , UnityEngine.Random.Range(10 , 15));
		if(m_showTab && GDataClassScript.Instance.m_gameMode >= 1)
		{
			if(aTemp > 0)
            {
				if(GDataClassScript.Instance.m_userPhotonServer)
					GetComponent<PhotonView>().RPC("runCommand",PhotonTargets.Others,"matt" , aTemp.ToString("f1"));
				if(GDataClassScript.Instance.m_showEffectTag)
					GDataClassScript.Instance.showTextToObj(gameObject , "-" + aTemp.ToString("f1") ,  new Color(0.5f,0.5f,0.5f), m_size.y, aGoOn1 , aShowHurt , aTimer); 
            }else{
                if (c_info.m_int > 0)
                {
                    GDataClassScript.Instance.showTextToObj(gameObject, GDataClassScript.Instance.getStr("魔法攻击无效"), Color.red, m_size.y, aGoOn1, aShowHurt, aTimer);
                }
            }
		}

        // Fire uses the fractional formula, like physical damage.
        aTemp = c_info.m_fireAtt * (1 - m_fireDef);
        if (aTemp < 0)
        {
            aTemp = 0;
        }
        m_hp -= aTemp;
        aShowHurt = new Vector2(faceT * -1 * UnityEngine.Random.Range(3 , 8) , UnityEngine.Random.Range(10 , 15));
        if (m_showTab && GDataClassScript.Instance.m_gameMode >= 1)
        {
            if (aTemp > 0)
            {
				if(GDataClassScript.Instance.m_userPhotonServer)
					GetComponent<PhotonView>().RPC("runCommand",PhotonTargets.Others,"fatt" , aTemp.ToString("f1"));
				if(GDataClassScript.Instance.m_showEffectTag)
					GDataClassScript.Instance.showTextToObj(gameObject , "-" + aTemp.ToString("f1") ,  new  Color(1,0.7f,0), m_size.y, aGoOn1 , aShowHurt , aTimer); 
            }else{
                if (c_info.m_fireAtt > 0)
                {
                    GDataClassScript.Instance.showTextToObj(gameObject, GDataClassScript.Instance.getStr("火系攻击无效"), Color.red, m_size.y, aGoOn1, aShowHurt, aTimer);
                }
            }
        }
        // Poison, ice and lightning use flat subtraction. They are shown only locally, with no
        // broadcast and no m_showEffectTag check.
        aTemp = c_info.m_poisonAtt - m_poisonDef;
        if (aTemp < 0)
        {
            aTemp = 0;
        }
        m_hp -= aTemp;
        aShowHurt = new Vector2(faceT * -1 * UnityEngine.Random.Range(3 , 8) , UnityEngine.Random.Range(10 , 15));
        if (m_showTab && GDataClassScript.Instance.m_gameMode >= 1)
        {
            if (aTemp > 0)
            {
                GDataClassScript.Instance.showTextToObj(gameObject, "-" + aTemp.ToString("f1"), Color.green, m_size.y, aGoOn1, aShowHurt, aTimer);
            }else{
                if (c_info.m_poisonAtt > 0)
                {
                    GDataClassScript.Instance.showTextToObj(gameObject, GDataClassScript.Instance.getStr("毒系攻击无效"), Color.red, m_size.y, aGoOn1, aShowHurt, aTimer);
                }
            }
        }
        aTemp = c_info.m_iceAtt - m_iceDef;
        if (aTemp < 0)
        {
            aTemp = 0;
        }
        m_hp -= aTemp;
        aShowHurt = new Vector2(faceT * -1 * UnityEngine.Random.Range(3 , 8) , UnityEngine.Random.Range(10 , 15));
        if (m_showTab && GDataClassScript.Instance.m_gameMode >= 1)
        {
            if (aTemp > 0)
            {
                GDataClassScript.Instance.showTextToObj(gameObject, "-" + aTemp.ToString("f1"), new Color(0.5f, 0.5f, 1), m_size.y, aGoOn1, aShowHurt, aTimer);
            }else{
                if (c_info.m_iceAtt > 0)
                {
                    GDataClassScript.Instance.showTextToObj(gameObject, GDataClassScript.Instance.getStr("冰系攻击无效"), Color.red, m_size.y, aGoOn1, aShowHurt, aTimer);
                }
            }
        }
        aTemp = c_info.m_flashAtt - m_flashDef;
        if (aTemp < 0)
        {
            aTemp = 0;
        }
        m_hp -= aTemp;
        aShowHurt = new Vector2(faceT * -1 * UnityEngine.Random.Range(3 , 8) , UnityEngine.Random.Range(10 , 15));
        if (m_showTab && GDataClassScript.Instance.m_gameMode >= 1)
        {
            if (aTemp > 0)
            {
                GDataClassScript.Instance.showTextToObj(gameObject, "-" + aTemp.ToString("f1"), Color.blue, m_size.y, aGoOn1, aShowHurt, aTimer);
            }else{
                if (c_info.m_flashAtt > 0)
                {
                    GDataClassScript.Instance.showTextToObj(gameObject, GDataClassScript.Instance.getStr("雷电攻击无效"), Color.red, m_size.y, aGoOn1, aShowHurt, aTimer);
                }
            }
        }
		// Floors HP at 0 after all six channels, so one channel can drive it negative before this
		// line.
		if(m_hp < 0)
		{
			m_hp = 0;
		}
	}
	/// <summary>
	/// 受到攻击后的处理
	/// </summary>
	/// <param name="c_other">C_other.</param>
	/// <param name="c_atk">攻击强度</param>
	/// <returns></returns>
	public virtual float onUnattack(GameObject c_other , float c_atk , ItemCommonScript c_slugInfo = null ,string c_type = "")
	{
        // Effect-only hit: a position hit effect at angle 0, no HP change.
        if (dontUseHP)
        {
            showUnatkEffect(transform.position, 0);
            return m_hp;
        }
		// With attacker info the damage comes from configItemEffect and c_atk is ignored.
		// Otherwise c_atk is subtracted flat with no floor at zero.
		if(c_slugInfo)
		{
			configItemEffect(c_slugInfo);
		}else{
			m_hp -= c_atk;
		}
        // Contact from a "Player" or "reward" object plays the hit effect at this object's own
        // position, optionally sprays chips, plays the hit sound and starts the six-step white
        // flash when both materials are set.
        if (c_other.tag == "Player" || c_other.tag == "reward")
        {
			if(m_autoEffectWhenUnAtk)
				showDustMinWhenUnatk(transform.position);
            showUnatkEffect(transform.position, 0);
            if (m_unatkSound)
            {
                m_unatkSound.Play();
            }
			if(m_defMat && m_whiteMat)
			{
                if (m_sRender == null)
                {
                    m_sRender = gameObject.GetComponent<SpriteRenderer>();
                }
                if (m_sRender)
                {
                    m_sRender.material = m_whiteMat;
                    setToWhite = 6;
                }
			}
        }
        // Slug hits place the effect at the slug's position, turned to its move angle minus 180.
        // The effect appears only when attacker info is given; the sound, chips and flash do not
        // need it.
        if (c_other.tag == "slug")
        {
            if (c_slugInfo != null)
            {
                showUnatkEffect(c_other.transform.position, c_slugInfo.m_moveAngle - 180);
            }
			if(m_autoEffectWhenUnAtk)
				showDustMinWhenUnatk(transform.position);
            if (m_unatkSound)
            {
                m_unatkSound.Play();
            }
			if(m_defMat && m_whiteMat)
			{
                if (m_sRender == null)
                {
                    m_sRender = gameObject.GetComponent<SpriteRenderer>();
                }
                if (m_sRender)
                {
                    m_sRender.material = m_whiteMat;
                    setToWhite = 6;
                }
			}
        }
        // The 30 is passed through to setProgress with the HP ratio.
        if (m_proUI)
        {
            m_proUI.setProgress(m_hp / m_hpMax, 30);
        }
        // At zero or below: experience goes to the gun of the object named "Player", the reward
        // drops unless it is deferred to the animation (m_showRewardInAni), and deletion is
        // broadcast to other clients and run locally.
        if (m_hp <= 0)
		{
            if (m_expReward > 0)
            {
                GameObject aPlayerObj = GameObject.Find("Player");
                if (aPlayerObj)
                {
                    PlayerScript aCon = aPlayerObj.GetComponent<PlayerScript>();
                    aCon.m_gun.GetComponent<GunScript>().addExp(m_expReward);
                }
            }
            if (!m_showRewardInAni)
            {
                onPutReward();
            }
			deleteThisAtPhotonAndLoc();
		}else{
            // Each surviving hit adds another SimGroundScript pinned at the current height with
            // 0.8, makes sure a Rigidbody2D exists, and pushes it up with a force of 100 for a
            // small hop.
            SimGroundScript aGroundScript = gameObject.AddComponent<SimGroundScript>();
            aGroundScript.setHeight(gameObject.transform.position.y, 0.8f);
            Rigidbody2D aRigid = gameObject.GetComponent<Rigidbody2D>();
            if (aRigid == null)
            {
                aRigid = gameObject.AddComponent<Rigidbody2D>();
            }
            if (aRigid)
            {
                aRigid.AddForce(new Vector2(0, 100));
            }
		}
		// Returns m_hp after this hit; callers can check it against zero.
		return m_hp;
	}

	public virtual void showUnatkEffect(Vector3 c_pos,float c_angle)
	{
        // The effect spawns at z -8, in front of the scene, and is destroyed after 5 seconds.
        if (m_unattackEffect)
        {
            GameObject aObj = (GameObject)Instantiate(m_unattackEffect, new Vector3(c_pos.x, c_pos.y, -8), new Quaternion());
            aObj.SetActive(true);
            Destroy(aObj, 5);
        }
		// With m_showDustWhenUnattack, every hit also runs the full debris routine without
		// removing the object.
		if(m_showDustWhenUnattack)
			showDust();
	}

	public virtual void showDustMinWhenUnatk(Vector3 c_otherObjPos)
	{
		// Needs a renderer with a sprite. The sprite renderer is resolved lazily.
		SpriteRenderer aSR = null;
		if(aSR == null)
		{
			if(m_sRender == null)
			{
				m_sRender = GetComponent<SpriteRenderer>();
			}
			aSR = m_sRender;
		}
		// Cuts 19 chips of 3 × 4 texels from random spots on the sprite texture and places each at
		// the matching world spot.
		for(int i=0;i<19;i++)
		{
			Vector2 aPos = new Vector2(0,0);
			// Random texel offsets run from 0 up to the texture rect size minus 6, which keeps the
			// 3 × 4 crop inside the rect.
			int aRandX = (int)UnityEngine.Random.Range (0,m_sRender.sprite.textureRect.width - 6);
			int aRandY = (int)UnityEngine.Random.Range (0,m_sRender.sprite.textureRect.height - 6);
			// Maps the texel offset to world space relative to the pivot. With width 64, pivot x
			// 32, bounds width 2 and offset 16: x = pos − 2·0.5 + 16/64·2 = pos − 0.5.
			aPos.x = gameObject.transform.position.x - aSR.bounds.size.x * (aSR.sprite.pivot.x /m_sRender.sprite.textureRect.width) + aRandX/m_sRender.sprite.textureRect.width * aSR.bounds.size.x;
			aPos.y = gameObject.transform.position.y - aSR.bounds.size.y * (aSR.sprite.pivot.y /m_sRender.sprite.textureRect.height) + aRandY/m_sRender.sprite.textureRect.height * aSR.bounds.size.y;
			GameObject aDust = new GameObject();
			SpriteRenderer aDustSR = aDust.AddComponent<SpriteRenderer>();
			Rect aRect = new Rect();
			aRect = aSR.sprite.textureRect;
			Sprite aSprite = new Sprite();
			// Pivot (0,0) anchors each chip at its bottom-left corner.
			aSprite = Sprite.Create(aSR.sprite.texture,new Rect(aSR.sprite.textureRect.x + aRandX,aSR.sprite.textureRect.y + aRandY,3,4), new Vector2(0,0));
			aDustSR.sprite = aSprite;
			aDust.transform.position = new Vector3(aPos.x,aPos.y,transform.position.z - 0.001f);
			aDust.transform.localScale = gameObject.transform.localScale;
			aDust.transform.rotation = gameObject.transform.rotation;
			Rigidbody2D aDustRigid = aDust.AddComponent<Rigidbody2D>();
			// The chips reuse the big-dust mass, drag, gravity, force range, angle range, friction
			// and ground settings.
			aDustRigid.mass = m_custBigMass;
			aDustRigid.angularDrag = m_custBigAngularDrag;
			aDustRigid.gravityScale = m_custBigGravityScale;
			Vector2 aVForce = GDataClassScript.Instance.getLinePosByAngle(UnityEngine.Random.Range(m_custBigFStartForce,m_custBigFEndForce),UnityEngine.Random.Range(m_custBigFStartAngle,m_custBigFEndAngle));
			aDustRigid.AddForceAtPosition(aVForce,new Vector2(transform.position.x+m_dustBigFPoint.x, transform.position.y+ m_dustBigFPoint.y),ForceMode2D.Force);
			if(m_custBigFriction > 0)
			{
				aDust.AddComponent<SimFrictionForceScript>().setForce(m_custBigFriction,0);
			}
			if(m_custBigSimGroundLen > 0)
			{
				aDust.AddComponent<SimGroundScript>().setLen(m_custBigSimGroundLen,m_custBigSimGroundR);
				if(m_custBigSimGroundUseShadow)
				{
					aDust.GetComponent<SimGroundScript>().loadShadow();
				}
			}
			aDust.AddComponent<DustScript>();
			// Each chip is destroyed after 8 seconds.
			Destroy(aDust,8);
		}
	}

	/// <summary>
	/// Empty hook; subclasses override it to react to a mode string.
	/// </summary>
	public virtual void setModeTo(string c_mode)
	{
		
	}

    public bool isMetGroundOrBox()
    {
        // Casts horizontally at m_walkTestYAddr from the pivot to 1.3 × half the width ahead in
        // the facing direction. Width 2 and faceT 1 reach x + 1.3. Returns true on the first
        // non-trigger hit on ground, box or dbox that is not tagged "bground".
        bool aRes = false;
        RaycastHit2D[] aHitG = Physics2D.LinecastAll(new Vector2(transform.position.x, transform.position.y + m_walkTestYAddr),
            new Vector2(transform.position.x + faceT * (m_size.x / 2) * 1.3f, transform.position.y + m_walkTestYAddr),
            (1 << LayerMask.NameToLayer("ground")) |
			(1 << LayerMask.NameToLayer("box")) |
		    (1 << LayerMask.NameToLayer("dbox")));
        foreach (RaycastHit2D item in aHitG)
        {
            if (item.collider && item.collider.isTrigger == false && item.collider.gameObject.tag != "bground")
            {
                Vector2 aPos = item.point;
                aRes = true;
                break;
            }
        }
        return aRes;
    }
    public bool isStand()
    {
        // Casts straight down from m_walkTestYAddr over m_standTestHeight. Unlike the wall probe
        // it includes the "bground" layer, and any non-trigger hit means standing.
        bool aRes = false;
        RaycastHit2D[] aHitG = Physics2D.LinecastAll(new Vector2(transform.position.x, transform.position.y + m_walkTestYAddr),
            new Vector2(transform.position.x, transform.position.y + m_walkTestYAddr - m_standTestHeight),
            (1 << LayerMask.NameToLayer("ground")) |
		    (1 << LayerMask.NameToLayer("bground")) |
			(1 << LayerMask.NameToLayer("box")) |
		    (1 << LayerMask.NameToLayer("dbox")));
        int aIndex = 0;
        foreach (RaycastHit2D item in aHitG)
        {
            if (item && item.collider.isTrigger == false)
            {
                aRes = true;
                break;
            }
        }
        return aRes;
    }
    public bool isCanWalkOnRound()
    {
        // Ledge probe: a diagonal from the front edge at test height to 1.3 × half the width ahead
        // and m_walkHight lower. Width 2, faceT 1 and the defaults give (x+1, y+0.4) to (x+1.3,
        // y−1.2). True means there is floor ahead to walk onto.
        bool aRes = false;
        RaycastHit2D[] aHitG = Physics2D.LinecastAll(new Vector2(transform.position.x + faceT * (m_size.x / 2), transform.position.y + m_walkTestYAddr),
            new Vector2(transform.position.x + faceT * (m_size.x / 2) * 1.3f, transform.position.y + m_walkTestYAddr - m_walkHight),
            (1 << LayerMask.NameToLayer("ground")) |
            (1 << LayerMask.NameToLayer("bground")) | 
			(1 << LayerMask.NameToLayer("box")) |
		    (1 << LayerMask.NameToLayer("dbox")));
        int aIndex = 0;
        foreach (RaycastHit2D item in aHitG)
        {
            if (item && item.collider.isTrigger == false)
            {
                aRes = true;
                break;
            }
        }
        return aRes;
    }

	public virtual GameObject onPutReward()
    {
		// "put" mode places a map object by lid through the MapEditor's AutoMapShowScript and
		// returns it. An empty lid places nothing and returns null. The reward state is cleared
		// either way.
		if(m_rewardShowType == "put")
		{
			GameObject aPutObj = null;
			if(m_rewardLid.Length > 0)
			{
				aPutObj = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().putObjectToScene(m_rewardLid,transform.position);
			}
			m_rewardLid = string.Empty;
			m_reward = null;
			m_rewardCount = 0;
			return aPutObj;
		}
        // The drop path needs a reward prefab and a positive count. Otherwise a GetRewardScript on
        // this object, if present, is asked for a reward at m_level.
        if (m_reward && m_rewardCount > 0)
        {
            if (GDataClassScript.Instance.m_rewardSound)
            {
                GDataClassScript.Instance.m_rewardSound.Play();
            }
            if(m_itemInfo == null)
            {
                m_itemInfo = gameObject.GetComponent<DrawableItemScript>();
            }
			// The resource manager on MapEditor is stored on the item info because the icon
			// lookups below read it from there.
			m_itemInfo.m_resManager = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
            // "autoIcon" spawns the autoIconBase prefab at z 0 and copies the reward's index,
            // category, type, t, level and name into the linked object's RewardCommonScript,
            // marked as not edible.
            if (m_rewardShowType == "autoIcon")
            {
                if (GDataClassScript.Instance.m_rewardSound)
                {
                    GDataClassScript.Instance.m_rewardSound.Play();
                }
                GameObject aObj = (GameObject)Resources.Load("autoIconBase");
                aObj = (GameObject)Instantiate(aObj);
                aObj.transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
                GameObject aObj1 = aObj.GetComponent<ObjLinkScript>().m_obj;
                aObj1.GetComponent<RewardCommonScript>().m_index = m_reward.GetComponent<RewardCommonScript>().m_index;
                aObj1.GetComponent<RewardCommonScript>().m_showType = "autoIcon";
                aObj1.GetComponent<RewardCommonScript>().m_canEat = false;
				RewardCommonScript aRSS = aObj1.GetComponent<RewardCommonScript>();
				aRSS.m_category = m_reward.GetComponent<RewardCommonScript>().m_category;
				aRSS.m_type = m_reward.GetComponent<RewardCommonScript>().m_type;
				aRSS.m_t = m_reward.GetComponent<RewardCommonScript>().m_t;
				aRSS.m_level = m_reward.GetComponent<RewardCommonScript>().m_level;
				aRSS.m_name = m_reward.GetComponent<RewardCommonScript>().m_name;
                if (aObj1)//cur Displary
                {
                    SpriteRenderer aSR1 = aObj1.GetComponent<SpriteRenderer>();
                    // Looks the icon up by index with getIconInResUseInfo and falls back to
                    // getIconInRes if that returns no sprite.
                    aSR1.sprite = m_itemInfo.m_resManager.getIconInResUseInfo(m_reward.GetComponent<RewardCommonScript>().m_index);
                    if (aSR1.sprite == null)
                    {
                        aSR1.sprite = m_itemInfo.m_resManager.getIconInRes(m_reward.GetComponent<RewardCommonScript>().m_index);
                    }
					aObj.name = "RewardBasePre";
                }
                m_reward = null;
                m_rewardCount = 0;
                return null;
            }
            // "icon" spawns RewardBasePre, gives it a RewardCommonScript carrying the reward's
            // index and type, and hangs a child sprite with the icon under the linked object.
            if (m_rewardShowType == "icon")
            {
                GameObject aObj = (GameObject)Resources.Load("RewardBasePre");
                aObj = (GameObject)Instantiate(aObj);
                RewardCommonScript aRS = aObj.AddComponent<RewardCommonScript>();
                aRS.m_index = m_reward.GetComponent<RewardCommonScript>().m_index;
                aRS.m_type = m_reward.GetComponent<RewardCommonScript>().m_type;
                aObj.transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
                
                GameObject aObj1 = aObj.GetComponent<ObjLinkScript>().m_obj;
                GameObject aObj2 = new GameObject();
                aObj2.transform.position = aObj1.transform.position;
                // Copying lossyScale makes the new child match the linked object's world size.
                aObj2.transform.localScale = aObj1.transform.lossyScale;
                SpriteRenderer aSR = aObj2.AddComponent<SpriteRenderer>();
                aObj2.transform.parent = aObj1.transform;
                aSR.sprite = m_itemInfo.m_resManager.getIconInResUseInfo(aObj.GetComponent<RewardCommonScript>().m_index);

                aObj.name = "RewardBasePre";
                Debug.Log("RewardBasePre");
                m_reward = null;
                m_rewardCount = 0;
                return null;
            }
			// Any other show type instantiates the reward prefab itself at this object's position
			// with z 0.
			GameObject aReward = (GameObject)Instantiate(m_reward , new Vector3(transform.position.x ,transform.position.y , 0) , new Quaternion());
			DrawableItemScript aInfo = aReward.GetComponent<DrawableItemScript>();
			aReward.SetActive(true);
			// The drop inherits the scene mode, is started through an optional startRun message,
			// and is set to animation status 9.
			aInfo.m_sceneMode = gameObject.GetComponent<DrawableItemScript>().m_sceneMode;
			aReward.SendMessage("startRun", SendMessageOptions.DontRequireReceiver);
			aInfo.setAniStatus(9);
			BoxCollider2D aBox = aReward.GetComponent<BoxCollider2D>();
			if(aBox == null)
			{
				aBox = aReward.AddComponent<BoxCollider2D>();
			}
            // The box collider is made a trigger, adding one if needed.
            aBox.isTrigger = true;
			Rigidbody2D aRigid = aReward.GetComponent<Rigidbody2D>();
			if(aRigid)
			{
                // The rigidbody becomes dynamic unless the drop is tagged "enemy" and its physics
                // flag is not 1.
                if (aReward.tag != "enemy")
                {
                    aRigid.isKinematic = false;
                }
                else if (aInfo.m_physics == 1)
                {
                    aRigid.isKinematic = false;
                }
                else
                {
                    aRigid.isKinematic = true;
                }
                // The drop's current layer name is handed to AutoSetLayerScript with 30, the drop
                // is moved to the "dust" layer, and it is launched upward with a force of 2000.
                AutoSetLayerScript aAutoLayer = aReward.AddComponent<AutoSetLayerScript>();
                aAutoLayer.setTimer(30, LayerMask.LayerToName(aReward.layer));
                aReward.layer = LayerMask.NameToLayer("dust");
                aRigid.AddForceAtPosition(new Vector2(0,2000) , new Vector2(transform.position.x, transform.position.y),ForceMode2D.Force);
			}
			aReward.name = m_reward.name;
            // The count moves to the drop, and this object's reward fields are reset so a second
            // call drops nothing from the prefab.
            aReward.GetComponent<RewardCommonScript>().m_count = m_rewardCount;
			m_reward = null;
			m_rewardCount = 0;
		}else{
			GetRewardScript aRewardInfo = gameObject.GetComponent<GetRewardScript>();
			if(aRewardInfo)
			{
                Debug.Log("onPutReward");
				aRewardInfo.GetReward(m_level);
			}
		}
		return null;
	}

	public void deleteThisAtPhotonAndLoc()
	{
		// Sends deleteThis to the other clients, when there is a PhotonView, and then runs it
		// locally, so every copy shows debris.
		PhotonView aPV = GetComponent<PhotonView>();
		if(aPV)
		{
			aPV.RPC("deleteThis",PhotonTargets.Others);
		}
        deleteThis();
	}
    public void destroyThisAtPhotonAndLoc()
    {
        // Same as deleteThisAtPhotonAndLoc but it goes straight to destroyThis, with no debris.
        PhotonView aPV = GetComponent<PhotonView>();
        if (aPV)
        {
            aPV.RPC("destroyThis", PhotonTargets.Others);
        }
        destroyThis();
    }
	public void deleteThisAtPhotonAndLoc(float c_timer)
	{
		// Invoke calls the named parameterless method after c_timer seconds.
		Invoke("deleteThisAtPhotonAndLoc" , c_timer);
	}
    public void destroyThisAtPhotonAndLoc(float c_timer)
    {
        Invoke("destroyThisAtPhotonAndLoc", c_timer);
    }
	[PunRPC]
	public void deleteThis()
	{
		// RPC entry point that forwards to the virtual onDeleteThis.
		onDeleteThis();
	}
    [PunRPC]
    public virtual void onDeleteThis()
    {
        // Debris is spawned first, while the renderer and transform still exist, then destroyThis
        // clears the map cell and removes the object.
        onDestroyThis();
        destroyThis();
    }

	public void deleteThisLater(float c_timer)
	{
		// A zero or negative delay deletes at once instead of going through Invoke.
		if(c_timer <= 0)
		{
			deleteThis();
		}else{
			Invoke("deleteThis" , c_timer);
		}
	}

	[PunRPC]
	public void runCommand(string c_com , string c_value)
	{
        // Each command is checked on its own, and values are read with float.Parse. "del" destroys
        // this copy after the given seconds; "hp" adds HP.
        if (c_com == "del")//timer
        {
            Destroy(gameObject, float.Parse(c_value));
        }
        if (c_com == "hp")
		{
            m_hp += float.Parse(c_value);
		}
		if(c_com == "atn")
		{
            // Applies damage reported by the attacker's client and shows the resulting hp / hpMax.
            m_hp -= float.Parse(c_value);
            GDataClassScript.Instance.showTextToObj(gameObject, m_hp + " / " + m_hpMax, Color.red, m_size.y, 0, default(Vector2), 100);
		}
		if(c_com == "matt")
		{
			m_hp -= float.Parse(c_value);
			GDataClassScript.Instance.showTextToObj(gameObject , "$魔法攻击-" + c_value , Color.red, m_size.y, 0, default(Vector2), 100);
		}
		// "active" starts the object on this client through startRun.
		if(c_com == "active")
		{
			startRun();
		}

        // Checked after any command. At zero HP this copy deletes itself and broadcasts deleteThis
        // again.
        if (m_hp <= 0)
        {
			deleteThisAtPhotonAndLoc();
        }
	}
    [PunRPC]
    public void destroyThis()
    {
        // Frees the object's cell in the map grid at its layer, x and y: objects, config and info
        // become null, the use flag becomes true and the array entry -1.
        DrawableItemScript aInfo = gameObject.GetComponent<DrawableItemScript>();
        if (aInfo && aInfo.m_map)
        {
			aInfo.m_map.m_layerObjs[aInfo.m_atLayer, aInfo.m_atX, aInfo.m_atY] = null;
			aInfo.m_map.m_layerConfig[aInfo.m_atLayer, aInfo.m_atX, aInfo.m_atY] = null;
			aInfo.m_map.m_layerUseArray[aInfo.m_atLayer, aInfo.m_atX, aInfo.m_atY] = true;
			aInfo.m_map.m_layerInfos[aInfo.m_atLayer, aInfo.m_atX, aInfo.m_atY] = null;
			aInfo.m_map.m_layerArray[aInfo.m_atLayer,aInfo.m_atX,aInfo.m_atY] = -1;
        }
        // With end-animation info or m_destroyInAni the method returns here, after clearing the
        // grid cell, and the GameObject stays in the scene.
        if ((m_itemInfo != null && m_itemInfo.m_endAniInfo != null) || m_destroyInAni)
        {
            return;
        }

        PhotonView pv = GetComponent<PhotonView>();
        if (pv)
        {
            // For networked objects only the owner calls PhotonNetwork.Destroy, which removes the
            // object on all clients. Non-owners leave it alone.
            if (pv.isMine)
            {
                PhotonNetwork.Destroy(gameObject);
                Debug.Log("onDeleteThis pv");
            }
        }
        else
        {
			Destroy(gameObject);
        }
    }
    public void destroyThisLater(float c_timer)
    {
		// A zero or negative delay destroys at once.
		if (c_timer <= 0)
        {
			destroyThis();
        }
        else
        {
            Invoke("destroyThis", c_timer);
        }
    }

    [PunRPC]
    public void getThisItem()
    {
        // RPC form of the player-touch handling: requests ownership and makes the body dynamic
        // when the physics flag is 1.
        PhotonView pv = GetComponent<PhotonView>();
        if (pv)
        {
            pv.RequestOwnership();
            Debug.Log("RequestOwnership");
            if (m_itemInfo.m_physics == 1)
            {
                GetComponent<Rigidbody2D>().isKinematic = false;
            }
        }
    }

	///--------------dust show---------------
	public void showDust(SpriteRenderer c_sr = null)
	{
		// Takes an optional renderer whose sprite is cut into debris; otherwise it uses this
		// object's renderer.
		SpriteRenderer aSR = c_sr;
		if(aSR == null)
		{
			if(m_sRender == null)
			{
				m_sRender = GetComponent<SpriteRenderer>();
			}
			aSR = m_sRender;
		}
        // Min tier: uses m_dustMin when assigned, or builds it when auto dust is on and a renderer
        // exists.
        if (m_dustMin || m_custMinAutoDust)
        {
            if (m_dustMin == null && aSR)
            {
                m_dustMin = new GameObject();
                m_dustMin.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.001f);
                m_dustMin.transform.localScale = gameObject.transform.localScale;
                m_dustMin.transform.rotation = gameObject.transform.rotation;
                SpriteRenderer aDustSR = m_dustMin.AddComponent<SpriteRenderer>();
                Rect aRect = new Rect();
                aRect = aSR.sprite.textureRect;
                Sprite aSprite = new Sprite();
                // The template crop is a square of width/10 texels, at least 1, starting at the
                // sprite centre. A 64-texel-wide sprite gives 6; a 5-texel one gives 0, raised to
                // 1.
                int aXY = (int)aRect.width / 10;
                if (aXY < 1)
                {
                    aXY = 1;
                }
                aSprite = Sprite.Create(aSR.sprite.texture, new Rect(aRect.x + aRect.width / 2, aRect.y + aRect.height / 2, aXY, aXY), new Vector2(0.5f, 0.5f));
                aDustSR.sprite = aSprite;
                Rigidbody2D aDustRigid = m_dustMin.AddComponent<Rigidbody2D>();
                aDustRigid.mass = m_custMinMass;
                aDustRigid.angularDrag = m_custMinAngularDrag;
                aDustRigid.gravityScale = m_custMinGravityScale;
                // The template is kept inactive in m_dustMin, so later calls reuse it instead of
                // cutting a new sprite.
                m_dustMin.SetActive(false);
                if (m_custMinUseBox != 0)
                {
                    BoxCollider2D aCollider = m_dustMin.AddComponent<BoxCollider2D>();
                    if (m_custMinUseBox > 0)
                    {
                        aCollider.size = new Vector2(m_custMinUseBox, m_custMinUseBox);
                    }
                    m_dustMin.layer = LayerMask.NameToLayer("dust");
                    m_dustMin.tag = "dust";
                }
            }
            if (m_dustMin)
            {
                // Spawns m_dustMinCount copies; a count of 0 spawns nothing even when the template
                // exists.
                for (int i = 0; i < m_dustMinCount; i++)
                {
                    Vector2 aPos;
                    // Random.Range(1,100) gives 1..99, so pieces land strictly inside the bounds
                    // rectangle. With start -1.5, end 1.5 and 50, x = pos − 1.5 + 3·50/100 = pos.
                    aPos.x = transform.position.x + m_boundsStart.x + (m_boundsEnd.x - m_boundsStart.x) * UnityEngine.Random.Range(1, 100) / 100;
                    aPos.y = transform.position.y + m_boundsStart.y + (m_boundsEnd.y - m_boundsStart.y) * UnityEngine.Random.Range(1, 100) / 100;
                    GameObject aDust = (GameObject)Instantiate(m_dustMin, new Vector3(aPos.x, aPos.y, transform.position.z - 0.001f), transform.rotation);
                    aDust.transform.parent = null;
                    aDust.SetActive(true);
                    if (m_dustMinAutoScale)
                    {
                        Vector3 aScale = aDust.transform.localScale;
                        // The factor is 0.50..1.49. y is set equal to the scaled x.
                        aScale.x *= UnityEngine.Random.Range(50, 150) / 100f;
                        aScale.y = aScale.x;
                        aDust.transform.localScale = aScale;
                    }
                    Rigidbody2D aDustRigid = aDust.GetComponent<Rigidbody2D>();
                    aDustRigid.mass = m_custMinMass;
                    aDustRigid.angularDrag = m_custMinAngularDrag;
                    aDustRigid.gravityScale = m_custMinGravityScale;
                    // With bit 1 set, the launch angle is m_destroyAngle plus 1..29 minus 15, that
                    // is within ±14 degrees of the last hit's direction. Otherwise it is random
                    // between the start and end angles.
                    if ((m_dustMinModeSupported&1) > 0)//沿着阻力方向
                    {
                        Vector2 aVForce = GDataClassScript.Instance.getLinePosByAngle(UnityEngine.Random.Range(m_custMinFStartForce, m_custMinFEndForce), UnityEngine.Random.Range(1, 30) - 15 + m_destroyAngle);
                        aDustRigid.AddForceAtPosition(aVForce, new Vector2(transform.position.x + m_dustMinFPoint.x, transform.position.y + m_dustMinFPoint.y), ForceMode2D.Force);
                    }else{
                        Vector2 aVForce = GDataClassScript.Instance.getLinePosByAngle(UnityEngine.Random.Range(m_custMinFStartForce, m_custMinFEndForce), UnityEngine.Random.Range(m_custMinFStartAngle, m_custMinFEndAngle));
                        aDustRigid.AddForceAtPosition(aVForce, new Vector2(transform.position.x + m_dustMinFPoint.x, transform.position.y + m_dustMinFPoint.y), ForceMode2D.Force);
                    }
                    
                    if (m_custMinFriction > 0)
                    {
                        aDust.AddComponent<SimFrictionForceScript>().setForce(m_custMinFriction, m_custMinFrictionRandomForce);
                    }
                    if (m_custMinSimGroundLen > 0)
                    {
                        aDust.AddComponent<SimGroundScript>().setLen(m_custMinSimGroundLen, m_custMinSimGroundR);
                        if (m_custMinSimGroundUseShadow)
                        {
                            aDust.GetComponent<SimGroundScript>().loadShadow();
                        }
                    }
                    aDust.AddComponent<DustScript>();
                    // Each piece is destroyed after 8 seconds.
                    Destroy(aDust, 8);
                }
            }
        }
        // The mid tier mirrors the min tier with its own fields.
        if (m_dustMid || m_custMidAutoDust)
        {
            if (m_dustMid == null && aSR)
            {
                m_dustMid = new GameObject();
                m_dustMid.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.001f);
                m_dustMid.transform.localScale = gameObject.transform.localScale;
                m_dustMid.transform.rotation = gameObject.transform.rotation;
                SpriteRenderer aDustSR = m_dustMid.AddComponent<SpriteRenderer>();
                Rect aRect = new Rect();
                aRect = aSR.sprite.textureRect;
                Sprite aSprite = new Sprite();
                // The crop is width/5 texels, at least 2, and centred: 64 texels give 12, starting
                // 6 before the centre.
                int aXY = (int)aRect.width / 5;
                if (aXY < 2)
                {
                    aXY = 2;
                }
                aSprite = Sprite.Create(aSR.sprite.texture, new Rect(aRect.x + aRect.width / 2 - aXY / 2, aRect.y + aRect.height / 2 - aXY / 2, aXY, aXY), new Vector2(0.5f, 0.5f));
                aDustSR.sprite = aSprite;
                Rigidbody2D aDustRigid = m_dustMid.AddComponent<Rigidbody2D>();
                aDustRigid.mass = m_custMidMass;
                aDustRigid.angularDrag = m_custMidAngularDrag;
                aDustRigid.gravityScale = m_custMidGravityScale;
                m_dustMid.SetActive(false);
                if (m_custMidUseBox != 0)
                {
                    BoxCollider2D aCollider = m_dustMid.AddComponent<BoxCollider2D>();
                    if (m_custMidUseBox > 0)
                    {
                        aCollider.size = new Vector2(m_custMidUseBox, m_custMidUseBox);
                    }
                    m_dustMid.layer = LayerMask.NameToLayer("dust");
                    m_dustMid.tag = "dust";
                }
            }
            if (m_dustMid)
            {
                for (int i = 0; i < m_dustMidCount; i++)
                {
                    Vector2 aPos;
                    aPos.x = transform.position.x + m_boundsStart.x + (m_boundsEnd.x - m_boundsStart.x) * UnityEngine.Random.Range(1, 100) / 100;
                    aPos.y = transform.position.y + m_boundsStart.y + (m_boundsEnd.y - m_boundsStart.y) * UnityEngine.Random.Range(1, 100) / 100;
                    GameObject aDust = (GameObject)Instantiate(m_dustMid, new Vector3(aPos.x, aPos.y, transform.position.z - 0.001f), transform.rotation);
                    aDust.transform.parent = null;
                    aDust.SetActive(true);
                    if (m_dustMidAutoScale)
                    {
                        Vector3 aScale = aDust.transform.localScale;
                        aScale.x *= UnityEngine.Random.Range(50, 150) / 100f;
                        aScale.y = aScale.x;
                        aDust.transform.localScale = aScale;
                    }
                    Rigidbody2D aDustRigid = aDust.GetComponent<Rigidbody2D>();
                    if (aDustRigid == null)
                    {
                        aDustRigid = aDust.AddComponent<Rigidbody2D>();
                    }
                    aDustRigid.mass = m_custMidMass;
                    aDustRigid.angularDrag = m_custMidAngularDrag;
                    aDustRigid.gravityScale = m_custMidGravityScale;
                    if ((m_dustMidModeSupported & 1) > 0)//沿着阻力方向
                    {
                        Vector2 aVForce = GDataClassScript.Instance.getLinePosByAngle(UnityEngine.Random.Range(m_custMidFStartForce, m_custMidFEndForce), UnityEngine.Random.Range(1, 30) - 15 + m_destroyAngle);
                        aDustRigid.AddForceAtPosition(aVForce, new Vector2(transform.position.x + m_dustMidFPoint.x, transform.position.y + m_dustMidFPoint.y), ForceMode2D.Force);
                    }
                    else
                    {
                    
                        Vector2 aVForce = GDataClassScript.Instance.getLinePosByAngle(UnityEngine.Random.Range(m_custMidFStartForce, m_custMidFEndForce), UnityEngine.Random.Range(m_custMidFStartAngle, m_custMidFEndAngle));
                        aDustRigid.AddForceAtPosition(aVForce, new Vector2(transform.position.x + m_dustMidFPoint.x, transform.position.y + m_dustMidFPoint.y), ForceMode2D.Force);
                    }
                    if (m_custMidFriction > 0)
                    {
                        aDust.AddComponent<SimFrictionForceScript>().setForce(m_custMidFriction, m_custMidFrictionRandomForce);
                    }
                    if (m_custMidSimGroundLen > 0)
                    {
                        aDust.AddComponent<SimGroundScript>().setLen(m_custMidSimGroundLen, m_custMidSimGroundR);
                        if (m_custMidSimGroundUseShadow)
                        {
                            aDust.GetComponent<SimGroundScript>().loadShadow();
                        }
                    }
                    aDust.AddComponent<DustScript>();
                    Destroy(aDust, 8);
                }
            }
        }
        // Big tier: without a prefab it splits the sprite into four quadrant pieces; with a prefab
        // it spawns m_dustBigCount copies.
        if (m_dustBig || m_custBigAutoDust)
        {
            // The quadrant pieces are not cached, so every call cuts four new sprites.
            if (m_dustBig == null && aSR)//big dust 4 block  to smal
            {
                for (int i = 0; i < 4; i++)
                {
                    Vector2 aPos = new Vector2(0, 0);
                    // Pieces 0–3 sit at top-left, top-right, bottom-left and bottom-right, a
                    // quarter of the bounds from the centre.
                    if (i == 0)
                    {
                        aPos.x = transform.position.x - aSR.bounds.size.x / 4;
                        aPos.y = transform.position.y + aSR.bounds.size.y / 4;
                    }
                    if (i == 1)
                    {
                        aPos.x = transform.position.x + aSR.bounds.size.x / 4;
                        aPos.y = transform.position.y + aSR.bounds.size.y / 4;
                    }
                    if (i == 2)
                    {
                        aPos.x = transform.position.x - aSR.bounds.size.x / 4;
                        aPos.y = transform.position.y - aSR.bounds.size.y / 4;
                    }
                    if (i == 3)
                    {
                        aPos.x = transform.position.x + aSR.bounds.size.x / 4;
                        aPos.y = transform.position.y - aSR.bounds.size.y / 4;
                    }
                    GameObject aDust = new GameObject();
                    aDust.transform.position = new Vector3(aPos.x, aPos.y, transform.position.z - 0.001f);
                    aDust.transform.localScale = gameObject.transform.localScale;
                    aDust.transform.rotation = gameObject.transform.rotation;
                    SpriteRenderer aDustSR = aDust.AddComponent<SpriteRenderer>();
                    Rect aRect = new Rect();
                    aRect = aSR.sprite.textureRect;
                    Sprite aSprite = new Sprite();
                    if (i == 0)
                    {
                        // Texture rects grow upward from the bottom, so y + height/2 selects the
                        // upper half for the top pieces.
                        aSprite = Sprite.Create(aSR.sprite.texture, new Rect(aRect.x, aRect.y + aRect.height / 2, aRect.width / 2, aRect.height / 2), new Vector2(0.5f, 0.5f));
                    }
                    if (i == 1)
                    {
                        aSprite = Sprite.Create(aSR.sprite.texture, new Rect(aRect.x + aRect.width / 2, aRect.y + aRect.height / 2, aRect.width / 2, aRect.height / 2), new Vector2(0.5f, 0.5f));
                    }
                    if (i == 2)
                    {
                        aSprite = Sprite.Create(aSR.sprite.texture, new Rect(aRect.x, aRect.y, aRect.width / 2, aRect.height / 2), new Vector2(0.5f, 0.5f));
                    }
                    if (i == 3)
                    {
                        aSprite = Sprite.Create(aSR.sprite.texture, new Rect(aRect.x + aRect.width / 2, aRect.y, aRect.width / 2, aRect.height / 2), new Vector2(0.5f, 0.5f));
                    }
                    aDustSR.sprite = aSprite;
                    Rigidbody2D aDustRigid = aDust.AddComponent<Rigidbody2D>();
                    if (aDustRigid == null)
                    {
                        aDustRigid = aDust.AddComponent<Rigidbody2D>();
                    }
                    aDustRigid.mass = m_custBigMass;
                    aDustRigid.angularDrag = m_custBigAngularDrag;
                    aDustRigid.gravityScale = m_custBigGravityScale;
                    if (m_custBigUseBox != 0)
                    {
                        BoxCollider2D aCollider = aDust.AddComponent<BoxCollider2D>();
                        if (m_custBigUseBox > 0)
                        {
                            aCollider.size = new Vector2(m_custBigUseBox, m_custBigUseBox);
                        }
                        aDust.layer = LayerMask.NameToLayer("dust");
                        aDust.tag = "dust";
                    }
                    // Only in game mode 2 do quadrants get the full force, friction and ground
                    // settings. Otherwise they get a plain upward push of 10..29.
                    if (GDataClassScript.Instance.m_gameMode == 2)
                    {
                        if ((m_dustBigModeSupported & 1) > 0)//沿着阻力方向
                        {
                            Vector2 aVForce = GDataClassScript.Instance.getLinePosByAngle(UnityEngine.Random.Range(m_custBigFStartForce, m_custBigFEndForce), UnityEngine.Random.Range(1, 30) - 15 + m_destroyAngle);
                            aDustRigid.AddForceAtPosition(aVForce, new Vector2(transform.position.x + m_dustBigFPoint.x, transform.position.y + m_dustBigFPoint.y), ForceMode2D.Force);
                        }else{
                            Vector2 aVForce = GDataClassScript.Instance.getLinePosByAngle(UnityEngine.Random.Range(m_custBigFStartForce, m_custBigFEndForce), UnityEngine.Random.Range(m_custBigFStartAngle, m_custBigFEndAngle));
                            aDustRigid.AddForceAtPosition(aVForce, new Vector2(transform.position.x + m_dustBigFPoint.x, transform.position.y + m_dustBigFPoint.y), ForceMode2D.Force);
                        }
                        if (m_custBigFriction > 0)
                        {
                            aDust.AddComponent<SimFrictionForceScript>().setForce(m_custBigFriction, 0);
                        }
                        if (m_custBigSimGroundLen > 0)
                        {
                            aDust.AddComponent<SimGroundScript>().setLen(m_custBigSimGroundLen, m_custBigSimGroundR);
                            if (m_custBigSimGroundUseShadow)
                            {
                                aDust.GetComponent<SimGroundScript>().loadShadow();
                            }
                        }
                    }
                    else
                    {
                        aDustRigid.AddForceAtPosition(new Vector2(0, UnityEngine.Random.Range(10, 30)), new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), ForceMode2D.Force);
                    }
                    aDust.AddComponent<DustScript>();
                    Destroy(aDust, 8);
                }
            }else if (m_dustBig)
            {
                for (int i = 0; i < m_dustBigCount; i++)
                {
                    Vector2 aPos;
                    // The prefab copies spread over the m_size rectangle centred on the position.
                    // Size 2 and 25 give x − 1 + 0.5 = x − 0.5.
                    aPos.x = transform.position.x - m_size.x / 2 + m_size.x * UnityEngine.Random.Range(1, 100) / 100;
                    aPos.y = transform.position.y - m_size.y / 2 + m_size.y * UnityEngine.Random.Range(1, 100) / 100;
                    GameObject aDust = (GameObject)Instantiate(m_dustBig, new Vector3(aPos.x, aPos.y, transform.position.z - 0.001f), transform.rotation);
                    aDust.transform.parent = null;
                    aDust.SetActive(true);
                    if (m_dustBigAutoScale)
                    {
                        Vector3 aScale = aDust.transform.localScale;
                        aScale.x *= UnityEngine.Random.Range(50, 150) / 100f;
                        aScale.y = aScale.x;
                        aDust.transform.localScale = aScale;
                    }
                    Rigidbody2D aDustRigid = aDust.GetComponent<Rigidbody2D>();
                    if (aDustRigid == null)
                    {
                        aDustRigid = aDust.AddComponent<Rigidbody2D>();
                    }
                    aDustRigid.mass = m_custBigMass;
                    aDustRigid.angularDrag = m_custBigAngularDrag;
                    aDustRigid.gravityScale = m_custBigGravityScale;
                    if ((m_dustBigModeSupported & 1) > 0)//沿着阻力方向
                    {
                        Vector2 aVForce = GDataClassScript.Instance.getLinePosByAngle(UnityEngine.Random.Range(m_custBigFStartForce, m_custBigFEndForce), UnityEngine.Random.Range(1, 30) - 15 + m_destroyAngle);
                        // Force for the prefab copies is applied at a fixed 0.01 offset instead of
                        // m_dustBigFPoint.
                        aDustRigid.AddForceAtPosition(aVForce, new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), ForceMode2D.Force);
                    }else{
                        Vector2 aVForce = GDataClassScript.Instance.getLinePosByAngle(UnityEngine.Random.Range(m_custBigFStartForce, m_custBigFEndForce), UnityEngine.Random.Range(m_custBigFStartAngle, m_custBigFEndAngle));
                        aDustRigid.AddForceAtPosition(aVForce, new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), ForceMode2D.Force);
                    }
                    if (m_custBigFriction > 0)
                    {
                        aDust.AddComponent<SimFrictionForceScript>().setForce(m_custBigFriction, m_custBigFrictionRandomForce);
                    }
                    if (m_custBigSimGroundLen > 0)
                    {
                        aDust.AddComponent<SimGroundScript>().setLen(m_custBigSimGroundLen, m_custBigSimGroundR);
                        if (m_custBigSimGroundUseShadow)
                        {
                            aDust.GetComponent<SimGroundScript>().loadShadow();
                        }
                    }
                    aDust.AddComponent<DustScript>();
                    Destroy(aDust, 8);
                }
            }
        }

        // The left and right prefabs are only instantiated at z -1, with no push or lifetime set
        // here.
        if (m_dustL)
        {
            Vector2 aPos = new Vector2(0, 0);
            aPos.x = transform.position.x - aSR.bounds.size.x / 4;
            aPos.y = transform.position.y;
            GameObject aDust = (GameObject)Instantiate(m_dustL, new Vector3(aPos.x, aPos.y, -1), transform.rotation);
        }
        if (m_dustR)
        {
            Vector2 aPos = new Vector2(0, 0);
            aPos.x = transform.position.x + aSR.bounds.size.x / 4;
            aPos.y = transform.position.y;
            GameObject aDust = (GameObject)Instantiate(m_dustR, new Vector3(aPos.x, aPos.y, -1), transform.rotation);
        }
        // The top piece gets a stronger push (300..699) than the corner pieces (30..69).
        if (m_dustT)
        {
            Vector2 aPos = new Vector2(0, 0);
            aPos.x = transform.position.x;
            aPos.y = transform.position.y + aSR.bounds.size.y / 4;
            GameObject aDust = (GameObject)Instantiate(m_dustT, new Vector3(aPos.x, aPos.y, -1), transform.rotation);
            if (aDust.layer == LayerMask.NameToLayer("dust"))
            {
                aDust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, UnityEngine.Random.Range(300, 700)), new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), ForceMode2D.Force);
                Destroy(aDust, 3);
            }
        }
        if (m_dustTL)
        {
            Vector2 aPos = new Vector2(0, 0);
            aPos.x = transform.position.x - aSR.bounds.size.x / 4;
            aPos.y = transform.position.y + aSR.bounds.size.y / 4;
            GameObject aDust = (GameObject)Instantiate(m_dustTL, new Vector3(aPos.x, aPos.y, -1), transform.rotation);
            if (aDust.layer == LayerMask.NameToLayer("dust"))
            {
                aDust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, UnityEngine.Random.Range(30, 70)), new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), ForceMode2D.Force);
                Destroy(aDust, 3);
            }
        }
        if (m_dustTR)
        {
            Vector2 aPos = new Vector2(0, 0);
            aPos.x = transform.position.x + aSR.bounds.size.x / 4;
            aPos.y = transform.position.y + aSR.bounds.size.y / 4;
            GameObject aDust = (GameObject)Instantiate(m_dustTR, new Vector3(aPos.x, aPos.y, -1), transform.rotation);
            if (aDust.layer == LayerMask.NameToLayer("dust"))
            {
                aDust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, UnityEngine.Random.Range(30, 70)), new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), ForceMode2D.Force);
                Destroy(aDust, 3);
            }
        }
        if (m_dustBL)
        {
            Vector2 aPos = new Vector2(0, 0);
            aPos.x = transform.position.x - aSR.bounds.size.x / 4;
            aPos.y = transform.position.y - aSR.bounds.size.y / 4;
            GameObject aDust = (GameObject)Instantiate(m_dustBL, new Vector3(aPos.x, aPos.y, -1), transform.rotation);
            if (aDust.layer == LayerMask.NameToLayer("dust"))
            {
                aDust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, UnityEngine.Random.Range(30, 70)), new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), ForceMode2D.Force);
                Destroy(aDust, 3);
            }
        }
        if (m_dustBR)
        {
            Vector2 aPos = new Vector2(0, 0);
            aPos.x = transform.position.x + aSR.bounds.size.x / 4;
            aPos.y = transform.position.y - aSR.bounds.size.y / 4;
            GameObject aDust = (GameObject)Instantiate(m_dustBR, new Vector3(aPos.x, aPos.y, -1), transform.rotation);
            if (aDust.layer == LayerMask.NameToLayer("dust"))
            {
                aDust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, UnityEngine.Random.Range(30, 70)), new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), ForceMode2D.Force);
                Destroy(aDust, 3);
            }
        }

        if (m_smoke)
        {
            // Smoke uses the bounds rectangle like min dust and needs its own count to be
            // positive.
            for (int i = 0; i < m_smokeCount; i++)
            {
                Vector2 aPos;
                aPos.x = transform.position.x + m_boundsStart.x + (m_boundsEnd.x - m_boundsStart.x) * UnityEngine.Random.Range(1, 100) / 100;
                aPos.y = transform.position.y + m_boundsStart.y + (m_boundsEnd.y - m_boundsStart.y) * UnityEngine.Random.Range(1, 100) / 100;
                GameObject aSmokeObj = (GameObject)Instantiate(m_smoke, new Vector3(aPos.x, aPos.y, -1), transform.rotation);
                if (m_smokeAutoScale)
                {
                    Vector3 aScale = aSmokeObj.transform.localScale;
                    aScale.x *= UnityEngine.Random.Range(50, 150) / 100f;
                    aScale.y = aScale.x;
                    aSmokeObj.transform.localScale = aScale;
                }
                Rigidbody2D aSmokeRigid = aSmokeObj.GetComponent<Rigidbody2D>();
                if (aSmokeRigid == null)
                {
                    aSmokeRigid = aSmokeObj.AddComponent<Rigidbody2D>();
                }
                aSmokeRigid.mass = m_smokeMass;
                aSmokeRigid.angularDrag = m_smokeAngularDrag;
                aSmokeRigid.gravityScale = m_smokeGravityScale;
				if(m_smokeFixed)
				{
					
					aSmokeRigid.fixedAngle = true;
				}
                // Even spacing divides the range by the count: 0 to 360 with 4 puffs gives 0, 90,
                // 180 and 270, so the end angle itself is never used.
                float aAngle = m_smokeFStartAngle + (m_smokeFEndAngle - m_smokeFStartAngle) / m_smokeCount * i;
                if (!m_smokeAngleEven)
                {
                    aAngle = UnityEngine.Random.Range(m_smokeFStartAngle, m_smokeFEndAngle);
                }
                Vector2 aVForce = GDataClassScript.Instance.getLinePosByAngle(UnityEngine.Random.Range(m_smokeFStartForce, m_smokeFEndForce), aAngle);
                aSmokeRigid.AddForceAtPosition(aVForce, new Vector2(transform.position.x, transform.position.y), ForceMode2D.Force);
                if (m_smokeFriction > 0)
                {
                    aSmokeObj.AddComponent<SimFrictionForceScript>().setForce(m_smokeFriction, 0);
                }
                // Activated after setup and destroyed after 5 seconds.
                aSmokeObj.SetActive(true);
                Destroy(aSmokeObj, 5);
            }
        }

        if (m_destroyEffect)
        {
            // The destroy effect spawns at z -8 and is activated.
            GameObject aObj = (GameObject)Instantiate(m_destroyEffect, new Vector3(transform.position.x, transform.position.y, -8), new Quaternion());
            aObj.SetActive(true);
        }

        if (m_destroySound)
        {
            // The sound is detached so it keeps playing after this object is destroyed; it is
            // removed after 3 seconds.
            m_destroySound.gameObject.transform.parent = null;
            m_destroySound.Play();
            // This object moves to the "dust" layer once its destroy sound starts.
            gameObject.layer = LayerMask.NameToLayer("dust");
            Destroy(m_destroySound.gameObject, 3);
        }
	}

    public virtual int onDestroyThis()
    {
        // Virtual hook run by onDeleteThis before destroyThis. The base version spawns debris and
        // returns 0.
        showDust();
        return 0;
    }

	//----------rpc function-----------
	public void putItemByLid(string c_lid , float c_x , float c_y ,float c_z, float c_timer)
	{
		// Sends to all clients, this one included, so each builds its own copy. Without a
		// PhotonView nothing is placed.
		PhotonView pv = GetComponent<PhotonView>();
		if(pv)
		{
			pv.RPC("putItemByLidRPC" , PhotonTargets.All , c_lid , c_x ,c_y , c_z , c_timer);
		}
	}
	[PunRPC]
	public void putItemByLidRPC(string c_lid , float c_x , float c_y ,float c_z, float c_timer)
	{
		// The resource manager is found on MapEditor on first use and cached in m_rm.
		if(m_rm == null)
		{
			m_rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
		}
		GameObject aObj = m_rm.makeObjectByLid(c_lid);
		aObj.transform.position = new Vector3(c_x , c_y , c_z);
		// A positive timer limits the placed object's lifetime; zero or less keeps it.
		if(c_timer > 0)
		{
			Destroy(aObj , c_timer);
		}
	}
    [PunRPC]
    public void putAndSaveItemByLidRPC(string c_lid, float c_x, float c_y, float c_z, float c_timer, string c_info, string c_type, byte[] c_file)
    {
		if(m_rm == null)
		{
			m_rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
		}
		// The file is saved and loaded from cache under c_lid before makeObjectByLid is asked for
		// that lid. Unlike putItemByLidRPC, this variant also activates the object.
		m_rm.saveAResByLid(c_lid, c_info, c_type, c_file);
		m_rm.loadFormCacheByLid(c_lid);
		GameObject aObj = m_rm.makeObjectByLid(c_lid);
        aObj.transform.position = new Vector3(c_x, c_y, c_z);
        aObj.SetActive(true);
        if (c_timer > 0)
        {
            Destroy(aObj, c_timer);
        }
    }

	[PunRPC]
	public void startRunRPC()
	{
		// RPC wrapper so other clients can start this object.
		startRun();
	}

	public void startRun()
	{
		// Refreshes the cached item and map components and marks the object as running.
		m_itemInfo = gameObject.GetComponent<DrawableItemScript>();
		GameObject aObj = GameObject.Find("MapEditor");
		if(aObj)
		{
			m_mapInfo = aObj.GetComponent<AutoMapShowScript>();
		}
		m_runing = 1;
	}

	public void endRun()
	{
		m_runing = 0;
	}

	public virtual void updateFace()
	{
		// Same as Flip but uses the stored faceT, so subclasses can reapply facing after changing
		// it.
		Vector3 aS = transform.localScale;
		aS.x = Mathf.Abs(aS.x) * faceT * resFace;
		transform.localScale = aS;
	}
}
