/*
 * Destroy handlers for its object; two variants also restore Time.timeScale to 1, and one destroys
 * the object named "rtCameraPre".
 */
using UnityEngine;

public class OnDeleteThisScript : MonoBehaviour {

	public void onDeleteThis(){
		Destroy(this.gameObject);
	}

	public void onDeleteThisAndContine(){
		Time.timeScale = 1;
		Destroy(this.gameObject);
	}

	public void onDeleteThisAndContineAndRemoveCamera(){
		Time.timeScale = 1;
		Destroy(this.gameObject);
		GameObject t_del = GameObject.Find("rtCameraPre");
		Destroy(t_del);
	}
}
