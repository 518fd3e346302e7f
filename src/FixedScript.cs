/*
 * Makes m_obj follow this object as if attached to it. Each FixedUpdate the stored offset is
 * scaled by how much this object's scale changed since capture, rotated by its z rotation and
 * added to its position. m_obj's rotation and horizontal facing can also be copied. The offset is
 * captured in Start from the two current positions, or supplied later through setFixedObj.
 */
using UnityEngine;

public class FixedScript : MonoBehaviour {
    public string identifier = string.Empty;
    public GameObject m_obj;
    /// <summary>
    /// Offset from this object to m_obj in world units at capture time.
    /// </summary>
    private Vector3 m_posAddr;
    /// <summary>
    /// Lossy scale at capture, which later scales are divided by.
    /// </summary>
    private Vector3 m_startScale;

    public bool m_syncFace;
    public bool m_syncAngle;
    public bool m_scaleFilpped;

    public bool m_log;

    // Use this for initialization
    private void Start () {
        if (m_obj) {
            m_posAddr = m_obj.transform.position - gameObject.transform.position;
        }
        m_startScale = gameObject.transform.lossyScale;
    }

    public void setFixedObj(GameObject c_obj, Vector3 c_posAddr) {
        m_obj = c_obj;
        m_posAddr = c_posAddr;
        m_startScale = gameObject.transform.lossyScale;
    }
	
	private void FixedUpdate () {
        if (m_obj) {
            Vector3 m_tmpPosAddr = m_posAddr;
            // An offset x of 2 captured at scale 1 becomes 4 at scale 2 and -2 at scale -1, so
            // mirroring this object moves m_obj to the other side.
            m_tmpPosAddr.x = (m_tmpPosAddr.x * (transform.lossyScale.x / m_startScale.x)) ;
            m_tmpPosAddr.y = (m_tmpPosAddr.y * (transform.lossyScale.y / m_startScale.y));
            float m_tmpLen = Vector2.Distance(new Vector2(m_tmpPosAddr.x, m_tmpPosAddr.y), new Vector2(0, 0));
            float m_tmpAngle = getLineAngle(0, 0, m_tmpPosAddr.x, m_tmpPosAddr.y);
            // When this object is mirrored on x, its rotation is applied in the opposite direction
            // to keep the offset consistent.
            if (transform.lossyScale.x > 0) {
                m_tmpAngle += transform.rotation.eulerAngles.z;
            } else {
                m_tmpAngle -= transform.rotation.eulerAngles.z;
            }
            Vector2 m_tmpPos = getLinePosByAngle(m_tmpLen, m_tmpAngle);

            // The z part of the offset is added unrotated and unscaled.
            m_obj.transform.position = (transform.position) + new Vector3(m_tmpPos.x, m_tmpPos.y, m_tmpPosAddr.z);

            if (m_syncAngle) {
                if (transform.lossyScale.x > 0) {
                    m_obj.transform.eulerAngles = new Vector3(0, 0, transform.rotation.eulerAngles.z);
                } else {
                    m_obj.transform.eulerAngles = new Vector3(0, 0, transform.rotation.eulerAngles.z * -1);
                }
            }

            if (m_syncFace) {
                // m_scaleFilpped inverts the facing, for objects whose art faces the other way.
                float m_filFix = 1.0f;
                if (m_scaleFilpped) {
                    m_filFix = -1.0f;
                }
                if (transform.lossyScale.x > 0) {
                    Vector3 m_ls = m_obj.transform.localScale;
                    // Only the sign of m_obj's x scale follows this object; its magnitude is kept.
                    m_ls.x = Mathf.Abs(m_ls.x) * m_filFix;
                    m_obj.transform.localScale = m_ls;
                } else {
                    Vector3 m_ls = m_obj.transform.localScale;
                    m_ls.x = Mathf.Abs(m_ls.x) * -1 * m_filFix;
                    m_obj.transform.localScale = m_ls;
                }
            }
        }
    }

    /// <summary>
    /// Returns the direction from the first point to the second in degrees, 0 to 360,
    /// counterclockwise from +x. The axis cases are handled before any division, so m_x is never 0
    /// in the Atan branches; for example, a direction of (-1, 1) gives 180 - 45 = 135.
    /// </summary>
    private float getLineAngle(float c_x1, float c_y1, float c_x2, float c_y2) {
        float m_x = c_x2 - c_x1;
        float m_y = c_y2 - c_y1;

        if (m_x == 0 && m_y == 0) {
            return 0;
        } else {
            if (m_y == 0 && (m_x > 0)) {
                return 0;
            }
            if (m_x == 0 && (m_y > 0)) {
                return 90;
            }
            if (m_y == 0 && (m_x < 0)) {
                return 180;
            }
            if (m_x == 0 && (m_y < 0)) {
                return 270;
            } else {
                if (m_x > 0 && (m_y > 0)) {
                    // Scales the arctangent result into the degree range used by the other
                    // branches.
                    return Mathf.Atan(m_y / m_x) * 57.32484F;
                }
                if (m_x < 0 && (m_y > 0)) {
                    return 180.0f - Mathf.Atan(m_y / (m_x * -1)) * 57.32484F;
                }
                if (m_x < 0 && (m_y < 0)) {
                    return 180.0f + Mathf.Atan((m_y * -1) / (m_x * -1)) * 57.32484F;
                }
                if (m_x > 0 && (m_y < 0)) {
                    return 360 - Mathf.Atan((m_y * -1) / m_x) * 57.32484F;
                }
            }
        }
        return 0;
    }

    private float getLineLen(float c_x1, float c_y1, float c_x2, float c_y2) {
        float m_x = c_x2 - c_x1;
        float m_y = c_y2 - c_y1;
        if (m_x < 0) {
            m_x = m_x * -1;
        }
        if (m_y < 0) {
            m_y = m_y * -1;
        }
        return Mathf.Sqrt(m_x * m_x + m_y * m_y);
    }

    /// <summary>
    /// Turns a length and a degree angle into an x/y offset, converting the angle into the radian
    /// input that Mathf.Cos and Mathf.Sin expect; a length of 2 at 90 degrees gives about (0, 2).
    /// </summary>
    private Vector2 getLinePosByAngle(float c_len, float c_angle) {
        Vector2 m_ret = new Vector2();
        m_ret.x = Mathf.Cos(c_angle / 360.0f * 6.28f) * c_len;
        m_ret.y = Mathf.Sin(c_angle / 360.0f * 6.28f) * c_len;
        return m_ret;
    }
}
