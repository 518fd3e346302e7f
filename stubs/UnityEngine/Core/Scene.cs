// Stand-in for the Unity engine: SceneManager and Scene (scenes hold no objects of their own; the player builds them).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string m_name;
        readonly int m_index;
        internal Scene(string name, int index) { m_name = name; m_index = index; }
        public string name { get { return m_name ?? ""; } }
        public static bool operator ==(Scene a, Scene b) { return a.m_name == b.m_name; }
        public static bool operator !=(Scene a, Scene b) { return a.m_name != b.m_name; }
        public override bool Equals(object o) { return o is Scene && (Scene)o == this; }
        public override int GetHashCode() { return (m_name ?? "").GetHashCode(); }
    }

    /// <summary>
    /// A load asked for inside Engine.Frame happens at the end of that frame (as Unity does, so the caller's code
    /// goes on with the old scene); asked for outside a frame (the player's start, tests) it happens at once.
    /// Loading (Single) destroys every root object not kept by DontDestroyOnLoad, sets the active scene, then raises sceneLoaded.
    /// </summary>
    public static class SceneManager
    {
        // Build order: the game's scenes as the scripts name them; other names are appended when first loaded.
        static readonly string[] s_defaultBuild = { "TilteScene", "MapManager", "maptest", "SearchScene", "BigMap", "TestMode", "LoadScene" };
        static List<string> s_build = new List<string>(s_defaultBuild);
        static Scene s_active;
        static string s_pending;
        static LoadSceneMode s_pendingMode;
        internal static float s_loadTime;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return s_active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_build.Count) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded"); return; }
            LoadScene(s_build[sceneBuildIndex], mode);
        }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Engine.s_inFrame) { s_pending = sceneName; s_pendingMode = mode; }
            else Load(sceneName, mode);
        }

        internal static void DoPendingLoad()
        {
            if (s_pending == null) return;
            string n = s_pending; s_pending = null;
            Load(n, s_pendingMode);
        }

        static void Load(string name, LoadSceneMode mode)
        {
            int index = s_build.IndexOf(name);
            if (index < 0) { s_build.Add(name); index = s_build.Count - 1; }
            Scene scene = new Scene(name, index);
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in Engine.Roots())
                    if (!g.m_dontDestroy) Engine.DestroyNow(g);
                s_active = scene;
                s_loadTime = Time.time;
            }
            if (sceneLoaded != null) sceneLoaded(scene, mode);
        }

        internal static void Reset()
        {
            s_active = default(Scene); s_pending = null; s_loadTime = 0;
            s_build = new List<string>(s_defaultBuild);
        }
    }
}
