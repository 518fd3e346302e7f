/*
 * Holds references, set elsewhere, to one GameObject, Text and Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjLinkScript : MonoBehaviour {

	public GameObject m_obj;
	public Text m_text;
	public Image m_image;
}
