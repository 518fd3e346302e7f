// Stand-in for the Unity engine: Time, Debug, Application, SystemInfo, LayerMask, TextAsset, attributes, enums, UnityEvent.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        static float s_time, s_unscaledTime, s_deltaTime = Engine.FrameTime, s_unscaledDelta = Engine.FrameTime, s_timeScale = 1f, s_fixedDeltaTime = 0.02f;
        static int s_frameCount;
        internal static float s_fixedTime;
        internal static bool s_inFixed;

        internal static void Advance(float unscaled)
        {
            s_frameCount++;
            s_unscaledDelta = unscaled;
            s_unscaledTime += unscaled;
            s_deltaTime = unscaled * s_timeScale;
            s_time += s_deltaTime;
        }
        internal static void Reset()
        {
            s_time = s_unscaledTime = s_fixedTime = 0; s_frameCount = 0; s_timeScale = 1f; s_fixedDeltaTime = 0.02f;
            s_deltaTime = s_unscaledDelta = Engine.FrameTime; s_inFixed = false;
        }

        /// <summary>Scaled seconds of the frame (the fixed step inside FixedUpdate).</summary>
        public static float deltaTime { get { return s_inFixed ? s_fixedDeltaTime : s_deltaTime; } }
        public static float fixedDeltaTime { get { return s_fixedDeltaTime; } set { s_fixedDeltaTime = value; } }
        public static float time { get { return s_inFixed ? s_fixedTime : s_time; } }
        public static float unscaledTime { get { return s_unscaledTime; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = Math.Max(0f, value); } }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static string Str(object o) { return o == null ? "Null" : o.ToString(); }
        static void Raise(string text, string stack, LogType t) { Application.RaiseLog(text, stack, t); }
        /// <summary>
        /// Log, warning and error lines reach logMessageReceived with an empty stack trace in this
        /// stub, where Unity normally passes the caller's stack.
        /// </summary>
        public static void Log(object message) { Raise(Str(message), "", LogType.Log); }
        /// <summary>
        /// The context object is dropped in this stub; Unity uses it to link the message to that
        /// object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Raise(Str(message), "", LogType.Warning); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Raise(Str(message), "", LogType.Error); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Raise(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Every Debug line is raised here (the player prints from it).</summary>
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string text, string stack, LogType t)
        {
            LogCallback h = logMessageReceived;
            if (h != null) h(text, stack, t);
        }

        static string Folder(string env, string sub)
        {
            string p = Environment.GetEnvironmentVariable(env);
            if (string.IsNullOrEmpty(p))
                p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TiledGame", sub);
            Directory.CreateDirectory(p);
            return p.Replace('\\', '/');
        }
        /// <summary>GAME_PERSISTENT_PATH, or a folder under the user's local app data; created if missing.</summary>
        public static string persistentDataPath { get { return Folder("GAME_PERSISTENT_PATH", "persistent"); } }
        /// <summary>GAME_CACHE_PATH, or a folder under the user's local app data; created if missing.</summary>
        public static string temporaryCachePath { get { return Folder("GAME_CACHE_PATH", "cache"); } }

        public static RuntimePlatform platform
        {
            // This stub only ever gives one of three desktop player values, picked from the host
            // operating system; Unity also reports editor, mobile and web platforms.
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }
        /// <summary>English unless GAME_SYSTEM_LANGUAGE names another SystemLanguage.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage l;
                string v = Environment.GetEnvironmentVariable("GAME_SYSTEM_LANGUAGE");
                return !string.IsNullOrEmpty(v) && Enum.TryParse(v, true, out l) ? l : SystemLanguage.English;
            }
        }
        /// <summary>
        /// This stub returns a fixed string; Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate { get; set; }

        /// <summary>Nothing is opened.</summary>
        public static void OpenURL(string url) { }
        internal static void Reset() { targetFrameRate = 0; }

        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // This stub writes a random GUID once to a file under persistentDataPath, so
                // deleting that file or pointing GAME_PERSISTENT_PATH elsewhere gives a new id;
                // Unity derives the id from the device.
                string p = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (!File.Exists(p)) File.WriteAllText(p, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(p).Trim();
            }
        }
        /// <summary>
        /// This stub returns a fixed value whatever the machine; Unity reports the actual device
        /// model.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    }

    public struct LayerMask
    {
        // Unity's built-in layers, then the project's own (names as the scripts use them; the project settings are not in the files).
        static readonly string[] s_names = new string[32];
        static LayerMask()
        {
            string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
            string[] own = { "ground", "bground", "box", "dbox", "dust", "enemy", "enemySlug", "player", "playerSlug", "reward", "superSlug", "superPlayer", "owground" };
            for (int i = 0; i < builtin.Length; i++) s_names[i] = builtin[i];
            for (int i = 0; i < own.Length; i++) s_names[8 + i] = own[i];
        }
        int m_mask;
        public int value { get { return m_mask; } set { m_mask = value; } }
        public static implicit operator int(LayerMask m) { return m.m_mask; }
        public static implicit operator LayerMask(int v) { return new LayerMask { m_mask = v }; }
        /// <summary>-1 for an unknown name; the match ignores case ("OWGround" is "owground").</summary>
        public static int NameToLayer(string name)
        {
            for (int i = 0; i < 32; i++) if (!string.IsNullOrEmpty(s_names[i]) && string.Equals(s_names[i], name, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_names[layer] ?? "" : ""; }
    }

    public class TextAsset : Object
    {
        byte[] m_bytes;
        public TextAsset() { m_bytes = new byte[0]; }
        public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
        public byte[] bytes { get { return m_bytes; } }
        public override string ToString() { return text; }
    }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        public abstract int GetListenerCount();

        // The inspector's calls (a prefab's "call:" values): a method by name on a component, kept by a copy.
        internal List<KeyValuePair<UnityEngine.Object, string>> m_persistent = new List<KeyValuePair<UnityEngine.Object, string>>();

        /// <summary>Calls each persistent method, with the event's arguments when it takes them.</summary>
        protected void InvokePersistent(params object[] args)
        {
            foreach (KeyValuePair<UnityEngine.Object, string> p in m_persistent.ToArray())
            {
                if (!p.Key) continue;
                foreach (System.Reflection.MethodInfo m in p.Key.GetType().GetMethods())
                {
                    int n = m.GetParameters().Length;
                    if (m.Name != p.Value || (n != 0 && n != args.Length)) continue;
                    try { m.Invoke(p.Key, n == 0 ? null : args); }
                    catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                    break;
                }
            }
        }
    }

    /// <summary>Runtime listeners are not copied by Instantiate (as Unity's runtime listeners); persistent calls are.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> m_calls = new List<UnityAction>();
        List<UnityAction> Calls { get { return m_calls ?? (m_calls = new List<UnityAction>()); } }
        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void RemoveListener(UnityAction call) { Calls.Remove(call); }
        public void RemoveAllListeners() { Calls.Clear(); }
        public override int GetListenerCount() { return Calls.Count; }
        public void Invoke() { InvokePersistent(); foreach (UnityAction a in Calls.ToArray()) a(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        List<UnityAction<T0>> Calls { get { return m_calls ?? (m_calls = new List<UnityAction<T0>>()); } }
        public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Calls.Remove(call); }
        public void RemoveAllListeners() { Calls.Clear(); }
        public override int GetListenerCount() { return Calls.Count; }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> a in Calls.ToArray()) a(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0, T1>> m_calls = new List<UnityAction<T0, T1>>();
        List<UnityAction<T0, T1>> Calls { get { return m_calls ?? (m_calls = new List<UnityAction<T0, T1>>()); } }
        public void AddListener(UnityAction<T0, T1> call) { Calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Calls.Remove(call); }
        public void RemoveAllListeners() { Calls.Clear(); }
        public override int GetListenerCount() { return Calls.Count; }
        /// <summary>
        /// Persistent calls are not run for two-argument events in this stub; Unity's Invoke runs
        /// them along with the runtime listeners.
        /// </summary>
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Calls.ToArray()) a(arg0, arg1); }
    }
}
