// Stand-in for Photon PUN's PhotonHandler: delivers the callbacks and server answers on later frames to the scene's scripts, by name, as PUN does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonHandler : MonoBehaviour
{
    static readonly Queue<KeyValuePair<int, Action>> s_queue = new Queue<KeyValuePair<int, Action>>();
    static PhotonHandler s_instance;

    internal static void Post(Action a)
    {
        if (s_instance == null)
        {
            GameObject go = new GameObject("PhotonMono");
            DontDestroyOnLoad(go);
            s_instance = go.AddComponent<PhotonHandler>();
        }
        s_queue.Enqueue(new KeyValuePair<int, Action>(Time.frameCount, a));
    }

    internal static void Callback(string method, params object[] args)
    {
        Post(() => Invoke(null, method, args));
    }

    // An answer takes a round trip: what was queued before the last frame is delivered now; what it queues waits.
    void Update()
    {
        while (s_queue.Count > 0 && s_queue.Peek().Key < Time.frameCount - 1)
        {
            try { s_queue.Dequeue().Value(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }
    }

    // The handler goes only when everything does (the engine's reset, the end of the program): the client then drops its connection.
    void OnDestroy()
    {
        if (s_instance != this) return;
        s_queue.Clear();
        PhotonNetwork.Drop();
    }

    // Calls method on every script of target (of all active objects when null) that has one taking these arguments, or none.
    internal static void Invoke(GameObject target, string method, params object[] args)
    {
        MonoBehaviour[] scripts = target == null ? FindObjectsOfType<MonoBehaviour>() : target.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour mb in scripts)
        {
            if (mb == null) continue;
            MethodInfo m = Find(mb.GetType(), method, args.Length);
            if (m == null) continue;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
        }
    }

    static MethodInfo Find(Type t, string method, int argCount)
    {
        MethodInfo none = null;
        for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != method) continue;
                int n = m.GetParameters().Length;
                if (n == argCount) return m;
                if (n == 0 && none == null) none = m;
            }
        return none;
    }
}
