// Stand-in for the Unity engine: UnityEngine.Object (null rule, Destroy, Instantiate as a deep copy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int m_id = ++s_nextId;
        internal bool m_destroyed;
        string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }
        public int GetInstanceID() { return m_id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
        public override int GetHashCode() { return m_id; }

        // ---- destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub; Unity refuses to destroy an asset unless
        /// it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (IsNull(go)) return;
            // In this stub, a child object marks its root, so the whole hierarchy survives scene
            // loads; Unity only accepts root objects or their components and warns for any other.
            go.transform.root.gameObject.m_dontDestroy = true;
        }

        // ---- find ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.AllActive(type)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> r = new List<T>();
            foreach (Object o in Engine.AllActive(typeof(T))) r.Add((T)o);
            return r.ToArray();
        }
        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Engine.AllActive(type)).ToArray(); }

        // ---- instantiate ----
        public static Object Instantiate(Object original) { return Clone(original, null, false, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, false, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, false, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, false, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, false, true, position, rotation); }

        static Object Clone(Object original, Transform parent, bool worldStays, bool setPose, Vector3 pos, Quaternion rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcGo == null)
            {
                // an asset (texture, sprite, material ...): a shallow copy with a new identity
                Object copy = (Object)CloneShallow(original);
                copy.m_id = ++s_nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> comps = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyHierarchy(srcGo, map, comps);
            root.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in comps) CopyFields(p.Key, p.Value, map);

            Transform t = root.transform;
            if (parent != null)
            {
                if (worldStays) { Vector3 wp = srcGo.transform.position; Quaternion wr = srcGo.transform.rotation; t.SetParentRaw(parent); t.position = wp; t.rotation = wr; }
                else t.SetParentRaw(parent);
            }
            else if (!setPose && srcGo.transform.m_parent != null) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
            if (setPose) { t.position = pos; t.rotation = rot; }
            Engine.Register(root);
            if (root.activeInHierarchy) Engine.Activate(root);
            object r;
            return map.TryGetValue(original, out r) ? (Object)r : root;
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> comps)
        {
            GameObject dst = new GameObject(src.name, src.transform is RectTransform, true);
            dst.tag = src.tag; dst.layer = src.layer; dst.m_activeSelf = src.m_activeSelf;
            map[src] = dst;
            dst.transform.CopyFrom(src.transform);
            map[src.transform] = dst.transform;
            foreach (Component c in src.m_components)
            {
                if (c is Transform) continue;
                Component nc = (Component)Engine.NewComponent(c.GetType());
                nc.m_gameObject = dst;
                dst.m_components.Add(nc);
                map[c] = nc;
                comps.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform ch in src.transform.m_children)
            {
                GameObject cg = CopyHierarchy(ch.gameObject, map, comps);
                cg.transform.m_parent = dst.transform;
                dst.transform.m_children.Add(cg.transform);
            }
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
            bool engineType = false;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && !engineType) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    bool ok;
                    object v = CloneValue(f.GetValue(src), f.FieldType, map, engineType, 0, out ok);
                    if (ok) f.SetValue(dst, v);
                }
            }
        }

        // Copies a field value as Unity's serializer would: engine objects are remapped into the copy,
        // arrays/lists and [Serializable] classes are copied, other classes keep the new object's own value.
        static object CloneValue(object v, Type ft, Dictionary<object, object> map, bool engineType, int depth, out bool ok)
        {
            ok = true;
            // A null value stays null in this stub, even in an array, list or [Serializable] class
            // field, where Unity's serializer would put a new empty instance.
            if (v == null) return null;
            if (v is Object) { object m; return map.TryGetValue(v, out m) ? m : v; }
            Type vt = v.GetType();
            if (vt.IsPrimitive || vt.IsEnum || v is string || vt.IsValueType) return v;
            if (depth > 8) { ok = engineType; return v; }
            if (vt.IsArray)
            {
                Array a = (Array)v;
                if (a.Rank != 1) { ok = engineType; return a.Clone(); }   // Unity serializes no multi-dimensional arrays
                Array na = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { bool eok; object e = CloneValue(a.GetValue(i), vt.GetElementType(), map, engineType, depth + 1, out eok); na.SetValue(eok ? e : a.GetValue(i), i); }
                return na;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)v, nl = (IList)Activator.CreateInstance(vt);
                foreach (object e in l) { bool eok; object ne = CloneValue(e, vt.GetGenericArguments()[0], map, engineType, depth + 1, out eok); nl.Add(eok ? ne : e); }
                return nl;
            }
            if (v is Delegate) { ok = engineType; return v; }
            if (v is Events.UnityEventBase)   // runtime listeners are not copied; persistent calls point into the copy
            {
                Events.UnityEventBase ne = (Events.UnityEventBase)NewInstance(vt);
                foreach (KeyValuePair<Object, string> p in ((Events.UnityEventBase)v).m_persistent)
                {
                    object m;
                    ne.m_persistent.Add(new KeyValuePair<Object, string>(p.Key != null && map.TryGetValue(p.Key, out m) ? (Object)m : p.Key, p.Value));
                }
                return ne;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !(v is IDictionary))
            {
                object n = NewInstance(vt);
                for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        bool fok; object fv = CloneValue(f.GetValue(v), f.FieldType, map, engineType, depth + 1, out fok);
                        if (fok) f.SetValue(n, fv);
                    }
                return n;
            }
            ok = engineType;   // engine types keep their state; game classes keep their own initial value
            return v;
        }

        internal static object NewInstance(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static object CloneShallow(object o)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }
    }
}
