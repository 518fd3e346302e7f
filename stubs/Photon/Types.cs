// Stand-in for Photon PUN's player, room and authentication types: PhotonPlayer, RoomInfo, Room, RoomOptions, TypedLobby, AuthenticationValues, PhotonStream.
using System.Collections.Generic;

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; set; }
    internal PhotonPlayer(int id) { ID = id; NickName = ""; }
}

public class RoomInfo
{
    public string Name { get; private set; }
    public string name { get { return Name; } }
    public int MaxPlayers { get; private set; }     // 0: no limit
    internal readonly List<PhotonPlayer> m_players = new List<PhotonPlayer>();
    internal bool m_full { get { return MaxPlayers > 0 && m_players.Count >= MaxPlayers; } }
    internal RoomInfo(string name, int maxPlayers) { Name = name; MaxPlayers = maxPlayers; }
}

public class Room : RoomInfo
{
    internal Room(string name, int maxPlayers) : base(name, maxPlayers) { }
}

public class RoomOptions
{
    public byte maxPlayers;
}

public class TypedLobby { }

public enum CustomAuthenticationType : byte { Custom = 0, Steam = 1, Facebook = 2, None = 255 }

public class AuthenticationValues
{
    public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
    public string AuthGetParameters { get; private set; }

    public void AddAuthParameter(string key, string value)
    {
        string ans = string.IsNullOrEmpty(AuthGetParameters) ? "" : "&";
        AuthGetParameters = AuthGetParameters + ans + System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value);
    }
}

// What an observer writes (isWriting) or reads, in order.
public class PhotonStream
{
    readonly Queue<object> m_data = new Queue<object>();
    public bool isWriting { get; private set; }
    public PhotonStream(bool write) { isWriting = write; }
    /// <summary>
    /// This stub queues the value even while the stream is in reading mode, unlike PUN, which logs
    /// an error and ignores SendNext on a reading stream.
    /// </summary>
    public void SendNext(object obj) { m_data.Enqueue(obj); }
    public object ReceiveNext() { return m_data.Dequeue(); }
}
