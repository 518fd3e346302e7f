/*
 * Moves a block back and forth along one axis with a Rigidbody2D once startRun has been called.
 * startRun reads the direction and speed scale from the object's DrawableItemScript. Each
 * FixedUpdate then sets the velocity and turns the block at the map edge, at its start position on
 * the return leg, or when a linecast finds a blocking collider close ahead, then pauses for
 * m_waitTime ticks. Directions 0 and 2 move horizontally, 1 and 3 vertically, and a vertical block
 * moving down can force a rising block below it to turn down.
 */
using UnityEngine;

/// <summary>
/// 移动方块，
/// </summary>
public class MoveItemScript : MonoBehaviour
{
    //横向
    public float m_hSpeed = 3;
    /// <summary>
    /// Extra gap added to half the collider width before turning: m_leftSpace is used while moving
    /// right and m_rightSpace while moving left.
    /// </summary>
    public float m_leftSpace = 0.1f;
    public float m_rightSpace = 0.1f;

    //纵向
    public float m_vSpeed = 2.0f;
    /// <summary>
    /// The same gaps for vertical movement: m_topSpace applies while moving up, m_bottomSpace while
    /// moving down.
    /// </summary>
    public float m_topSpace = 2.9f;
    public float m_bottomSpace = 0.35f;

    /// <summary>
    /// 1 while running, and FixedUpdate does nothing otherwise; startRun sets it and endRun clears
    /// it.
    /// </summary>
    private int m_runing = 0;

    /// <summary>
    /// Velocity magnitude in units per second; it stays 2 unless startRun finds speed scaling
    /// enabled.
    /// </summary>
    private float m_speed = 2;

    /// <summary>
    /// Captured in Start and used as the turning point on the return leg: direction 0 stays left of
    /// it, 2 right, 1 above and 3 below.
    /// </summary>
    private Vector3 m_startPos;

    private Rigidbody2D m_rb;
    public BoxCollider2D m_box;

    public DrawableItemScript m_info;

    /// <summary>
    /// 0 and 2 are horizontal, 1 and 3 vertical; startRun overwrites this from DrawableItemScript
    /// when one is present.
    /// </summary>
    public int m_direction = 2;

    /// <summary>
    /// Physics ticks to stand still after each turn; 0 disables the pause.
    /// </summary>
    public int m_waitTime = 30;
    int m_waitTimer = 0; //非0： 等待，停止移动

    /// <summary>
    /// Sign of the current movement, +1 right or up and -1 left or down, flipped by multiplying by
    /// -1.
    /// </summary>
    private float m_faceT = -1; //1: 右方， -1，左方，

    // Use this for initialization
    void Start ()
    {
        m_startPos = this.gameObject.transform.position;

        if (m_rb == null)
        {
            m_rb = this.gameObject.GetComponent<Rigidbody2D>();
        }

        if (m_box == null)
        {
            m_box = this.gameObject.GetComponent<BoxCollider2D>();
        }
    }

    void FixedUpdate()
    {
        if (m_runing != 1)
        {
            return;
        }

        if (m_rb == null)
        {
            m_rb = this.gameObject.GetComponent<Rigidbody2D>();
        }

        // While waiting, velocity is forced to zero every tick, so m_waitTime 30 holds the block
        // for 30 ticks after a turn.
        if (m_waitTimer > 0)
        {
            m_waitTimer--;

            m_rb.velocity = new Vector2(0, 0);

            return;
        }

        if (m_box == null)
        {
            m_box = this.gameObject.GetComponent<BoxCollider2D>();
        }

        //横向
        if (m_direction == 0 || m_direction == 2)
        {
            // Freezing the perpendicular axis keeps collisions from pushing the block off its
            // track; the flag is OR-ed in and not cleared here.
            m_rb.constraints |= RigidbodyConstraints2D.FreezePositionY;

            //判断是否超越出去
            float mapWidth = 1000;
            // Without a DrawableItemScript the right edge is x 1000; with one it is map width
            // times tile width, e.g. 100 tiles of width 1 give 100.
            if (m_info)
            {
                mapWidth = m_info.m_map.m_width * m_info.m_map.m_tiledWdith;
            }

            // Turns at x 0 or at the right edge, but only while moving toward that edge.
            if (m_faceT < 0 && this.gameObject.transform.position.x <= 0
                || m_faceT > 0 && this.gameObject.transform.position.x >= mapWidth
                )
            {
                m_faceT *= -1;
            }

            // Direction 0 heads left first, so its start position is the right turning point, and
            // reaching it on the way back starts the pause.
            if (m_direction == 0 && m_faceT > 0)
            {
                if (this.gameObject.transform.position.x >= m_startPos.x)
                {
                    m_faceT *= -1;

                    if (m_waitTime > 0)
                    {
                        m_waitTimer = m_waitTime;
                    }
                }
            }

            // Direction 2 mirrors this: it heads right first and its start is the left turning
            // point.
            if (m_direction == 2 && m_faceT < 0)
            {
                if (this.gameObject.transform.position.x <= m_startPos.x)
                {
                    m_faceT *= -1;

                    if (m_waitTime > 0)
                    {
                        m_waitTimer = m_waitTime;
                    }
                }
            }

            // Half the collider width plus the space gives the turn distance; width 1 and space
            // 0.1 turn the block when an obstacle is closer than 0.6 to its pivot.
            float m_w = m_box.bounds.size.x / 2f;

            // Velocity is set before the obstacle check, so a turn found below changes the
            // velocity only on the next tick.
            m_rb.velocity = new Vector2(m_faceT * m_speed, 0);

            //增加两边射线，判定是否停止移动
            RaycastHit2D[] hit;
            // One cast runs from the pivot at the collider's center height, 60 units ahead in the
            // moving direction, against the ground, box and dbox layers.
            hit = Physics2D.LinecastAll(
                new Vector2(this.transform.position.x, m_box.bounds.center.y),
                new Vector2(this.transform.position.x + 60 *  m_faceT, m_box.bounds.center.y),
                1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox")
                );

            foreach (RaycastHit2D hit2 in hit)
            {
                // Skipped hits are triggers, this block, objects tagged bground, owground objects
                // while this box is a trigger, and other moving blocks when either collider is a
                // trigger.
                if (hit2)
                {
                    if (hit2.collider.isTrigger)
                    {
                        continue;
                    }

                    if (hit2.collider.gameObject == this.gameObject)
                    {
                        continue;
                    }

                    if (hit2.collider.gameObject.tag == "bground")
                    {
                        continue;
                    }

                    //挖地类的箱子，如果打通道，正在移动，则判定mybox和此挖墙箱子的碰撞，另外这样会有问题【同样影响似乎不大……】
                    if (m_box.isTrigger && hit2.collider.gameObject.tag=="owground")
                    {
                        continue;
                    }

                    //排除掉同类项目之间，造成的卡死问题
                    MoveItemScript mis = hit2.collider.gameObject.GetComponent<MoveItemScript>();
                    if (mis!=null)
                    {
                        bool ss = m_box.isTrigger;
                        if (ss || hit2.collider.isTrigger)
                        {
                            continue;
                        }
                    }

                    float dis = Mathf.Abs(this.transform.position.x - hit2.point.x);
                    float chk = 0.1f;

                    if (m_faceT >0)
                    {
                        chk = m_leftSpace; //向右运动的时候，左边的空，要小
                    }
                    else
                    {
                        chk = m_rightSpace;
                    }


                    // dis > 0 ignores a hit exactly at the pivot; the first hit close enough flips
                    // the direction and ends the scan, so one tick turns at most once.
                    if (dis>0 && dis < ( m_w + chk))     //0.35偿试理论值为0.31
                    {
                        m_faceT *= -1;

                        if (m_waitTime > 0)
                        {
                            m_waitTimer = m_waitTime;
                        }

                        break;
                    }
                }

            }

        }

        //纵向
        else
        {
            m_rb.constraints |= RigidbodyConstraints2D.FreezePositionX;

            //判断是否超越出去
            float mapH = 1000;
            // The top edge is map height times tile height, or 1000 without a DrawableItemScript.
            if (m_info)
            {
                mapH = m_info.m_map.m_height * m_info.m_map.m_tiledHeight;
            }

            if (m_faceT < 0 && this.gameObject.transform.position.y <= 0
                || m_faceT >0 && this.gameObject.transform.position.y >= mapH
                )
            {
                m_faceT *= -1;
            }

            // Direction 3 heads down first, so its start is the upper turning point; direction 1
            // heads up first and turns at its start on the way down.
            if (m_direction == 3 && m_faceT > 0)
            {
                if (this.gameObject.transform.position.y >= m_startPos.y)
                {
                    m_faceT *= -1;

                    if (m_waitTime > 0)
                    {
                        m_waitTimer = m_waitTime;
                    }
                }
            }

            if (m_direction == 1 && m_faceT < 0)
            {
                if (this.gameObject.transform.position.y <= m_startPos.y)
                {
                    m_faceT *= -1;

                    if (m_waitTime > 0)
                    {
                        m_waitTimer = m_waitTime;
                    }
                }
            }

            m_rb.velocity = new Vector2(0, m_faceT * m_speed); //修改运动速度

            //增加两边射线，判定是否停止移动
            float m_w = m_box.bounds.size.y / 2f;
            // Three vertical casts at 1/4, 1/2 and 3/4 of the collider width; a box spanning x 2
            // to 3 casts at 2.25, 2.5 and 2.75.
            for (int i = 1; i <= 3; i++)
            {
                RaycastHit2D[] hit;

                // Moving down also tests the dbox layer; moving up tests only ground and box.
                if (m_faceT < 0)
                {
                    hit = Physics2D.LinecastAll(
                        new Vector2((m_box.bounds.min.x + m_box.bounds.size.x / 4f * i), this.transform.position.y),
                        new Vector2((m_box.bounds.min.x + m_box.bounds.size.x / 4f * i), this.transform.position.y + 60 * m_faceT),
                        1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox")
                        );
                }
                else
                {
                    hit = Physics2D.LinecastAll(
                        new Vector2((m_box.bounds.min.x + m_box.bounds.size.x / 4f * i), this.transform.position.y),
                        new Vector2((m_box.bounds.min.x + m_box.bounds.size.x / 4f * i), this.transform.position.y + 60 * m_faceT),
                        1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box")
                        );
                }

                int gotbreak = 0;

                foreach (RaycastHit2D hit2 in hit)
                {
                    if (hit2)
                    {
                        if (hit2.collider.isTrigger)
                        {
                            continue;
                        }

                        if (hit2.collider.gameObject == this.gameObject)
                        {
                            continue;
                        }

                        if (hit2.collider.gameObject.tag == "bground")
                        {
                            continue;
                        }

                        //挖地类的箱子，如果打通道，正在移动，则判定mybox和此挖墙箱子的碰撞，另外这样会有问题【同样影响似乎不大……】
                        if (m_box.isTrigger && hit2.collider.gameObject.tag == "owground")
                        {
                            continue;
                        }

                        //排除掉同类项目之间，造成的卡死问题
                        MoveItemScript mis = hit2.collider.gameObject.GetComponent<MoveItemScript>();
                        if (mis != null)
                        {
                            bool ss = m_box.isTrigger;
                            if (ss || hit2.collider.isTrigger)
                            {
                                continue;
                            }
                        }

                        float dis = Mathf.Abs(this.transform.position.y - hit2.point.y);
                        float chk = 0.1f;

                        if (m_faceT >0)
                        {
                            chk = m_topSpace;
                        }
                        else
                        {
                            chk = m_bottomSpace;
                        }


                        //排除掉下方的同类项的重合等
                        if (dis>0 && dis < ( m_w + chk))     //0.35偿试理论值为0.31
                        {
                            // When this block moves down onto another moving block that is rising,
                            // that block is set to move down and starts its own pause, and this
                            // one turns up.
                            if (mis!=null && m_faceT < 0 && mis.m_faceT>0)
                            {
                                mis.m_faceT = -1;
                                if (mis.m_waitTime > 0)
                                {
                                    mis.m_waitTimer = mis.m_waitTime;
                                }
                            }

                            m_faceT *= -1;

                            if (m_waitTime>0)
                            {
                                m_waitTimer = m_waitTime;
                            }

                            gotbreak = 1;
                            break;
                        }
                    }
                }

                // gotbreak skips the remaining casts once one of them has turned the block.
                if (gotbreak == 1)
                {
                    break;
                }
            }

        }
    }

    public void configFormDrawbleItem()
    {

    }

    /// <summary>
    /// Must run before the block moves, and reads m_direction, m_canSpeedScale and m_speedScale
    /// from DrawableItemScript; a vertical block with m_vSpeed 2 and scale 1.5 gets speed 3.
    /// </summary>
    public void startRun()
    {
        DrawableItemScript mis = gameObject.GetComponent<DrawableItemScript>();
        m_info = mis;
        if (mis)
        {
            m_direction = mis.m_direction;
        }

        if (m_info.m_canSpeedScale == 1)
        {
            if (m_direction == 0 || m_direction == 2)
            {
                m_speed = m_hSpeed * m_info.m_speedScale;
            }
            else
            {
                m_speed = m_vSpeed * m_info.m_speedScale;
            }
        }

        // Initial heading is 0 left, 1 up, 2 right, 3 down; any other value keeps the current
        // m_faceT and uses the vertical branch.
        if (m_direction == 0)
        {
            m_faceT = -1;
        }
        if (m_direction == 1)
        {
            m_faceT = 1;
        }
        if (m_direction == 2)
        {
            m_faceT = 1;
        }
        if (m_direction == 3)
        {
            m_faceT = -1;
        }

        m_runing = 1;

        Animator ani = this.gameObject.GetComponent<Animator>();
        if (ani)
        {
            ani.SetTrigger("start");
        }
    }

    /// <summary>
    /// Only clears the running flag; FixedUpdate then returns early and stops writing velocity.
    /// </summary>
    public void endRun()
    {
        m_runing = 0;
    }

}
