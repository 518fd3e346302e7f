using UnityEngine;

/// <summary>
/// Forwards collisions to the base class. m_base is the object of the OreScript that built it.
/// </summary>
public class OreItemScript : ItemCommonScript {

	public int m_oreMode = 0;
	public int m_workTime = 0;
	public GameObject m_base = null;

	public override void OnCollisionEnter2D(Collision2D obj) {
		base.OnCollisionEnter2D(obj);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
