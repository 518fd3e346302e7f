// Stand-in for Photon PUN's PhotonNetwork (with the game server's own calls): in-process, no sockets; rooms are kept in memory, the game server's maps in the server's folder (GAME_SERVER_PATH).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum ClientState { PeerCreated, ConnectedToMaster, JoinedLobby, Joined, Disconnected }

public static class PhotonNetwork
{
    // The one room server of this process: rooms by name.
    static readonly Dictionary<string, Room> s_rooms = new Dictionary<string, Room>();
    static readonly PhotonPlayer s_local = new PhotonPlayer(-1);
    static int s_lastActor, s_lastViewID;
    internal static readonly Dictionary<int, PhotonView> s_views = new Dictionary<int, PhotonView>();

    // The game server's store: maps uploaded with sendReg, a file each in <server folder>/photon-maps named after the map, holding
    // the compressed bytes as sent (the file's write time is the upload time).
    static string MapFolder { get { string dir = Path.Combine(LeanCloud.Store.ServerFolder, "photon-maps"); Directory.CreateDirectory(dir); return dir; } }
    static long UpdateTime(string file) { return new DateTimeOffset(File.GetLastWriteTimeUtc(file)).ToUnixTimeSeconds(); }

    public static AuthenticationValues AuthValues { get; set; }
    public static ClientState connectionStateDetailed { get; private set; }
    public static bool connected { get { return connectionStateDetailed != ClientState.PeerCreated && connectionStateDetailed != ClientState.Disconnected; } }
    public static bool autoCleanUpPlayerObjects { get; set; }
    public static Room room { get; private set; }
    public static PhotonPlayer player { get { return s_local; } }
    public static bool isMasterClient { get { return room != null && room.m_players[0] == s_local; } }
    public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.m_players.ToArray(); } }

    static PhotonNetwork() { autoCleanUpPlayerObjects = true; }

    public static bool ConnectToMaster(string masterServerAddress, int port, string appID, string gameVersion)
    {
        if (connected) { Debug.LogWarning("ConnectToMaster() failed: already connected."); return false; }
        // The game's server is this machine (setting GAME_PHOTON_SERVER, default 127.0.0.1), not the address the code names;
        // nothing is sent to it either way.
        Debug.Log("ConnectToMaster: " + (Environment.GetEnvironmentVariable("GAME_PHOTON_SERVER") ?? "127.0.0.1") + ":" + port);
        connectionStateDetailed = ClientState.ConnectedToMaster;
        PhotonHandler.Callback("OnConnectedToMaster");
        return true;
    }

    public static bool JoinLobby()
    {
        if (connectionStateDetailed != ClientState.ConnectedToMaster) { Debug.LogError("JoinLobby: not connected to the master server."); return false; }
        connectionStateDetailed = ClientState.JoinedLobby;
        PhotonHandler.Callback("OnJoinedLobby");
        return true;
    }

    public static RoomInfo[] GetRoomList()
    {
        if (connectionStateDetailed != ClientState.JoinedLobby) return new RoomInfo[0];
        return new List<Room>(s_rooms.Values).ToArray();
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanJoin("CreateRoom")) return false;
        if (s_rooms.ContainsKey(roomName))
        {
            PhotonHandler.Callback("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exist." });
            return false;
        }
        Room r = new Room(roomName, roomOptions == null ? 0 : roomOptions.maxPlayers);
        s_rooms[roomName] = r;
        Enter(r);
        PhotonHandler.Callback("OnCreatedRoom");
        PhotonHandler.Callback("OnJoinedRoom");
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!CanJoin("JoinRoom")) return false;
        Room r;
        if (!s_rooms.TryGetValue(roomName, out r) || r.m_full)
        {
            PhotonHandler.Callback("OnPhotonJoinRoomFailed", (object)(r == null
                ? new object[] { (short)32758, "Game does not exist" } : new object[] { (short)32765, "Game full" }));
            return false;
        }
        Enter(r);
        PhotonHandler.Callback("OnJoinedRoom");
        return true;
    }

    // Leaving goes back to the master server, as PUN does: OnLeftRoom, then OnConnectedToMaster.
    public static bool LeaveRoom()
    {
        if (room == null) { Debug.LogWarning("PhotonNetwork.LeaveRoom() failed: not in a room."); return false; }
        room.m_players.Remove(s_local);
        if (room.m_players.Count == 0) s_rooms.Remove(room.Name);
        room = null;
        foreach (PhotonView v in new List<PhotonView>(s_views.Values))
            if (v == null || autoCleanUpPlayerObjects && v.owner == s_local) { Unregister(v); if (v != null) UnityEngine.Object.Destroy(v.gameObject); }
        connectionStateDetailed = ClientState.ConnectedToMaster;
        PhotonHandler.Callback("OnLeftRoom");
        PhotonHandler.Callback("OnConnectedToMaster");
        return true;
    }

    // The connection ends without callbacks: out of the room (an empty room goes), views forgotten, disconnected.
    internal static void Drop()
    {
        if (room != null) { room.m_players.Remove(s_local); if (room.m_players.Count == 0) s_rooms.Remove(room.Name); room = null; }
        s_views.Clear();
        s_local.ID = -1;
        connectionStateDetailed = ClientState.Disconnected;
    }

    static bool CanJoin(string op)
    {
        if (connectionStateDetailed == ClientState.ConnectedToMaster || connectionStateDetailed == ClientState.JoinedLobby) return true;
        Debug.LogError(op + " failed: not connected to the master server (state " + connectionStateDetailed + ").");
        return false;
    }

    static void Enter(Room r)
    {
        s_local.ID = ++s_lastActor;
        r.m_players.Add(s_local);
        room = r;
        connectionStateDetailed = ClientState.Joined;
    }

    public static void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

    // ---- instantiation ----
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        return Spawn(prefabName, position, rotation, null, s_local);
    }

    // The game server's form: the existing object obj becomes this client's networked copy of prefabName (others would spawn prefabName).
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, GameObject obj)
    {
        if (!InRoom("Instantiate", prefabName)) return null;
        PhotonView v = obj.GetComponent<PhotonView>() ?? obj.AddComponent<PhotonView>();
        Register(v, s_local);
        PhotonHandler.Invoke(obj, "OnPhotonInstantiate", new PhotonMessageInfo(s_local, v));
        return obj;
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!isMasterClient) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room."); return null; }
        return Spawn(prefabName, position, rotation, data, null);
    }

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, PhotonPlayer owner)
    {
        if (!InRoom("Instantiate", prefabName)) return null;
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder."); return null; }
        // As PUN does, the prefab's view is given its id, owner and data before the copy, so the copy's Awake sees them.
        PhotonView pv = prefab.GetComponent<PhotonView>();
        if (pv != null) { pv.m_owner = owner; pv.instantiationData = data; }
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        if (pv != null) { pv.m_owner = null; pv.instantiationData = null; }
        PhotonView v = go.GetComponent<PhotonView>() ?? go.AddComponent<PhotonView>();
        v.instantiationData = data;
        Register(v, owner);
        PhotonHandler.Invoke(go, "OnPhotonInstantiate", new PhotonMessageInfo(s_local, v));
        return go;
    }

    static bool InRoom(string op, string prefabName)
    {
        if (room != null) return true;
        Debug.LogError("Failed to " + op + " prefab: " + prefabName + ". Client should be in a room.");
        return false;
    }

    static void Register(PhotonView v, PhotonPlayer owner)
    {
        Unregister(v);
        v.m_owner = owner;
        v.viewID = (owner == null ? 0 : owner.ID) * 1000 + ++s_lastViewID;
        s_views[v.viewID] = v;
    }

    static void Unregister(PhotonView v)
    {
        foreach (KeyValuePair<int, PhotonView> p in new List<KeyValuePair<int, PhotonView>>(s_views))
            if (ReferenceEquals(p.Value, v)) s_views.Remove(p.Key);
    }

    public static void Destroy(GameObject targetGo)
    {
        foreach (PhotonView v in targetGo.GetComponentsInChildren<PhotonView>(true)) Unregister(v);
        UnityEngine.Object.Destroy(targetGo);
    }

    // The game server's form: the object leaves the network (is gone for the others) but stays here.
    public static void Destroy1(GameObject targetGo)
    {
        foreach (PhotonView v in targetGo.GetComponentsInChildren<PhotonView>(true)) Unregister(v);
    }

    // ---- the game's own server calls ----
    // Registers (or replaces) the map named mapName; the data is the game's compressed map file.
    public static void sendReg(byte[] data, string mapName)
    {
        File.WriteAllBytes(Path.Combine(MapFolder, mapName), data);
    }

    // Answers with a kept map: mode "run" hands it to onGetMapFromBytes (the map editor loads it; no bytes when there is none),
    // "save" to AutoMapShowScript.SaveMapFromBytes into persistentDataPath/<name>, noting its upload time as PlayerPrefs "<name>Time" (what mapSync compares).
    public static void getmap(string mapName, string mode)
    {
        PhotonHandler.Post(() =>
        {
            string file = Path.Combine(MapFolder, mapName);
            byte[] data = File.Exists(file) ? File.ReadAllBytes(file) : null;
            if (data == null) Debug.LogWarning("getmap: the server has no map " + mapName);
            if (mode == "save")
            {
                MethodInfo save = GameMethod("AutoMapShowScript", "SaveMapFromBytes");
                if (save == null || data == null) return;
                save.Invoke(null, new object[] { data, Application.persistentDataPath + "/" + mapName });
                PlayerPrefs.SetString(mapName + "Time", UpdateTime(file).ToString());
            }
            else PhotonHandler.Invoke(null, "onGetMapFromBytes", data ?? new byte[0]);
        });
    }

    // Answers with the kept maps whose names hold filter (all for an empty one): mapClear, then mapAdd(name, players in its room, upload time) for each.
    public static void getMapList(string filter)
    {
        PhotonHandler.Post(() =>
        {
            PhotonHandler.Invoke(null, "mapClear");
            foreach (string file in Directory.GetFiles(MapFolder))
            {
                string name = Path.GetFileName(file);
                if (!string.IsNullOrEmpty(filter) && name.IndexOf(filter, StringComparison.Ordinal) < 0) continue;
                Room r;
                PhotonHandler.Invoke(null, "mapAdd", name, s_rooms.TryGetValue(name, out r) ? r.m_players.Count : 0, UpdateTime(file));
            }
        });
    }

    // Codes 104 item, 105 item-list request, 106 player save, 107 resource, 108 player position: nothing in the game asks for them back, so nothing is kept.
    public static void sendCustomDict(byte code, Dictionary<byte, object> data) { }

    // Nothing the game sends to the server holds shop items, so there is no list to answer with.
    public static void getShopList(string user, string type)
    {
        Debug.Log("getShopList(" + user + ", " + type + "): the server holds no shop items");
    }

    static MethodInfo GameMethod(string typeName, string method)
    {
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type t = a.GetType(typeName);
            if (t != null) return t.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
        }
        Debug.LogError("getmap: no " + typeName + "." + method + " loaded");
        return null;
    }
}
