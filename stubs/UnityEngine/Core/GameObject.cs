// Stand-in for the Unity engine: GameObject (components, active state, tags, layers, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;        // a prefab template loaded by Resources: not in the scene
        internal bool m_dontDestroy;
        internal Transform m_transform;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        public GameObject(string name, params Type[] components) : this(name, false, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool unregistered)
        {
            this.name = name;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!unregistered) Engine.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is stored as the tag here, and null becomes "Untagged"; Unity throws a
        /// UnityException when the tag is not defined in its tag manager.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error for any other
        /// value.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf || m_isAsset) return false;
                Transform p = m_transform.m_parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) { if (now) Engine.Activate(this); else Engine.Deactivate(this); }
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return MakeRect();
            if (type == typeof(Transform)) return m_transform;
            Component c = (Component)Engine.NewComponent(type);
            c.m_gameObject = this;
            m_components.Add(c);
            if (!m_isAsset && !m_destroyed) Engine.RegisterComponent(c);
            if (activeInHierarchy) Engine.ActivateComponent(c);
            return c;
        }

        // Unity replaces the Transform by a RectTransform when one is added.
        internal RectTransform MakeRect()
        {
            RectTransform rt = m_transform as RectTransform;
            if (rt != null) return rt;
            rt = new RectTransform();
            rt.m_gameObject = this;
            Transform old = m_transform;
            rt.CopyFrom(old);
            rt.m_parent = old.m_parent;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            foreach (Transform ch in old.m_children) { ch.m_parent = rt; rt.m_children.Add(ch); }
            old.m_children.Clear();
            m_components[m_components.IndexOf(old)] = rt;
            m_transform = rt;
            old.m_destroyed = true;
            return rt;
        }

        static bool Fits(Component c, Type t) { return !c.m_destroyed && t.IsInstanceOfType(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (Fits(c, type)) return c;
            // Unity's GetComponent returns null when no RectTransform is present, but this stub
            // swaps one in through MakeRect and returns it.
            if (type == typeof(RectTransform)) return MakeRect();   // objects made in code under a UI get their RectTransform when asked
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public T[] GetComponents<T>() { List<T> r = new List<T>(); foreach (Component c in m_components) if (Fits(c, typeof(T))) r.Add((T)(object)c); return r.ToArray(); }
        public Component[] GetComponents(Type type) { List<Component> r = new List<Component>(); foreach (Component c in m_components) if (Fits(c, type)) r.Add(c); return r.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        /// <summary>This object is always searched; its children only while active unless includeInactive.</summary>
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in m_components) if (Fits(c, type)) return c;
            foreach (Transform ch in m_transform.m_children.ToArray())
            {
                if (!includeInactive && !ch.gameObject.activeInHierarchy) continue;
                Component r = ch.gameObject.GetComponentInChildren(type, includeInactive);
                if (r != null) return r;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> r = new List<Component>();
            Collect(typeof(T), includeInactive, r);
            T[] a = new T[r.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)r[i];
            return a;
        }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { List<Component> r = new List<Component>(); Collect(type, includeInactive, r); return r.ToArray(); }
        void Collect(Type type, bool includeInactive, List<Component> r)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_components) if (Fits(c, type)) r.Add(c);
            foreach (Transform ch in m_transform.m_children.ToArray()) ch.gameObject.Collect(type, includeInactive, r);
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.m_components) if (Fits(c, type)) return c;
            }
            return null;
        }

        // ---- messages ----
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = Engine.SendTo(this, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool found = Broadcast(methodName, parameter);
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy) return false;
            bool found = Engine.SendTo(this, methodName, parameter);
            foreach (Transform ch in m_transform.m_children.ToArray()) found |= ch.gameObject.Broadcast(methodName, parameter);
            return found;
        }

        // ---- find ----
        /// <summary>Active objects only; "a/b" is a path (a leading "/" means from a root).</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject g in Engine.Objects()) if (g.name == name && g.activeInHierarchy) return g;
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            string rest = string.Join("/", parts, 1, parts.Length - 1);
            foreach (GameObject g in Engine.Objects())
            {
                if (g.name != parts[0] || !g.activeInHierarchy || (rooted && g.m_transform.m_parent != null)) continue;
                if (parts.Length == 1) return g;
                Transform t = g.m_transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// A tag that matches nothing gives null here, and an empty array from
        /// FindGameObjectsWithTag below; Unity throws a UnityException when the tag is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Engine.Objects()) if (g.m_tag == tag && g.activeInHierarchy) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject g in Engine.Objects()) if (g.m_tag == tag && g.activeInHierarchy) r.Add(g);
            return r.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
