using UnityEngine;

/// <summary>
/// Start applies the colour once to the main camera; later edits to the field do not reach the
/// camera.
/// </summary>
public class ScensConfigScript : MonoBehaviour {
	
	public Color m_backgroundColor = new Color(0,0,0);

	// Use this for initialization
	void Start () {
		Camera.main.backgroundColor = m_backgroundColor;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
