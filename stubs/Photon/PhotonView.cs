// Stand-in for Photon PUN's PhotonView, Photon.MonoBehaviour/PunBehaviour, [PunRPC] and PhotonMessageInfo: an RPC runs the [PunRPC] method on this object's scripts.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;
    public PhotonMessageInfo(PhotonPlayer sender, PhotonView view) { this.sender = sender; photonView = view; }
}

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    public object[] instantiationData;
    internal PhotonPlayer m_owner;      // null: a scene object, the room's

    public PhotonPlayer owner { get { return m_owner; } }
    public bool isSceneView { get { return m_owner == null; } }
    public bool isMine { get { return m_owner == null ? PhotonNetwork.isMasterClient : m_owner == PhotonNetwork.player; } }

    // Ownership is Fixed (PUN's default): a request changes nothing.
    public void RequestOwnership() { }

    // In-process this client is every player there is: all targets but the others run the call here, at once.
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered) Execute(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer == null || targetPlayer == PhotonNetwork.player) Execute(methodName, parameters);
    }

    void Execute(string methodName, object[] parameters)
    {
        if (parameters == null) parameters = new object[0];
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // A method must take exactly as many parameters as were sent, so a [PunRPC] method
                // with an extra trailing PhotonMessageInfo parameter is never found here, unlike
                // PUN, which passes the message info to such a method.
                if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true) || m.GetParameters().Length != parameters.Length) continue;
                found = true;
                try { m.Invoke(mb, parameters); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                break;
            }
        }
        if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute that takes " + parameters.Length + " argument(s).");
    }
}
