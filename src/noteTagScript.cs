/*
 * On start, loads the note tag prefab from Resources, places it at m_addr from this object and
 * parents it here so it follows.
 */
using UnityEngine;
using LitJson;

public class noteTagScript : MonoBehaviour
{
	public string m_lid;
	public GameObject m_tagObj;
	public Vector3 m_addr = new Vector3(1,2,-0.01f);

	// Use this for initialization
	void Start ()
	{	
		GameObject l_obj = (GameObject)Resources.Load("item/ui/noteTag/noteTagpre");
		l_obj = Instantiate(l_obj);
		l_obj.transform.position = gameObject.transform.position + m_addr;
		l_obj.transform.parent = gameObject.transform;

	}

	private void onTest()
	{

	}
}
