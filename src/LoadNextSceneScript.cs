/*
 * Waits eleven physics steps, then loads GDataClassScript's m_nextScene once; setting m_time to -1
 * stops any further loads.
 */
using UnityEngine;

public class LoadNextSceneScript : MonoBehaviour
{
    private int m_time = 0;

    // Use this for initialization
    void Start()
    {

    }

    void FixedUpdate()
    {
        if(m_time < 0)
        {
            return;
        }
        m_time++;
        if (m_time > 10)
        {
            m_time = -1;
            GDataClassScript.Instance.loadScene(GDataClassScript.Instance.m_nextScene);
        }
    }
}
