// Stand-in for UnityEngine's Object and GameObject: the object model (names, fake null after Destroy,
// Instantiate copying a hierarchy as Unity's serializer does, components, tags, layers, activation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && !Alive(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        /// <summary>
        /// The id is the runtime's identity hash, which two live objects can share, while Unity
        /// gives each live object its own id.
        /// </summary>
        public int GetInstanceID() { return GetHashCode(); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, true, position, rotation);
        }
        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj)) EngineLoop.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<object>();
            foreach (var go in EngineLoop.Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            var arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform _transform;
        bool _activeSelf = true;
        public string tag = "Untagged";
        public int layer;
        internal bool keptOnLoad;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            _transform = new Transform();
            _transform.gameObject = this;
            components.Add(_transform);
            EngineLoop.Objects.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool isStatic;

        public void SetActive(bool value)
        {
            bool before = activeInHierarchy;
            _activeSelf = value;
            if (activeInHierarchy != before) Propagate(this, !before);
        }
        internal void SetActiveSilently(bool value) { _activeSelf = value; }
        internal void Activate() { Propagate(this, true); }
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in transform.Cast<Transform>().ToArray()) child.gameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        static void Propagate(GameObject go, bool nowActive)
        {
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (nowActive) mb.Activate();
                else if (mb.awoken)
                {
                    if (mb.enabled) mb.Message("OnDisable");
                    EngineLoop.StopCoroutines(mb, null);
                }
            }
            foreach (Transform child in go.transform.Cast<Transform>().ToArray())
                if (child.gameObject._activeSelf) Propagate(child.gameObject, nowActive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                EngineLoop.Behaviours.Add(mb);
                if (activeInHierarchy) mb.Activate();
            }
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T GetComponentInParent<T>()
        {
            // Objects are walked whether active or not, while Unity's GetComponentInParent skips
            // components on inactive objects.
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null && (object)c is Object && (Object)(object)c) return c; }
            return default(T);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        /// <summary>
        /// A tag that no object carries gives an empty array here, and FindWithTag null, while
        /// Unity throws a UnityException for a tag that is not defined in its tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
        /// <summary>
        /// The name is compared whole, so a path such as parent/child finds nothing, while Unity's
        /// Find also accepts paths through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return EngineLoop.Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        /// <summary>
        /// The options are ignored: with RequireReceiver, Unity logs an error when no component has
        /// the method, but here a missing receiver goes unnoticed.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed) mb.Message(methodName, value, true);
            }
        }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            for (var t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, options);
        }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            SendMessage(methodName, value, options);
            foreach (Transform child in transform.Cast<Transform>().ToArray()) child.gameObject.BroadcastMessage(methodName, value, options);
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        // Unity 4 shortcuts
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
    }

    // Instantiate: copies a hierarchy. Game scripts are copied as Unity's serializer does (a new instance with its
    // field initializers, then public and [SerializeField] fields); the stand-ins' own components are copied whole.
    static class Cloner
    {
        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var comp = original as Component;
            var go = comp != null ? comp.gameObject : original as GameObject;
            if (go == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(go, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = go.name + "(Clone)";
            if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
            else { copy.transform.position = go.transform.position; copy.transform.rotation = go.transform.rotation; }
            copy.transform.localScale = go.transform.localScale;
            if (copy.activeInHierarchy) copy.Activate();
            return comp != null ? map[comp] : copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, true);
            dst.SetActiveSilently(false);
            dst.tag = src.tag; dst.layer = src.layer;
            map[src] = dst; map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = IsStandIn(c.GetType()) ? c.CloneComponent() : (Component)Activator.CreateInstance(c.GetType(), true);
                n.ResetEngineState();
                n.gameObject = dst;
                dst.components.Add(n);
                if (n is MonoBehaviour) EngineLoop.Behaviours.Add((MonoBehaviour)n);
                map[c] = n;
            }
            foreach (Transform child in src.transform)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(dst.transform, false);
                cc.SetActiveSilently(child.gameObject.activeSelf);
            }
            dst.SetActiveSilently(src.activeSelf);
            return dst;
        }

        static bool IsStandIn(Type t)
        {
            var a = t.Assembly.GetName().Name;
            return a == "UnityEngine" || a == "Plugins";
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            var b = src as Behaviour;
            if (b != null) ((Behaviour)dst).enabled = b.enabled;
            if (IsStandIn(src.GetType()))
            {
                for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(dst);
                        if (v is Object && map.ContainsKey((Object)v)) f.SetValue(dst, map[(Object)v]);
                        else if (v is Array && typeof(Object).IsAssignableFrom(v.GetType().GetElementType())) f.SetValue(dst, Copy(v, map));
                    }
                dst.OnEngineClone();
                return;
            }
            for (var t = src.GetType(); !IsStandIn(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            // Any struct counts here, while Unity serializes only its own value types and structs
            // marked Serializable, so a field of a plain struct is copied here though a Unity copy
            // would not receive it.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
                || (t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            // A null field of a serializable class stays null in the copy, while Unity's
            // serializer gives the copy a new instance instead.
            if (v == null) return null;
            var o = v as Object;
            if (o != null) return map.ContainsKey(o) ? map[o] : v;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
            var arr = v as Array;
            if (arr != null)
            {
                var n = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) n.SetValue(Copy(arr.GetValue(i), map), i);
                return n;
            }
            var list = v as IList;
            if (list != null)
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (var e in list) n.Add(Copy(e, map));
                return n;
            }
            var copy = Activator.CreateInstance(type, true);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (Serialized(f)) f.SetValue(copy, Copy(f.GetValue(v), map));
            return copy;
        }
    }
}
