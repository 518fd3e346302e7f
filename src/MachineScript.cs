/*
 * A powered item that drives itself along x once a camera has seen it. FixedUpdate does nothing
 * while m_active is 0 or while stillT counts down. Otherwise it runs the base step and then either
 * brakes or, in mode 1, pushes toward the sign of faceT up to m_targetSpeed.
 */
using UnityEngine;

public class MachineScript : ItemCommonScript 
{
    public int m_active = 0;	
    public int m_mode = 1;

    public float m_targetSpeed = 6.0f;
    public float m_motorForce = 140.0f;
    public float m_brakeRate = 0.5f;
    public GameObject m_additionalWeaponA;

    public int m_turnT;
    public int m_brake = 0;
    public float m_motorSpeed = 0; //马达参数

    public int m_fireT = 0;
    public int stillT = 0;

    // Use this for initialization
	void Start () {
	
	}


    public override void FixedUpdate()
    {
        if (m_active == 0)
        {
            return;
        }

        if (stillT > 0)
        {
            stillT--;
            return;
        }

        base.FixedUpdate();
        if (m_rigidBody == null)
        {
            m_rigidBody = GetComponent<Rigidbody2D>();
        }

        // The braking force opposes velocity in proportion to it: vx 4 with rate 0.5 gives -2.
        // onBraking runs each step until |vx| is at most 0.01, then onBraked runs, which by
        // default clears m_brake.
        if (m_brake == 1)
        {
            if (m_rigidBody.velocity.x > 0.01f)
            {
                m_rigidBody.AddForce(new Vector2(m_rigidBody.velocity.x * m_brakeRate * -1, 0));
                onBraking();
            }
            else if (m_rigidBody.velocity.x < -0.01f)
            {
                m_rigidBody.AddForce(new Vector2(m_rigidBody.velocity.x * m_brakeRate * -1, 0));
                onBraking();
            }
            else
            {
                onBraked();
            }

            return;
        }

        if (m_mode == 1)
        {
            if (faceT > 0.0f)
            {
                // Force is added only while below the target speed; a faceT of exactly 0 adds
                // none.
                if (m_rigidBody.velocity.x < m_targetSpeed)
                {
                    m_rigidBody.AddForce(new Vector2(m_motorForce, 0));
                }
                m_motorSpeed =  m_motorForce;
            }

            if (faceT < 0.0f)
            {
                if (m_rigidBody.velocity.x > m_targetSpeed * -1)
                {
                    m_rigidBody.AddForce(new Vector2(m_motorForce * -1, 0));
                }
                m_motorSpeed =  m_motorForce;
            }

        }
    }

    // 转弯前减慢速度
    public virtual void onBraking()
    {
    }
    //进入转弯状态
    public virtual void onBraked()
    {
        m_brake = 0;
    }

    // 开机
    void OnBecameVisible()
    {
        // Runs when a camera first renders the item; nothing here resets it, so the machine stays
        // active afterwards.
        m_active = 1;
    }

    void OnBecameInvisible()
    {
    }
  
}
