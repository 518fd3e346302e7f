/*
 * Drives the player character: it turns touch buttons and keys into jumps, movement, gun and melee
 * attacks, aims guns at the nearest unblocked enemy, and handles damage, death, pickups,
 * equipment, levelling and saving. relinkUI finds the on-screen buttons by name and binds them to
 * the onButton*Down/UP handlers. Those handlers set held flags, and FixedUpdate reads the flags
 * each physics step to repeat onButtonA and onButtonB and to call onButtonDirection. Most per-step
 * and trigger work is gated on m_runing, which startRun sets and endRun clears. Equipment lives as
 * item lids in the m_item* slots: setupItem changes a slot, then updateImage repaints the sprite
 * sheet, configAttribute recomputes stats from points plus items, and updateInfo refreshes the
 * HP/MP/level UI. Trigger and collision callbacks send pickups to getReward and contact damage to
 * onUnattack, while save and load move stats and slots through PlayerPrefs or GDataClassScript's
 * local save.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LeanCloud;

public class PlayerScript : ItemCommonScript
{

    public string m_work = "soldier";
    /// <summary>
    /// Airborne flag: 0 means grounded, 1 means in the air. onButtonA and a stomp in testStand set
    /// it to 1, and testStand resets it to 0 on landing, so a new ground jump is only possible at
    /// 0.
    /// </summary>
    public int jumping = 0;
    /// <summary>
    /// Recomputed every FixedUpdate: it is 1 when a direction input or a click-to-move step moved
    /// the player this step, and it picks the run animation.
    /// </summary>
    public int runing = 0;
    /// <summary>
    /// Exit countdown. While it is nonzero and the player is grounded, FixedUpdate walks the player
    /// forward and loads LoadScene when it reaches 1. OnBecameInvisible loads at once if it is
    /// nonzero.
    /// </summary>
    public int exitingT = 0;
    /// <summary>
    /// Frames left in the attack animation. onButtonB sets it to 60 for a melee swing and
    /// startAttack sets it to 180; FixedUpdate counts it down, and onButtonB refuses input while it
    /// is above 0.
    /// </summary>
    public int attactT = 0;
    /// <summary>
    /// Work countdown. While it is above 0, FixedUpdate only decrements it, holds animation status
    /// 6 and returns, so movement and input are frozen; the "workEnd" animation command clears it
    /// early.
    /// </summary>
    public int m_workT = 0;
    /// <summary>
    /// Same freeze pattern as m_workT, holding animation status 7.
    /// </summary>
    public int m_speelT = 0;
    /// <summary>
    /// Excavation countdown, set from the ore item's m_workTime in recvTriggerEnter2D. On its last
    /// step FixedUpdate pays out the ore reward and resets the ore; meanwhile animation status 8 is
    /// held.
    /// </summary>
    public int m_excavateT = 0;


    [Header("---------------------------")]
    //point stics
    public int m_levelPoints = 0;
    /// <summary>
    /// testLevelUp adds one to both of these level and skill point counters for each level gained.
    /// The five stat point fields below are what configAttribute turns into hp, mp, attack, defence
    /// and attack speed.
    /// </summary>
    public int m_skillPoints = 0;
    public int m_atkPoints = 0;
    public int m_defPoints = 0;
    public int m_hpPoints = 0;
    public int m_mpPoints = 0;
    public int m_atkSpeedPoints = 0;
    /// <summary>
    /// Fraction of the new maximum that testLevelUp tops hp and mp up to on a level-up. For
    /// example, at 0.5 with m_hpMax 20, an hp of 6 is raised to 10, while an hp of 15 is left
    /// alone.
    /// </summary>
    public float m_addHpMpWhenLevelUp = 0f;

    public GameObject shadow;
    public GameObject m_dust;
    public GameObject m_rainDust;
    public Animator m_cloakAni;
    public AniScript m_aniScript;
    public GameObject m_runDust;
    /// <summary>
    /// Cooldown in physics steps between run-dust puffs: a puff resets it to 15 and FixedUpdate
    /// counts it down.
    /// </summary>
    int m_runDustCount = 0;

    public int facingRight = 1;

    /// <summary>
    /// Held flags for the on-screen buttons: 1 while pressed, 0 after release. FixedUpdate repeats
    /// onButtonA and onButtonB while A and B are held, and L and R steer through onButtonDirection.
    /// </summary>
    public int m_buttonAT = 0;
    public int m_buttonBT = 0;
    public int m_buttonXT = 0;
    public int m_buttonLT = 0;
    public int m_buttonRT = 0;
    /// <summary>
    /// Cooldown for the ground raycast in onButtonX: it is set to 10 and counted down in
    /// FixedUpdate, so the raycast runs at most once every 10 physics steps.
    /// </summary>
    int m_buttonCPassed = 0;
    /// <summary>
    /// Re-arms jumping. A ground jump clears it, and FixedUpdate sets it back only on a step when A
    /// is not held, so holding A through a landing does not start a second jump.
    /// </summary>
    public bool jumpButtonTag = true;
    /// <summary>
    /// Set to 6 at take-off. testStand decrements it once per solid ground hit instead of testing
    /// for a landing, so the ground left behind in the first steps of a jump is not taken for a
    /// landing.
    /// </summary>
    public int jumpButtonT = 0;
    /// <summary>
    /// Upward force applied at take-off. Start overwrites this default in every branch, with 5000,
    /// or with 0 when m_gameMode is 2.
    /// </summary>
    public int jumpForce = 11000;
    /// <summary>
    /// Steps left in which a held A keeps the rise going. A jump sets it to
    /// jumpForceTime*(1+m_jumpR), and FixedUpdate counts it down.
    /// </summary>
    public int jumpForceT = 0;
    /// <summary>
    /// Base length of the held-jump window in physics steps. Start sets it to 20 or 30 depending on
    /// m_gameMode.
    /// </summary>
    public int jumpForceTime = 30;
    /// <summary>
    /// Vertical distance from the player's pivot down to the last ground hit found by testStand; a
    /// landing counts only when it is above 0 and below 0.1.
    /// </summary>
    public float jumpHeight = 0f;

    public bool m_isRuning = false;

    //attack
    public int m_attackButtonT = 0;
    /// <summary>
    /// Cooldown in physics steps between onButtonB attacks. Each call copies it into
    /// m_attackButtonT, so 0 allows an attack every step.
    /// </summary>
    public int m_attackButtonRate = 0;

    //gun
    public Vector3 gunPosAddr = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary>
    /// Fallback gun. onButtonB switches to it when m_mp has run out or when the equipped gun's
    /// fire() returns a non-positive value, and setupItem hides it while another right-hand gun is
    /// equipped.
    /// </summary>
    public GameObject m_defGun;
    /// <summary>
    /// Right-hand gun. If it has a SwordScript, onButtonB also runs a melee hit test through it,
    /// and FixedUpdate runs auto-aim only while it is set.
    /// </summary>
    public GameObject m_gun;
    GunScript m_gunScript = null;
    SwordScript m_swordScript = null;
    /// <summary>
    /// Chooses the hand onButtonB fires: at 0 (or with no left gun) the right gun fires, at 1 the
    /// left gun also fires.
    /// </summary>
    int m_gunSwitch = 0;
    /// <summary>
    /// Projectile template that onFire spawns. setupItem replaces it from a weapon's m_slugLid, or
    /// clears it when the weapon has none.
    /// </summary>
    public GameObject m_slug;
    public AudioSource gunSound;
    public GameObject gunfire;
    /// <summary>
    /// Current auto-aim target, chosen in FixedUpdate and pushed into both GunScripts' m_target.
    /// </summary>
    public GameObject m_gunTarget;

    //sword
    public GameObject m_defSword;
    /// <summary>
    /// Currently shown sword. onAttack swaps it back to m_defSword when the equipped one breaks.
    /// </summary>
    public GameObject m_sword;
    /// <summary>
    /// Extra projectile that onFire spawns on every call when set, with no mp cost.
    /// </summary>
    public GameObject m_swordSlug;
    public Vector3 m_swordSlugPosAddr = new Vector3(0.0f, 0.0f, 0.0f);

    //rigibody
    public Rigidbody2D m_body;
    /// <summary>
    /// Animators driven with the integer "status" parameter: 0 idle, 1 run, 2 jump, 3 attack;
    /// FixedUpdate sets the value every step.
    /// </summary>
    public Animator m_b_ani;
    public SpriteRenderer m_sr;

    //image
    public string m_defImage = string.Empty;
    //image gameobject 
    public GameObject m_main;
    /// <summary>
    /// Body-part objects whose sprite regions updateImage repaints from the equipped items'
    /// textures.
    /// </summary>
    public GameObject m_h;
    public GameObject m_b;
    public GameObject m_f;
    public GameObject m_lfa;
    public GameObject m_lfb;
    public GameObject m_rfa;
    public GameObject m_rfb;
    public GameObject m_shield;
    public GameObject m_lha;
    public GameObject m_lhb;
    public GameObject m_lhc;
    public GameObject m_rha;
    public GameObject m_rhb;
    public GameObject m_rhc;
    public GameObject m_swordBase;
    public GameObject m_shieldBase;
    public GameObject m_gunBase;

    //item lid
    public string m_itemH = string.Empty;
    /// <summary>
    /// Equipment slots, each holding the equipped item's lid, with an empty string meaning nothing
    /// is equipped. isEquip, configAttribute, updateImage and save all read these slots.
    /// </summary>
    public string m_itemB = string.Empty;
    public string m_itemF = string.Empty;
    public string m_itemHa = string.Empty;
    public string m_itemHb = string.Empty;
    public string m_itemSword = string.Empty;
    public string m_itemShield = string.Empty;
    public string m_itemGun = string.Empty;
    //ani 
    public Animator m_f_ani;
    public Animator m_h_ani;

    //sword information
    public RewardCommonScript m_itemSwordInfo = null;

    // left gun
    public bool m_useLeftGun = false;
    /// <summary>
    /// Second, left-hand gun. onButtonA fires it on every call, and setupItem places it under
    /// m_leftGunBase.
    /// </summary>
    public GameObject m_leftGun;
    public GameObject m_leftGunBase;
    public string m_itemLeftGun = string.Empty;
    GunScript m_leftGunScript = null;
    /// <summary>
    /// Picks which hand is emptied when a new gun arrives in sfGame while both hands hold guns: 0
    /// empties the right hand, 1 the left, and each use flips the value.
    /// </summary>
    int m_equipGunPos = 0;

    //reward
    public RewardCommonScript m_curReward = null;

    /// <summary>
    /// Set to 1 on death. Buttons then do nothing, and FixedUpdate only dims m_light.
    /// </summary>
    public int killedT = 0;

    //hit
    public bool cantRecvATK = false;
    /// <summary>
    /// Invulnerability frames. onUnattack sets 30 on a survived hit, and FixedUpdate counts down,
    /// blinking the sprites and restoring the "player" layer when it reaches 1.
    /// </summary>
    public int cantRecvATKCount = 0;

    public bool m_limitMoveByTiledInfo = false;

    //save light
    public Light m_light = null;

    /// <summary>
    /// Ladder trigger currently touched, set and cleared by recvTriggerEnter2D/recvTriggerExit2D.
    /// While it is set, button A climbs instead of jumping.
    /// </summary>
    GameObject m_onLadder = null;
    GameObject m_onFixed = null;

    //info ui 
    public Text m_infoPlayerHP = null;
    /// <summary>
    /// Cached UI references. updateInfo searches for the objects by name only while a reference is
    /// null, and relinkUI nulls the text and bar references to force a fresh search.
    /// </summary>
    public ProgressUIForCanvasScript m_hpPro = null;
    public Text m_infoPlayerMP = null;
    public ProgressUIForCanvasScript m_mpPro = null;
    public Image m_gunImage = null;
    public Image m_leftGunImage = null;
    public Text m_levelInfo = null;

    //veh
    public VehicleScript m_vehicle = null;
    /// <summary>
    /// Vehicle the player is touching but has not boarded, because it needs confirmation. Pressing
    /// A pays m_cost and moves it into m_vehicle.
    /// </summary>
    public VehicleScript m_canVehicle = null;

    //save and load
    public Vector3 m_lastScenePos = default(Vector3);
    /// <summary>
    /// Set to "auto" or "tiled" just before a scene change from button A, to mark which kind of map
    /// the player left.
    /// </summary>
    public string m_lastSceneFrame = string.Empty;
    /// <summary>
    /// Position at the last landing detected by testStand.
    /// </summary>
    public Vector3 m_lastStandPos = new Vector3(0f, 0f, 0f);

    //sound
    public AudioSource m_jumpSound = null;
    /// <summary>
    /// Played once per run-dust puff, so at most once every 15 physics steps.
    /// </summary>
    public AudioSource m_runSound = null;

    //phy setup
    public PhysicsMaterial2D m_pMatWhenRun = null;
    public PhysicsMaterial2D m_pMatWhenStand = null;
    public PolygonCollider2D m_standBox = null;

    // m_attackInfo;
    public long m_attackCount = 0;
    /// <summary>
    /// Counters of fresh shots and jumps. A shot counts only when the gun's m_fireT is 0, so held
    /// fire does not count every step.
    /// </summary>
    public long m_leftGunAttackCount = 0;
    public long m_jumpCount = 0;

    /// <summary>
    /// Per-player mode, read by Start (physics setup), FixedUpdate (fall death, click-to-move) and
    /// the note dialogs. Many other branches read GDataClassScript.Instance.m_gameMode instead, and
    /// the two can differ.
    /// </summary>
    public int m_gameMode = 0;
    public GameObject m_targetObj = null;
    //目标地点
    public Vector3 m_targetPos = new Vector3(0f,0f,0f);
    /// <summary>
    /// 1 while a tile-mode click-move is under way; set back to 0 on arrival.
    /// </summary>
    public int m_movingByTiled = 0;
    public int m_attackinScene;

    //toolbar
    public UIToolBarScript m_toolbar = null;

    //photon
    public PhotonView m_pv = null;
    /// <summary>
    /// Selects tile-style behaviour: click-moves change the transform directly instead of the
    /// velocity, the hit blink and the red tint are skipped, invulnerability does not block damage,
    /// and load does not equip a gun.
    /// </summary>
    public bool m_moveByTiled = true;
    /// <summary>
    /// Set when the "lgrkey" reward is picked up in getReward.
    /// </summary>
    public bool m_haveKey = false;

    public void onStand0()
    {

    }

    public void onStand1()
    {
        
    }

    /// <summary>
    /// Clears the attack timer so onButtonB accepts input again straight away.
    /// </summary>
    public void onAttactEnd()
    {
       
        attactT = 0;
    }

    /// <summary>
    /// Refreshes HP and MP text and bars, the gun icons and the level line. Each UI object is found
    /// by name the first time and cached afterwards, so a missing object just skips its part.
    /// </summary>
    public void updateInfo()
    {
        // The current value is truncated while the maximum is rounded: m_hp 7.6 and m_hpMax 10
        // show "7/10", with a bar at 0.76.
        int info_hp = (int)m_hp;

        if (m_infoPlayerHP == null)
        {
            GameObject hpObj = GameObject.Find("HPText");
            if (hpObj)
            {
                m_infoPlayerHP = hpObj.GetComponent<Text>();
                if (m_infoPlayerHP)
                {
                    m_infoPlayerHP.text = info_hp.ToString() + "/" + m_hpMax.ToString("f0");
                }
            }
        }
        else
        {
            m_infoPlayerHP.text = info_hp.ToString() + "/" + m_hpMax.ToString("f0");
        }

        if (m_hpPro == null)
        {
            GameObject hpBar = GameObject.Find("HPBar");
            if (hpBar)
            {
                m_hpPro = hpBar.GetComponent<ProgressUIForCanvasScript>();
                if (m_hpPro)
                {
                    m_hpPro.setProgress(m_hp / m_hpMax, -1, 0);
                }
            }
        }
        else
        {
            m_hpPro.setProgress(m_hp / m_hpMax, -1, 0);
        }


        int info_mp = (int)m_mp;

        if (m_infoPlayerMP == null)
        {
            GameObject mpObj = GameObject.Find("MPText");
            if (mpObj)
            {
                m_infoPlayerMP = mpObj.GetComponent<Text>();
                if (m_infoPlayerMP)
                {
                    m_infoPlayerMP.text = info_mp.ToString() + "/" + m_mpMax.ToString("f0");
                }
            }
        }
        else
        {
            m_infoPlayerMP.text = info_mp.ToString() + "/" + m_mpMax.ToString("f0");
        }

        if (m_mpPro == null)
        {
            GameObject mpBar = GameObject.Find("MPBar");
            if (mpBar)
            {
                m_mpPro = mpBar.GetComponent<ProgressUIForCanvasScript>();
                if (m_mpPro)
                {
                    m_mpPro.setProgress(m_mp / m_mpMax, -1, 0);
                }
            }
        }
        else
        {
            m_mpPro.setProgress(m_mp / m_mpMax, -1, 0);
        }

        // With mp left, the equipped guns' sprites are shown at full colour; once mp is gone, the
        // default gun is shown half transparent and the left gun dimmed to match.
        if (m_mp > 0.0f)
        {
            //gun
            if (m_gun)
            {
                if (m_gunImage == null)
                {
                    GameObject obj = GameObject.Find("gunImage");
                    if (obj)
                    {
                        m_gunImage = obj.GetComponent<Image>();
                        if (m_gunImage)
                        {
                            m_gunImage.sprite = m_gun.GetComponent<SpriteRenderer>().sprite;
                        }
                    }
                }
                else
                {
                    m_gunImage.sprite = m_gun.GetComponent<SpriteRenderer>().sprite;
                }
            }

            if (m_leftGun)
            {
                if (m_leftGunImage == null)
                {
                    GameObject obj = GameObject.Find("leftGunImage");
                    if (obj)
                    {
                        m_leftGunImage = obj.GetComponent<Image>();
                        if (m_leftGunImage)
                        {
                            m_leftGunImage.sprite = m_leftGun.GetComponent<SpriteRenderer>().sprite;
                            m_leftGunImage.color = new Color(1f, 1f, 1f, 1f);
                        }
                    }
                }
                else
                {
                    m_leftGunImage.sprite = m_leftGun.GetComponent<SpriteRenderer>().sprite;
                    m_leftGunImage.color = new Color(1f, 1f, 1f, 1f);
                }
            }
            else
            {
                if (m_leftGunImage == null)
                {
                    GameObject obj = GameObject.Find("leftGunImage");
                    if (obj)
                    {
                        m_leftGunImage = obj.GetComponent<Image>();
                        if (m_leftGunImage)
                        {
                            m_leftGunImage.sprite = null;
                            m_leftGunImage.color = new Color(1f, 1f, 1f, 1f);
                        }
                    }
                }
                else
                {
                    // With no left gun, a cached left-gun image is hidden with a fully transparent
                    // colour.
                    m_leftGunImage.sprite = null;
                    m_leftGunImage.color = new Color(0f, 0f, 0f, 0f);
                }
            }
        }
        else
        {
            if (m_defGun)
            {
                if (m_gunImage == null)
                {
                    GameObject obj = GameObject.Find("gunImage");
                    if (obj)
                    {
                        m_gunImage = obj.GetComponent<Image>();
                        if (m_gunImage)
                        {
                            m_gunImage.sprite = m_defGun.GetComponent<SpriteRenderer>().sprite;
                            m_gunImage.color = new Color(1f, 1f, 1f, 0.5f);
                        }
                    }
                }
                else
                {
                    m_gunImage.sprite = m_defGun.GetComponent<SpriteRenderer>().sprite;
                    m_gunImage.color = new Color(1f, 1f, 1f, 0.5f);
                }
            }

            if (m_leftGun)
            {
                if (m_leftGunImage == null)
                {
                    GameObject obj = GameObject.Find("leftGunImage");
                    if (obj)
                    {
                        m_leftGunImage = obj.GetComponent<Image>();
                        if (m_leftGunImage)
                        {
                            m_leftGunImage.sprite = m_leftGun.GetComponent<SpriteRenderer>().sprite;
                            m_leftGunImage.color = new Color(1f, 1f, 1f, 0.5f);
                        }
                    }
                }
                else
                {
                    m_leftGunImage.sprite = m_leftGun.GetComponent<SpriteRenderer>().sprite;
                    m_leftGunImage.color = new Color(1f, 1f, 1f, 0.5f);
                }
            }
            else
            {
                if (m_leftGunImage == null)
                {
                    GameObject obj = GameObject.Find("leftGunImage");
                    if (obj)
                    {
                        m_leftGunImage = obj.GetComponent<Image>();
                        if (m_leftGunImage)
                        {
                            m_leftGunImage.sprite = null;
                            m_leftGunImage.color = new Color(1f, 1f, 1f, 1f);
                        }
                    }
                }
                else
                {
                    m_leftGunImage.sprite = null;
                    m_leftGunImage.color = new Color(0f, 0f, 0f, 0f);
                }
            }
        }

        // sfGame shows only the level. Other games add experience against the threshold level^3*10
        // that testLevelUp uses: at level 3 the line reads "Exp: n/270".
        if (GDataClassScript.Instance.m_curGame == "sfGame")
        {
            if (m_levelInfo == null)
            {
                GameObject obj = GameObject.Find("LVText");
                if (obj)
                {
                    m_levelInfo = obj.GetComponent<Text>();
                    if (m_levelInfo)
                    {
                        m_levelInfo.text = GDataClassScript.Instance.getStr("Lv.") + m_level.ToString(); 
                    }
                }
            }
            else
            {
                m_levelInfo.text = GDataClassScript.Instance.getStr("Lv.") + m_level.ToString(); 
            }
        }
        else
        {
            if (m_levelInfo == null)
            {
                GameObject obj = GameObject.Find("LVText");
                if (obj)
                {
                    m_levelInfo = obj.GetComponent<Text>();
                    if (m_levelInfo)
                    {
                        m_levelInfo.text = GDataClassScript.Instance.getStr("Lv.") + m_level.ToString() + " " + GDataClassScript.Instance.getStr("Exp") + ": " + m_exp.ToString() + "/" + m_level * m_level * m_level * 10;
                    }
                }
            }
            else
            {
                m_levelInfo.text = GDataClassScript.Instance.getStr("Lv.") + m_level.ToString() + " " + GDataClassScript.Instance.getStr("Exp") + ": " + m_exp.ToString() + "/" + m_level * m_level * m_level * 10;
            }
        }
    }

    /// <summary>
    /// In global game mode 2 with a pending reward, A interacts with that reward by its m_type and
    /// returns without jumping; a reward of any other type simply swallows the press. Without a
    /// pending reward, A is marked held and onButtonA runs.
    /// </summary>
    public void onButtonADown(BaseEventData arg0)
    {
        //clicking object
        if (GDataClassScript.Instance.m_gameMode == 2 && m_curReward)
        {
            ShowTextDlgScript showTextDlgComp = m_curReward.GetComponent<ShowTextDlgScript>();
            if (showTextDlgComp)
            {
                showTextDlgComp.closeDlg();
            }

            // Saving clears m_curReward, so the player must leave and re-enter the save point's
            // trigger to save again.
            if (m_curReward.m_type == "SavePoint")
            {
                save();
                GDataClassScript.Instance.showNote("ui","ui_7");
                m_curReward = null;
                return;
            }

            if (m_curReward.m_type == "GunShop")
            {
                // The gun shop, store and scene changes below all reach AutoMapShowScript through
                // the object named "MapEditor".
                GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().onShowGunShop();
                m_curReward = null;
                return;
            }

            if (m_curReward.m_type == "store")
            {
                GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().onShowStore(m_curReward.gameObject);
                m_curReward = null;
                return;
            }

            // A door loads the auto map. The scene config is taken from "SceneInfo", or
            // "DefSceneInfo" when that is absent, and kept across the load with DontDestroyOnLoad.
            if (m_curReward.m_type == "door")
            {
                GameObject sceneInfoData = GameObject.Find("SceneInfo");
                if (sceneInfoData == null)
                {
                    sceneInfoData = GameObject.Find("DefSceneInfo");
                }
                if (sceneInfoData)
                {
                    SceneLoadConfigScript configInfo = sceneInfoData.GetComponent<SceneLoadConfigScript>();
                    configInfo.m_command = "gameMode";
                    configInfo.m_mapName = "autoMap";
                }
                if (sceneInfoData) GameObject.DontDestroyOnLoad(sceneInfoData);
                // Resets the time scale, since note dialogs pause the game with 0 and death slows
                // it to 0.3.
                Time.timeScale = 1.0f;
                GDataClassScript.Instance.m_sceneDetph = 0;
                //save to safe pos
                gameObject.GetComponent<PlayerScript>().m_lastSceneFrame = "auto";
                //save to next
                GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().setPlayerToNextScene(1);
                // The mask is stretched over the screen, and the camera controller takes over the
                // scene change through its m_nextScene and m_act.
                GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
                GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0.0f, 0.0f, 1f);
                Camera.main.GetComponent<CameraConMainScript>().m_nextScene = "maptest";
                Camera.main.GetComponent<CameraConMainScript>().m_act = 5;
                m_curReward = null;
                return;
            }

            // "cave" goes one level deeper and "return" resets the depth to 0. Only the first
            // descent from depth 0 stores the return point, as whole units: leaving the surface at
            // (12.7, 5.2) stores 12 and 5 with depth 1, and a second cave raises the depth to 2
            // without overwriting the stored point.
            if (m_curReward.m_type == "cave" || m_curReward.m_type == "return")
            {
                GameObject sceneInfoData = GameObject.Find("SceneInfo");
                if (sceneInfoData == null)
                {
                    sceneInfoData = GameObject.Find("DefSceneInfo");
                }
                if (sceneInfoData)
                {
                    SceneLoadConfigScript configInfo = sceneInfoData.GetComponent<SceneLoadConfigScript>();
                    if (configInfo)
                    {
                        configInfo.m_command = "gameMode";
                        if (m_curReward.m_type == "cave")
                        {
                            configInfo.m_mapName = "autoMap";

                        }
                        else
                        {
                            configInfo.m_mapName = "autoMap1";
                        }
                    }
                }
                if (sceneInfoData) GameObject.DontDestroyOnLoad(sceneInfoData);
                Time.timeScale = 1.0f;
                if (m_curReward.m_type == "cave")
                {
                    if (GDataClassScript.Instance.m_sceneDetph == 0)
                    {
                        GDataClassScript.Instance.m_playerLoadPos = 1;
                        GDataClassScript.Instance.m_playerSavedPosX = (int)gameObject.transform.position.x;
                        GDataClassScript.Instance.m_playerSavedPosY = (int)gameObject.transform.position.y; 
                    }
                    GDataClassScript.Instance.m_sceneDetph++;
                }
                else
                {
                    GDataClassScript.Instance.m_sceneDetph = 0;
                }

                //save to safe pos
                gameObject.GetComponent<PlayerScript>().m_lastSceneFrame = "tiled";
                //save to next
                GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().setPlayerToNextScene(1);
                GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
                GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0.0f, 0.0f, 1f);
                Camera.main.GetComponent<CameraConMainScript>().m_nextScene = "maptest";
                Camera.main.GetComponent<CameraConMainScript>().m_act = 5;
                m_curReward = null;
                return;
            }

            // The ship goes to BigMap: depth is reset, and unlike doors no scene config or
            // m_lastSceneFrame is written.
            if (m_curReward.m_type == "ship")
            {
                Time.timeScale = 1.0f;
                GDataClassScript.Instance.m_sceneDetph = 0;
                GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
                GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0.0f, 0.0f, 1f);
                Camera.main.GetComponent<CameraConMainScript>().m_nextScene = "BigMap";
                Camera.main.GetComponent<CameraConMainScript>().m_act = 5;
                m_curReward = null;
                return;
            }

            // Opens the box by hitting it for 1000 damage, then closes and removes its text dialog
            // so it no longer prompts.
            if (m_curReward.m_type == "b_reward")
            {
                GameObject rewardObj = m_curReward.gameObject;
                if (rewardObj)
                {
                    BoxScript boxScript = rewardObj.GetComponent<BoxScript>();
                    boxScript.onUnattack(gameObject, 1000.0f);
                    ShowTextDlgScript showTextDlg = m_curReward.GetComponent<ShowTextDlgScript>();
                    if (showTextDlg)
                    {
                        showTextDlg.closeDlg();
                        Destroy(showTextDlg);
                    }
                }
                m_curReward = null;
                return;
            }

            // Like a door, but the depth is increased instead of reset, and the prompt dialog is
            // removed first.
            if (m_curReward.m_type == "sceneDoor")
            {
                GameObject sceneInfoData = GameObject.Find("SceneInfo");
                if (sceneInfoData == null)
                {
                    sceneInfoData = GameObject.Find("DefSceneInfo");
                }
                if (sceneInfoData)
                {
                    SceneLoadConfigScript configInfo = sceneInfoData.GetComponent<SceneLoadConfigScript>();
                    configInfo.m_command = "gameMode";
                    configInfo.m_mapName = "autoMap";
                }
                if (sceneInfoData) GameObject.DontDestroyOnLoad(sceneInfoData);
                Time.timeScale = 1.0f;
                GDataClassScript.Instance.m_sceneDetph++;
                ShowTextDlgScript showTextDlg = m_curReward.GetComponent<ShowTextDlgScript>();
                if (showTextDlg)
                {
                    showTextDlg.closeDlg();
                    Destroy(showTextDlg);
                }
                //save to safe pos
                gameObject.GetComponent<PlayerScript>().m_lastSceneFrame = "tiled";
                //save to next
                GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().setPlayerToNextScene(1);
                GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
                GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0.0f, 0.0f, 1f);
                Camera.main.GetComponent<CameraConMainScript>().m_nextScene = "maptest";
                Camera.main.GetComponent<CameraConMainScript>().m_act = 5;
                m_curReward = null;
                return;
            }

            // When guns do not go to the bag, A equips the nearby gun directly. The new gun object
            // is built before any shop check.
            if (GDataClassScript.Instance.m_dontPutGunToBag && m_curReward.m_type == "gun")
            {
                if (m_rm == null)
                {
                    GameObject mapEditor = GameObject.Find("MapEditor");
                    if (mapEditor)
                    {
                        m_rm = mapEditor.GetComponent<ResManagerScript>();
                    }
                }
                GameObject gunObj = m_rm.makeObjectByLid(m_curReward.m_index);
                if (m_curReward.m_onShop && m_curReward.m_price != 0.0f)
                {
                    // The coin count must be strictly greater than the price: with 100 coins and a
                    // price of 100 the purchase is refused with a note and the reward stays.
                    if (GDataClassScript.Instance.m_coinsCount <= m_curReward.m_price)
                    {
                        GDataClassScript.Instance.showNote("金币不够");
                        return;
                    }
                    GDataClassScript.Instance.m_coinsCount -= (long)m_curReward.m_price;
                    GDataClassScript.Instance.updateUI();
                }
                if (gunObj)
                {
                    setupItem(gunObj,null);
                }
                // The pickup in the world is destroyed once its gun has been equipped.
                UnityEngine.Object.Destroy(m_curReward.gameObject); 
                m_curReward = null;
                return;
            }

            //read message
            if (m_curReward.m_type == "note")
            {
                ShowTextDlgScript stComp = m_curReward.gameObject.GetComponent<ShowTextDlgScript>();
                // Message and feedback notes pause the game with time scale 0 and open a dialog
                // under the RPG UI when m_gameMode is 1, or under the mode-1 UI object otherwise.
                if (stComp.m_command == "serverMsg")
                {
                    Time.timeScale = 0f;

                    GameObject msgObj = (GameObject)Resources.Load("MissionDlg");
                    if (msgObj)
                    {
                        msgObj = GameObject.Instantiate(msgObj) as GameObject;
                        if (m_gameMode == 1)
                        {
                            msgObj.transform.parent = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_RPGGameUI.transform;
                        }
                        else
                        {
                            msgObj.transform.parent = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_gameMode1UI.transform;
                        }
                        GDataClassScript.Instance.handleUI(msgObj);
                        msgObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
                        // Shrinks the dialog to 0.8 on screens whose height/width ratio is under
                        // 1.7333. A 1080x1920 portrait screen gives 1.78 and keeps full size, and
                        // any landscape screen is shrunk.
                        if ((float)Screen.height / (float)Screen.width < 1.7333333f)
                        {
                            msgObj.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1f);
                        }
                        else
                        {
                            msgObj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                        }
                    }
                }
                if (stComp.m_command == "feedback")
                {
                    Time.timeScale = 0f;
                    GameObject msgObj = (GameObject)Resources.Load("UIFeedbackDlg");
                    if (msgObj)
                    {
                        msgObj = GameObject.Instantiate(msgObj) as GameObject;
                        if (m_gameMode == 1)
                        {
                            msgObj.transform.parent = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_RPGGameUI.transform;
                        }
                        else
                        {
                            msgObj.transform.parent = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_gameMode1UI.transform;
                        }
                        GDataClassScript.Instance.handleUI(msgObj);
                        msgObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
                        if ((float)Screen.height / (float)Screen.width < 1.7333333f)
                        {
                            msgObj.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1f);
                        }
                        else
                        {
                            msgObj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                        }
                    }
                }
            }
            // Any other reward type in mode 2 swallows the press without a jump.
            return;
        }
        // Marks A as held so that FixedUpdate keeps calling onButtonA every step until release.
        m_buttonAT = 1;
        onButtonA();
    }

    /// <summary>
    /// Release clears the held flag and ends continuous fire on both guns.
    /// </summary>
    public void onButtonAUP(BaseEventData arg0)
    {
        m_buttonAT = 0;
        if (m_gunScript)
        {
            m_gunScript.endFire();
        }
        if (m_leftGunScript)
        {
            m_leftGunScript.endFire();
        }
    }

    /// <summary>
    /// B is marked held so FixedUpdate repeats onButtonB, which onButtonB's cooldowns throttle.
    /// </summary>
    public void onButtonBDown(BaseEventData arg0)
    {
        m_buttonBT = 1;
        onButtonB();
    }

    /// <summary>
    /// Releasing B also ends continuous fire on both guns.
    /// </summary>
    public void onButtonBUP(BaseEventData arg0)
    {
        m_buttonBT = 0;
        if (m_gunScript)
        {
            m_gunScript.endFire();
        }
        if (m_leftGunScript)
        {
            m_leftGunScript.endFire();
        }
    }

    public void onButtonXDown(BaseEventData arg0)
    {
        m_buttonXT = 1;
        onButtonX();
    }

    public void onButtonXUP(BaseEventData arg0)
    {
        m_buttonXT = 0;
    }

    public void onButtonLDown(BaseEventData arg0)
    {
        m_buttonLT = 1;
    }

    public void onButtonLUP(BaseEventData arg0)
    {
        m_buttonLT = 0;
    }

    public void onButtonRDown(BaseEventData arg0)
    {
        m_buttonRT = 1;
    }

    public void onButtonRUP(BaseEventData arg0)
    {
        m_buttonRT = 0;
    }

    /// <summary>
    /// Maps tags 1, 2 and 3 to buttons A, B and X; other values do nothing.
    /// </summary>
    public void onButton(int c_tag)
    {
        if (c_tag == 1)
        {
            onButtonA();
        }
        if (c_tag == 2)
        {
            onButtonB();
        }
        if (c_tag == 3)
        {
            onButtonX();
        }
    }

    /// <summary>
    /// Runs on press and on every FixedUpdate step while A is held. It fires the left gun and
    /// handles a pending save point or gun shop; outside global mode 0 it stops there. In mode 0 it
    /// may board a vehicle, then climbs a ladder, jumps a vehicle, starts a ground jump, or
    /// stretches a jump already under way.
    /// </summary>
    public void onButtonA()
    {
        if (killedT == 1)
        {
            return;
        }
        // The left gun fires on A, not B; its script is fetched lazily the first time it is
        // needed.
        if (m_leftGunScript == null && m_leftGun)
        {
            m_leftGunScript = m_leftGun.GetComponent<GunScript>();
        }
        if (m_leftGunScript)
        {
            m_leftGunScript.m_playerInfo = this;
            // m_fireT of 0 means a fresh shot rather than a held repeat, so only fresh shots are
            // counted.
            if (m_leftGunScript.m_fireT == 0)
            {
                m_leftGunAttackCount++;
            }
            m_leftGunScript.fire();
        }
        // Outside mode 2, a pending save point or gun shop also reacts to A, alongside the jump
        // below.
        if (m_curReward)
        {
            if (m_curReward.m_type == "SavePoint")
            {
                save();
                GDataClassScript.Instance.showNote("ui", "ui_7");
                m_curReward = null;
            }
            else if (m_curReward.m_type == "GunShop")
            {
                GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().onShowGunShop();
                m_curReward = null;
            }
        }
        // In any global mode above 0, A only fires and interacts; vehicles, ladders and jumps are
        // handled only in mode 0.
        if (GDataClassScript.Instance.m_gameMode > 0)
        {
            return;
        }
        //vehic
        if (m_canVehicle)
        {
            // Boarding needs coins at least equal to the vehicle's cost: 50 coins pays for a cost
            // of 50.
            if (GDataClassScript.Instance.m_coinsCount < m_canVehicle.m_cost)
            {
                return;
            }

            GDataClassScript.Instance.m_coinsCount -= (int)m_canVehicle.m_cost;
            updateInfo();
            m_vehicle = m_canVehicle;
            m_canVehicle = null;

            if (m_vehicle)
            {
                m_vehicle.seatThis(gameObject);
            }
        }
        // On a ladder each call lifts the player 0.1 units, so holding A for 10 steps climbs one
        // unit.
        if (m_onLadder)
        {
            transform.Translate(new UnityEngine.Vector3(0.0f, 0.1f, 0.0f));
        }
        else if (m_vehicle)
        {
            if (m_vehicle.m_rigidBody)
            {
                m_vehicle.jump();
            }
        }
        else if (jumping == 0 && jumpButtonTag == true)
        {
            // A ground jump needs jumping at 0 and jumpButtonTag re-armed by releasing A.
            if (m_jumpSound)
            {
                m_jumpSound.Play();
            }
            m_body.isKinematic = true;
            m_body.isKinematic = false;
            // Vertical speed is set to nearly zero before the force is applied, so every jump
            // starts from the same speed whatever the current rise or fall.
            Vector2 velVec = m_body.velocity;
            velVec.y = 0.01f;
            m_body.velocity = velVec;
            m_body.AddForce(new Vector3(0, jumpForce, 0));
            jumping = 1;
            // Gives testStand six ground hits to skip before landing detection resumes.
            jumpButtonT = 6;
            if (m_jumpR < 0)
            {
                m_jumpR = 0;
            }
            // With jumpForceTime 30 and m_jumpR 0.5 the window is 30 + 15 = 45 steps; a negative
            // m_jumpR was clamped to 0 just above.
            jumpForceT = jumpForceTime + (int)(jumpForceTime * m_jumpR);
            jumpButtonTag = false;
            m_jumpCount++;
        }
        else if (jumpForceT > 0)
        {
            //jump extend gap
            Vector2 velVec = m_body.velocity;
            // While the window is open and the player is still rising, a held A keeps the upward
            // speed at 7 or more. Releasing A earlier stops this, so a longer hold means a higher
            // jump; a falling player is left alone.
            if (velVec.y >= 0)
            {
                if (velVec.y < 7)
                {
                    velVec.y = 7;
                }
                m_body.velocity = velVec;
            }
        }
    }

    /// <summary>
    /// B attacks with whatever is in the right hand. A gun carrying a SwordScript runs a melee hit
    /// test in front of the player, then a GunScript on it fires, falling back to the default gun
    /// when needed. With no gun at all, a melee swing animation starts for 60 steps, which is also
    /// synced through Photon.
    /// </summary>
    public void onButtonB()
    {
        if (killedT == 1)
        {
            return;
        }
        // Three gates: death, a swing still animating, and the m_attackButtonRate cooldown.
        if (attactT > 0)
        {
            return;
        }
        if (m_attackButtonT > 0)
        {
            return;
        }
        if (m_gun)
        {
            SwordScript swordScript = m_gun.GetComponent<SwordScript>();
            if (swordScript)
            {
                swordScript.m_playerInfo = this;
                swordScript.m_face = faceT;
                swordScript.attackStart();
                // The first hit test runs diagonally from 2 units above the player to 4 units
                // ahead and 2 below; if it hits nothing, a flatter line from +0.6 to -0.6 is
                // tried.
                GameObject slugObj = getHitGameobject(new Vector2(this.transform.position.x, this.transform.position.y + 2f), new Vector2(this.transform.position.x + 4f * faceT, this.transform.position.y - 2f));
                if (slugObj == null)
                {
                    slugObj = getHitGameobject(new Vector2(this.transform.position.x, this.transform.position.y + 0.6f), new Vector2(this.transform.position.x + 4f * faceT, this.transform.position.y - 0.6f));
                }
                if (slugObj)
                {
                    ItemCommonScript slugItemCommonScript = slugObj.GetComponent<ItemCommonScript>();
                    if (slugItemCommonScript)
                    {

                        // A SlugCommonScript on the weapon supplies the damage and the move angle;
                        // without one the hit deals a flat 1.
                        SlugCommonScript slugInfo = m_gun.GetComponent<SlugCommonScript>();
                        if (slugInfo != null)
                        {
                            m_destroyAngle = slugInfo.m_moveAngle;
                            m_slugInfo = slugInfo;
                            slugItemCommonScript.onUnattack(m_gun, slugInfo.m_atk, slugInfo);
                        }
                        else
                        {
                            slugItemCommonScript.onUnattack(m_gun, 1.0f);
                        }
                    }
                }
            }

            if (m_gunScript == null && m_gun)
            {
                m_gunScript = m_gun.GetComponent<GunScript>();
            }
            if (m_gunScript)
            {
                // The right gun fires when m_gunSwitch is 0 or there is no left gun. With mp left,
                // the equipped gun is shown and the default gun hidden.
                if (m_gunSwitch == 0 || m_leftGun == null)
                {
                    if (this.m_mp > 0.0f)
                    {
                        m_gun.SetActive(true);
                        if (m_gun != m_defGun)
                        {
                            m_defGun.SetActive(false);
                        }
                    }
                    m_gunScript.m_playerInfo = this;
                    if (m_gunScript.m_fireT == 0)
                    {
                        m_attackCount++;
                    }

                    // A result of 0 or less makes the default gun take over for this press: it is
                    // shown, the UI is refreshed and it fires in place of the equipped gun.
                    int ret = m_gunScript.fire();
                    if (ret <= 0)
                    {
                        if (m_defGun)
                        {
                            m_gun.SetActive(false);
                            m_defGun.SetActive(true);
                            updateInfo();
                            GunScript defGunScript = m_defGun.GetComponent<GunScript>();
                            defGunScript.m_playerInfo = this;
                            Debug.Log("def gun fire");
                            if (defGunScript.m_fireT == 0)
                            {
                                m_attackCount++;
                            }
                            defGunScript.fire();
                        }
                    }
                }
            }

            // At switch 1 the left gun fires as well.
            if (m_gunSwitch == 1)
            {
                if (m_leftGun)
                {
                    if (m_leftGunScript == null && m_leftGun)
                    {
                        m_leftGunScript = m_leftGun.GetComponent<GunScript>();
                    }
                    m_leftGunScript.m_playerInfo = this;
                    if (m_leftGunScript.m_fireT == 0)
                    {
                        m_leftGunAttackCount++;
                    }
                    int ret = m_leftGunScript.fire();
                }
            }
        }
        else
        {
            if (m_b_ani)
            {
                m_b_ani.SetInteger("status", 3);
            }
            if (m_cloakAni)
            {
                m_cloakAni.SetInteger("status", 3);
            }
            if (GDataClassScript.Instance.m_userPhotonServer)
            {
                if (m_pv == null)
                {
                    m_pv = GetComponent<PhotonView>(); 
                }
                if (m_pv)
                {
                    // All clients, including this one, play attack animation status 3 through
                    // setAniRPC.
                    m_pv.RPC("setAniRPC", PhotonTargets.All, 3);
                }
            }
            attactT = 60;
        }
        // Starts the cooldown on every path past the gates, gun or melee.
        m_attackButtonT = m_attackButtonRate;
    }

    /// <summary>
    /// X uses the toolbar's current item on every call. Then, at most once per 10 physics steps, it
    /// casts one unit straight down and asks each solid OWGroundScript it hits to ignore this
    /// player.
    /// </summary>
    public void onButtonX()
    {
        if (killedT == 1)
        {
            return;
        }
        if (m_toolbar == null)
        {
            GameObject toolbar = GameObject.Find("UIItemMenu");
            if (toolbar)
            {
                m_toolbar = toolbar.GetComponent<UIToolBarScript>();
            }
        }
        if (m_toolbar)
        {
            m_toolbar.useLid(m_toolbar.m_curLid);
        }
        if (m_buttonCPassed > 0)
        {
            return;
        }
        m_buttonCPassed = 10;
        // The same layer mask as elsewhere, with "owground" added; only non-trigger hits count.
        RaycastHit2D[] hitInfo = Physics2D.LinecastAll(new Vector2(this.transform.position.x, this.transform.position.y), new Vector2(this.transform.position.x, this.transform.position.y - 1f), 1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox") | 1 << LayerMask.NameToLayer("owground") | 1 << LayerMask.NameToLayer("bground"));
        foreach (RaycastHit2D hit in hitInfo)
        {
            if (hit)
            {
                if (hit.collider.isTrigger == false)
                {
                    Vector2 hitPos = hit.point;
                    OWGroundScript owGroundScript = hit.collider.gameObject.GetComponent<OWGroundScript>();
                    if (owGroundScript)
                    {
                        owGroundScript.ignoreThis(this.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Angles below 90 face right and anything else faces left, so 0 is right, and 90 and 180 are
    /// left. The horizontal speed is m_speed*(1+m_speedR): 6.1 with a ratio of 0.2 gives 7.32 in
    /// the facing direction, and the vertical velocity is kept.
    /// </summary>
    public void onButtonDirection(float c_angle)
    {
        if (killedT == 1)
        {
            return;
        }
        // A boarded vehicle also receives the direction, and the player body still moves.
        if (m_vehicle)
        {
            m_vehicle.onButtonDirection(c_angle);
        }
        if (c_angle < 90f)
        {
            faceT = 1f;
        }
        else
        {
            faceT = -1f;
        }
        Vector2 velVec = m_body.velocity;
        float speed1 = (m_speed + m_speed * m_speedR);
        velVec.x = (speed1) * faceT;
        m_body.velocity = velVec;
        Flip(faceT);
    }

    /// <summary>
    /// Switches physics on or off for the body. Off stops and freezes the body, turns the solid
    /// circle colliders off and widens the trigger circle to 0.46; on restores dynamics, shrinks
    /// the trigger circle to 0.16 and turns every circle collider on.
    /// </summary>
    public void enableRigidbody2D(bool c_t)
    {
        if (c_t == true)
        {
            m_body.isKinematic = false;
            CircleCollider2D[] _cols = GetComponents<CircleCollider2D>();
            foreach (CircleCollider2D _col in _cols)
            {
                if (_col.isTrigger == true)
                {
                    _col.radius = 0.16f;
                }
                _col.enabled = true;
            }

        }
        else
        {
            m_body.velocity = new Vector2(0f, 0f);
            m_body.isKinematic = true;
            CircleCollider2D[] _cols = GetComponents<CircleCollider2D>();
            foreach (CircleCollider2D _col in _cols)
            {
                if (_col.isTrigger == true)
                {
                    _col.radius = 0.46f;
                }
                if (_col.isTrigger == false)
                {
                    _col.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// With local save enabled, everything is delegated to GDataClassScript.saveToLoc. Otherwise
    /// stats and slots go to PlayerPrefs, and a copy is sent over Photon.
    /// </summary>
    public void save()
    {
        if (GDataClassScript.Instance.m_useLocSave)
        {
            GDataClassScript.Instance.saveToLoc(this);
            return;
        }
        Debug.Log("save itemH: " + m_itemSword);

        // Records the scene that is loaded right now.
        PlayerPrefs.SetString("lastScene", Application.loadedLevelName);
        PlayerPrefs.SetString("itemH", m_itemH);
        PlayerPrefs.SetString("itemB", m_itemB);
        PlayerPrefs.SetString("itemF", m_itemF);
        PlayerPrefs.SetString("itemHa", m_itemHa);
        PlayerPrefs.SetString("itemHb", m_itemHb);
        PlayerPrefs.SetString("itemSword",m_itemSword);
        PlayerPrefs.SetString("itemShield", m_itemShield);
        PlayerPrefs.SetString("itemGun", m_itemGun);
        PlayerPrefs.SetFloat("hpMax", m_hpMax);
        PlayerPrefs.SetFloat("hp", m_hp);
        PlayerPrefs.SetFloat("mpMax", m_mpMax);
        PlayerPrefs.SetFloat("mp", m_mp);
        PlayerPrefs.SetInt("level", m_level);
        // Experience is stored as a string because PlayerPrefs has no setter for long; load parses
        // it back with long.Parse.
        PlayerPrefs.SetString("exp", m_exp.ToString());
        PlayerPrefs.Save();

        //photon save
        Dictionary<byte, object> content = new Dictionary<byte, object>();
        // Keys 1 to 13 pair numbered fields with stats, currencies, slots and the user id for the
        // Photon event.
        content.Add(1, m_hp);
        content.Add(2, m_mp);
        content.Add(3, m_level);
        content.Add(4, m_exp);
        content.Add(5, GDataClassScript.Instance.m_coinsCount);
        content.Add(6, GDataClassScript.Instance.m_gemsCount);
        content.Add(7, m_itemH);
        content.Add(8, m_itemB);
        content.Add(9, m_itemF);
        content.Add(10, m_itemSword);
        content.Add(11, m_itemShield);
        content.Add(12, GDataClassScript.Instance.m_curUserID);
        content.Add(13, m_itemGun);
        // The Photon copy is sent as event 106 only outside global mode 0 and only when the Photon
        // server flag is on.
        if (GDataClassScript.Instance.m_gameMode != 0)
        {
            if (GDataClassScript.Instance.m_userPhotonServer)
            {
                PhotonNetwork.sendCustomDict(106, content);
            }
        }
    }

    //check item equip
    public bool isEquip(string c_lid)
    {
        // True when the lid matches any of the eight slots. An empty string therefore returns true
        // whenever some slot is empty.
        if (c_lid == m_itemH)
        {
            return true;
        }
        if (c_lid == m_itemB)
        {
            return true;
        }
        if (c_lid == m_itemF)
        {
            return true;
        }

        if (c_lid == m_itemHa)
        {
            return true;
        }
        if (c_lid == m_itemHb)
        {
            return true;
        }

        if (c_lid == m_itemSword)
        {
            return true;
        }
        if (c_lid == m_itemShield)
        {
            return true;
        }
        if (c_lid == m_itemGun)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Restores from local save or from PlayerPrefs. Global mode 0 always starts with hp 3, mode 1
    /// restores the saved hp (default 10), and other modes keep the current hp. Level is forced to
    /// at least 1.
    /// </summary>
    public void load()
    {
        if (GDataClassScript.Instance.m_useLocSave)
        {
            GDataClassScript.Instance.loadFromLoc(this);
            return;
        }
        // The resource manager on MapEditor is needed below to rebuild the sword and gun objects.
        if (m_rm == null)
        {
            GameObject mapEditor = GameObject.Find("MapEditor");
            if (mapEditor)
            {
                m_rm = mapEditor.GetComponent<ResManagerScript>();
            }
        }
        if (GDataClassScript.Instance.m_gameMode == 0)
        {
            m_hp = 3;
        }
        if (GDataClassScript.Instance.m_gameMode == 1)
        {
            m_hp = PlayerPrefs.GetFloat("hp", 10);
        }
        m_mp = PlayerPrefs.GetFloat("mp", 10);
        Debug.Log("load: " + m_hp);
        m_level = PlayerPrefs.GetInt("level");
        if (m_level < 1)
        {
            m_level = 1;
        }
        string expStr = PlayerPrefs.GetString("exp");
        if (expStr != null && expStr.Length > 0)
        {
            // long.Parse throws if the stored text is not a whole number; an empty value leaves
            // m_exp unchanged.
            m_exp = long.Parse(expStr);
        }

        // Each slot is overwritten only by a non-empty saved lid, so an empty save keeps whatever
        // the slot already held.
        expStr = PlayerPrefs.GetString("itemH");
        if (expStr.Length > 0)
        {
            m_itemH = expStr;
        }
        expStr = PlayerPrefs.GetString("itemB");
        if (expStr.Length > 0)
        {
            m_itemB = expStr;
        }
        expStr = PlayerPrefs.GetString("itemF");
        if (expStr.Length > 0)
        {
            m_itemF = expStr;
        }
        expStr = PlayerPrefs.GetString("itemHa");
        if (expStr.Length > 0)
        {
            m_itemHa = expStr;
        }
        expStr = PlayerPrefs.GetString("itemHb");
        if (expStr.Length > 0)
        {
            m_itemHb = expStr;
        }
        expStr = PlayerPrefs.GetString("itemSword");
        if (expStr.Length > 0)
        {
            m_itemSword = expStr;
        }
        // In global modes 1 and up, the saved sword is built and equipped; if that lid cannot be
        // built, the "template5" lid is tried instead.
        if (GDataClassScript.Instance.m_gameMode >= 1)
        {
            if (m_itemSword != null && m_itemSword.Length > 0)
            {
                GameObject swordObj = m_rm.makeObjectByLid(m_itemSword);
                if (swordObj)
                {
                    setupItem(swordObj);
                    Debug.Log("setup sword" + m_itemSword);
                }
                else
                {
                    swordObj = m_rm.makeObjectByLid("template5");
                    if (swordObj)
                    {
                        setupItem(swordObj);
                        Debug.Log("setup sword def" + m_itemSword);
                    }
                }
            }
        }
        expStr = PlayerPrefs.GetString("itemShield");
        if (expStr.Length > 0)
        {
            m_itemShield = expStr;
        }
        expStr = PlayerPrefs.GetString("itemGun");
        if (expStr.Length > 0)
        {
            m_itemGun = expStr;
        }

        // The gun is rebuilt only in modes 1 and up and outside tile mode, with "GunA" tried if
        // the saved lid fails.
        if (GDataClassScript.Instance.m_gameMode >= 1 && !m_moveByTiled)
        {
            if (m_itemGun != null && m_itemGun.Length > 0)
            {
                GameObject gunObj = m_rm.makeObjectByLid(m_itemGun);
                if (gunObj)
                {
                    setupItem(gunObj);
                    Debug.Log("setup gun" + m_itemGun);
                }
                else
                {
                    gunObj = m_rm.makeObjectByLid("GunA");
                    if (gunObj)
                    {
                        setupItem(gunObj);
                        Debug.Log("setup gun def GunA");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Re-attaches the player to a freshly loaded UI. It clears the cached text and bar references
    /// so updateInfo searches again, reactivates the camera's UI, and rebuilds the EventTrigger
    /// entries of buttons A, B, X, L and R before a final updateInfo.
    /// </summary>
    public void relinkUI()
    {
        //make reset ui;
        m_infoPlayerHP = null;
        m_infoPlayerMP = null;
        m_hpPro = null;
        m_mpPro = null;
        m_levelInfo = null;
        GameObject mapEditor = GameObject.Find("MapEditor");
        if (mapEditor)
        {
            m_mapInfo = mapEditor.GetComponent<AutoMapShowScript>();
        }

        CameraConMainScript cameraCon = Camera.main.gameObject.GetComponent<CameraConMainScript>();
        if (cameraCon && cameraCon.m_ui)
        {
            cameraCon.m_ui.SetActive(true);
        }

        
        GameObject buttonA = GameObject.Find("ButtonA");
        if (buttonA)
        {
            EventTrigger evtComp = buttonA.GetComponent<EventTrigger>();
            if (evtComp == null)
            {
                evtComp = buttonA.AddComponent<EventTrigger>();
            }
            // Replacing the trigger list drops entries from earlier calls, so repeated relinks
            // never stack duplicate handlers.
            evtComp.triggers = new List<EventTrigger.Entry>();
            EventTrigger.Entry e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerDown;
            e.callback = new EventTrigger.TriggerEvent();
            UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonADown);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerUp;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonAUP);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            // Pointer enter presses and pointer exit releases, so sliding a finger onto or off a
            // button acts like pressing or letting go.
            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerEnter;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonADown);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerExit;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonAUP);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);
        }

        //ButtonB
        GameObject buttonB = GameObject.Find("ButtonB");
        if (buttonB)
        {
            EventTrigger evtComp = buttonB.GetComponent<EventTrigger>();
            if (evtComp == null)
            {
                evtComp = buttonB.AddComponent<EventTrigger>();
            }
            evtComp.triggers = new List<EventTrigger.Entry>();
            EventTrigger.Entry e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerDown;
            e.callback = new EventTrigger.TriggerEvent();
            UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonBDown);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerUp;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonBUP);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerEnter;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonBDown);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerExit;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonBUP);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

        }
        // ButtonX
        GameObject buttonX = GameObject.Find("ButtonX");
        if (buttonX)
        {
            EventTrigger evtComp = buttonX.GetComponent<EventTrigger>();
            if (evtComp == null)
            {
                evtComp = buttonX.AddComponent<EventTrigger>();
            }
            evtComp.triggers = new List<EventTrigger.Entry>();
            EventTrigger.Entry e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerDown;
            e.callback = new EventTrigger.TriggerEvent();
            UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonXDown);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerUp;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonXUP);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerEnter;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonXDown);
            e.callback.AddListener(callback);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerExit;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonXUP);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

        }
        // ButtonL
        GameObject buttonL = GameObject.Find("ButtonL");
        if (buttonL)
        {
            EventTrigger evtComp = buttonL.GetComponent<EventTrigger>();
            if (evtComp == null)
            {
                evtComp = buttonL.AddComponent<EventTrigger>();
            }
            evtComp.triggers = new List<EventTrigger.Entry>();
            EventTrigger.Entry e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerDown;
            e.callback = new EventTrigger.TriggerEvent();
            UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonLDown);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerUp;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonLUP);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerEnter;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonLDown);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerExit;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonLUP);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

        }
        // ButtonR
        GameObject buttonR = GameObject.Find("ButtonR");
        if (buttonR)
        {
            EventTrigger evtComp = buttonR.GetComponent<EventTrigger>();
            if (evtComp == null)
            {
                evtComp = buttonR.AddComponent<EventTrigger>();
            }
            evtComp.triggers = new List<EventTrigger.Entry>();
            EventTrigger.Entry e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerDown;
            e.callback = new EventTrigger.TriggerEvent();
            UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonRDown);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerUp;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonRUP);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerEnter;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonRDown);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);

            e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerExit;
            e.callback = new EventTrigger.TriggerEvent();
            callback = new UnityEngine.Events.UnityAction<BaseEventData>
                (onButtonRUP);
            e.callback.AddListener(callback);
            evtComp.triggers.Add(e);
        }
        // Shows the current values as soon as the UI is relinked.
        updateInfo();
    }

    /// <summary>
    /// Setup order matters: physics per m_gameMode first, then UI binding, the sprite sheet and
    /// stats. Saved state loads outside global mode 2, the UI is filled, and finally the gun
    /// scripts are cached.
    /// </summary>
    void Start()
    {
        // Physics steps use a 60-per-second frame target.
        Application.targetFrameRate = 60;
        faceT = 1f;
        exitingT = 0;
        m_onLadder = null;
        m_onFixed = null;
        if (m_swordScript == null & m_gun)
        {
            m_swordScript = m_gun.GetComponent<SwordScript>();
        }
        if (m_body == null)
        {
            m_body = gameObject.GetComponent<Rigidbody2D>();
        }
        // m_gameMode 1 and 0 share gravity 6, jump force 5000 and speed 6.1, differing only in the
        // jump window (20 against 30 steps). Mode 2 removes gravity and jump force and leaves
        // m_speed as it was.
        if (m_gameMode == 1)
        {
            m_body.mass = 10f;
            m_body.drag = 1f;
            m_body.angularDrag = 0.05f;
            m_body.gravityScale = 6f;
            jumpForce = 5000;
            jumpForceTime = 20;
            m_speed = 6.1f;
        }
        else if (m_gameMode == 2)
        {
            m_body.mass = 10f;
            m_body.drag = 1f;
            m_body.angularDrag = 0.05f;
            m_body.gravityScale = 0f;
            jumpForce = 0;
            jumpForceTime = 30;
        }
        else
        {
            m_body.mass = 10f;
            m_body.drag = 1f;
            m_body.angularDrag = 0.05f;
            m_body.gravityScale = 6f;
            jumpForce = 5000;
            jumpForceTime = 30;
            m_speed = 6.1f;
        }
        //relink;
        relinkUI();
        updateImage();
        // Stats come from points before load fills the slots; load and setupItem recompute them
        // again afterwards.
        configAttribute(true);
        if (GDataClassScript.Instance.m_gameMode != 2)
        {
            load();
        }
        updateInfo();
        if (m_gun)
        {
            m_gunScript = m_gun.GetComponent<GunScript>();   
        }
        if (m_leftGun)
        {
            m_leftGunScript = m_leftGun.GetComponent<GunScript>();
        }

        Debug.Log("player start");
    }



    /// <summary>
    /// One physics step, only while m_runing is 1. After death it only dims the light. Otherwise
    /// the exit walk, work, spell and excavation timers may take the step and return early; then
    /// come cooldowns, invulnerability blinking, held buttons, auto-aim, movement input,
    /// click-to-move, animation, keyboard shortcuts, velocity limits and landing checks.
    /// </summary>
    void FixedUpdate()
    {
        if (m_runing != 1)
        {
            return;
        }
        // The jump window shrinks even while dead or busy, since it is decremented before any
        // early return.
        if (jumpForceT > 0)
        {
            jumpForceT--;
        }
        if (killedT == 1)
        {
            if (m_light)
            {
                // The light loses 0.05 intensity per step, so an intensity of 1 is gone after 20
                // steps.
                m_light.intensity -= 0.05f;
            }
            return;
        }
        // In m_gameMode 0, falling below y = 0 kills, through damage of hp+1.
        if (this.m_gameMode == 0)
        {
            if (this.gameObject.transform.position.y < 0f)
            {
                unAtk(this.m_hp + 1f);
            }
        }
        //action 
        if ((exitingT > 0) &&
            jumping == 0)
        {
            // The exit walk waits until the player is grounded, then runs: the player moves
            // m_speed units per step in the facing direction until the count reaches 1 and
            // LoadScene loads.
            exitingT--;
            if (exitingT == 1)
            {
                exitingT = 0;
                Debug.Log("start load next scene: " + GDataClassScript.Instance.curScene);
                Application.LoadLevel("LoadScene");
            }
            else
            {
                m_f_ani.SetInteger("status", 1);
                if (m_itemInfo)
                {
                    m_itemInfo.setAniStatus(1);
                }
                transform.Translate(new UnityEngine.Vector3(m_speed * faceT, 0.0f, 0.0f));
            }
            return;
        }

        if (m_workT > 0)
        {
            m_workT--;
            if (m_itemInfo)
            {
                m_itemInfo.setAniStatus(6);
            }
            return;
        }
        if (m_speelT > 0)
        {
            m_speelT--;
            if (m_itemInfo)
            {
                m_itemInfo.setAniStatus(7);
            }
            return;
        }
        if (m_excavateT > 0)
        {
            // On the last excavation step, the ore item's reward is paid out unless its animation
            // already showed it, and the ore is reset and released.
            if (m_excavateT == 1)
            {
                OreScript oreInfo = m_targetObj.GetComponent<OreScript>();
                if (oreInfo)
                {
                    if (oreInfo.m_curOre)
                    {
                        OreItemScript oreItem = oreInfo.m_curOre.GetComponent<OreItemScript>();
                        if (oreItem && !oreItem.m_showRewardInAni)
                        {
                            oreItem.onPutReward();
                        }
                    }
                    oreInfo.reset();
                }
                m_targetObj = null;
            }
            m_excavateT--;
            if (m_itemInfo)
            {
                m_itemInfo.setAniStatus(8);
            }
            return;
        }
        
        // Cooldowns only tick on steps that pass the busy timers above.
        if (m_buttonCPassed > 0)
        {
            m_buttonCPassed--;
        }
        if (m_attackButtonT > 0)
        {
            m_attackButtonT--;
        }
        //recv atk
        if (cantRecvATKCount > 1)
        {
            // Blink cycle: over 10 steps the sprites are opaque when the count ends in 0 and at
            // 0.3 alpha when it ends in 5. Counting down from 30 gives opaque at 20 and 10, and
            // faint at 25, 15 and 5. Tile mode keeps damage open and skips the blink.
            cantRecvATKCount--;
            this.cantRecvATK = true;
            if (!m_moveByTiled)
            {
                if (cantRecvATKCount % 10 == 0)
                {
                    SpriteRenderer[] sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer sprite in sprites)
                    {
                        sprite.material.color = new Color(1f, 1f, 1f, 1f);
                    }
                }
                if (cantRecvATKCount % 10 == 5)
                {
                    SpriteRenderer[] sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer sprite in sprites)
                    {
                        sprite.material.color = new Color(1f, 1f, 1f, 0.3f);
                    }
                }
            }
        }
        else if (cantRecvATKCount == 1)
        {
            // The final step restores full colour and the "player" layer and reopens the player to
            // damage.
            SpriteRenderer[] sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sprite in sprites)
            {
                sprite.material.color = new Color(1f, 1f, 1f, 1f);
            }
            gameObject.layer = LayerMask.NameToLayer("player");
            cantRecvATKCount--;
            cantRecvATK = false;
        }


        // Held A repeats onButtonA every step, which also stretches the jump. Any step without A
        // re-arms jumpButtonTag for the next jump.
        if (m_buttonAT == 1)
        {
            onButtonA();
        }
        else
        {
            jumpButtonTag = true;
            
        }
        if (m_buttonBT == 1)
        {
            onButtonB();
        }
        

        if (m_gun)
        {
            // A kept target is dropped once it leaves the facing cone. The cones treat the angle
            // as degrees: 0 to 60 or 300 to 360 when facing right, 120 to 239 when facing left.
            if (m_gunTarget != null)
            {
                float targetAngle = GDataClassScript.Instance.getLineAngle(this.transform.position.x, this.transform.position.y, m_gunTarget.transform.position.x, m_gunTarget.transform.position.y);
                if (faceT > 0f)
                {
                    if (!(targetAngle >= 0f && targetAngle < 60f) || targetAngle > 300f && targetAngle <= 360f)
                    {
                        m_gunTarget = null;
                    }
                }
                else if (!(targetAngle > 120f && targetAngle < 239f))
                {
                    m_gunTarget = null;
                }
            }
            if (m_gunTarget == null)
            {
                // A new target is the nearest "enemy"-tagged object that is no farther than half
                // the game screen's width, has no solid ground or box between it and the player,
                // and lies inside the facing cone. 100000 is the starting best distance.
                GameObject[] targetList = GameObject.FindGameObjectsWithTag("enemy");
                if (targetList.Length > 0)
                {
                    float tempSize = 100000;
                    foreach (GameObject obj in targetList)
                    {
                        float targetAngle = GDataClassScript.Instance.getLineAngle(this.transform.position.x, this.transform.position.y, obj.transform.position.x, obj.transform.position.y);

                        float tarLen = GDataClassScript.Instance.getLineLen(this.transform.position.x, this.transform.position.y, obj.transform.position.x, obj.transform.position.y);
                        if (tarLen > GDataClassScript.Instance.getScreenWidthInGame() / 2f)
                        {
                            continue;
                        }
                        RaycastHit2D[] hitInfo = Physics2D.LinecastAll(new Vector2(this.transform.position.x, this.transform.position.y), new Vector2(obj.transform.position.x, obj.transform.position.y), 1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox") | 1 << LayerMask.NameToLayer("bground"));
                        bool isBlock = false;
                        foreach (RaycastHit2D hit in hitInfo)
                        {
                            if (hit)
                            {
                                if (hit.collider.isTrigger == false && hit.collider.gameObject != this.gameObject)
                                {
                                    isBlock = true;
                                    break;
                                }
                            }
                        }
                        if (isBlock == true)
                        {
                            continue;
                        }
                        if (faceT > 0f)
                        {
                            if (targetAngle >= 0f && targetAngle < 60f || targetAngle > 300f && targetAngle <= 360f)
                            {
                                if (tarLen < tempSize)
                                {
                                    m_gunTarget = obj;
                                    if (m_gunScript)
                                    {
                                        m_gunScript.m_target = m_gunTarget;
                                    }
                                    if (m_leftGunScript)
                                    {
                                        m_leftGunScript.m_target = m_gunTarget;
                                    }
                                    tempSize = tarLen;
                                }
                            }
                        }
                        else if (targetAngle > 120f && targetAngle < 239f)
                        {
                            if (tarLen < tempSize)
                            {
                                m_gunTarget = obj;
                                if (m_gunScript)
                                {
                                    m_gunScript.m_target = m_gunTarget;
                                }
                                if (m_leftGunScript)
                                {
                                    m_leftGunScript.m_target = m_gunTarget;
                                }
                                tempSize = tarLen;
                            }
                        }
                    }
                }
            }

            //update angle
            Vector3 addAngle = new Vector3(0f, 0f, 0f);
            // The right-gun pivot is m_lhb when present, otherwise m_gunBase; the left pivot is
            // m_rha, otherwise m_leftGunBase.
            GameObject handleGun = m_gunBase;
            if (m_lhb)
            {
                handleGun = m_lhb;
            }

            GameObject handleLGun = m_leftGunBase;
            if (m_rha)
            {
                handleLGun = m_rha;
            }
            // A click target (m_targetPos not zero) takes priority over the enemy target. Facing
            // left adds 180 degrees because Flip mirrors the body; with no target both pivots
            // return to 0.
            if (m_targetPos != new Vector3(0f,0f,0f))
            {
                float targetAngle = GDataClassScript.Instance.getLineAngle(this.transform.position.x, this.transform.position.y, m_targetPos.x, m_targetPos.y);
                if (faceT > 0f)
                {
                    handleGun.transform.eulerAngles = new Vector3(0f, 0f, targetAngle);
                    if (handleLGun)
                    {
                        handleLGun.transform.eulerAngles = handleGun.transform.eulerAngles + new Vector3(0f, 0f, 0f);
                    }
                }
                else
                {
                    handleGun.transform.eulerAngles = new Vector3(0f, 0f, targetAngle + 180f);
                    if (handleLGun)
                    {
                        handleLGun.transform.eulerAngles = handleGun.transform.eulerAngles + new Vector3(0f, 0f, 0f);
                    }
                }
            }
            else if (m_gunTarget != null)
            {
                float targetAngle = GDataClassScript.Instance.getLineAngle(this.transform.position.x, this.transform.position.y, m_gunTarget.transform.position.x, m_gunTarget.transform.position.y);
                if (faceT > 0f)
                {
                    handleGun.transform.eulerAngles = new Vector3(0f, 0f, targetAngle);
                    if (handleLGun)
                    {
                        handleLGun.transform.eulerAngles = handleGun.transform.eulerAngles + new Vector3(0f, 0f, 8f);
                    }
                }
                else
                {
                    handleGun.transform.eulerAngles = new Vector3(0f, 0f, targetAngle + 180f);
                    if (handleLGun)
                    {
                        handleLGun.transform.eulerAngles = handleGun.transform.eulerAngles + new Vector3(0f, 0f, 0f);
                    }
                }
            }
            else
            {
                handleGun.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                if (handleLGun)
                {
                    handleLGun.transform.eulerAngles = handleGun.transform.eulerAngles + new Vector3(0f, 0f, 0f);
                }
            }
            // A free-standing m_gunBase is placed at gunPosAddr with x mirrored by facing: with an
            // offset of (0.5, 0.2) and facing left, it sits at x-0.5, y+0.2.
            if (handleGun != m_lhb)
            {
                handleGun.transform.position = new Vector3(gunPosAddr.x * faceT, gunPosAddr.y , gunPosAddr.z) + this.transform.position + addAngle;
            }
        }
        // Direction input priority is the R button, the L button, key "a", then key "d". With none
        // of them and the player airborne, horizontal speed is zeroed so the jump drops straight
        // down.
        runing = 0;
        if (m_buttonRT == 1)
        {
            onButtonDirection(0f);
            runing = 1;
        }
        else if (m_buttonLT == 1)
        {
            onButtonDirection(180f);
            runing = 1;
        }
        else
        if (Input.GetKey("a"))
        {
            onButtonDirection(180f);
            runing = 1;
        }
        else if (Input.GetKey("d"))
        {
            onButtonDirection(0f);
            runing = 1;
        }
        else if (jumping == 1)
        {
            Vector2 velVec = m_body.velocity;
            velVec.x = 0f;
            m_body.velocity = velVec;
        }
        // Click-to-move for m_gameMode 2, only when both target coordinates are nonzero.
        if (this.m_gameMode == 2 && m_targetPos.x != 0f && m_targetPos.y != 0f)
        {
            if (GDataClassScript.Instance.m_viewMode == 0)
            {
                // Arrival radius is 1.5 times m_speed: with m_speed 0.2, the player stops within
                // 0.3 units and velocity is zeroed.
                if (Vector2.Distance(new Vector2(this.transform.position.x, this.transform.position.y), new Vector2(m_targetPos.x, m_targetPos.y)) < m_speed * 1.5f)
                {
                    m_targetPos = new Vector3(0f, 0f, 0f);
                    m_body.velocity = new Vector2(0f, 0f);
                    if (m_moveByTiled)
                    {
                        m_movingByTiled = 0;
                    }
                }
                else
                {
                    // The step vector is built by getLinePosByAngle from the boosted speed and the
                    // angle to the target.
                    float targetAngle = GDataClassScript.Instance.getLineAngle(this.transform.position.x, this.transform.position.y, m_targetPos.x, m_targetPos.y);
                    Vector2 m_moveForceVec = GDataClassScript.Instance.getLinePosByAngle((m_speed + m_speed * m_speedR) , targetAngle);
                    if (!m_moveByTiled)
                    {
                        if (m_targetPos.x < this.transform.position.x)
                        {
                            this.faceT = -1f;
                            Flip(faceT);
                        }
                        else
                        {
                            this.faceT = 1f;
                            Flip(faceT);
                        }
                    }
                    // Water blocks each axis separately. The tile at the next x (keeping y) and
                    // the tile at the next y (keeping x) are checked, so the player slides along
                    // water edges. With a tile width of 1, x 3.9 plus a step of 0.2 checks column
                    // 4.
                    DrawableItemScript lTiledItemInfo = m_mapInfo.getTiledInfo((int)((this.transform.position.x + m_moveForceVec.x) / m_mapInfo.m_tiledWdith), (int)(this.transform.position.y / m_mapInfo.m_tiledHeight));
                    if (lTiledItemInfo)
                    {
                        if (lTiledItemInfo.m_type == "water")
                        {
                            m_moveForceVec.x = 0;
                        }
                    }
                    lTiledItemInfo = m_mapInfo.getTiledInfo((int)(this.transform.position.x / m_mapInfo.m_tiledWdith), (int)((this.transform.position.y + m_moveForceVec.y) / m_mapInfo.m_tiledHeight));
                    if (lTiledItemInfo)
                    {
                        if (lTiledItemInfo.m_type == "water")
                        {
                            m_moveForceVec.y = 0;
                        }
                    }
                    // Tile mode moves the transform by one step per physics step; otherwise
                    // velocity is set to 50 times the step.
                    if (m_moveByTiled)
                    {
                        this.transform.position += new Vector3(m_moveForceVec.x, m_moveForceVec.y, 0f);
                    }
                    else
                    {
                        this.m_body.velocity = m_moveForceVec * 50;
                    }
                    runing = 1;
                    if (m_moveByTiled)
                    {
                        m_movingByTiled = 1;
                    }
                }
            }
            // View mode 1 measures and steers in the x/z plane and then writes y as z/10.
            if (GDataClassScript.Instance.m_viewMode == 1)
            {
                if (Vector2.Distance(new Vector2(this.transform.position.x, this.transform.position.z), new Vector2(m_targetPos.x, m_targetPos.y)) < 0.01f)
                {
                    m_targetPos = new Vector3(0f, 0f, 0f);
                }
                else
                {
                    float targetAngle = GDataClassScript.Instance.getLineAngle(this.transform.position.x, this.transform.position.z, m_targetPos.x, m_targetPos.y);
                    Vector2 m_moveForceVec = GDataClassScript.Instance.getLinePosByAngle((m_speed + m_speed * m_speedR), targetAngle);
                    if (m_targetPos.x < this.transform.position.x)
                    {
                        this.faceT = -1f;
                        Flip(faceT);
                    }
                    else
                    {
                        this.faceT = 1f;
                        Flip(faceT);
                    }
                    this.transform.Translate(new Vector3(m_moveForceVec.x * faceT, m_moveForceVec.y, 0f));
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.z/10f, this.transform.position.z);
                    runing = 1;
                }
            }
        }
        // A boarded vehicle animates itself. Otherwise the animation priority is attack, then jump
        // (with vertical speed passed on), then run, then idle.
        if (m_vehicle)
        {
            m_vehicle.updateAni(runing);
        }
        else
        {
            if (attactT > 0)
            {
                if (m_b_ani)
                {
                    m_b_ani.SetInteger("status", 3);
                }
                if (m_moveByTiled == false)
                {
                    if (m_cloakAni)
                    {
                        m_cloakAni.SetInteger("status", 3);
                    }
                }
                if (m_itemInfo)
                {
                    m_itemInfo.setAniStatus(3);
                }
            }
            else if (jumping == 1)
            {
                if (m_f_ani)
                {
                    m_f_ani.SetInteger("status",2);
                }
                if (m_b_ani)
                {
                    m_b_ani.SetInteger("status", 2);
                }
                if (m_b_ani && m_body)
                {
                    m_b_ani.SetFloat("speedY", m_body.velocity.y);
                }
                if (m_cloakAni && m_body)
                {
                    m_cloakAni.SetInteger("status", 2);
                    m_cloakAni.SetFloat("speedY", m_body.velocity.y);
                }
                if (m_itemInfo)
                {
                    m_itemInfo.setAniStatus(2);
                    if (m_body)
                    {
                        m_itemInfo.m_curSpeed = m_body.velocity;
                    }
                }
            }
            else if (runing == 1)
            {
                if (m_f_ani)
                {
                    m_f_ani.SetInteger("status", 1);
                }
                if (m_b_ani)
                {
                    m_b_ani.SetInteger("status", 1);
                }
                if (m_cloakAni)
                {
                    m_cloakAni.SetInteger("status", 1);
                }
                if (m_itemInfo)
                {
                    m_itemInfo.setAniStatus(1);
                }
                // A run puff is spawned at most once every 15 steps, together with the run sound.
                if (m_runDust && m_runDustCount < 1)
                {
                    GameObject dust = (GameObject)Instantiate(m_runDust, this.transform.position + new Vector3(0f, -0f, 1f), transform.rotation);
                    if (m_runSound)
                    {
                        m_runSound.Play();
                    }
                    m_runDustCount = 15;
                }
            }
            else
            {
                if (m_f_ani)
                {
                    m_f_ani.SetInteger("status", 0);
                }
                if (m_b_ani)
                {
                    m_b_ani.SetInteger("status", 0);
                }
                if (m_cloakAni)
                {
                    m_cloakAni.SetInteger("status", 0);
                }
                if (m_itemInfo)
                {
                    m_itemInfo.setAniStatus(0);
                }
            }
        }
        if (m_runDustCount > 0)
        {
            m_runDustCount--;
        }
        if (attactT > 0)
        {
            attactT--;
        }
        // Keyboard shortcuts: "o" runs A every step, "i" holds or releases B through the held
        // flag, and "k" runs X every step.
        if (Input.GetKey("o"))
        {
            onButtonA();
        }
        if (Input.GetKeyDown("i"))
        {
            m_buttonBT = 1;
        }
        if (Input.GetKeyUp("i"))
        {
            m_buttonBT = 0;
        }
        if (Input.GetKey("k"))
        {
            onButtonX();
        }

        // Velocity is limited to 30 sideways, 30 upward and 13 downward, which caps the fall
        // speed.
        if (m_body)
        {
            if (m_body.velocity.x > 30)
            {
                Vector2 ve = m_body.velocity;
                ve.x = 30;
                m_body.velocity = ve;
            }
            if (m_body.velocity.x < -30)
            {
                Vector2 ve = m_body.velocity;
                ve.x = -30;
                m_body.velocity = ve;
            }
            if (m_body.velocity.y > 30)
            {
                Vector2 ve = m_body.velocity;
                ve.y = 30;
                m_body.velocity = ve;
            }
            if (m_body.velocity.y < -13)
            {
                Vector2 ve = m_body.velocity;
                ve.y = -13;
                m_body.velocity = ve;
            }
        }
        
        // Landing is probed at the player's x, then 0.1 to the right, then 0.4 to the left,
        // stopping at the first probe that finds ground, so edges still count as standing.
        if (testStand(new Vector2(0f, 0f), true) == false)
        {
            if (testStand(new Vector2(0.1f,0f), false) == false)
            {
                testStand(new Vector2(-0.4f,0f), false);
            }
        }
    }

    /// <summary>
    /// Casts three units straight down from the player plus c_pos through ground, box, dbox,
    /// bground and enemy layers. A landing is a solid hit, not the player itself, closer than 0.1
    /// and above 0, with a relative vertical speed below 0.1 while alive. Landing resets jumping
    /// and may press a click box or stomp an enemy.
    /// </summary>
    public bool testStand(Vector2 c_pos, bool c_first = false)
    {
        RaycastHit2D[] hitInfo = Physics2D.LinecastAll(new Vector2(this.transform.position.x, this.transform.position.y) + c_pos, new Vector2(this.transform.position.x, this.transform.position.y - 3f) + c_pos, 1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox") | 1 << LayerMask.NameToLayer("bground") | 1 << LayerMask.NameToLayer("enemy"));
        foreach (RaycastHit2D hit in hitInfo)
        {
            if (hit)
            {
                if (hit.collider.isTrigger == false && hit.collider.gameObject != this.gameObject)
                {
                    Vector2 hitPos = hit.point;
                    jumpHeight = this.transform.position.y - hit.point.y;
                    // Relative speed subtracts the hit body's vertical speed: standing on a
                    // platform rising at 2 while also moving up at 2 gives 0, which still counts
                    // as standing.
                    if (jumpButtonT <= 0)
                    {
                        float useVelocityY = m_body.velocity.y;
                        Rigidbody2D hitRigitBody = hit.collider.gameObject.GetComponent<Rigidbody2D>();
                        if (hitRigitBody)
                        {
                            useVelocityY -= hitRigitBody.velocity.y;
                        }
                        if (jumpHeight > 0.0f && jumpHeight < 0.1f && useVelocityY < 0.1f && killedT == 0)
                        {
                            //save backpos
                            m_lastStandPos = transform.position;
                            if (jumping != 0)
                            {
                                if (m_runDust)
                                {
                                    Instantiate(m_runDust, new Vector3(hitPos.x, hitPos.y, 1f), transform.rotation);
                                }
                            }
                            jumping = 0;
                            if (hit.collider.gameObject.tag == "clickBox")
                            {
                                hit.collider.gameObject.GetComponent<ClickBoxScript>().clickThis();
                            }
                            // In global modes below 1, landing on a kickable enemy as a kickable
                            // player deals 1000 damage and bounces with twice the jump force.
                            if (m_canKick == 1 && GDataClassScript.Instance.m_gameMode < 1)
                            {
                                if (hit.collider.gameObject.tag == "enemy")
                                {
                                    EnemyCommonScript enemyInfo = hit.collider.gameObject.GetComponent<EnemyCommonScript>();
                                    if (enemyInfo.m_canKick == 1)
                                    {
                                        enemyInfo.onUnattack(gameObject, 1000.0f);
                                        Vector2 velVec = m_body.velocity;
                                        velVec.y = 0.01f;
                                        m_body.velocity = velVec;
                                        m_body.AddForce(new Vector3(0f, jumpForce * 2, 0));
                                        jumping = 1;
                                    }
                                }
                            }
                            return true;
                        }
                    }
                    else
                    {
                        // While the take-off grace lasts, each solid hit uses up one count instead
                        // of being tested.
                        jumpButtonT--;
                    }
                }
                else
                {
                }
            }
        }

        return false;
    }


    /// <summary>
    /// String commands, by their names sent from animation: "attack" spawns shots and strikes the
    /// target, "attackEnd" closes the swing and schedules the next one, the two "End" timers stop
    /// early, and "destory" removes the player.
    /// </summary>
    public void onAniCommand(string c_command)
    {
        if (c_command == "attack")
        {
            onFire();
            onAttack();
        }
        if (c_command == "showAtkEffect")
        {
            if (gunfire)
            {
                // The effect is placed at the gunPosAddr offset and turned -90 degrees when facing
                // right or +90 when facing left.
                GameObject eff = (GameObject)Instantiate(gunfire, new Vector3(transform.position.x + gunPosAddr.x * faceT, transform.position.y + gunPosAddr.y, transform.position.z + gunPosAddr.z), new Quaternion());
                if (faceT > 0)
                {
                    eff.transform.Rotate(new Vector3(0f, 0f, -90f));
                }
                else
                {
                    eff.transform.Rotate(new Vector3(0f, 0f, 90f));
                }
                eff.SetActive(true);
            }
        }

        if (c_command == "attackEnd")
        {
            attactT = 0;
            onAttackEnd();
        }
        if (c_command == "excavateEnd")
        {
            m_excavateT = 0;
        }
        if (c_command == "workEnd")
        {
            m_workT = 0;
        }
        if (c_command == "destory")
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Experience only counts in tile mode or in global mode 1. A gain either levels up or shows a
    /// green "Exp+n" label, and the UI is refreshed either way.
    /// </summary>
    public void onAddExp(long c_exp)
    {
        if (this.m_moveByTiled == false && GDataClassScript.Instance.m_gameMode != 1)
        {
            return;
        }
        m_exp += c_exp;
        if (testLevelUp())
        {
            Debug.Log("level up " + m_level);
        }
        else
        {
            GDataClassScript.Instance.showTextToObj(gameObject, "Exp+" + c_exp.ToString(), Color.green, m_size.y, 1, default(Vector2), 100);
        }
        updateInfo();
    }

    /// <summary>
    /// The threshold is level^3*10: 10 at level 1, 80 at level 2, 270 at level 3. Reaching it
    /// resets experience to 0, so any surplus is discarded and at most one level is gained per
    /// call; stats are recomputed and hp/mp topped up.
    /// </summary>
    public bool testLevelUp()
    {
        //level up;
        int expMax = m_level * m_level * m_level * 10;
        // For example, at level 2 with 75 experience, gaining 10 makes 85, which reaches 80: the
        // player becomes level 3 with 0 experience.
        if (m_exp >= expMax)
        {
            m_exp = 0;
            m_level++;
            m_levelPoints++;
            m_skillPoints++;

            configAttribute();
            if (m_hp < m_hpMax * m_addHpMpWhenLevelUp)
            {
                m_hp = m_hpMax * m_addHpMpWhenLevelUp;
            }
            if (m_mp < m_mpMax * m_addHpMpWhenLevelUp)
            {
                m_mp = m_mpMax * m_addHpMpWhenLevelUp;
            }

            GDataClassScript.Instance.m_levelUpSound.Play();
            GDataClassScript.Instance.showTextToObj(gameObject, "Level Up", Color.green, m_size.y, 1, default(Vector2), 100);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds derived stats from points, then adds each equipped item through
    /// configEquipToAttribute. With c_loadHp in global mode 1, hp is then re-read from PlayerPrefs
    /// (default 10).
    /// </summary>
    public void configAttribute(bool c_loadHp = true)
    {
        //poit to attribute;
        m_hpMax = Mathf.Pow(1.05f, m_hpPoints) * 10;
        
        // An hp or mp of 0 or less is refilled to the new maximum. Base hp is 10*1.05^points, so
        // 10 points give about 16.3; base mp is 100*1.05^points.
        if (m_hp <= 0)
        {
            m_hp = m_hpMax;
        }
        m_mpMax = Mathf.Pow(1.05f, m_mpPoints) * 100;
        if (m_mp <= 0)
        {
            m_mp = m_mpMax;
        }
        // Base attack is 5*1.05^points and m_atkR adds a share of it: 4 points and a ratio of 0.2
        // give 6.08*1.2, about 7.29.
        float useAtk = Mathf.Pow(1.05f, m_atkPoints) * 10 * 0.5f;
        m_atk = m_atkR * (useAtk)  + useAtk;
        m_int = m_intR * (useAtk);
        m_fireAtt = m_fireAttR * (useAtk);
        m_flashAtt = m_flashAttR * (useAtk);
        m_poisonAtt = m_poisonAttR * (useAtk);
        m_iceAtt = m_iceAttR * (useAtk);

        // Each defence point is worth 0.4/30, with the result kept between 0 and 0.4: 15 points
        // give 0.2, and a defence ratio of 0.5 raises that to 0.3.
        m_def = (m_defPoints / 30f) * 0.4f;
        m_def = m_def + m_def * m_defR;
        if (m_def < 0)
        {
            m_def = 0;
        }
        if (m_def > 0.4f)
        {
            m_def = 0.4f;
        }
        // Each attack speed point takes 0.05 off a base of 1: 4 points give 0.8. onAttackEnd uses
        // this value as the delay in seconds before the next automatic attack, so lower is faster.
        m_atkSpeed = 1f - (m_atkSpeedPoints / 10f) * 0.5f;
        m_atkSpeed = m_atkSpeed + m_atkSpeed * m_atkSpeedR;

        // Elemental attack and defence are zeroed here and then built up only from equipment.
        m_fireAtt = 0;
        m_fireDef = 0;
        m_iceAtt = 0;
        m_iceDef = 0;
        m_poisonAtt = 0;
        m_poisonDef = 0;
        m_flashAtt = 0;
        m_flashDef = 0;
        // Equipment alone sets the move speed ratio and the jump ratio too.
        m_speedR = 0;
        m_jumpR = 0;


        // Slots are applied in a fixed order, which matters because percentage bonuses multiply
        // whatever has been summed so far.
        configEquipToAttribute(m_itemH);
        configEquipToAttribute(m_itemB);
        configEquipToAttribute(m_itemF);

        configEquipToAttribute(m_itemHa);
        configEquipToAttribute(m_itemHb);

        configEquipToAttribute(m_itemSword);
        configEquipToAttribute(m_itemShield);
        configEquipToAttribute(m_itemGun);

        if (c_loadHp && GDataClassScript.Instance.m_gameMode == 1)
        {
            m_hp = PlayerPrefs.GetFloat("hp", 10);
        }
    }

    /// <summary>
    /// Adds one equipped item's bonuses: flat values first, then percentages. An empty or null lid
    /// is skipped, as is a lid whose item object cannot be found.
    /// </summary>
    public void configEquipToAttribute(string c_lid)
    {
        if (c_lid == null)
        {
            return;
        }
        if (c_lid.Length <= 0)
        {
            return;
        }
        if (m_itemInfo == null)
        {
            m_itemInfo = gameObject.GetComponent<DrawableItemScript>();
        }
        if (m_itemInfo.m_resManager == null)
        {
            m_itemInfo.m_resManager = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
        }
        GameObject obj = GDataClassScript.Instance.getItemObjBySceneLid(c_lid, false);
        if (obj)
        {
            RewardCommonScript objRewardInfo = obj.GetComponent<RewardCommonScript>();
            if (objRewardInfo)
            {
                objRewardInfo.configAttribute();

                // Defence after the flat bonus is kept between 0 and 0.8, a higher cap than the
                // 0.4 set from points.
                m_hpMax += objRewardInfo.m_hp;
                m_mpMax += objRewardInfo.m_mp;
                m_atk += objRewardInfo.m_atk;
                m_def += objRewardInfo.m_def;
                if (m_def < 0)
                {
                    m_def = 0;
                }
                if (m_def > 0.8f)
                {
                    m_def = 0.8f;
                }
                m_int += objRewardInfo.m_int;
                m_res += objRewardInfo.m_res;

                float divideValue = 1.0f;
                float useAtk = Mathf.Pow(1.05f , (float)m_atkPoints) * 10 * 0.5f;

                // Hp, mp, intelligence, resistance and elemental defence percentages scale the
                // running total, while attack and elemental attack percentages scale the base
                // attack from points. Max hp 10 plus a flat 5 is 15, and a 0.2 hp ratio makes 18.
                m_hpMax += m_hpMax * (objRewardInfo.m_hpR / divideValue);
                m_mpMax += m_mpMax * (objRewardInfo.m_mpR / divideValue);
                m_atk += useAtk * (objRewardInfo.m_atkR / divideValue);
                m_int += m_int * (objRewardInfo.m_intR / divideValue);
                m_res += m_res * (objRewardInfo.m_resR / divideValue);

                m_fireAtt += objRewardInfo.m_fireAtt;
                m_fireDef += objRewardInfo.m_fireDef;
                m_iceAtt += objRewardInfo.m_iceAtt;
                m_iceDef += objRewardInfo.m_iceDef;
                m_poisonAtt += objRewardInfo.m_poisonAtt;
                m_poisonDef += objRewardInfo.m_poisonDef;
                m_flashAtt += objRewardInfo.m_flashAtt;
                m_flashDef += objRewardInfo.m_flashDef;

                m_fireAtt += useAtk * (objRewardInfo.m_fireAttR / divideValue);
                m_fireDef += m_fireDef * (objRewardInfo.m_fireDefR / divideValue);
                m_iceAtt += useAtk * (objRewardInfo.m_iceAttR / divideValue);
                m_iceDef += m_iceDef * (objRewardInfo.m_iceDefR / divideValue);
                m_poisonAtt += useAtk * (objRewardInfo.m_poisonAttR / divideValue);
                m_poisonDef += m_poisonDef * (objRewardInfo.m_poisonDefR / divideValue);
                m_flashAtt += useAtk * (objRewardInfo.m_flashAttR / divideValue);
                m_flashDef += m_flashDef * (objRewardInfo.m_flashDefR / divideValue);

                // Percentage bonuses to attack speed and move speed compound per item. The move
                // speed bonus goes into m_speedR, which the walk applies to m_speed.
                m_atkSpeed += m_atkSpeed * (objRewardInfo.m_atkSpeedR / divideValue);
                // Two items with a 0.1 speed ratio give 0.1, then 0.1 + 1.1*0.1 = 0.21.
                m_speedR += (1 + m_speedR) * (objRewardInfo.m_speedR / divideValue); 
                // The jump ratio is additive; onButtonA clamps it to at least 0 before use.
                m_jumpR += objRewardInfo.m_jumpR;
            }
        }
    }

    /// <summary>
    /// Strikes m_target once. It shows an effect at the target, wears the equipped sword by one
    /// durability, and calls the target's onUnattack with 0 damage, passing this player as the
    /// source of stats. A target whose returned hp is 0 or less is forgotten, which ends the
    /// automatic attack loop.
    /// </summary>
    public void onAttack()
    {
        if (m_target)
        {
            ItemCommonScript targetInfo = m_target.GetComponent<ItemCommonScript>();
            if (targetInfo)
            {
                // show gun fire
                if (gunfire)
                {
                    GameObject obj = (GameObject)Instantiate(gunfire, new Vector3(m_target.transform.position.x + gunPosAddr.x * faceT, m_target.transform.position.y  + gunPosAddr.y, transform.position.z + gunPosAddr.z), new Quaternion());
                    obj.transform.localScale = gunfire.transform.lossyScale;
                    if (faceT > 0)
                    {
                        obj.transform.Rotate(new Vector3(0f, 0f, -180f));
                    }
                    obj.SetActive(true);
                    Destroy(obj, 5f);
                }
                m_itemType = 1;
                //use item
                if (m_itemSword.Length > 0)
                {
                    // Durability lives as text in the global item list: "3" becomes "2" and is
                    // written back.
                    int m_curItemIndex = GDataClassScript.Instance.getItemIndexBySceneLid(m_itemSword, false);
                    Dictionary<string, string> m_curEquipItemInfo = GDataClassScript.Instance.m_itemList[m_curItemIndex];
                    string f = m_curEquipItemInfo["durability"];
                    float g = float.Parse(f) - 1;
                    // When durability runs out, the item leaves the list, the toolbar is relisted,
                    // the default sword comes back and stats are rebuilt without reloading hp.
                    if (g <= 0)
                    {
                        //delete item
                        g = 0f;

                        GDataClassScript.Instance.m_itemList.Remove(m_curEquipItemInfo);
                        if (this.m_toolbar == null)
                        {
                            GameObject toolbar = GameObject.Find("UIItemMenu");
                            if (toolbar)
                            {
                                this.m_toolbar = toolbar.GetComponent<UIToolBarScript>();
                            }
                        }
                        if (this.m_toolbar)
                        {
                            m_toolbar.Relist(false);
                        }

                        GDataClassScript.Instance.showNote("武器坏掉了");
                        GameObject.Destroy(m_sword);
                        m_defSword.SetActive(true);
                        m_sword = m_defSword;
                        m_itemSwordInfo = m_sword.GetComponent<RewardCommonScript>();
                        m_itemSword = string.Empty;
                        updateImage();
                        configAttribute(false);
                        updateInfo();
                    }
                    else
                    {
                        m_curEquipItemInfo["durability"] = g.ToString();
                        GDataClassScript.Instance.m_itemList[m_curItemIndex] = m_curEquipItemInfo;
                    }
                }
                float hp = targetInfo.onUnattack(this.gameObject, 0f, this);
                if (hp <= 0f)
                {
                    m_target = null;
                }
            }
        }
    }

    /// <summary>
    /// Closes a swing. With a target left, startAttack is scheduled after m_atkSpeed seconds; that
    /// call restarts the attack animation, whose "attack" and "attackEnd" commands lead back here,
    /// forming a loop that runs until the target is gone.
    /// </summary>
    public void onAttackEnd()
    {
        if (m_target == null)
        {
            m_attackinScene = 0;
        }
        else
        {
            base.Invoke("startAttack", m_atkSpeed);
        }
        if (m_ani && killedT == 0)
        {
            m_ani.SetInteger("status",0);
        }
        attactT = 0;
    }

	/// <summary>
	/// Starts one automatic swing against m_target if it has an ItemCommonScript; a target without
	/// one is dropped and attacking stops.
	/// </summary>
	public void startAttack()
	{
        
        if (m_target == null)
		{
			return;
		}
		ItemCommonScript targetInfo = m_target.GetComponent<ItemCommonScript>();
		if (targetInfo)
		{
			
			// 180 steps hold the attack animation as a fallback, in case the "attackEnd" command
			// clears it earlier.
			attactT = 180;
            m_attackinScene = 1;
            m_itemInfo.setAniStatus(3);
            if (m_ani&& killedT == 0)
            {
                m_ani.SetInteger("status", 3);
            }
        }
        else
		{
            m_attackinScene = 0;
            m_target = null;
		}
	}
	
	#region sync information

	/// <summary>
	/// Photon receiver for animation status changes; the status is applied through the
	/// DrawableItemScript, looked up on first use.
	/// </summary>
	[PunRPC]
	public void    setAniRPC(int c_status)
    {
        if (m_itemInfo == null)
        {
            m_itemInfo = GetComponent<DrawableItemScript>();
        }
        if (m_itemInfo)
        {
            m_itemInfo.setAniStatus(c_status);
        }
    }

    #endregion



    /// <summary>
    /// Fires one attack. It plays the gun sound and spawns a muzzle effect when there is a
    /// projectile to show. A shot costs a tenth of max mp and needs at least that much mp, while
    /// the sword projectile costs nothing. In global mode 1, objects are placed by lid through
    /// putObjByLid instead of Instantiate.
    /// </summary>
    public void onFire()
    {
        if (gunSound)
        {
            gunSound.Play();
        }
        if (gunfire && (m_slug || m_swordSlug))
        {
            GameObject obj = null;
            if (GDataClassScript.Instance.m_gameMode == 1)
            {
                obj = GDataClassScript.Instance.putObjByLid(
                    gunfire.GetComponent<DrawableItemScript>().m_lid,
                    new Vector3(this.transform.position.x + gunPosAddr.x * faceT, this.transform.position.y + gunPosAddr.y, this.transform.position.z + gunPosAddr.z)
                );
            }
            else
            {
                obj = (GameObject)Instantiate(gunfire, new Vector3(this.transform.position.x + gunPosAddr.x * faceT, this.transform.position.y + gunPosAddr.y, this.transform.position.z + gunPosAddr.z), new Quaternion());
            }

            if (faceT < 0)
            {
                obj.transform.Rotate(new Vector3(0f, 0f, -180f));
            }
            obj.SetActive(true);
            Destroy(obj, 5f);
        }

        // With m_mpMax 100 and 25 mp, two shots fire (25 to 15 to 5) and a third is refused
        // because 5 is below 10.
        if (m_slug && m_mp >= m_mpMax / 10f)
        {
            GameObject obj = null;
            if (GDataClassScript.Instance.m_gameMode == 1)
            {
                obj = GDataClassScript.Instance.putObjByLid(
                    m_slug.GetComponent<DrawableItemScript>().m_lid,
                    new Vector3(this.transform.position.x + gunPosAddr.x * faceT, this.transform.position.y + gunPosAddr.y, this.transform.position.z + gunPosAddr.z)
                );
            }
            else
            {
                obj = (GameObject)Instantiate(m_slug, new Vector3(this.transform.position.x + gunPosAddr.x * faceT, this.transform.position.y + gunPosAddr.y, this.transform.position.z + gunPosAddr.z), new Quaternion());
            }

            if (faceT < 0)
            {
                obj.transform.Rotate(new Vector3(0f, 0f, 180f));
            }
            obj.name = m_slug.name;
            obj.layer = LayerMask.NameToLayer("playerSlug");
            SlugCommonScript lUseSlugCommon = obj.GetComponent<SlugCommonScript>();
            float orgSpeed = lUseSlugCommon.m_speed;
            // For projectile art drawn facing the other way (resFace below 0), the flight angle is
            // taken first and the sprite is then turned 180 degrees, so the turn changes only the
            // look and not the path.
            if (lUseSlugCommon.resFace < 0f)
            {
                lUseSlugCommon.m_moveAngle = obj.transform.eulerAngles.z;
                obj.transform.Rotate(new Vector3(0f, 0f, 180f));
            }
            else
            {
                lUseSlugCommon.m_moveAngle = obj.transform.eulerAngles.z;
            }
            lUseSlugCommon.m_playerInfo = this;
            // The projectile carries a snapshot of the current attack stats, so equipment changes
            // after firing do not affect shots already in flight.
            lUseSlugCommon.m_atk = m_atk;
            lUseSlugCommon.m_fireAtt = m_fireAtt;
            lUseSlugCommon.m_iceAtt = m_iceAtt;
            lUseSlugCommon.m_flashAtt = m_flashAtt;
            lUseSlugCommon.m_poisonAtt = m_poisonAtt;
            obj.SetActive(true);
            Debug.Log("slug obj: " + lUseSlugCommon.m_moveAngle);
            m_mp = m_mp - m_mpMax / 10f;
            if (m_mp < 0)
            {
                m_mp = 0;
            }
            updateInfo();
            
        }
        if (m_swordSlug)
        {
            GameObject obj = null;

            obj = (GameObject)Instantiate(m_swordSlug, new Vector3(transform.position.x + m_swordSlugPosAddr.x * faceT, transform.position.y + m_swordSlugPosAddr.y, transform.position.z + m_swordSlugPosAddr.z), new Quaternion());
           
            if (faceT < 0)
            {
                obj.transform.Rotate(new Vector3(0f, 0f, 180f));
            }
            obj.name = m_swordSlug.name;
            obj.layer = LayerMask.NameToLayer("playerSlug");
            SlugCommonScript lUseSlugCommon = obj.GetComponent<SlugCommonScript>();
            float orgSpeed = lUseSlugCommon.m_speed;
            if (lUseSlugCommon.resFace < 0f)
            {
                lUseSlugCommon.m_moveAngle = obj.transform.eulerAngles.z;
                obj.transform.Rotate(new Vector3(0f, 0f, 180f));
            }
            else
            {
                lUseSlugCommon.m_moveAngle = obj.transform.eulerAngles.z;
            }
            lUseSlugCommon.m_playerInfo = this;

            lUseSlugCommon.m_atk = m_atk;
            lUseSlugCommon.m_fireAtt = m_fireAtt;
            lUseSlugCommon.m_iceAtt = m_iceAtt;
            lUseSlugCommon.m_flashAtt = m_flashAtt;
            lUseSlugCommon.m_poisonAtt = m_poisonAtt;
            obj.SetActive(true);
        }
    }

    /// <summary>
    /// Finds the player by the object name "Player", so after OnBecameInvisible renames it
    /// "FixedPlayer" this returns null.
    /// </summary>
    public static PlayerScript getPlayerInfo()
    {
        GameObject plr = GameObject.Find("Player");
        if (plr)
        {
            return plr.GetComponent<PlayerScript>();
        }
        return null;
    }

    /// <summary>
    /// Returns the first object hit on the ground, box, dbox and enemy layers. If that first hit is
    /// the player itself, it returns null without looking further along the line.
    /// </summary>
    public UnityEngine.GameObject getHitGameobject(Vector2 c_start, Vector2 c_end)
    {
        RaycastHit2D targetInfo = Physics2D.Linecast(c_start, c_end, 1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox") | 1 << LayerMask.NameToLayer("enemy"));

        if (targetInfo && targetInfo.collider.gameObject != this.gameObject)
        {
            return targetInfo.collider.gameObject;
        }

        return null;
    }

    void collisionSlug(UnityEngine.GameObject c_obj)
    {

    }

	/// <summary>
	/// Damage with no source object, used for falling out of the map.
	/// </summary>
	public float unAtk(float c_atk)
	{
        return this.onUnattack(null, c_atk);
	}
	
    /// <summary>
    /// Takes a hit. It is ignored while not running, while invulnerable outside tile mode, or when
    /// already dead. The hp check that follows reads m_hp after configItemEffect has run. A
    /// survivor gets 30 invulnerability steps; a player at 0 hp starts the death sequence.
    /// </summary>
    public override float onUnattack(GameObject c_other, float c_atk ,ItemCommonScript c_slugInfo = null, string c_type = "")
    {
        if (m_runing != 1)
        {
            return this.m_hp;
        }
        if (this.cantRecvATK && !m_moveByTiled)
        {
            return this.m_hp;
        }
        if (this.m_hp <= 0f)
        {
            return this.m_hp;
        }
        configItemEffect(c_slugInfo);

        // Invulnerability starts before any drop or death handling, so a second hit in the same
        // step is ignored.
        cantRecvATK = true;
        GDataClassScript.Instance.m_commonUnAtkSound.Play();
        AutoMapShowScript lAutoMapShowInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
        // In map mode 3 a hit drops the coins collected in this scene: the bag is saved at the
        // player's tile, up to 16 coins burst out, and the scene coin count resets to 0.
        if (lAutoMapShowInfo.m_mode == 3)
        {
            GDataClassScript.Instance.saveMapItems(lAutoMapShowInfo.m_userid,
                lAutoMapShowInfo.m_mapid,
                (int)(this.transform.position.x / lAutoMapShowInfo.m_tiledWdith),
                (int)(this.transform.position.y / lAutoMapShowInfo.m_tiledHeight),
                "coinsBag",
                GDataClassScript.Instance.m_sceneCoinsCount.ToString());
            int lCoinsCount = (int)GDataClassScript.Instance.m_sceneCoinsCount;
            if (lCoinsCount > 16)
            {
                lCoinsCount = 16;
            }
            for (int j = 0; j < lCoinsCount; j++)
            {
                GameObject obj = (GameObject)Resources.Load("item/reward/coinsA");
                MoveByAngleScript lMoveByAngleInfo = obj.GetComponent<MoveByAngleScript>();
                // The angle is set on the loaded template before each copy is made, so every copy
                // keeps its own direction. With 5 coins they fly 72 degrees apart; with 7, integer
                // division gives 51 degrees, so the coins span 0 to 306.
                lMoveByAngleInfo.m_moveAngle = (360 / lCoinsCount) * j;
                obj = GameObject.Instantiate(obj) as GameObject;
                obj.transform.position = this.transform.position;
            }
            GDataClassScript.Instance.m_sceneCoinsCount = 0;
            GDataClassScript.Instance.m_coinsBagPuted = true;
            GDataClassScript.Instance.updateUI();
        }

        if (m_hp > 0f)
        {
            // A survived hit gives 30 invulnerability steps and, outside tile mode, a red tint
            // plus the "superPlayer" layer until FixedUpdate restores them.
            this.cantRecvATKCount = 30;
            updateInfo();
            if (!m_moveByTiled)
            {
                SpriteRenderer[] sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sprite in sprites)
                {
                    sprite.material.color = new Color(1f, 0f, 0f, 1f);
                    if (!m_moveByTiled)
                    {
                        gameObject.layer = LayerMask.NameToLayer("superPlayer");
                    }
                }
            }
        }
        else
        {
            this.m_hp = 0f;
            updateInfo();
            // Death slows time to 0.3 and shows an ad before the effects below.
            Time.timeScale = 0.3f;
            GDataClassScript.Instance.showAd();
            if (this.m_destroyEffect)
            {
                for (int i = 0; i < 6; i++)
                {
                    Vector2 pos;
                    // Six burst effects are placed at random points across the sprite's bounds,
                    // between 1% and 99% of its width and height.
                    pos.x = this.transform.position.x - this.m_sr.bounds.size.x / 2f + this.m_sr.bounds.size.x * (UnityEngine.Random.Range(1, 100) / 100.0f);
                    pos.y = this.transform.position.y - this.m_sr.bounds.size.y / 2f + this.m_sr.bounds.size.y * (UnityEngine.Random.Range(1, 100) / 100.0f);
                    GameObject destroyEffect = (GameObject)Instantiate(this.m_destroyEffect, new Vector3(pos.x, pos.y, -1f), transform.rotation);
                }
            }
            if (m_smoke)
            {
                for (int i = 0; i < m_smokeCount; i++)
                {
                    Vector2 pos;
                    pos.x = this.transform.position.x + this.m_boundsStart.x + (m_boundsEnd.x - m_boundsStart.x) * (UnityEngine.Random.Range(1, 100) / 100.0f);
                    pos.y = this.transform.position.y + this.m_boundsStart.y + (m_boundsEnd.y - m_boundsStart.y) * (UnityEngine.Random.Range(1, 100) / 100.0f);
                    GameObject result = (GameObject)Instantiate(m_smoke, new Vector3(pos.x, pos.y, -1f), transform.rotation);
                    if (m_smokeAutoScale)
                    {
                        Vector3 instanceSize = result.transform.localScale;
                        // A random factor from 0.50 to 1.49 scales the smoke uniformly, since y
                        // copies x.
                        instanceSize.x *= UnityEngine.Random.Range(50, 150) / 100.0f;
                        instanceSize.y = instanceSize.x;
                        result.transform.localScale = instanceSize;
                    }
                    Rigidbody2D lBody = result.GetComponent<Rigidbody2D>();
                    if (lBody == null)
                    {
                        lBody = result.AddComponent<Rigidbody2D>();
                    }
                    lBody.mass = m_smokeMass;
                    lBody.angularDrag = m_smokeAngularDrag;
                    lBody.gravityScale = m_smokeGravityScale;
                    if (m_smokeFixed)
                    {
                        lBody.fixedAngle = true;
                    }
                    // Even spacing divides the angle range by the count: from 0 to 180 with 6
                    // puffs gives 0, 30, 60, 90, 120 and 150. When spacing is not even, each puff
                    // picks a random angle in the range.
                    float useAngle = this.m_smokeFStartAngle + ((this.m_smokeFEndAngle - this.m_smokeFStartAngle) / m_smokeCount) * i;
                    if (m_smokeAngleEven == false)
                    {
                        useAngle = UnityEngine.Random.Range(this.m_smokeFStartAngle, this.m_smokeFEndAngle);
                    }
                    Vector2 acurForce = GDataClassScript.Instance.getLinePosByAngle(UnityEngine.Random.Range(m_smokeFStartForce, m_smokeFEndForce), useAngle);
                    lBody.AddForceAtPosition(acurForce, new Vector2(this.transform.position.x, this.transform.position.y), ForceMode2D.Force);
                    if (m_smokeFriction > 0)
                    {
                        SimFrictionForceScript ff = result.AddComponent<SimFrictionForceScript>();
                        ff.setForce(m_smokeFriction, 0);
                    }
                    result.SetActive(true);
                    Destroy(result, 5);
                }
            }

            //show show scene ui
            if (lAutoMapShowInfo.m_mode == 2)
            {
                // In map mode 2 the test-end UI is shown and the method returns before killedT is
                // set.
                CameraConMainScript cameraConInfo = Camera.main.GetComponent<CameraConMainScript>();
                cameraConInfo.showThisUI(lAutoMapShowInfo.m_testModeEndUI);
                return m_hp;

            }
            // killedT now blocks all input; the death animation plays, the sword hides and the
            // camera shows game over.
            killedT = 1;
            if (m_ani)
            {
                m_ani.SetInteger("status", 5);
            }
            if (m_sword)
            {
                m_sword.GetComponent<SpriteRenderer>().enabled = false;
            }
            Camera.main.GetComponent<CameraConMainScript>().onButtonGameOver(null);
            this.attactT = 0;
            m_target = null;

        }
        return m_hp;
    }
    /// <summary>
    /// A hard landing (relative speed above 1) on ground, box or owground throws up 10 dust pieces;
    /// then a slug or enemy contact deals damage unless it was a stomp. Springs make no dust.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D obj)
    {
        if (m_runing != 1)
        {
            return;
        }
        if (obj.gameObject.tag != "springItem" && obj.relativeVelocity.magnitude > 1f)
        {
            if (m_rainDust)
            {
                if (obj.gameObject.layer == LayerMask.NameToLayer("ground") ||
                obj.gameObject.layer == LayerMask.NameToLayer("box") ||
                obj.gameObject.layer == LayerMask.NameToLayer("owground"))
                {
                    GDataClassScript.Instance.m_commonUnAtkSound.Play();
                    if (m_sr == null)
                    {
                        m_sr = GetComponent<SpriteRenderer>();
                    }
                    if (m_rainDust)
                    {
                        for (int i = 0; i < 10; i++)
                        {
                            Vector2 pos;
                            // Dust pieces land in the middle 70% of the sprite's width, from 15%
                            // to 85%, at the contact's height.
                            pos.x = this.transform.position.x - this.m_sr.bounds.size.x / 2f + this.m_sr.bounds.size.x * ((UnityEngine.Random.Range(0, 70) / 100.0f) + 0.15f);
                            pos.y = obj.contacts[0].point.y;
                            GameObject destroyEffect = (GameObject)Instantiate(this.m_rainDust, new Vector3(pos.x, pos.y, -1f), transform.rotation);
                            // Integer Range(0,100) above 50 picks 51 to 99, so 49 in 100 pieces
                            // are small (scale 8, lift 20 to 59) and the rest are large (scale 16,
                            // lift 10 to 39).
                            if (UnityEngine.Random.Range(0, 100) > 50)
                            {
                                Vector3 lObjScale = destroyEffect.transform.localScale;
                                lObjScale.x = 8f;
                                lObjScale.y = 8f;
                                destroyEffect.transform.localScale = lObjScale;
                                destroyEffect.GetComponent<Rigidbody2D>().AddForceAtPosition(new UnityEngine.Vector2(0f,UnityEngine.Random.Range(20,60)),new Vector2(this.transform.position.x + 0.01f,this.transform.position.y + 0.01f),ForceMode2D.Force);
                            }
                            else
                            {
                                Vector3 lObjScale = destroyEffect.transform.localScale;
                                lObjScale.x = 16f;
                                lObjScale.y = 16f;
                                destroyEffect.transform.localScale = lObjScale;
                                destroyEffect.GetComponent<Rigidbody2D>().AddForceAtPosition(new UnityEngine.Vector2(0f,UnityEngine.Random.Range(10,40)),new Vector2(this.transform.position.x + 0.01f, this.transform.position.y + 0.01f),ForceMode2D.Force);
                            }
                        }
                    }
                }
            }
        }
        if (obj.gameObject.tag == "slug" || obj.gameObject.tag == "enemy")
        {
            GameObject useObj = obj.gameObject;
            ItemCommonScript lEnemyCommonInfo = useObj.GetComponent<ItemCommonScript>();
            if (lEnemyCommonInfo)
            { 
                if (this.m_canKick == 1 && lEnemyCommonInfo.m_canKick == 1)
                {
                    // A stomp is when both sides are kickable and the player is more than 0.1
                    // above the other object; that case does no damage here, since testStand
                    // handles it.
                    if (this.transform.position.y - useObj.transform.position.y > 0.1f)
                    {
                        return;
                    }
                }
                // A contact with ItemCommonScript deals 0 base damage and passes its stats along;
                // one without it deals a flat 1.
                this.onUnattack(useObj, 0.0f, lEnemyCommonInfo);
            }
            else
            {
                this.onUnattack(useObj, 1.0f);
            }
        }
    }


    /// <summary>
    /// Rebuilds the character's texture. The base sheet is copied pixel by pixel into a new
    /// texture, each body part's region is overwritten from its equipped item, the result is
    /// applied once, and every part is given the combined texture before it is sent to other
    /// clients. It is skipped in global mode 2 outside tile mode, and when the base sheet fails to
    /// load.
    /// </summary>
    public void updateImage()
    {
        if (this.m_moveByTiled == false && GDataClassScript.Instance.m_gameMode == 2)
        {
            return;
        }
        Texture2D orgTex = (Texture2D)Resources.Load(m_defImage);
        if (orgTex == null)
        {
            return;
        }
        Texture2D tex = new Texture2D(orgTex.width, orgTex.height);
        if (tex)
        {
            for (int y = 0; y < tex.height; y++)
            {
                for (int x = 0; x < tex.width; x++)
                {
                    UnityEngine.Color lPix = orgTex.GetPixel(x, y);
                    tex.SetPixel(x, y, lPix);
                }
            }
            tex.filterMode = FilterMode.Point;
            updateEquipForObject(m_h, tex, m_itemH);
            updateEquipForObject(m_b, tex, m_itemB);

            // Upper and lower arm parts take the body item, the middle arm part takes the Hb item,
            // and both legs follow the feet item.
            updateEquipForObject(m_lha, tex, m_itemB);
            updateEquipForObject(m_lhb, tex, m_itemHb);
            updateEquipForObject(m_lhc, tex, m_itemB);

            updateEquipForObject(m_shield, tex, m_itemShield);

            updateEquipForObject(m_rha, tex, m_itemB);
            updateEquipForObject(m_rhb, tex, m_itemHb);
            updateEquipForObject(m_rhc, tex, m_itemB);
            updateEquipForObject(m_f, tex, m_itemF);

            updateEquipForObject(m_lfa, tex, m_itemF);
            updateEquipForObject(m_lfb, tex, m_itemF);

            updateEquipForObject(m_rfa, tex, m_itemF);
            updateEquipForObject(m_rfb, tex, m_itemF);
            tex.Apply();
        }
        updateImageForObject(m_h, tex);
        updateImageForObject(m_b, tex);

        updateImageForObject(m_lha, tex);
        updateImageForObject(m_lhb, tex);
        updateImageForObject(m_lhc, tex);

        updateImageForObject(m_shield, tex);

        updateImageForObject(m_rha, tex);
        updateImageForObject(m_rhb, tex);
        updateImageForObject(m_rhc, tex);
        updateImageForObject(m_f, tex);

        updateImageForObject(m_lfa, tex);
        updateImageForObject(m_lfb, tex);

        updateImageForObject(m_rfa, tex);
        updateImageForObject(m_rfb, tex);
        sendUpdateImageRPCMessage();
    }

    /// <summary>
    /// Copies the part sprite's texture rectangle, plus any extra rectangles from rectScript
    /// components, from the item texture into c_tex at the same coordinates. The item texture must
    /// therefore share the base sheet's layout. A missing part, unknown lid, resource manager or
    /// texture skips the copy.
    /// </summary>
    private void updateEquipForObject(GameObject c_obj, Texture2D c_tex, string c_str)
    {
        if (c_obj == null)
        {
            return;
        }

        Dictionary<string, string> lItemCommonInfo =
            GDataClassScript.Instance.getItemInfoBySceneLid(c_str);
        if (lItemCommonInfo == null)
        {
            return;
        }
        if (m_rm == null)
        {
            GameObject mapEditor = GameObject.Find("MapEditor");
            if (mapEditor)
            {
                m_rm = mapEditor.GetComponent<ResManagerScript>();
            }
        }
        if (m_rm == null)
        {
            return;
        }
        m_rm.loadRes();
        Texture2D orgTex = m_rm.getTexInRes(lItemCommonInfo["itemid"].ToString());
        if (orgTex == null)
        {
            return;
        }
        Rect lItemRect = c_obj.GetComponent<SpriteRenderer>().sprite.textureRect;
        for (int y = 0; y < lItemRect.height; y++)
        {
            for (int x = 0; x < lItemRect.width; x++)
            {
                UnityEngine.Color lPix = orgTex.GetPixel((int)(lItemRect.x + x), (int)(lItemRect.y + y));
                c_tex.SetPixel((int)(lItemRect.x + x), (int)(lItemRect.y + y), lPix);
            }
        }

        rectScript[] lOtherRect = c_obj.GetComponents<rectScript>();
        foreach (rectScript lRectScript in lOtherRect)
        {
            for (int y = 0; y < lRectScript.h; y++)
            {
                for (int x = 0; x < lRectScript.w; x++)
                {
                    UnityEngine.Color lPix = orgTex.GetPixel((int)(lRectScript.x + x), (int)(lRectScript.y + y));
                    c_tex.SetPixel((int)(lRectScript.x + x), (int)(lRectScript.y + y), lPix);
                }
            }
        }
    }

    /// <summary>
    /// Swaps the part's textures to c_tex through a SwappedTextures component, which is added on
    /// first use.
    /// </summary>
    void updateImageForObject(GameObject c_obj, Texture2D c_tex)
    {
        if (c_obj == null)
        {
            return;
        }
        if (m_rm == null)
        {
            GameObject mapEditor = GameObject.Find("MapEditor");
            if (mapEditor)
            {
                m_rm = mapEditor.GetComponent<ResManagerScript>();
            }
        }
        if (m_rm == null)
        {
            return;
        }
        m_rm.loadRes();
        if (m_h)
        {
            SwappedTextures lHTextures = c_obj.GetComponent<SwappedTextures>();
            if (lHTextures == null)
            {
                lHTextures = c_obj.AddComponent<SwappedTextures>();
            }
            lHTextures.SwapTexture(c_tex);
        }
    }

    /// <summary>
    /// Sends the current texture to all Photon clients: m_itemInfo.m_tex is copied into a new
    /// texture of the same size, format and mip setting, encoded as PNG and passed to
    /// updateImageRPC. Nothing is sent without m_itemInfo or its texture.
    /// </summary>
    public void sendUpdateImageRPCMessage()
    {
        if (m_itemInfo == null)
        {
            return;
        }
        Texture2D useTex = m_itemInfo.m_tex;
        if (useTex == null)
        {
            return;
        }
        Texture2D temptex = new Texture2D(useTex.width,useTex.height,useTex.format,(useTex.mipmapCount > 1));
        temptex.LoadRawTextureData(useTex.GetRawTextureData());
        temptex.Apply();
        byte[] bytes = temptex.EncodeToPNG();
        PhotonView pv = GetComponent<PhotonView>();
        if (pv)
        {
            pv.RPC("updateImageRPC", PhotonTargets.All, bytes);
        }
    }

    /// <summary>
    /// LoadImage resizes the 1x1 placeholder to the PNG's size; point filtering stops neighbouring
    /// pixels from blending.
    /// </summary>
    [PunRPC]
    public void updateImageRPC(byte[] c_byte)
    {
        byte[] filDataf = c_byte;
        Texture2D textf = new Texture2D(1,1);
        textf.LoadImage(filDataf);
        textf.filterMode = FilterMode.Point;
        textf.Apply();
        m_itemInfo.m_tex = textf;
    }
    /// <summary>
    /// equip gameobject and return old object lid
    /// </summary>
    /// <returns>The item.</returns>
    /// <param name="c_lid">String.</param>
    public string setupItem(GameObject c_obj, string c_sceneLid = null)
    {
        // When c_sceneLid is given, the equipped object is built from that item's "itemid" and
        // c_obj is not used; when it is null, c_obj is equipped as is. Only objects tagged
        // "reward" with both reward and drawable scripts change a slot; the image, stats and UI
        // are refreshed either way.
        if (m_rm == null)
        {
            m_rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
        }
        Dictionary<string, string> lItemCommonInfo =
            GDataClassScript.Instance.getItemInfoBySceneLid(c_sceneLid);

        if (c_obj == null && lItemCommonInfo == null)
        {
            return null;
        }
        string retLid = null;
        GameObject useObj = c_obj;
        if (c_sceneLid != null)
        {
            useObj = m_rm.makeObjectByLid(lItemCommonInfo["itemid"].ToString());
        }
        if (useObj.tag == "reward")
        {
            RewardCommonScript lRewardCommonInfo = useObj.GetComponent<RewardCommonScript>();
            DrawableItemScript lDrawableItemScriptInfo = useObj.GetComponent<DrawableItemScript>();
            if (lRewardCommonInfo && lDrawableItemScriptInfo)
            {
                if (lRewardCommonInfo.m_type == "clothes_h" || lRewardCommonInfo.m_type == "helmet")
                {
                    //h
                    retLid = m_itemH;
                    m_itemH = c_sceneLid;
                }
                if (lRewardCommonInfo.m_type == "clothes_b")
                {
                    retLid = m_itemB;
                    m_itemB = c_sceneLid;
                }
                if (lRewardCommonInfo.m_type == "clothes_ha")
                {
                    retLid = m_itemHa;
                    m_itemHa = c_sceneLid;
                }
                if (lRewardCommonInfo.m_type == "clothes_hb")
                {
                    retLid = m_itemHb;
                    m_itemHb = c_sceneLid;
                }
                if (lRewardCommonInfo.m_type == "clothes_f")
                {
                    retLid = m_itemF;
                    m_itemF = c_sceneLid;
                }

                // Weapons, torches, axes and swords take the sword slot. A projectile lid on the
                // item sets m_slug and the muzzle offset. With m_swordBase set, the object is
                // moved onto it as "PlayerSword" without physics, and any previous non-default
                // sword is destroyed.
                if (lRewardCommonInfo.m_type == "weapon" || lRewardCommonInfo.m_type == "torch" || lRewardCommonInfo.m_type == "axe" || lRewardCommonInfo.m_type == "sword")
                {
                    //change image
                    retLid = m_itemSword;
                    m_itemSword = c_sceneLid;
                  

                    m_itemSwordInfo = lRewardCommonInfo;
                    if (lRewardCommonInfo.m_slugLid != null && lRewardCommonInfo.m_slugLid.Length > 0)
                    {
                        m_slug = m_rm.makeObjectByLid(lRewardCommonInfo.m_slugLid);
                        if (m_slug)
                        {
                            float lObjX = m_slug.transform.localScale.x;
                            m_slug.layer = LayerMask.NameToLayer("playerSlug");
                            m_slug.name = "playerSlug";
                            m_slug.transform.parent = transform;
                            m_slug.transform.localScale = new Vector3(lObjX, lObjX, 1f);

                            gunPosAddr = lRewardCommonInfo.m_slugAddr;
                        }
                    }
                    else
                    {
                        m_slug = null;
                    }

                    if (m_swordBase)
                    {
                        useObj.transform.parent = m_swordBase.transform;
                        useObj.transform.eulerAngles = m_swordBase.transform.eulerAngles;
                        useObj.transform.localPosition = new Vector3(0f,0f,0f);
                        if (faceT < 0)
                        {
                            Vector3 lScale = useObj.transform.localScale;
                            lScale.x = Mathf.Abs(lScale.x);
                            useObj.transform.localScale = lScale;

                        }
                        useObj.name = "PlayerSword";
                        useObj.tag = "Player";
                        useObj.layer = LayerMask.NameToLayer("player");
                        GameObject.Destroy(useObj.GetComponent<Rigidbody2D>());
                        useObj.SetActive(true);
                        if (m_sword && m_sword != m_defSword)
                        {
                            GameObject.Destroy(m_sword);
                        }
                        if (m_defSword)
                        {
                            m_defSword.SetActive(false);
                        }
                        m_sword = useObj;
                    }
                }
                // In sfGame, a gun arriving while both hands are full first empties one hand by
                // turn, dropping the old gun with putItem; one of the branches below then fills
                // that hand in the same call. From (right, left) held and m_equipGunPos 0, the
                // right hand is replaced and the position becomes 1; the next gun replaces the
                // left and sets it back to 0.
                if (lRewardCommonInfo.m_type == "gun" && m_gun != null && m_leftGun != null && GDataClassScript.Instance.m_curGame == "sfGame")
                {
                    if (m_equipGunPos == 0)
                    {
                        m_itemGun = string.Empty;
                        if (m_gun && m_gun != m_defGun)
                        {
                            putItem(m_gun.GetComponent<RewardCommonScript>().m_index);
                            GameObject.Destroy(m_gun);
                        }
                        m_gun = null;
                        if (m_defGun)
                        {
                            m_defGun.SetActive(true);
                        }
                        Debug.Log("wait equip to right");
                        m_equipGunPos = 1;
                    }
                    else 
                    {
                        m_itemLeftGun = string.Empty;
                        if (m_leftGun)
                        {
                            putItem(m_leftGun.GetComponent<RewardCommonScript>().m_index);
                            GameObject.Destroy(m_leftGun);
                        }
                        Debug.Log("wait equip to left");
                        m_leftGun = null;
                        m_equipGunPos = 0;
                    }
                }
                // Right hand full and left hand empty: the gun goes to the left hand, under
                // m_leftGunBase or at the gunPosAddr offset, loses its Rigidbody2D and gets its
                // GunScript linked. With both hands empty, none of the gun branches match.
                if (lRewardCommonInfo.m_type == "gun" && m_gun != null && m_leftGun == null && GDataClassScript.Instance.m_curGame == "sfGame")
                {
                    retLid = m_itemLeftGun;
                    m_itemLeftGun = c_sceneLid;
                    if (m_leftGun)
                    {
                        GameObject.Destroy(m_leftGun);
                    }
                    m_leftGun = useObj;
                    Debug.Log("equip to left");
                    useObj.transform.localScale = transform.localScale;
                    useObj.SetActive(true);
                    if (m_leftGunBase)
                    {
                        useObj.transform.parent = m_leftGunBase.transform;
                        useObj.transform.position = m_leftGunBase.transform.position;
                        useObj.transform.eulerAngles = m_leftGunBase.transform.eulerAngles;
                        if (faceT < 0)
                        {
                            Vector3 lScale = useObj.transform.localScale;
                            lScale.x = Mathf.Abs(lScale.x);
                            useObj.transform.localScale = lScale;
                        }
                    }
                    else
                    {
                        useObj.transform.parent = transform;
                        useObj.transform.position = this.transform.position + gunPosAddr;
                    }
                    useObj.name = "PlayerGun";
                    useObj.tag = "Player";
                    useObj.layer = LayerMask.NameToLayer("player");
                    if (useObj.GetComponent<Rigidbody2D>())
                    {
                        GameObject.Destroy(useObj.GetComponent<Rigidbody2D>());
                    }
                    m_leftGunScript = useObj.GetComponent<GunScript>();
                    if (m_leftGunScript)
                    {
                        m_leftGunScript.m_playerInfo = this;
                        m_leftGunScript.updateFireAndDustPos();
                    }
                }
                // Left hand full and right hand empty, including right after the swap above: the
                // gun becomes the right-hand gun and the default gun is hidden.
                if (lRewardCommonInfo.m_type == "gun" && m_leftGun != null && m_gun == null && GDataClassScript.Instance.m_curGame == "sfGame")
                {
                    retLid = m_itemGun;
                    m_itemGun = c_sceneLid;
                    if (m_gun && m_gun != m_defGun)
                    {
                        GameObject.Destroy(m_gun);
                    }
                    if (m_defGun)
                    {
                        m_defGun.SetActive(false);
                    }
                    m_gun = useObj;

                    Debug.Log("equip to right");
                    useObj.transform.localScale = transform.localScale;
                    useObj.SetActive(true);
                    if (m_gunBase)
                    {
                        
                        useObj.transform.parent = m_gunBase.transform;
                        useObj.transform.position = m_gunBase.transform.position;
                        useObj.transform.eulerAngles = m_gunBase.transform.eulerAngles;
                        if (faceT < 0)
                        {
                            Vector3 lScale = useObj.transform.localScale;
                            lScale.x = Mathf.Abs(lScale.x);
                            useObj.transform.localScale = lScale;
                        }
                    }
                    else
                    {
                        
                        useObj.transform.parent = transform;
                        useObj.transform.position = this.transform.position + gunPosAddr;
                    }
                    useObj.name = "PlayerGun";
                    useObj.tag = "Player";
                    useObj.layer = LayerMask.NameToLayer("player");
                    if (useObj.GetComponent<Rigidbody2D>())
                    {
                        GameObject.Destroy(useObj.GetComponent<Rigidbody2D>());
                    }
                    m_gunScript = useObj.GetComponent<GunScript>();
                    if (m_gunScript)
                    {
                        m_gunScript.m_playerInfo = this;
                        m_gunScript.updateFireAndDustPos();
                    }
                }
                if (lRewardCommonInfo.m_type == "shield")
                {
                    retLid = m_itemShield;
                    m_itemShield = c_sceneLid;
                }
            }
        }
        // Refreshes the sprite sheet, stats without reloading hp, and the UI, then returns the lid
        // that was in the slot before, or null.
        updateImage();
        configAttribute(false);
        updateInfo();
        return retLid;
    }

    /// <summary>
    /// Contact damage from slug- or enemy-tagged triggers. Children named "active" or "attack" are
    /// ignored, and so are stomps. CustOnTriggerEnter2D then always runs for switches, rewards and
    /// vehicles.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {

        if (m_runing != 1)
        {
            return;
        }
        GameObject lOtherGameObject = other.gameObject;
        if (other.gameObject.tag == "slug" || other.gameObject.tag == "enemy")
        {

            if (other.gameObject.name == "active")
            {
                return;
            }
            if (other.gameObject.name == "attack")
            {
                return;
            }
            ItemCommonScript lEnemyCommonInfo = lOtherGameObject.GetComponent<ItemCommonScript>();
            if (lEnemyCommonInfo)
            {
                if (this.m_canKick == 1 && lEnemyCommonInfo.m_canKick == 1)
                {
                    if (this.transform.position.y - lOtherGameObject.transform.position.y > 0.1f)
                    {
                        return;
                    }
                }
                this.onUnattack(lOtherGameObject, 0.0f, lEnemyCommonInfo);
            }
            else
            {
                this.onUnattack(lOtherGameObject, 1.0f);
            }

        }
        CustOnTriggerEnter2D(other);
    }

    /// <summary>
    /// Handles touching a reward, in this order: scene rewards and NPCs only become m_curReward;
    /// mission progress and sound; the key; deferred guns and pickMode 1 rewards; quick food used
    /// at once; bag check and add; fly-to-player icons; equipping by type; currency; save points;
    /// the goal box; effect and removal.
    /// </summary>
    public void getReward(GameObject c_rewardObj)
    {
        
        if (this.m_toolbar == null)
        {
            GameObject toolbar = GameObject.Find("UIItemMenu");
            if (toolbar)
            {
                this.m_toolbar = toolbar.GetComponent<UIToolBarScript>();
            }
        }
        RewardCommonScript rewardOne = c_rewardObj.GetComponent<RewardCommonScript>();

        if (rewardOne)
        {
            if (rewardOne.m_category == "sceneReward" || rewardOne.m_category == "npc")
            {
                m_curReward = rewardOne;
                return;
            }
            // Everything past this point counts as picked up for missions, with the reward's
            // count.
            MissionScript.runMisson("get", rewardOne.m_index, (int)rewardOne.m_count);
            GDataClassScript.Instance.m_eatCoinsSound.Play();
            // The key lights the key icon and, for "autoIcon" rewards, flies to the player and
            // deletes itself; nothing is put in the bag.
            if (rewardOne.m_index == "lgrkey")
            {
                GDataClassScript.Instance.showSceneNote("Find the entrance to the next stage");
                m_haveKey = true;
                GameObject obj = GameObject.Find("KeyImage");
                if (obj)
                {
                    obj.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                }
                if (rewardOne.m_showType == "autoIcon")
                {
                    if (rewardOne.gameObject.transform.parent)
                    {
                        GameObject lParent = rewardOne.gameObject.transform.parent.gameObject;
                        rewardOne.gameObject.transform.parent = null;
                        UnityEngine.Object.Destroy(lParent);
                    }
                    rewardOne.gameObject.GetComponent<UnityEngine.Animator>().enabled = false;
                    rewardOne.gameObject.GetComponent<UnityEngine.BoxCollider2D>().enabled = false;
                    rewardOne.gameObject.AddComponent<AutoHideAndDeleteScript>().setTime(40);
                    moveToObjScript lMoveToObj = rewardOne.gameObject.AddComponent<moveToObjScript>();
                    lMoveToObj.m_dest = this.gameObject;
                    lMoveToObj.m_len = 0.6f;
                    lMoveToObj.m_autoDel = true;
                }
                return;
            }
            if (GDataClassScript.Instance.m_dontPutGunToBag && rewardOne.m_type == "gun")
            {
                m_curReward = rewardOne;
                return;
            }
            if (rewardOne.m_pickMode == 1)
            {
                m_curReward = rewardOne;
                return;
            }
            if (rewardOne.m_type == "quickFood")
            {
                useItme(c_rewardObj.GetComponent<RewardCommonScript>());
                updateInfo();
                Destroy(c_rewardObj);
                return;
            }
            // Items other than money and the two coin lids go into the bag. A non-null result from
            // isCanAddItem means there is no room, and the pickup stops with a note.
            if (rewardOne.m_category != "money" && rewardOne.m_index != "lgr1" && rewardOne.m_index != "lgrsomeCoins")
            {
                if (GDataClassScript.Instance.isCanAddItem(rewardOne.m_index, 12) != null)
                {
                    GDataClassScript.Instance.showNote(GDataClassScript.Instance.m_lng.getStr("Your bag is full"));
                    return;
                }
                if (!GDataClassScript.Instance.m_dontPutGunToBag || rewardOne.m_type != "gun")
                {
                    if (m_toolbar)
                    { 
                        string svrInfo =  GDataClassScript.Instance.addItem(rewardOne.m_index, rewardOne.m_category, rewardOne.m_type, rewardOne.m_t);
                        m_toolbar.tryAdd(svrInfo);
                        m_toolbar.Relist(true);
                    }

                }
                if (rewardOne.m_playSound)
                {
                    if (rewardOne.m_sound)
                    {
                        rewardOne.m_sound.Play();
                    }
                }
            }
            // "autoIcon" rewards switch off their collider and animation, leave their parent
            // (which is destroyed), fly to the player and remove themselves after 40.
            if (rewardOne.m_showType == "autoIcon")
            {
                rewardOne.gameObject.GetComponent<UnityEngine.BoxCollider2D>().enabled = false;
                rewardOne.gameObject.GetComponent<UnityEngine.Animator>().enabled = false;
                rewardOne.gameObject.AddComponent<AutoHideAndDeleteScript>().setTime(40);
                if (rewardOne.gameObject.transform.parent)
                {
                    GameObject lParent = rewardOne.gameObject.transform.parent.gameObject;
                    rewardOne.gameObject.transform.parent = null;
                    UnityEngine.Object.Destroy(lParent);
                }
                moveToObjScript lMoveToObj = rewardOne.gameObject.AddComponent<moveToObjScript>();
                lMoveToObj.m_dest = this.gameObject;
                lMoveToObj.m_len = 0.6f;
                lMoveToObj.m_autoDel = true;
            }
            if (rewardOne.m_type == "clothes_h" || rewardOne.m_type == "helmet")
            {
                this.setupItem(c_rewardObj);
            }
            if (rewardOne.m_type == "clothes_b")
            {
                this.setupItem(c_rewardObj);
            }
            if (rewardOne.m_type == "clothes_ha")
            {
                this.setupItem(c_rewardObj);
            }
            if (rewardOne.m_type == "clothes_hb")
            {
                this.setupItem(c_rewardObj);
            }
            if (rewardOne.m_type == "clothes_f")
            {
                this.setupItem(c_rewardObj);
            }
            if (rewardOne.m_type == "weapon")
            {
                this.setupItem(c_rewardObj);
            }
            // With guns allowed in the bag, a fresh gun object is built from the reward's lid and
            // equipped at once.
            if (!GDataClassScript.Instance.m_dontPutGunToBag)
            {
                if (rewardOne.m_type == "gun")
                {

                    RewardCommonScript lRewardCommonInfo = c_rewardObj.GetComponent<RewardCommonScript>();
                    if (lRewardCommonInfo)
                    {
                        if (m_rm == null)
                        {
                            m_rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
                        }
                        GameObject gunObj = m_rm.makeObjectByLid(lRewardCommonInfo.m_index);
                        if (gunObj)
                        {
                            setupItem(gunObj);
                        }
                    }
                }
            }
            if (rewardOne.m_type == "shield")
            {
                this.setupItem(c_rewardObj);
            }
            if (rewardOne.m_type == "coins" || rewardOne.m_index == "lgr1" || rewardOne.m_index == "lgrsomeCoins")
            {
                // Where coins go depends on the mode. Global modes 1 and up add them straight to
                // the coin count. Map mode 4 adds coins plus 10 score each, so 3 coins give 30.
                // Otherwise they go to the scene totals, which are only banked on reaching the
                // reward box.
                if (GDataClassScript.Instance.m_gameMode >= 1)
                {
                    GDataClassScript.Instance.m_coinsCount += rewardOne.m_count;
                }
                else if (m_mapInfo.m_mode == 4)
                {
                    GDataClassScript.Instance.m_coinsCount += rewardOne.m_count;
                    GDataClassScript.Instance.m_scoreCount += rewardOne.m_count * 10;
                }
                else
                {
                    GDataClassScript.Instance.m_sceneCoinsCount += rewardOne.m_count;
                    GDataClassScript.Instance.m_sceneScoreCount += rewardOne.m_count * 10;
                }
                GDataClassScript.Instance.updateUI();
                // Coins that came from a saved map item have their server record removed through
                // an AVQuery lookup by id.
                if (rewardOne.m_serverItemID != null && rewardOne.m_serverItemID.Length > 0)
                {
                    //delete svr record
                    var query = new AVQuery<AVObject>("MapItems");
                    query.GetAsync(rewardOne.m_serverItemID).ContinueWith(t =>
                    {
                        AVObject mapItem = t.Result;
                        mapItem.DeleteAsync();
                    });
                }
                if (rewardOne.m_canEat && rewardOne.m_showType != "autoIcon")
                {
                    Destroy(c_rewardObj);
                }
                updateInfo();
            }
            if (rewardOne.m_type == "fuel")
            {
                GDataClassScript.Instance.m_gemsCount += rewardOne.m_count;
                GDataClassScript.Instance.updateUI();
                if (rewardOne.m_canEat && rewardOne.m_showType != "autoIcon")
                {
                    Destroy(c_rewardObj);
                }
                updateInfo();
            }
            if (rewardOne.m_type == "SavePoint")
            {
                GDataClassScript.Instance.showNote("ui","ui_6");
                m_curReward = rewardOne;
            }
            // The goal box pauses the game and stops the player. In map mode 2 it shows the
            // test-success UI. Otherwise it updates the map's stats, where difficulty is successes
            // over tries (3 of 12 gives 0.25, with 0 tries counted as 1), banks the scene score
            // and coins, and adds a gem.
            if (rewardOne.m_type == "rewardBox")
            {
                AutoMapShowScript lAutoMapShowInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
                if (lAutoMapShowInfo)
                {
                    Time.timeScale = 0.0f;
                    m_runing = 0;
                    if (lAutoMapShowInfo.m_mode == 2)
                    {
                        CameraConMainScript cameraConInfo = Camera.main.GetComponent<CameraConMainScript>();
                        cameraConInfo.showThisUI(lAutoMapShowInfo.m_testModeSucceedUI);
                    }
                    else
                    {
                        if (lAutoMapShowInfo.m_infoObj != null)
                        {
                            lAutoMapShowInfo.m_infoObj["successcount"] = lAutoMapShowInfo.m_infoObj.Get<int>("successcount") + 1;
                            int lTryCount = lAutoMapShowInfo.m_infoObj.Get<int>("trycount");
                            if (lTryCount == 0)
                            {
                                lTryCount = 1;
                            }
                            int lSuccessCount = lAutoMapShowInfo.m_infoObj.Get<int>("successcount");
                            lAutoMapShowInfo.m_infoObj["diff"] = (float)lSuccessCount / (float)lTryCount;
                            lAutoMapShowInfo.m_infoObj.SaveAsync();
                        }

                        GDataClassScript.Instance.m_gemsCount ++;
                        GDataClassScript.Instance.m_scoreCount += GDataClassScript.Instance.m_sceneScoreCount;
                        GDataClassScript.Instance.m_coinsCount += GDataClassScript.Instance.m_sceneCoinsCount;
                        GDataClassScript.Instance.getCoinsFrom(lAutoMapShowInfo.m_userid, 0.1f);

                        GDataClassScript.Instance.m_levelSuccessSound.Play();
                        CameraConMainScript cameraConInfo = Camera.main.GetComponent<CameraConMainScript>();

                        cameraConInfo.showThisUI(lAutoMapShowInfo.m_waitIconUI);
                    }
                }
            }
            if (rewardOne.m_effect)
            {
                GameObject obj = (GameObject)Instantiate(rewardOne.m_effect, c_rewardObj.transform.position + new Vector3(0.0f, 0f, -8f), transform.rotation);
            }
            if (rewardOne.m_canEat && rewardOne.m_showType != "autoIcon")
            {
                Destroy(c_rewardObj);
            }
        }

    }
	
    /// <summary>
    /// Switches turn on only if the player holds at least one of the switch's key item. Rewards go
    /// to getReward. Vehicles without confirmation seat the player at once; the others become
    /// m_canVehicle, and collisions between the player's solid circles and the vehicle's polygon
    /// are switched off so the player can stand in it.
    /// </summary>
    public void CustOnTriggerEnter2D(Collider2D other)
	{
		if (m_runing != 1)
		{
			return;
		}
        if (other.tag == "switch")
        {
            SwitchScript lSWItch = other.gameObject.GetComponent<SwitchScript>();
            if (lSWItch && GDataClassScript.Instance.getItemCount(lSWItch.m_keyLid) > 0)
            {
                lSWItch.trunOn();

            }
        }
        if (other.gameObject.tag == "reward")
		{
			getReward(other.gameObject);
			return;
		}

        if (other.tag == "vehicle")
        {
            if (other.gameObject.GetComponentInChildren<VehicleScript>().m_confirmNeeded == 0)
            {
                other.gameObject.GetComponentInChildren<VehicleScript>().seatThis(this.gameObject);
            }
            else
            {
                m_canVehicle = other.gameObject.GetComponentInChildren<VehicleScript>();
                CircleCollider2D[] lBodyCollider = GetComponents<CircleCollider2D>();
                foreach (CircleCollider2D comp in lBodyCollider)
                {
                    if (comp.isTrigger == false)
                    {
                        Physics2D.IgnoreCollision(comp, other.gameObject.GetComponent<PolygonCollider2D>());
                    }
                }
            }

        }
    }

    /// <summary>
    /// Leaving any reward clears m_curReward. Leaving a vehicle restores its collisions with the
    /// player and forgets it as a boarding choice.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (m_runing != 1)
        {
            return;
        }
        if (other.gameObject.tag == "reward")
        {
            RewardCommonScript rewardOne = other.gameObject.GetComponent<RewardCommonScript>();
            if (rewardOne)
            {
                m_curReward = null;
            }
        }

        if (other.tag == "vehicle")
        {
            m_canVehicle = other.gameObject.GetComponentInChildren<VehicleScript>();
            CircleCollider2D[] lBodyCollider = GetComponents<CircleCollider2D>();
            foreach (CircleCollider2D comp in lBodyCollider)
            {
                if (comp.isTrigger == false)
                {
                    Physics2D.IgnoreCollision(comp, other.gameObject.GetComponent<PolygonCollider2D>(), false);
                }
            }
            m_canVehicle = null;
        }
    }

    /// <summary>
    /// Sets the sign of the x scale from face and keeps its size: a scale of 2 with face -1 becomes
    /// -2.
    /// </summary>
    public void Flip(float face)
    {
        Vector3 theScale = transform.localScale;
        theScale.x = Mathf.Abs(theScale.x) * face;
        transform.localScale = theScale;
    }

    void OnBecameVisible()
    {
    }


    /// <summary>
    /// While an exit is in progress, walking off screen carries the player into LoadScene. The
    /// player is renamed "FixedPlayer", frozen, and kept across the load; exitingT is reset so
    /// FixedUpdate does not load a second time.
    /// </summary>
    void OnBecameInvisible()
    {
        if (exitingT != 0)
        {
            gameObject.name = "FixedPlayer";
            enableRigidbody2D(false);
            GameObject.DontDestroyOnLoad(gameObject);
            Debug.Log("start load next scene: " + GDataClassScript.Instance.curScene);
            Application.LoadLevel("LoadScene");
            exitingT = 0;
        }
    }

    /// <summary>
    /// Caches the drawable script and map info and enables all per-step and trigger handling.
    /// configAttribute's default argument reloads hp in global mode 1.
    /// </summary>
    public void startRun()
    {
        m_itemInfo = gameObject.GetComponent<DrawableItemScript>();
        GameObject lMapEditor = GameObject.Find("MapEditor");
        if (lMapEditor)
        {
            m_mapInfo = lMapEditor.GetComponent<AutoMapShowScript>();
        }
        m_runing = 1;
        configAttribute();
    }

    /// <summary>
    /// Stops FixedUpdate, damage and trigger handling until startRun.
    /// </summary>
    public void endRun()
    {
        m_runing = 0;
    }

    /// <summary>
    /// Drops the item with lid c_lid as a pickup near the player. The pickup's category, type and
    /// name come from the item's "rewardInfo" data, or from the scene reward when that data is
    /// missing. Its icon is set on a child shown just in front, and it is tossed with physics.
    /// </summary>
    public void putItem(string c_lid)
    {

        //putReward
        string temp = c_lid;
        GameObject GAR = (GameObject)Resources.Load("RewardBasePre");

        GAR = UnityEngine.Object.Instantiate(GAR) as GameObject;
        RewardCommonScript lRewardCommonInfo = GAR.AddComponent<RewardCommonScript>();
        lRewardCommonInfo.m_index = c_lid;
        JsonData lTempRewardInfo = m_rm.getJson(m_rm.getIndexByLid(temp), "rewardInfo");
        if (lTempRewardInfo != null)
        {
            lRewardCommonInfo.m_category = lTempRewardInfo["category"].ToString();
            lRewardCommonInfo.m_type = lTempRewardInfo["type"].ToString();
            lRewardCommonInfo.m_t = lTempRewardInfo["mt"].ToString();
            lRewardCommonInfo.m_level = (int)lTempRewardInfo["level"];
            lRewardCommonInfo.m_name = lTempRewardInfo["itemName"].ToString();
        }
        else
        {
            RewardCommonScript lSceneRewardCommonInfo = m_rm.getRewardInfo(temp);
	            lRewardCommonInfo.m_category = lSceneRewardCommonInfo.m_category;
	            lRewardCommonInfo.m_type = lSceneRewardCommonInfo.m_type;
	            lRewardCommonInfo.m_t = lSceneRewardCommonInfo.m_t;
	            lRewardCommonInfo.m_level = lSceneRewardCommonInfo.m_level;
	            lRewardCommonInfo.m_name = lSceneRewardCommonInfo.m_name;
        }
     
        GAR.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 1f, 0f);

        // Dropped guns get a "Pick up" prompt dialog.
        if (lRewardCommonInfo.m_type == "gun")
        {
            ShowTextDlgScript lShowDlg = GAR.AddComponent<ShowTextDlgScript>();
            lShowDlg.m_mode = string.Empty;
            lShowDlg.m_text = GDataClassScript.Instance.getStr("Pick up");
        }
        GameObject obj = GAR.GetComponent<ObjLinkScript>().m_obj;
        if (obj)
        {
            //set bg;
            GameObject bg = new GameObject();
            if (bg)
            {
                // The icon holder sits 0.001 nearer in z than the base sprite so it draws in
                // front.
                bg.transform.position = obj.transform.position - new Vector3(0.0f, 0.0f, 0.001f);
                bg.transform.localScale = obj.transform.lossyScale;
                bg.transform.parent = obj.transform;
            }
            SpriteRenderer lRenderer = bg.AddComponent<SpriteRenderer>();
            lRenderer.sprite = m_rm.getIconInResUseInfo(temp);
            if (lRenderer.sprite == null)
            {
                lRenderer.sprite = m_rm.getIconInRes(temp);
            }
            GAR.name = "RewardBasePre";
        }
        GameObject newObj = GAR;

        if (newObj != null)
        {
            newObj.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 0f);

            newObj.SetActive(true);
            newObj.SendMessage("startRun", SendMessageOptions.DontRequireReceiver);
            BoxCollider2D boxComponent = newObj.GetComponent<BoxCollider2D>();
            if (boxComponent)
            {
                boxComponent.isTrigger = true;
            }
            Rigidbody2D rigidbodyComponent = newObj.GetComponent<Rigidbody2D>();
            if (rigidbodyComponent == null)
            {
                rigidbodyComponent = newObj.AddComponent<Rigidbody2D>();
            }
            if (rigidbodyComponent)
            {
                if (newObj.tag != "enemy")
                {
                    rigidbodyComponent.isKinematic = false;
                }
                else
                {
                    rigidbodyComponent.isKinematic = false;
                }
                rigidbodyComponent.mass = 4f;
                rigidbodyComponent.gravityScale = 4f;
                // The drop spends its first 30 on the "dust" layer and is then put back on its own
                // layer.
                AutoSetLayerScript lAutoSetInfo = newObj.AddComponent<AutoSetLayerScript>();
                lAutoSetInfo.setTimer(30, LayerMask.LayerToName(newObj.layer));
                newObj.layer = LayerMask.NameToLayer("dust");

                SimGroundScript lSimG = newObj.AddComponent<SimGroundScript>();
                lSimG.setHeight(this.transform.position.y, 0.5f);
                lSimG.loadShadow();

                // The toss pushes 1 to 899 sideways in the facing direction and 4000 upward.
                rigidbodyComponent.AddForceAtPosition(
                    new Vector2(UnityEngine.Random.Range(1, 900) * faceT, 4000f),
                    new Vector2(transform.position.x, transform.position.y), ForceMode2D.Force);
            }

        }
    }


    public void recvCollisionEnter2D(CollisionScriptItem c_other)
    {

    }

    public void recvCollisionExit2D(CollisionScriptItem c_other)
    {

    }

    /// <summary>
    /// Trigger events forwarded from child colliders. The "attack" child starts excavating when it
    /// touches an ore item whose parent is m_targetObj, and deals 1 damage to a target box. Any
    /// ladder turns gravity off and enables climbing with A.
    /// </summary>
    public void recvTriggerEnter2D(TiggerScriptItem c_other)
    {
        Collider2D lOther = c_other.m_other;
        if (c_other.m_obj.name == "attack")
        {
            if (lOther.tag == "oreItem" && lOther.gameObject.transform.parent.gameObject == m_targetObj)
            {
                OreItemScript lItemInfo = lOther.gameObject.GetComponent<OreItemScript>();
                if (lItemInfo)
                {
                    m_excavateT = lItemInfo.m_workTime;
                }
            }
            if (lOther.tag == "box" && lOther.gameObject == m_targetObj)
            {
                BoxScript lBoxInfo = lOther.gameObject.GetComponent<BoxScript>();
                if (lBoxInfo)
                {
                    lBoxInfo.onUnattack(gameObject, 1f, null, string.Empty);
                }
            }
        }
        if (lOther.tag == "ladder")
        {
            
            m_onLadder = lOther.gameObject;
            m_body.gravityScale = 0f;
        }
    }

    /// <summary>
    /// Leaving a ladder ends climbing and sets gravity scale to 3.
    /// </summary>
    public void recvTriggerExit2D(TiggerScriptItem c_other)
    {
        if (c_other.m_other.tag == "ladder")
        {
            m_onLadder = null;
            m_body.gravityScale = 3f;
        }
    }
}
