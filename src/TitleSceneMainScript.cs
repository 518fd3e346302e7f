/*
 * Drives the title screen's login flow through the GDataClassScript singleton. On start it removes
 * the nickname dialog when the player is already logged in, auto-named or has a saved name;
 * otherwise it slides the dialog in. It then links and refreshes the shared UI. setUsername and
 * onCancel both end in loginOrRegister, one with a checked typed nickname and one with a generated
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleSceneMainScript : MonoBehaviour
{
	public GameObject m_waitUI;
	public InputField m_usernameField;
	public GameObject m_dlg;
	public GameObject m_maintenanceUI;
	public GameObject m_updateUI;

	public GameObject m_userNote;
	public GameObject m_loginStopUI;
	public GameObject m_loginCantUI;
	public GameObject m_msgButtonText;

	// Use this for initialization
	void Start()
	{
		if( GDataClassScript.Instance.m_logined == 1 )
		{
			// Renaming UIMaskA to UIMask means a later Find for UIMaskA no longer matches it.
			GameObject mask = GameObject.Find( "UIMaskA" );
			if( mask )
			{
				mask.name = "UIMask";
				Camera.main.GetComponent<CameraConMainScript>().sceneShow( false );
				m_waitUI.SetActive( false );
				Destroy( m_dlg );
			}

			GDataClassScript.Instance.updateUI();
		}


		if( GDataClassScript.Instance.m_autoName == true )
		{
			Destroy( m_dlg );
		}else
		{
			// Unity returns an empty string when the key is absent.
			string username = PlayerPrefs.GetString( "username" );
			if( username == null )
			{
				username = string.Empty;
			}

			if( username != null && username.Length > 0 )
			{
				Destroy( m_dlg );
			}else
			{
				m_waitUI.SetActive( false );
				// Slides the dialog toward (0, 80).
				MoveToScriptForUI move = m_dlg.AddComponent<MoveToScriptForUI>();
				move.m_dest = new Vector2( 0, 80 );

			}
		}

		GDataClassScript.Instance.linkToUI();
		GDataClassScript.Instance.m_gameMode = 0;
		GDataClassScript.Instance.handleUI( null );


	}
	
	public void setUsername()
	{
		string username = m_usernameField.text;
		if( username == null )
		{
			GDataClassScript.Instance.showNote( "Nickname cannot be empty" );
			return;
		}
		
		if( username == string.Empty )
		{
			GDataClassScript.Instance.showNote( "Nickname cannot be empty" );
			return;
		}
		
		// A name of exactly 6 characters passes; 5 or fewer show the note.
		if( username.Length < 6 )
		{
			GDataClassScript.Instance.showNote( "Nickname must be more than 6 characters" );
			return;
		}



		GDataClassScript.Instance.m_username = username;
		GDataClassScript.Instance.loginOrRegister();
		// DontRequireReceiver avoids an error when nothing on the dialog handles onWait.
		m_dlg.SendMessage( "onWait",SendMessageOptions.DontRequireReceiver );

	}



	public void onCancel()
	{
		m_dlg.SetActive(false);
		
		GDataClassScript.Instance.m_autoName = true;
		// E.g. user number 42 gives Player42; m_autoName set here makes later Starts remove the
		// dialog.
		GDataClassScript.Instance.m_username = "Player"+GDataClassScript.Instance.m_userNumber;
		m_waitUI.SetActive( true );
		GDataClassScript.Instance.loginOrRegister();
	}

	public void updateUI()
	{
		if( GDataClassScript.Instance.m_logined == 0 )
		{
			GameObject button;
			
			// While logged out, buttons are found by name and skipped if absent.
			button = GameObject.Find ("StartGameButton");
			if( button )
			{
				button.GetComponent<Button>().interactable = false;
			}
			
			button = GameObject.Find ("RewardButton");
			if( button )
			{
				button.GetComponent<Button>().interactable = false;
			}
		}
		else
		{
			Destroy(m_dlg);
		}
	}

	public void onShowNote()
	{
		if( m_userNote )
		{
			m_userNote.SetActive( true );
		}

	}
	
	public void onHideNote()
	{
		if( m_userNote )
		{
			m_userNote.SetActive( false );
		}

	}
}
