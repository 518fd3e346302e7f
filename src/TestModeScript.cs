/*
 * Test login screen that picks one of six debug users and opens the map test scene. Start stores
 * the device identifier and turns push messages on in the shared GDataClassScript instance. Each
 * user button selects user N, fills the input with "sys" + N and calls onButtonSet. That saves the
 * input, logs in or registers, and points SceneInfo at a per-user map folder. onButton and
 * onPlayerButton then load the test scene in editor mode or search mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestModeScript : MonoBehaviour {
	public InputField m_input;
	// Use this for initialization
	
	void Start () {
		GDataClassScript.Instance.m_driveId = SystemInfo.deviceUniqueIdentifier;
		// The identifier is replaced with an empty string when it is null, so later code does not
		// receive null.
		if(GDataClassScript.Instance.m_driveId == null)
		{
			GDataClassScript.Instance.m_driveId = "";
		}
		
		GDataClassScript.Instance.m_pushMsg = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void onUser1Button()
	{
		GDataClassScript.Instance.m_debugUser = 1;
		m_input.text = "sys" + GDataClassScript.Instance.m_debugUser;
		
		onButtonSet();
	}
	
	public void onUser2Button()
	{
		GDataClassScript.Instance.m_debugUser = 2;
		m_input.text = "sys" + GDataClassScript.Instance.m_debugUser;
		
		onButtonSet();
	}
	
	public void onUser3Button()
	{
		GDataClassScript.Instance.m_debugUser = 3;
		m_input.text = "sys" + GDataClassScript.Instance.m_debugUser;
		
		onButtonSet();
	}
	
	public void onUser4Button()
	{
		GDataClassScript.Instance.m_debugUser = 4;
		m_input.text = "sys" + GDataClassScript.Instance.m_debugUser;
		
		onButtonSet();
	}
	
	public void onUser5Button()
	{
		GDataClassScript.Instance.m_debugUser = 5;
		m_input.text = "sys" + GDataClassScript.Instance.m_debugUser;
		
		onButtonSet();
	}
	
	public void onUser6Button()
	{
		GDataClassScript.Instance.m_debugUser = 6;
		m_input.text = "sys" + GDataClassScript.Instance.m_debugUser;
		
		onButtonSet();
	}
	
	public void onRegisterButton()
	{
		// Registration uses whatever is typed in the input field, not the value stored for the
		// debug user.
		GDataClassScript.Instance.m_curUserID = m_input.text;
		GDataClassScript.Instance.register();
	}
	
	public void onLoginButton()
	{
		GDataClassScript.Instance.login();
	}
	
	public void onButtonSet()
	{
		// The input text is saved under a key for each user. For example, user 3 uses
		// "debuguserid3".
		PlayerPrefs.SetString("debuguserid" + GDataClassScript.Instance.m_debugUser, m_input.text);
		GDataClassScript.Instance.loginOrRegister();
		
		// Each user gets a separate folder. For example, user 3 reads and writes "user3/map.xml".
		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder = "user" + GDataClassScript.Instance.m_debugUser + "/";
		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapName = "map.xml";
		
		// Directory.CreateDirectory does nothing when the folder already exists, so this can run
		// on every selection.
		System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/" + GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder);
	}
	
	public void onButton()
	{
        GameObject tmpGameObject = GameObject.Find("SceneInfo");
        if (tmpGameObject)
        {
            SceneLoadConfigScript tmpScript = tmpGameObject.GetComponent<SceneLoadConfigScript>();
            tmpScript.m_command = "editorMode";
        }
        // SceneInfo is kept through the scene load so the test scene can read the command, map
        // folder and map name set here.
        DontDestroyOnLoad(tmpGameObject);
        // The time scale is reset so the loaded scene runs at normal speed even if an earlier
        // scene changed it.
        Time.timeScale = 1.0f;

        Application.LoadLevel("maptest");
	}
	
	public void onPlayerButton()
	{
        GameObject tmpGameObject = GameObject.Find("SceneInfo");
        if (tmpGameObject)
        {
            SceneLoadConfigScript tmpScript = tmpGameObject.GetComponent<SceneLoadConfigScript>();
            // This differs from onButton only in the command string it passes to the test scene.
            tmpScript.m_command = "searchMode";
        }
        DontDestroyOnLoad(tmpGameObject);
        Time.timeScale = 1.0f;

        Application.LoadLevel("maptest");
	}
}
