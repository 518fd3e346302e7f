using UnityEngine;

/// <summary>
/// Shakes the main camera for m_time frames by moving it a random small step each frame and taking
/// the step back the next frame, so the camera ends where it would have been.
/// </summary>
public class ShakeCameraScript : MonoBehaviour {

    public int m_time = 20;
    public float m_range = 0.15f;
    Vector3 m_offset = Vector3.zero;

    /// <summary>
    /// A second shake while one is running restarts its count instead of stacking another.
    /// </summary>
    public static void shakeCamera() {
        if(Camera.main == null) {
            return;
        }
        ShakeCameraScript l_shake = Camera.main.gameObject.GetComponent<ShakeCameraScript>();
        if(l_shake == null) {
            l_shake = Camera.main.gameObject.AddComponent<ShakeCameraScript>();
        }
        l_shake.m_time = 20;
    }

	void LateUpdate () {
        transform.position -= m_offset;
        if(m_time <= 0) {
            Destroy(this);
            return;
        }
        m_time--;
        m_offset = new Vector3(Random.Range(-m_range, m_range), Random.Range(-m_range, m_range), 0.0f);
        transform.position += m_offset;
	}
}
