/*
 * Flickers m_light by shifting its intensity once every `time` frames by a random amount from 1 -
 * range/2 to range/2, which is -2 to 3 for range 6, clamped to 0 to 8.
 */
using UnityEngine;

public class LightFlashScript : MonoBehaviour
{
    public Light m_light;
    public float range = 6;
    public int time = 6;
    private int step;

    // Use this for initialization
    void Start()
    {
        step = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (step >= time)
        {
            float i = m_light.intensity + Random.Range(1, range) - range / 2;
            if (i > 8)
            {
                i = 8;
            }
            if (i < 0)
            {
                i = 0;
            }
            m_light.intensity = i;
            step = 0;
        }
        step++;
    }
}
