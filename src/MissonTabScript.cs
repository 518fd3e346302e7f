/*
 * Holds the text fields, animator and progress bar of one mission cell, which MissionScript fills
 * in when it lists or pops up a mission.
 */
using UnityEngine;

using UnityEngine.UI;

public class MissonTabScript : MonoBehaviour
{
	public GameObject m_content;

	public Animator m_ani;

	public Text m_nameText;
	public Text m_noteText;

	public Text m_coinsText;
	public Text m_gemsText;

	public Text m_proText;

	public ProgressUIForCanvasScript m_proScript;


	// Use this for initialization
	void Start ()
	{
	
	}
	
	public void onGet()
	{
	}
}
