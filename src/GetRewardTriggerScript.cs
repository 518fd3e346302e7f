/*
 * Forwards 2D trigger entries on this object to the PlayerScript on it or a parent, looking it up
 * again if missing.
 */
using UnityEngine;

public class GetRewardTriggerScript : MonoBehaviour {
	PlayerScript m_playerScript;
	// Use this for initialization
	void Start () {
		m_playerScript = gameObject.GetComponentInParent<PlayerScript>();
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (m_playerScript == null)
			m_playerScript = gameObject.GetComponentInParent<PlayerScript> ();
		m_playerScript.CustOnTriggerEnter2D (other);
	}
}
