using UnityEngine;

public class LightAutoOffScript : MonoBehaviour
{
    public Light m_light;
    public float m_speed = 0.1f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Removes the object once the light has faded to zero or below.
        if (m_light != null && m_light.intensity <= 0)
        {
            Destroy(gameObject);
        }

        if (m_light != null)
        {

            // Fades per frame, so fade time depends on frame rate: at 0.1 from intensity 1 it
            // takes about 10 frames.
            m_light.intensity -= m_speed;
        }
    }
}
