/*
 * Moves a UI element's anchored position to m_dest after a delay counted in frames, halving the
 * remaining distance each frame until it is within one unit. After that, later changes snap at
 * once. With m_followObj set, the target is recomputed each frame from that object's world
 * position, converted to 1080-based screen coordinates.
 */
using UnityEngine;

/// <summary>
/// UI移动脚本
/// </summary>
public class MoveToScriptForUI : MonoBehaviour
{
    public Vector2 m_dest;
    public int m_waitTime; //控制何时开始移动

    public bool m_autoDelObj = false;
    private bool m_moved = false;

    public GameObject m_followObj;  //让目标跟随物体的位置

    public bool m_autoDelThis = true; //自动删除此脚本，避免被其他脚本持久化修改位置

    public Vector2 m_followAddr = new Vector2();  //跟随的坐标偏移：目的是让移动位置准确

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (m_waitTime > 0)
        {
            m_waitTime--;
            return;
        }

        if (m_followObj)
        {
            m_dest = new Vector2(GDataClassScript.Instance.gameXtoScreen1080 ( m_followObj.transform.position.x + m_followAddr.x), GDataClassScript.Instance.gameYtoScreen1080(m_followObj.transform.position.y + m_followAddr.y));            
        }

        RectTransform rect = this.gameObject.GetComponent<RectTransform>();

        //移动
        if (Vector2.Distance(rect.anchoredPosition, m_dest) > 1)
        {
            // From 100 away, halving needs 7 frames to get within 1 (50, 25 … 0.78).
            if (m_moved)
            {
                rect.anchoredPosition = m_dest;
            }
            else
            {
                rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, m_dest, 0.5f);
            }           
        }
        else
        {
            m_moved = true;

            //如果是持久化的，则要删除此物体
            if (m_autoDelThis && m_followObj==null)
            {
                Destroy(this);
            }

            //销毁自己
            if (m_autoDelObj)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
