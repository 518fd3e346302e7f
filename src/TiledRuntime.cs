using UnityEngine;

/// <summary>
/// Holds a tile's grid cell and hp, and links back to the map that owns it.
/// </summary>
public class TiledRuntime : MonoBehaviour {

	public TiledMapDraw main;
	public int m_x;
	public int m_y;
	public float m_hp = 3.0f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnTriggerEnter2D(Collider2D other) {
	}
}
