/*
 * Moves an object in a straight line by a fixed step each physics tick, in the direction
 * m_moveAngle gives in degrees. It destroys the object on its first collision, spawning m_effect
 * for three seconds, or once no camera sees it.
 */
using UnityEngine;

/// <summary>
/// 让轨道敌人动起来
/// </summary>
public class MoveByAngleScript : MonoBehaviour
{
    public float m_speed = 0.2f;
    public float m_moveAngle;

    public GameObject m_effect;

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
    void FixedUpdate()
    {
        // The step is a fixed distance per FixedUpdate and is not scaled by time.
        Vector2 step = getLinePosByAngle(m_speed, m_moveAngle);
        this.transform.position += new Vector3(step.x, step.y, 0);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Destroy takes effect at the end of the frame, so the position read below is still this
        // object's.
        Destroy(this.gameObject);

        if (m_effect)
        {
            GameObject newEf = GameObject.Instantiate(m_effect, this.transform.position, this.transform.rotation) as GameObject;
            Destroy(newEf, 3);
        }
    }

    public virtual void OnBecameVisible()
    {
       
    }

    public virtual void OnBecameInvisible()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 根据角度和移动距离，获取位移
    /// </summary>
    /// <returns>The offset.</returns>
    /// <param name="c_len">Length.</param>
    /// <param name="c_angle">Angle in degrees.</param>
    private Vector2 getLinePosByAngle(float c_len, float c_angle)
    {
        Vector2 newPos = new Vector2(0, 0);

        // Degrees become radians with 6.28 standing for 2π; speed 0.2 at angle 90 moves about 0.2
        // up per tick, and angle 0 moves along +x.
        newPos.x = Mathf.Cos(c_angle / 360 * 6.28f) * c_len;
        newPos.y = Mathf.Sin(c_angle / 360 * 6.28f) * c_len;

        return newPos;
    }
}
