/*
 * Per-button data attached to UI buttons: index, identifier string, linked object, text and price
 * widgets. showPrice and hidePrice toggle the bottom icon and text together, skipping any that is
 * unassigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonInfoScript : MonoBehaviour
{
	public int m_buttonIndex = 0;
	public GameObject m_image = null;
	public string m_text = null;
	public Dictionary<string, string> m_dict = null;
	public GameObject m_obj = null;
	public bool m_canSelect = false;
	/// <summary>
	/// Holds a category group for bag tabs; resource buttons always set it to "tiled".
	/// </summary>
	public string m_buttonID = string.Empty;
	public GameObject m_bottomIcon;
	public GameObject m_bottomText;

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}

	public void showPrice ()
	{
		if (this.m_bottomIcon) {
			this.m_bottomIcon.SetActive (true);
		}
		if (this.m_bottomText) {
			this.m_bottomText.SetActive (true);
		}
	}

	public void hidePrice ()
	{
		if (this.m_bottomIcon) {
			this.m_bottomIcon.SetActive (false);
		}
		if (this.m_bottomText) {
			this.m_bottomText.SetActive (false);
		}
	}
}
