/*
 * Connects to a Photon master server at Start, using custom authentication built from the saved
 * user id. After joining the lobby it waits 0.5s and then creates or joins the room "abc". The
 * creator sets the MapEditor's m_clientMode to 0 and a joiner sets it to 1. When another player
 * arrives, the local player sends its update RPC; on disconnect it sets m_leave and loads
 * "maptest". The IPhotonPeerListener members only log.
 */
using UnityEngine;
using ExitGames.Client.Photon; 

public class PunTestClassScript : MonoBehaviour,IPhotonPeerListener
{
	/// <summary>
	/// Set to 1 on disconnect so that a later master connection skips the lobby.
	/// </summary>
	public int	m_leave = 0;

	public string	m_ip = "192.168.1.107";
	// Use this for initialization
	void Start ()
	{
		// When the key is missing, PlayerPrefs.GetString returns an empty string, which is then
		// sent as the username.
		string temvalue = PlayerPrefs.GetString("phtotnUserID");
		if (temvalue == null) {
			temvalue = string.Empty;
		}

		Debug.Log("phtotnUserID: " +temvalue);
		PhotonNetwork.AuthValues = new AuthenticationValues();  
		PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;  
		PhotonNetwork.AuthValues.AddAuthParameter("username", temvalue);  
		PhotonNetwork.AuthValues.AddAuthParameter("token", string.Empty);  


		//加入服务器地址
		PhotonNetwork.ConnectToMaster(m_ip, 5055, "LoadBalancing", "1.0");
	}

	void OnGUI()
	{
		// Shows the detailed connection state on screen each GUI pass.
		GUI.Label(new Rect(Screen.width/2-100, 60, 100, 30), PhotonNetwork.connectionStateDetailed.ToString());     
	}

	public void joinRoom() {
		// The room list comes from the lobby, so this runs only after OnJoinedLobby.
		RoomInfo[] info = PhotonNetwork.GetRoomList();
		int exist = 0;
		foreach( RoomInfo c in info) {
			if (c.Name == "abc") {
				exist = 1;
			}
		}
		if (exist == 0) {
			PhotonNetwork.CreateRoom("abc",new RoomOptions(){ maxPlayers=10},null);  
			GDataClassScript.Instance.showMsg("create room");
			if (GameObject.Find("MapEditor")) {
				GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_clientMode = 0;
			}
		} else {
			PhotonNetwork.JoinRoom("abc");
			GDataClassScript.Instance.showMsg("join room");
			if (GameObject.Find("MapEditor")) {
				GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_clientMode = 1;
			}
		}
	}


	/// <summary>
	/// The delay gives the lobby time to deliver the room list before joinRoom reads it.
	/// </summary>
	public void OnJoinedLobby()
	{    
		//创建房间
		Invoke("joinRoom",0.5f);
	}

	public void OnJoinedRoom()
	{
		Debug.Log("OnJoinedRoom() called by PUN: "+PhotonNetwork.room.name);

		PhotonNetwork.getMapList(string.Empty);
	}



	public void OnConnectedToMaster() {
		//开始连接时尝试加入房间
		Debug.Log("OnConnectedToMaster");
		// Skipped after a disconnect.
		if (m_leave == 0) {
			PhotonNetwork.JoinLobby();
			PhotonNetwork.autoCleanUpPlayerObjects = true;
		}
	}

	public void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
		//有新人加入房间
		Debug.Log("OnPhotonPlayerConnected");
		//同步地图数据
		if (GameObject.Find("MapEditor")) {
			AutoMapShowScript temScript = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();//从游戏地图中得到地图脚本
			if (temScript && temScript.m_player) {
				// Resends this player's state so the newcomer gets the current map.
				temScript.m_player.GetComponent<PlayerScript>().sendUpdateImageRPCMessage();
			}
		}
	}

	public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
		//有人离开房间
	}

	public void OnDisconnectedFromPhoton() {
		//当离开服务器时调用
		
		Debug.Log("OnLeaveRoom");
		m_leave = 1;
		Application.LoadLevel("maptest");
	}


	#region IPhotonPeerListener implementation

	public void DebugReturn (DebugLevel level, string message)
	{
		//输出调试
		Debug.Log(message);
	}

	public void OnOperationResponse (OperationResponse operationResponse)
	{
		//响应服务器的回调函数，当调用服务器方法时会触发
		Debug.Log("服务器返回响应："+operationResponse.ToStringFull());
		// Codes 1 and 2 are only logged; all other codes are ignored.
		switch (operationResponse.OperationCode) {
		case 1:
			Debug.Log("进入游戏房间");
			break;
		case 2:
			Debug.Log("离开游戏房间");
			break;
		default:
			break;
		}
	}

	public void OnStatusChanged (StatusCode statusCode)
	{
		//状态修改回调函数
		switch (statusCode) {
		case StatusCode.Connect:
			Debug.Log("Connect Success!");
			break;
		case StatusCode.ExceptionOnConnect:
			Debug.Log("ExceptionOnConnect!");
			break;
		case StatusCode.Disconnect:
			Debug.Log("Disconnect!");
			break;
		default:
			break;
		}
	}

	public void OnEvent (EventData eventData)
	{
		//事件触发
		Debug.Log("触发了事件:"+eventData.ToStringFull());
	}
	#endregion


	void Update() {
	}
}
