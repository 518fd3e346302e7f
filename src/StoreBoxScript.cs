/*
 * Opens the store for this box through the AutoMapShowScript on the object named MapEditor.
 */
using UnityEngine;

public class StoreBoxScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}

	public void onOpen() {
		GameObject obj = GameObject.Find ("MapEditor");  
		obj.GetComponent<AutoMapShowScript> ().onShowStore (this.gameObject);
	}
}
