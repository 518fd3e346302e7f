using UnityEngine;

/// <summary>
/// Stores Time.frameCount on each fixed step, so the value is the rendered frame count, not a count
/// of fixed steps.
/// </summary>
public class SceneTimerScript : MonoBehaviour {

	long m_timer;
	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
		m_timer = Time.frameCount;
	}
}
