using UnityEngine;

public class AutoRotateForUIScript : MonoBehaviour {

	public Vector3 m_speed = new Vector3(0,0,10f);

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Turns by m_speed degrees every rendered frame; the default is 10 degrees about z.
		gameObject.GetComponent<RectTransform>().Rotate(m_speed);
	}
}
