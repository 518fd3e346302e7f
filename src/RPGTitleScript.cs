/*
 * Title screen. When m_userServer is set it connects to Photon and enters the room "title" through
 * the same lobby steps; on joining it loads the item list, fades out m_mark and hides the wait
 * icon. Without the server it does the fade and hide at once. StartGame plays a sound, triggers
 * the button animation and, after 1s, shows m_mark with this object as its receiver.
 * onGameObjectShowed marks the scene config "gameMode", keeps it across the load and loads
 * "maptest".
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class RPGTitleScript : MonoBehaviour
{

	public GameObject	m_mark;
	public GameObject	m_waitIcon;
	public GameObject	m_startButton;
	public AudioSource	m_audio;

	public bool 		m_userServer = true;
	public string	m_ip = "192.168.1.180";
	// Use this for initialization
	void Start ()
	{
		string temvalue = PlayerPrefs.GetString("phtotnUserID");
		if (temvalue == null) {
			temvalue = string.Empty;
		}

		if (m_userServer) {
			PhotonNetwork.AuthValues = new AuthenticationValues();  
			PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;  
			PhotonNetwork.AuthValues.AddAuthParameter("username", temvalue);  
			PhotonNetwork.AuthValues.AddAuthParameter("token", string.Empty);  
			
			
			//加入服务器地址
			PhotonNetwork.ConnectToMaster(m_ip, 5055, "LoadBalancing", "1.0");
		} else {
			m_mark.AddComponent<AutoHideUIScript>();
			m_waitIcon.SetActive(false);
		}


	}

	void OnGUI()
	{
		GUI.Label(new Rect(Screen.width/2-100, 60, 500, 30), PhotonNetwork.connectionStateDetailed.ToString());     
	}

	public void StartGame() {
		m_audio.Play();
		// Invoked by name, so renaming StartGame1 breaks this call.
		Invoke ("StartGame1", 1);
		m_startButton.GetComponent<Animator> ().SetTrigger ("click");

	}

	public void StartGame1() {
		//显示图片和文字
		m_mark.SetActive(true);
		AutoShowForUI temScript = m_mark.AddComponent<AutoShowForUI>();
		// Registers this object as the receiver, using the "mark" tag and a speed of 0.1.
		temScript.m_recvObject = this.gameObject;
		temScript.m_tag = "mark";
		temScript.m_speed = 0.1f;

	}


	public void onGameObjectShowed(string c_id) {
		//当游戏图片显示，进入游戏主界面
		GameObject temBasic = GameObject.Find("SceneInfo");
		if (temBasic == null) {
			temBasic = GameObject.Find("DefSceneInfo");
		}
		if (temBasic) {//参数初始化
			SceneLoadConfigScript temScript = temBasic.GetComponent<SceneLoadConfigScript>();
			temScript.m_command = "gameMode";
		}
		// Without this, the config object would be destroyed by LoadLevel before the next scene
		// reads m_command.
		if (temBasic) GameObject.DontDestroyOnLoad(temBasic);
		Application.LoadLevel("maptest");
	}

	public void joinRoom() {
		RoomInfo[] info = PhotonNetwork.GetRoomList();
		int exist = 0;
		foreach( RoomInfo c in info) {
			if (c.Name == "title") {
				exist = 1;
			}
		}
		if (exist == 0) {
			PhotonNetwork.CreateRoom("title",new RoomOptions(){ maxPlayers=10},null);  
			GDataClassScript.Instance.showMsg("create room");
			if (GameObject.Find("MapEditor")) {
				GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_clientMode = 0;
			}
		} else {
			PhotonNetwork.JoinRoom("title");
			GDataClassScript.Instance.showMsg("join room");
			if (GameObject.Find("MapEditor")) {
				GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_clientMode = 1;
			}
		}
	}
	
	/// <summary>
	/// A 0.1s delay before reading the room list.
	/// </summary>
	public void OnJoinedLobby()
	{    
		//创建房间
		Invoke("joinRoom",0.1f);
	}
	
	public void OnJoinedRoom()
	{
		GDataClassScript.Instance.getItemListFormPhoton ();
		Debug.Log("OnJoinedRoom() called by PUN: "+PhotonNetwork.room.name);

		m_mark.AddComponent<AutoHideUIScript>();
		m_waitIcon.SetActive(false);
		PhotonNetwork.getMapList(string.Empty);
	}
	
	
	
	public void OnConnectedToMaster() {
		//开始连接时尝试加入房间
		Debug.Log("OnConnectedToMaster");
		// Unlike the test script, this has no leave flag, so every master connection re-enters the
		// lobby.
		PhotonNetwork.JoinLobby();
		PhotonNetwork.autoCleanUpPlayerObjects = true;
	}
	
	public void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
		//有新人加入房间
	}
	
	public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
		//有人离开房间
	}
	
	public void OnDisconnectedFromPhoton() {
		//当离开服务器时调用
		
		Debug.Log("OnLeaveRoom");
	}


}
