/*
 * Draws a moving dotted line from this object to a destination. setDest clears any old line and
 * lays copies of m_obj every 1.6 units along the way, each with an ObjMoveToScript that carries it
 * to the destination with m_autoDel set. Update then spawns one more copy at this object every 17
 * frames. Both parent copies under m_baseObj, the container setDest creates, and read m_targetPos,
 * where (0,0,0) stops spawning.
 */
using UnityEngine;

public class DynamicLineScript : MonoBehaviour {
    public GameObject m_obj;
    public Vector3 m_targetPos;
    public GameObject m_baseObj;

    private int m_time;

    // Use this for initialization
    private void Start () {
	}

    public void setDest(Vector3 c_dest) {
        // Destroying the old container also removes every copy from an earlier call, since Unity
        // destroys children with their parent.
        if (m_baseObj) {
            GameObject.Destroy(m_baseObj);
        }
        m_baseObj = new GameObject();

        m_time = 0;
        m_targetPos = c_dest;

        // Length uses x and y only; copies keep this object's z. For length 5, copies land at 0,
        // 1.6, 3.2 and 4.8.
        float m_len = GDataClassScript.Instance.getLineLen(transform.position.x, transform.position.y, c_dest.x, c_dest.y);
        float m_len2 = 0;
        while (m_len2 < m_len) {
            float m_angle = GDataClassScript.Instance.getLineAngle(transform.position.x, transform.position.y, c_dest.x, c_dest.y);
            Vector2 m_addPos = GDataClassScript.Instance.getLinePosByAngle(m_len2, m_angle);
            GameObject m_tmpObj = (GameObject)GameObject.Instantiate(m_obj, new Vector3(transform.position.x+ m_addPos.x, transform.position.y+ m_addPos.y, transform.position.z), transform.rotation);
            // The step advances whether or not instantiation succeeds, so a null result leaves a
            // gap in the line.
            if (m_tmpObj) {
                m_tmpObj.transform.parent = m_baseObj.transform;
                ObjMoveToScript m_moveTo = m_tmpObj.AddComponent <ObjMoveToScript>();
                m_moveTo.m_dest = new Vector3(m_targetPos.x, m_targetPos.y, transform.position.z);
                m_moveTo.m_speed = 0.1f;
                m_moveTo.m_autoDel = true;
            }
            m_len2 += 1.6f;
        }
    }

	// Update is called once per frame
	private void Update () {
		if (m_targetPos.x != 0 || m_targetPos.y != 0 || m_targetPos.z != 0) {
            m_time++;
            // Counted in frames, not seconds, so the spawn rate follows the frame rate.
            if (m_time > 16) {
                m_time = 0;
                GameObject m_tmpObj = (GameObject)GameObject.Instantiate(m_obj, transform.position, transform.rotation);
                if (m_tmpObj) {
                    m_tmpObj.transform.parent = m_baseObj.transform;
                    ObjMoveToScript m_moveTo = m_tmpObj.AddComponent<ObjMoveToScript>();
                    m_moveTo.m_dest = new Vector3(m_targetPos.x, m_targetPos.y, transform.position.z);
                    m_moveTo.m_speed = 0.1f;
                    m_moveTo.m_autoDel = true;
                }
            }            
        }
	}
}
