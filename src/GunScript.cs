/*
 * Spawns and configures projectiles for one weapon, with each shot's spawn pattern picked by
 * m_type. FixedUpdate runs the timing: it counts down the cooldown m_fireT, counts idle ticks,
 * records how far the weapon moved, turns the weapon toward a locked target, and calls fire()
 * every tick while auto-fire or a burst is active. fire() returns early on cooldown, an empty
 * magazine or too little owner mana. It then works out the damage once and builds one of several
 * patterns: lanes, fan, pushed body, beam, spiral, sweep, lateral wave or ring. The projectile
 * offsets come from child markers in Start, stored as if the weapon faced right, and animation
 * callbacks switch the deploy, holding and fire states.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunScript : MonoBehaviour
{
    /// <summary>
    /// Chooses the branch in fire(): 0 lanes, 1 fan, 2 force-pushed body, 3 reused beam, 4 spiral,
    /// 5 angle sweep, 6 lateral sweep, 8 ring.
    /// </summary>
    public int m_type;
    /// <summary>
    /// Its meaning depends on m_type: lane side offset for 0, push force for 2, step per shot for 4
    /// to 6, projectile count per ring for 8.
    /// </summary>
    public float m_pA = 0.2f;
    /// <summary>
    /// Degrees added to or taken from the move angle of the side lanes when type 0 uses 2 or 3
    /// lanes.
    /// </summary>
    public float m_pB = 30f;
    /// <summary>
    /// Fan start angle for type 1, lower sweep bound for types 5 and 6, ring start angle for type
    /// 8.
    /// </summary>
    public float m_pC;
    /// <summary>
    /// Fan end angle for type 1 and upper sweep bound for types 5 and 6.
    /// </summary>
    public float m_pD;
    /// <summary>
    /// Running pattern value: the added angle for types 4 and 5, the side offset for type 6.
    /// FixedUpdate resets it to 0 after 40 idle ticks.
    /// </summary>
    public float m_tempA;
    /// <summary>
    /// Sweep direction, +1 or -1, for types 5 and 6. The idle reset does not touch it.
    /// </summary>
    public float m_tempB;
    /// <summary>
    /// Ticks since the last call to fire(), counting calls that shot nothing.
    /// </summary>
    long m_idle;
    public int m_levle = 1;

    /// <summary>
    /// Prefab cloned for every projectile. Clones take its name in initSlugObject.
    /// </summary>
    public GameObject m_slug;
    public GameObject m_slugDust;
    public GameObject m_fire;
    /// <summary>
    /// The single live beam object for type 3. It is reused on every shot and destroyed by endFire
    /// or OnDestroy.
    /// </summary>
    public GameObject m_fixedSlug;
    public Animator m_ani;
    public AudioSource m_gunSound;
    public AudioSource m_deployStartSound;
    public AudioSource m_deployEndSound;
    /// <summary>
    /// Type 0 picks a lane from the remaining ammo for this many lanes; type 1 spawns this many
    /// projectiles per shot.
    /// </summary>
    public int m_lineCount = 3;
    public int m_slugMax = 30;
    public int m_slugCount = 30;

    /// <summary>
    /// When false, fire() refills the magazine as soon as it empties, so firing never stops for
    /// lack of ammo.
    /// </summary>
    public bool m_useSlugCount = false;
    long m_slugStep;

    /// <summary>
    /// Muzzle offset from the transform, stored with x in the unmirrored frame. GetFixedPos turns
    /// it into a world position at fire time.
    /// </summary>
    public Vector3 m_firePos = new Vector3(0, 0, 0);
    public Vector3 m_dustPos = new Vector3(0, 0, 0);

    /// <summary>
    /// Optional marker object. updateFireAndDustPos reads it once and then clears it.
    /// </summary>
    public GameObject m_firePosObject;
    public GameObject m_dustPosObject;

    /// <summary>
    /// Radius of the random shift applied to the type 0 spawn point.
    /// </summary>
    public float m_firePosRange = 0.05f;
    /// <summary>
    /// Cooldown in FixedUpdate ticks loaded into m_fireT after each shot. It also scales the damage
    /// computed in fire().
    /// </summary>
    public int m_fireTime = 10;

    public float m_slugSpeed = 0.3f;

    /// <summary>
    /// onDeployStart sets it to 1 and onDeployEnd sets it to 0.
    /// </summary>
    public int m_deployT;  //布置状态

    /// <summary>
    /// Ticks of cooldown left. fire() refuses to shoot while it is positive, and onFireEnd clears
    /// it early.
    /// </summary>
    public int m_fireT;
    /// <summary>
    /// Negative means not computed yet. The first shot that gets past the gates in fire() computes
    /// it, and it is not recomputed after that.
    /// </summary>
    public float m_slugAtk = -1f;
    public float m_atkCoefficient = 1f;
    /// <summary>
    /// addExp checks it against 21, 54 and 100. updateUIInfo shows it as a fraction of 100.
    /// </summary>
    public long m_exp = 0;

    public PlayerScript m_playerInfo = null;
    /// <summary>
    /// Shots left in a burst. FixedUpdate calls fire() every tick while it is positive.
    /// </summary>
    int m_dartle;

    /// <summary>
    /// m_lastPos and m_baseSpeed hold the position last tick and the movement per tick.
    /// </summary>
    public Vector3 m_lastPos = new Vector3(0, 0, 0);
    public Vector3 m_baseSpeed = new Vector3(0, 0, 0);

    public bool m_autoFire = false;
    public bool m_lockTarget = false;
    /// <summary>
    /// When set, type 8 picks a random start angle for each ring.
    /// </summary>
    public bool m_angleRadom = false;
    /// <summary>
    /// Passed on to each projectile. Type 0 also adds a random turn of -90 to 89 degrees when it is
    /// set.
    /// </summary>
    public bool m_followTarget = false;
    public GameObject m_target = null;
    public int m_bounce = 0;

    /// <summary>
    /// Euler angles taken in Start and restored by endLockAngle.
    /// </summary>
    Vector3 m_startAngle;
    /// <summary>
    /// Total width of the aim clamp, split evenly either side of zero. Lock-on sets it to 100,
    /// which gives ±50 degrees.
    /// </summary>
    public float m_angleLimit = 0f;


    public string name = "default";
    public int m_level = 1;
    public bool m_useLevel = true;


    public float m_energy = 1; //每次开火消耗的能量
    /// <summary>
    /// Picks the layer of the projectiles. Start clears it for weapons on the enemy layer.
    /// </summary>
    public bool m_playerGun = true;

    public int m_dartleValue = 8;

    /// <summary>
    /// Sign of the art's facing. A negative value flips the lock-on aim, and for type 1 it turns
    /// the shot by 180 degrees.
    /// </summary>
    public int m_resFace = 1;
    // Start is called before the first frame update
    void Start()
    {
        // GetComponentsInChildren includes this object itself, so a root named FirePos would match
        // too.
        Transform[] tchs = gameObject.GetComponentsInChildren<Transform>();

        for(int i = 0;i< tchs.Length;i++)
        {
            // Saves the marker's offset and then destroys the marker. Destroy takes effect later,
            // so the array can still be walked.
            if(tchs[i].gameObject.name == "FirePos")
            {
                m_firePos = tchs[i].position - gameObject.transform.position;
                // With x scale negative, the world offset is mirrored. Negating x stores it as if
                // the weapon faced right.
                if(transform.lossyScale.x < 0)
                {
                    m_firePos.x *= -1;
                }

                Destroy(tchs[i].gameObject);
            }
            if (tchs[i].gameObject.name == "DustPos")
            {
                m_dustPos = tchs[i].position - gameObject.transform.position;
                if (transform.lossyScale.x < 0)
                {
                    m_dustPos.x *= -1;
                }

                Destroy(tchs[i].gameObject);
            }
        }

        // Runs after the child scan, so explicit marker fields override offsets found on named
        // children.
        updateFireAndDustPos();


        if (gameObject.layer == LayerMask.NameToLayer("enemy"))
        {
            m_playerGun = false;
        }


        m_startAngle = transform.eulerAngles;
        // Types 4, 5 and 6 start their pattern at 0 and sweep upward first.
        if(m_type == 4)
        {
            m_tempA = 0;
            m_tempB = 1f;
        }
        if (m_type == 5)
        {
            m_tempA = 0;
            m_tempB = 1f;
        }
        if (m_type == 6)
        {
            m_tempA = 0;
            m_tempB = 1f;
        }

    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // One tick of cooldown per physics step. A shot with m_fireTime 10 blocks the next ten
        // FixedUpdate calls.
        if(m_fireT>0)
        {
            m_fireT--;
        }
        m_idle++;
        // Wraps the long counter long before it could overflow.
        if(m_idle > 100000000000)
        {
            m_idle = 0;
        }
        // After 40 ticks without a fire() call, the spiral or sweep starts again from the centre.
        if(m_idle > 40)
        {
            m_tempA = 0;
        }

        // Movement per physics tick, worked out before any rotation change this tick.
        m_baseSpeed = transform.position - m_lastPos;
        m_lastPos = transform.position;

        // Aims only while locked and a target exists. The angle is folded into about [-90, 90],
        // then clamped.
        if(m_lockTarget && m_target)
        {
            m_angleLimit = 100;
            float angle = GDataClassScript.Instance.getLineAngle(transform.position.x, transform.position.y, m_target.transform.position.x, m_target.transform.position.y);
            // Folds targets on the left into a forward angle: 150 becomes 30 and 200 becomes -20.
            if(angle > 90 && angle< 270)
            {
                angle = 180 - angle;
            }
            // Maps the lower right quadrant to negatives: 300 becomes -60.
            if(angle >= 270)
            {
                angle = (360-angle) * -1;
            }
            // The sign of the aim flips when exactly one of negative scale and negative m_resFace
            // holds, because a mirrored sprite turns the other way.
            if (transform.lossyScale.x > 0)
            {
                if(m_resFace >=0)
                {
                    float tmpAngle = angle;
                    if(m_angleLimit >0 )
                    {
                        // Clamp to half the width: with a limit of 100, a folded 70 becomes 50 and
                        // -80 becomes -50.
                        if(tmpAngle > m_angleLimit / 2)
                        {
                            tmpAngle = m_angleLimit / 2;
                        }
                        else
                        if (tmpAngle < -m_angleLimit / 2)
                        {
                            tmpAngle = -m_angleLimit / 2;
                        }
                    }
                    transform.eulerAngles = new Vector3(0f, 0f, tmpAngle);
                }
                else
                {
                    // Facing right with reversed art, so the angle is negated before the clamp.
                    float tmpAngle = angle * -1;
                    if (m_angleLimit > 0)
                    {
                        if (tmpAngle > m_angleLimit / 2)
                        {
                            tmpAngle = m_angleLimit / 2;
                        }
                        else
                        if (tmpAngle < -m_angleLimit / 2)
                        {
                            tmpAngle = -m_angleLimit / 2;
                        }
                    }
                    transform.eulerAngles = new Vector3(0f, 0f, tmpAngle);
                }


            }
            else
            {
                // Mirrored scale with normal art also negates the angle.
                if (m_resFace >= 0)
                {
                    float tmpAngle = angle* -1;
                    if (m_angleLimit > 0)
                    {
                        if (tmpAngle > m_angleLimit / 2)
                        {
                            tmpAngle = m_angleLimit / 2;
                        }
                        else
                        if (tmpAngle < -m_angleLimit / 2)
                        {
                            tmpAngle = -m_angleLimit / 2;
                        }
                    }
                    transform.eulerAngles = new Vector3(0f, 0f, tmpAngle);
                }
                else
                {
                    // Mirrored and reversed cancel out, so the folded angle is used as is.
                    float tmpAngle = angle;
                    if (m_angleLimit > 0)
                    {
                        if (tmpAngle > m_angleLimit / 2)
                        {
                            tmpAngle = m_angleLimit / 2;
                        }
                        else
                        if (tmpAngle < -m_angleLimit / 2)
                        {
                            tmpAngle = -m_angleLimit / 2;
                        }
                    }
                    transform.eulerAngles = new Vector3(0f, 0f, tmpAngle);
                }
            }
        }

        // Tries to fire every tick. The cooldown inside fire() sets the real rate.
        if (m_autoFire)
        {
            fire();
        }
        // The burst counter drops only on shots that get past the gates, so a burst gives
        // m_dartleValue shots spaced by m_fireTime.
        if (m_dartle > 0)
        {
            fire();
        }
    }

    public void addExp(long c_exp)
    {
        // Does nothing when levels are turned off, so experience is not stored either.
        if (!m_useLevel)
        {
            return;
        }
        m_exp += c_exp;
        // Thresholds are checked in order, so one large gain can pass several. Going from 0 to 60
        // calls levelUpTo(2) and then levelUpTo(3).
        if (m_exp >= 21 && m_level < 2)
        {
            levelUpTo(2);
        }
        if (m_exp >= 54 && m_level < 3)
        {
            levelUpTo(3);
        }
        // This check has no level guard, so levelUpTo(4) runs on every gain once m_exp reaches
        // 100.
        if (m_exp >= 100)
        {
            levelUpTo(4);
        }
        updateUIInfo();
    }

    public void updateFireAndDustPos()
    {
        if (m_firePosObject)
        {
            // Same as the child scan in Start. Clearing the field applies each marker once; assign
            // a new marker and call again to move the offset.
            m_firePos = m_firePosObject.transform.position - gameObject.transform.position;
            if (transform.lossyScale.x < 0)
            {
                m_firePos.x *= -1;
            }
            m_firePosObject = null;
        }
        if (m_dustPosObject)
        {
            m_dustPos = m_dustPosObject.transform.position - gameObject.transform.position;
            if (transform.lossyScale.x < 0)
            {
                m_dustPos.x *= -1;
            }
            m_dustPosObject = null;
        }
    }

    public void onDartle()
    {
        // Starts a burst that FixedUpdate runs through its repeated fire() calls.
        m_dartle = m_dartleValue;
    }

    public void startLockAngle(GameObject c_target)
    {
        // A null argument keeps the old target. Lock-on only turns the weapon while m_target is
        // set.
        if (c_target)
        {
            m_target = c_target;
        }
        m_lockTarget = true;
    }

    public void endLockAngle()
    {
        m_lockTarget = false;
        // Puts back the rotation from Start. m_angleLimit stays at the 100 set during lock-on.
        transform.eulerAngles = m_startAngle;
    }

    public void levelUpTo(int c_level)
    {
    }

    public void onAniCommand(string c_command)
    {
        if (c_command == "fireEnd")
        {
            // Returns the drawable to status 0 after fire() set it to 6.
            gameObject.GetComponent<DrawableItemScript>().setAniStatus(0);
        }
    }

    public void updateUIInfo()
    {
        GameObject gunText = GameObject.Find("GunText");
        if (gunText)
        {
            Text text = gunText.GetComponent<Text>();
            // m_slugAtk already contains m_fireTime / 60, so the cooldown cancels out. At level 1
            // with coefficient 1, 1.05 × 15 × 100 shows about 1575.
            text.text = "Lv." + m_level + " ATK:" + (int)(60f / m_fireTime * m_slugAtk * 100f);
            // The long experience is divided by 100f, giving a float fraction for the bar.
            GameObject.Find("GunL").GetComponent<ProgressUIForCanvasScript>().setProgress(m_exp / 100f, -1, 0);
        }
    }

    public void startDeploy()
    {
        Animator ani = GetComponent<Animator>();
        ani.SetTrigger("deploy");
    }

    public void onDeployStart()
    {
        // m_deployT stays 1 from this call until onDeployEnd.
        m_deployT = 1;
        Debug.Log("onDeployStart");
    }

    public void onDeployEnd()
    {
        m_deployT = 0;
        Debug.Log("onDeployEnd");
    }

    public void playDeployStartSound()
    {
        if (m_deployStartSound)
        {
            m_deployStartSound.Play();
        }
    }

    public void playDeployEndSound()
    {
        if (m_deployEndSound)
        {
            m_deployEndSound.Play();
        }
    }

    public void holdingStart()
    {
        // Fetches the Animator lazily, in case the field was not assigned in the inspector.
        if (m_ani == null)
        {
            m_ani = GetComponent<Animator>();
        }
        m_ani.SetBool("holding", true);
    }

    public void holdingEnd()
    {
        if (m_ani == null)
        {
            m_ani = GetComponent<Animator>();
        }
        m_ani.SetBool("holding", false);
    }

    public void onFireEnd()
    {
        // Ends the cooldown at once, so the next fire() can shoot straight away.
        m_fireT = 0;
    }

    void OnDestroy()
    {
        // The beam is created without a parent, so destroying the weapon would leave it behind
        // without this.
        if (m_fixedSlug)
        {
            Destroy(m_fixedSlug);
            m_fixedSlug = null;
        }
    }

    Vector3 getShotAngle()
    {
        Vector3 angle = gameObject.transform.eulerAngles;
        // With x scale negative, z becomes 180 + z. For example, 20 becomes 200, which is where
        // the transform's local +x axis points when mirrored.
        if (gameObject.transform.lossyScale.x < 0)
        {
            angle.z = angle.z * -1;
            angle.z = 90 + (90 - angle.z);
        }
        return angle;
    }

    void playShotEffects(Vector3 c_angle, Vector3 c_pos)
    {
        Quaternion rot = Quaternion.Euler(c_angle);
        if (m_gunSound)
        {
            m_gunSound.Play();
        }
        if (m_fire)
        {
            // The flash sits 0.02 lower on z than the muzzle and is removed after 2 seconds.
            GameObject fireObj = Instantiate(m_fire, c_pos + new Vector3(0f, 0f, -0.02f), rot);
            fireObj.SetActive(true);
            Destroy(fireObj, 2f);
        }
        if (m_slugDust)
        {
            GameObject dust = Instantiate(m_slugDust, GDataClassScript.Instance.GetFixedPos(gameObject, m_dustPos) + transform.position, rot);
            dust.SetActive(true);
            float dir = 1;
            if (transform.lossyScale.x < 0)
            {
                dir = -1;
            }
            // Pushes the dust against the facing by 1 to 39 and upward by 30 to 59, since the
            // integer Random.Range leaves out its maximum.
            dust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(Random.Range(1, 40) * dir * -1, Random.Range(30, 60)), new Vector2(transform.position.x + 0.5f * dir, transform.position.y + 0.01f), ForceMode2D.Force);
            // Adds ground handling to the dust casing, which is removed after 1 second.
            SimGroundScript ground = dust.AddComponent<SimGroundScript>();
            ground.setLen(1f, 0.5f);
            ground.loadShadow();
            Destroy(dust, 1f);
        }
    }

    void initSlugObject(GameObject c_slugObj)
    {
        // Gives the clone the prefab's name, dropping the suffix Instantiate adds.
        c_slugObj.name = m_slug.name;
        c_slugObj.SetActive(true);
        // Player and enemy projectiles go on separate layers.
        if (m_playerGun)
        {
            c_slugObj.layer = LayerMask.NameToLayer("playerSlug");
        }
        else
        {
            c_slugObj.layer = LayerMask.NameToLayer("enemySlug");
        }
    }

    public int fire()
    {
        // Reset before the gates, so even a blocked attempt counts as activity and holds off the
        // idle reset.
        m_idle = 0;
        if (m_fireT > 0)
        {
            // Returns the remaining ammo when still on cooldown.
            return m_slugCount;
        }
        if (m_slugCount <= 0)
        {
            return m_slugCount;
        }
        // Mana is only needed when an owner is set and the cost is positive.
        if (m_playerInfo && m_energy > 0)
        {
            if (m_playerInfo.m_mp < m_energy)
            {
                // Returns the owner's mana, truncated, instead of the ammo count.
                return (int)m_playerInfo.m_mp;
            }
            m_playerInfo.m_mp -= m_energy;
            m_playerInfo.updateInfo();
        }
        // Also counts down outside bursts, where it goes negative. FixedUpdate only acts on values
        // above zero.
        m_dartle--;
        if (m_slugAtk < 0)
        {
            // Computed once: 1.05^level × 15, scaled by cooldown / 60 and the coefficient. Level
            // 1, cooldown 10 and coefficient 1 give 15.75 × 10 / 60 = 2.625.
            float atk = Mathf.Pow(1.05f, m_level) * 10f * 1.5f;
            atk *= m_fireTime / 60f;
            m_slugAtk = atk * m_atkCoefficient;
        }
        if (m_ani == null)
        {
            m_ani = GetComponent<Animator>();
        }
        if (m_ani)
        {
            m_ani.SetTrigger("fire");
        }
        DrawableItemScript drawable = gameObject.GetComponent<DrawableItemScript>();
        if (drawable)
        {
            // The fire animation status, which onAniCommand("fireEnd") sets back to 0.
            drawable.setAniStatus(6);
        }

        if (m_type == 0)
        {
            Vector3 angle = getShotAngle();
            Quaternion rot = Quaternion.Euler(angle);
            Vector3 pos = GDataClassScript.Instance.GetFixedPos(gameObject, m_firePos) + transform.position;
            if (m_firePosRange > 0)
            {
                // Shifts the spawn point by the full radius in a random whole-degree direction.
                Vector2 offset = GDataClassScript.Instance.getLinePosByAngle(m_firePosRange, Random.Range(0, 360));
                pos.x += offset.x;
                pos.y += offset.y;
            }
            playShotEffects(angle, pos);

            GameObject slug = null;
            // One lane, or more than three, fires a single straight projectile.
            if (m_lineCount == 1 || m_lineCount > 3)
            {
                slug = Instantiate(m_slug, pos, rot);
            }
            if (m_lineCount == 2)
            {
                // Lanes alternate with the parity of the remaining ammo. Odd counts offset at 90
                // degrees and turn by +m_pB, even counts at -90 and -m_pB. The sprite keeps rot
                // while only the move angle carries the turn.
                if (m_slugCount % 2 == 1)
                {
                    Vector2 offset = GDataClassScript.Instance.getLinePosByAngle(m_pA, 90f);
                    slug = Instantiate(m_slug, new Vector3(pos.x + offset.x, pos.y + offset.y, pos.z), rot);
                    angle.z += m_pB;
                }
                else
                {
                    Vector2 offset = GDataClassScript.Instance.getLinePosByAngle(m_pA, -90f);
                    slug = Instantiate(m_slug, new Vector3(pos.x + offset.x, pos.y + offset.y, pos.z), rot);
                    angle.z -= m_pB;
                }
            }
            if (m_lineCount == 3)
            {
                // With 3 lanes and 30 rounds, the counts 30, 29 and 28 give centre, the -90 lane
                // and the +90 lane, and the cycle repeats.
                if (m_slugCount % 3 == 0)
                {
                    slug = Instantiate(m_slug, new Vector3(pos.x, pos.y, pos.z), rot);
                }
                if (m_slugCount % 3 == 2)
                {
                    Vector2 offset = GDataClassScript.Instance.getLinePosByAngle(m_pA, -90f);
                    slug = Instantiate(m_slug, new Vector3(pos.x + offset.x, pos.y + offset.y, pos.z), rot);
                    angle.z -= m_pB;
                }
                if (m_slugCount % 3 == 1)
                {
                    Vector2 offset = GDataClassScript.Instance.getLinePosByAngle(m_pA, 90f);
                    slug = Instantiate(m_slug, new Vector3(pos.x + offset.x, pos.y + offset.y, pos.z), rot);
                    angle.z += m_pB;
                }
            }
            initSlugObject(slug);
            SlugCommonScript slugScript = slug.GetComponent<SlugCommonScript>();
            if (slugScript)
            {
                slugScript.m_speed = m_slugSpeed;
                slugScript.m_atk = m_slugAtk;
                m_baseSpeed.y = 0;
                slugScript.m_playerInfo = m_playerInfo;
                slugScript.m_moveAngle = angle.z;
                if (m_followTarget)
                {
                    // Adds a random turn of -90 to 89 degrees on top of the aim.
                    slugScript.m_moveAngle += Random.Range(0, 180) - 90;
                }
                slugScript.m_followTarget = m_followTarget;
                slugScript.m_bounce = m_bounce;
                slugScript.m_target = m_target;
            }
            m_fireT = m_fireTime;
            m_slugCount--;
        }

        if (m_type == 1)
        {
            Vector3 angle = getShotAngle();
            // Reversed art turns the whole fan by 180 degrees.
            if (m_resFace < 0)
            {
                angle.z += 180;
            }
            Vector3 pos = GDataClassScript.Instance.GetFixedPos(gameObject, m_firePos) + transform.position;
            playShotEffects(angle, pos);

            // When the bounds are equal, as with both at 0, they are overwritten with -45 and 45
            // and kept.
            if (m_lineCount > 1 && m_pC == m_pD)
            {
                m_pC = -45;
                m_pD = 45;
            }
            for (int i = 0; i < m_lineCount; i++)
            {
                Vector3 lineAngle = angle;
                if (m_lineCount > 1)
                {
                    // Spreads the lines evenly from m_pC to m_pD: three lines over -45..45 get
                    // -45, 0 and 45.
                    lineAngle.z += m_pC + i * ((m_pD - m_pC) / (m_lineCount - 1));
                }
                GameObject slug = Instantiate(m_slug, pos, Quaternion.Euler(lineAngle));
                initSlugObject(slug);
                SlugCommonScript slugScript = slug.GetComponent<SlugCommonScript>();
                if (slugScript)
                {
                    slugScript.m_speed = m_slugSpeed;
                    slugScript.m_atk = m_slugAtk;
                    m_baseSpeed.y = 0;
                    slugScript.m_playerInfo = m_playerInfo;
                    slugScript.m_moveAngle = lineAngle.z;
                    slugScript.m_followTarget = m_followTarget;
                    slugScript.m_bounce = m_bounce;
                    slugScript.m_target = m_target;
                }
                m_fireT = m_fireTime;
                // Each line costs a round. The magazine is checked once before the loop, so a
                // volley can take the count below zero.
                m_slugCount--;
            }
        }

        if (m_type == 2)
        {
            Vector3 angle = getShotAngle();
            Vector3 pos = GDataClassScript.Instance.GetFixedPos(gameObject, m_firePos) + transform.position;
            playShotEffects(angle, pos);

            GameObject slug = Instantiate(m_slug, pos, Quaternion.Euler(angle));
            initSlugObject(slug);
            Rigidbody2D body = slug.GetComponent<Rigidbody2D>();
            if (body)
            {
                // Pushes the body once with force m_pA along the shot angle. No move angle is set
                // for this type.
                body.AddForce(GDataClassScript.Instance.getLinePosByAngle(m_pA, angle.z));
            }
            SlugCommonScript slugScript = slug.GetComponent<SlugCommonScript>();
            if (slugScript)
            {
                slugScript.m_speed = m_slugSpeed;
                slugScript.m_atk = m_slugAtk;
                m_baseSpeed.y = 0;
                slugScript.m_playerInfo = m_playerInfo;
                slugScript.m_followTarget = m_followTarget;
                slugScript.m_bounce = m_bounce;
                slugScript.m_target = m_target;
            }
            m_fireT = m_fireTime;
            m_slugCount--;
        }

        if (m_type == 3)
        {
            Vector3 angle = getShotAngle();
            Vector3 pos = GDataClassScript.Instance.GetFixedPos(gameObject, m_firePos) + transform.position;
            playShotEffects(angle, pos);

            Quaternion rot = Quaternion.Euler(angle);
            GameObject slug = null;
            // Reuses the live beam if there is one, otherwise creates it, then moves it to the
            // muzzle each shot.
            if (m_fixedSlug == null)
            {
                slug = Instantiate(m_slug, pos, rot);
            }
            else
            {
                slug = m_fixedSlug;
            }
            slug.transform.position = pos;
            slug.transform.rotation = rot;
            m_fixedSlug = slug;
            initSlugObject(slug);

            Vector2 hitPoint = new Vector2();
            int mask = 1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox") | 1 << LayerMask.NameToLayer("bground") | 1 << LayerMask.NameToLayer("enemy");
            // Collects hits on ground, box, dbox, bground and enemy layers along the aim.
            RaycastHit2D[] hits = Physics2D.LinecastAll(new Vector2(pos.x, pos.y), GDataClassScript.Instance.getLinePosByAngle(10000f, angle.z), mask);
            // With no solid hit the beam is 40 units long and the impact effect spawns at the
            // beam end.
            float len = 40f;
            hitPoint = new Vector2(pos.x, pos.y) + GDataClassScript.Instance.getLinePosByAngle(len, angle.z);
            foreach (RaycastHit2D hit in hits)
            {
                // Stops at the first listed hit that is solid and not the weapon itself, and
                // shortens the beam to it.
                if (hit && !hit.collider.isTrigger && hit.collider.gameObject != gameObject)
                {
                    hitPoint = hit.point;
                    len = GDataClassScript.Instance.getLineLen(pos.x, pos.y, hitPoint.x, hitPoint.y);
                    break;
                }
            }
            SpriteRenderer sr = m_slug.GetComponent<SpriteRenderer>();
            if (sr)
            {
                // Stretches x to match the length, measured against the prefab's sprite width: len
                // 40 with width 10 gives a scale of 32.
                slug.transform.localScale = new Vector3(8f * len / sr.bounds.size.x, 8f, 0f);
            }
            SlugCommonScript slugScript = slug.GetComponent<SlugCommonScript>();
            if (slugScript)
            {
                slugScript.m_speed = m_slugSpeed;
                slugScript.m_atk = m_slugAtk;
                m_baseSpeed.y = 0;
                slugScript.m_playerInfo = m_playerInfo;
                slugScript.m_moveAngle = angle.z;
                if (slugScript.m_destroyEffect)
                {
                    // Spawns the impact effect at the hit point on every shot, and nothing here
                    // removes it.
                    Instantiate(slugScript.m_destroyEffect, (Vector3)hitPoint, rot);
                }
                slugScript.m_followTarget = m_followTarget;
                slugScript.m_bounce = m_bounce;
                slugScript.m_target = m_target;
            }
            m_fireT = m_fireTime;
            m_slugCount--;
        }

        if (m_type == 4)
        {
            Vector3 angle = getShotAngle();
            Vector3 pos = GDataClassScript.Instance.GetFixedPos(gameObject, m_firePos) + transform.position;
            playShotEffects(angle, pos);

            Vector3 slugAngle = angle;
            // Spiral: each shot turns m_pA further, so m_pA 15 gives 0, 15, 30 and so on until the
            // idle reset.
            slugAngle.z += m_tempA;
            GameObject slug = Instantiate(m_slug, pos, Quaternion.Euler(slugAngle));
            initSlugObject(slug);
            SlugCommonScript slugScript = slug.GetComponent<SlugCommonScript>();
            if (slugScript)
            {
                slugScript.m_speed = m_slugSpeed;
                slugScript.m_atk = m_slugAtk;
                m_baseSpeed.y = 0;
                slugScript.m_playerInfo = m_playerInfo;
                slugScript.m_moveAngle = slugAngle.z;
                slugScript.m_followTarget = m_followTarget;
                slugScript.m_bounce = m_bounce;
                slugScript.m_target = m_target;
            }
            m_fireT = m_fireTime;
            m_slugCount--;
            m_slugStep++;
            if (m_slugStep > 1000000)
            {
                m_slugStep = 0;
            }
            m_tempA += m_pA;
        }

        if (m_type == 5)
        {
            Vector3 angle = getShotAngle();
            Vector3 pos = GDataClassScript.Instance.GetFixedPos(gameObject, m_firePos) + transform.position;
            playShotEffects(angle, pos);

            Vector3 slugAngle = angle;
            slugAngle.z += m_tempA;
            GameObject slug = Instantiate(m_slug, pos, Quaternion.Euler(slugAngle));
            initSlugObject(slug);
            SlugCommonScript slugScript = slug.GetComponent<SlugCommonScript>();
            if (slugScript)
            {
                slugScript.m_speed = m_slugSpeed;
                slugScript.m_atk = m_slugAtk;
                m_baseSpeed.y = 0;
                slugScript.m_playerInfo = m_playerInfo;
                slugScript.m_moveAngle = slugAngle.z;
                slugScript.m_followTarget = m_followTarget;
                slugScript.m_bounce = m_bounce;
                slugScript.m_target = m_target;
            }
            m_fireT = m_fireTime;
            m_slugCount--;
            m_slugStep++;
            if (m_slugStep > 1000000)
            {
                m_slugStep = 0;
            }
            // The bounds are checked before the step, so the sweep goes one step past each one.
            // With pA 10 and bounds -30 to 30, shots use 0, 10, 20, 30, 40, 30, … down to -40.
            if (m_tempA < m_pC)
            {
                m_tempB = 1f;
            }
            if (m_tempA > m_pD)
            {
                m_tempB = -1f;
            }
            m_tempA += m_pA * m_tempB;
        }

        if (m_type == 6)
        {
            Vector3 angle = getShotAngle();
            Vector3 pos = GDataClassScript.Instance.GetFixedPos(gameObject, m_firePos) + transform.position;
            playShotEffects(angle, pos);

            // Here the step comes before the spawn, so the first shot already uses m_pA.
            if (m_tempA < m_pC)
            {
                m_tempB = 1f;
            }
            if (m_tempA > m_pD)
            {
                m_tempB = -1f;
            }
            m_tempA += m_pA * m_tempB;
            Vector2 offset;
            // A positive value offsets up at 90 degrees and a negative one offsets down by its
            // size. The shot angle itself does not change.
            if (m_tempA > 0)
            {
                offset = GDataClassScript.Instance.getLinePosByAngle(m_tempA, 90f);
            }
            else
            {
                offset = GDataClassScript.Instance.getLinePosByAngle(-m_tempA, -90f);
            }
            GameObject slug = Instantiate(m_slug, pos + new Vector3(offset.x, offset.y, 0f), Quaternion.Euler(angle));
            initSlugObject(slug);
            SlugCommonScript slugScript = slug.GetComponent<SlugCommonScript>();
            if (slugScript)
            {
                slugScript.m_speed = m_slugSpeed;
                slugScript.m_atk = m_slugAtk;
                m_baseSpeed.y = 0;
                slugScript.m_playerInfo = m_playerInfo;
                slugScript.m_moveAngle = angle.z;
                slugScript.m_followTarget = m_followTarget;
                slugScript.m_bounce = m_bounce;
                slugScript.m_target = m_target;
            }
            m_fireT = m_fireTime;
            m_slugCount--;
            m_slugStep++;
            if (m_slugStep > 1000000)
            {
                m_slugStep = 0;
            }
        }

        if (m_type == 8)
        {
            Vector3 angle = getShotAngle();
            Vector3 pos = GDataClassScript.Instance.GetFixedPos(gameObject, m_firePos) + transform.position;
            playShotEffects(angle, pos);

            if (m_angleRadom)
            {
                m_pC = Random.Range(1, 180);
            }
            // The loop runs while i < m_pA, so 5.5 would spawn 6 projectiles.
            for (int i = 0; i < m_pA; i++)
            {
                // Starts from the raw euler angles, not getShotAngle, so a mirrored scale does not
                // turn the ring.
                Vector3 slugAngle = gameObject.transform.eulerAngles;
                // Spaces the projectiles evenly around the circle: 6 projectiles from start 0 give
                // 0, 60, … 300.
                slugAngle.z += m_pC + i * 360 / m_pA;
                GameObject slug = Instantiate(m_slug, pos, Quaternion.Euler(slugAngle));
                initSlugObject(slug);
                SlugCommonScript slugScript = slug.GetComponent<SlugCommonScript>();
                slugScript.m_speed = m_slugSpeed;
                // Splits the shot damage across the ring, so a ring deals one shot's total.
                slugScript.m_atk = m_slugAtk / m_pA;
                m_baseSpeed.y = 0;
                slugScript.m_playerInfo = m_playerInfo;
                slugScript.m_moveAngle = slugAngle.z;
                slugScript.m_followTarget = m_followTarget;
                slugScript.m_bounce = m_bounce;
                slugScript.m_target = m_target;
                m_fireT = m_fireTime;
                m_slugCount--;
            }
        }

        // When ammo is not tracked, 10000 rounds fill the magazine to m_slugMax.
        if (!m_useSlugCount && m_slugCount < 1)
        {
            reload(10000);
        }
        return m_slugCount;
    }

    public void endFire()
    {
        // Removes the type 3 beam. The next beam shot creates a fresh one.
        if (m_fixedSlug)
        {
            Destroy(m_fixedSlug);
            m_fixedSlug = null;
        }
    }

    int reload(int c_count)
    {
        // Returns the rounds left unused. With max 30 and count 25, reload(10) fills to 30 and
        // returns 5, while reload(3) gives 28 and returns 0.
        int need = m_slugMax - m_slugCount;
        if (need == 0)
        {
            // A full magazine hands back the whole offer.
            return c_count;
        }
        if (need >= c_count)
        {
            m_slugCount += c_count;
            return 0;
        }
        m_slugCount = m_slugMax;
        return c_count - need;
    }

    Vector2 getLinePosByAngle(float c_len, float c_angle)
    {
        Vector2 pos = new Vector2(0, 0);
        pos.x = Mathf.Cos(c_angle / 360f * 6.28f) * c_len;
        pos.y = Mathf.Sin(c_angle / 360f * 6.28f) * c_len;
        return pos;
    }
}
