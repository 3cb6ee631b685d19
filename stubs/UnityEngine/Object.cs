// Stand-in for the Unity engine: objects, game objects, components and messages. Plain C#
// written from what the game's scripts call; no rendering, physics or audio output.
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
        internal bool pendingDestroy;
        string mName = "";

        public virtual string name { get { return mName; } set { mName = value; } }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && destroyed;
        }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.persistent = true;
        }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
    }

    public enum Space { World, Self }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent, isAsset;
        bool mActive = true;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform) transform = (Transform)AddComponent(typeof(Transform));
            Engine.Register(this);
        }
        internal void SetTransform(Transform t) { transform = t; }

        public bool activeSelf { get { return mActive; } }
        public bool activeInHierarchy
        {
            get { return mActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (mActive == value) return;
            mActive = value;
            if (value && activeInHierarchy) Engine.OnActivated(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Engine.AwakeIfReady(c);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, list, includeInactive);
        }
        /// <summary>
        /// Activity is never checked on the way up, so a match on an inactive object is returned;
        /// Unity's GetComponentInParent skips inactive objects by default.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { Messages.Send(this, methodName, false, null); }
        public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, true, value); }
        public void BroadcastMessage(string methodName) { Messages.Broadcast(this, methodName, false, null); }
        public void BroadcastMessage(string methodName, object value) { Messages.Broadcast(this, methodName, true, value); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
                {
                    Transform t = root.transform;
                    for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChild(parts[i]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null here, unlike Unity, which throws for a tag
            // missing from its tag list.
            return Engine.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        internal bool awoken, started;

        internal virtual void Attach(GameObject go)
        {
            mGameObject = go;
            go.components.Add(this);
        }
        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

        public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
        public void BroadcastMessage(string methodName) { mGameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object value) { mGameObject.BroadcastMessage(methodName, value); }

        public Collider collider { get { return mGameObject.collider; } }
        public Rigidbody rigidbody { get { return mGameObject.rigidbody; } }
        public Renderer renderer { get { return mGameObject.renderer; } }
        public Camera camera { get { return mGameObject.camera; } }
        public ParticleSystem particleSystem { get { return mGameObject.particleSystem; } }
        public HingeJoint hingeJoint { get { return mGameObject.hingeJoint; } }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: setting it calls no OnEnable or OnDisable, as Unity's enabled
        /// property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, 0);
            // A name with no parameterless method leaves m null and throws here, where Unity logs
            // an error and starts nothing.
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
    }

    /// <summary>Finds and calls a script's methods by name, as the engine's messages do.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The most derived method of that name taking the given number of parameters (-1: any).</summary>
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(Flags).FirstOrDefault(m => m.Name == name && (parameters < 0 || m.GetParameters().Length == parameters));
                if (found != null) break;
            }
            cache[key] = found;
            return found;
        }

        internal static void Call(Component c, MethodInfo m, bool hasArg, object arg)
        {
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                object v = hasArg ? arg : null;
                if (v == null && ps[0].ParameterType.IsValueType) v = Activator.CreateInstance(ps[0].ParameterType);
                args = new[] { v };
            }
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        /// <summary>Calls the method on every script of an active object, with the argument or without one.</summary>
        internal static void Send(GameObject go, string name, bool hasArg, object arg)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = null;
                if (hasArg) m = Find(c.GetType(), name, 1);
                if (m == null) m = Find(c.GetType(), name, 0) ?? Find(c.GetType(), name, 1);
                // A script with no receiver is passed over silently, where Unity's SendMessage by
                // default requires a receiver and logs an error when none is found.
                if (m != null) Call(c, m, hasArg, arg);
            }
        }

        internal static void Broadcast(GameObject go, string name, bool hasArg, object arg)
        {
            if (!go.activeInHierarchy) return;
            Send(go, name, hasArg, arg);
            foreach (Transform child in go.transform.children.ToArray()) Broadcast(child.gameObject, name, hasArg, arg);
        }
    }
}
