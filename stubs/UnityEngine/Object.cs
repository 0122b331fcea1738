// Stand-in for the Unity engine: the base Object with fake-null, Instantiate (deep copy), Destroy and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        internal bool destroyed;
        internal int id = System.Threading.Interlocked.Increment(ref nextId);
        string objName = "";

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { Component c = this as Component; return (object)c != null && (object)c.go != null ? c.go.name : objName; }
            set { Component c = this as Component; if ((object)c != null && (object)c.go != null) c.go.name = value; else objName = value; }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        /// <summary>
        /// Two Objects are equal here only when they are the same reference.
        /// </summary>
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return id; }

        static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) return la == lb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, default(Vector3), default(Quaternion)); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, default(Vector3), default(Quaternion)); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }
        public static Object Instantiate(Object original) { return Clone(original, null, false, default(Vector3), default(Quaternion)); }

        public static void Destroy(Object obj) { if (obj) PlayerLoop.RequestDestroy(obj); }
        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target is Component ? ((Component)target).go : null);
            if ((object)g != null) g.transform.root.gameObject.dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type) { List<Object> l = PlayerLoop.FindAll(type, true); return l.Count > 0 ? l[0] : null; }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type) { return PlayerLoop.FindAll(type, false).ToArray(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return PlayerLoop.FindAll(typeof(T), false).ConvertAll(o => (T)o).ToArray(); }

        // Deep copy of a GameObject hierarchy ([NonSerialized] fields are not copied); references into the copied hierarchy are re-pointed to the copies.
        static Object Clone(Object original, Transform parent, bool setWorld, Vector3 pos, Quaternion rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if (src == null)
            {
                // Shallow copy: arrays, lists and other reference fields stay shared with the
                // original, whereas Unity's Instantiate of a non-GameObject object copies its
                // serialized fields, so the copy gets its own lists and arrays.
                Object copy = (Object)original.MemberwiseClone();
                copy.id = System.Threading.Interlocked.Increment(ref nextId);
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = null;
            PlayerLoop.Build(() =>
            {
                root = CopyTree(src, map, pairs);
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
                root.name = src.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                if (setWorld) { root.transform.position = pos; root.transform.rotation = rot; }
            });
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name);
            go.active = src.active; go.layer = src.layer; go.tag = src.tag;
            map[src] = go; map[src.transform] = go.transform;
            Transform st = src.transform, dt = go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            foreach (Component c in src.comps.ToArray())
            {
                if (c is Transform) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour) ((Behaviour)d).enabledField = ((Behaviour)c).enabledField;
                map[c] = d; pairs.Add(new KeyValuePair<Component, Component>(c, d));
                go.Attach(d);
            }
            foreach (Transform ch in st.children.ToArray()) CopyTree(ch.go, map, pairs).transform.SetParent(dt, false);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            // Copies every instance field below the Unity base classes, private ones without
            // SerializeField included, except delegates and [NonSerialized] fields; Unity copies
            // only serialized fields and leaves the others at their initial values.
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsNotSerialized) f.SetValue(dst, MapValue(f.GetValue(src), map));
        }

        static object MapValue(object v, Dictionary<object, object> map)
        {
            object m;
            if (v == null) return null;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            Array a = v as Array;
            if (a != null)
            {
                Array c = (Array)a.Clone();
                if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < c.Length; i++) if (c.GetValue(i) is Object) c.SetValue(MapValue(c.GetValue(i), map), i);
                return c;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)v) n.Add(item is Object ? MapValue(item, map) : item);
                return n;
            }
            // Other values, such as instances of [Serializable] classes, are kept by reference, so
            // the clone shares them with the original; Unity gives the clone its own copies.
            return v;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        /// <summary>
        /// Only constructs the object; Unity's CreateInstance also sends Awake and OnEnable to it,
        /// which this stub does not.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }
}
