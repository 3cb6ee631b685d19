// Stand-in for the Unity engine: the frame loop, scene loading, coroutines, Instantiate and the
// small public entry (EngineHost) through which the host program plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool loading;
        internal static string pendingScene;
        internal static AsyncOperation pendingAsync;

        internal static IEnumerable<GameObject> SceneObjects() { return scene.Where(g => !g.destroyed).ToArray(); }

        internal static void Register(GameObject go) { scene.Add(go); }

        internal static void MakeAsset(GameObject root)
        {
            foreach (GameObject go in Tree(root)) { go.isAsset = true; scene.Remove(go); }
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (GameObject go in Tree(child.gameObject)) yield return go;
        }

        internal static void AwakeIfReady(Component c)
        {
            if (loading || c.awoken || c.mGameObject.isAsset || !c.mGameObject.activeInHierarchy) return;
            c.awoken = true;
            if (c is ParticleSystem ps && ps.playOnAwake) ps.Play();
            if (c is MonoBehaviour mb) { Invoke(c, "Awake"); if (mb.enabled) Invoke(c, "OnEnable"); }
        }

        /// <summary>Wakes every component below an object that has just become active; those awake already hear OnEnable.</summary>
        internal static void OnActivated(GameObject root)
        {
            foreach (GameObject go in Tree(root).ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    // A system stops and clears with its object, so one made active again plays from 0.
                    if (c is ParticleSystem ps && ps.playOnAwake && c.awoken) { ps.playing = ps.paused = false; ps.particles.Clear(); ps.Play(); }
                    if (c is MonoBehaviour mb && mb.awoken && mb.enabled) Invoke(c, "OnEnable");
                    AwakeIfReady(c);
                }
            }
        }

        internal static void Invoke(Component c, string method)
        {
            MethodInfo m = Messages.Find(c.GetType(), method, 0);
            if (m == null) return;
            try { Messages.Call(c, m, false, null); }
            catch (Exception e) { EngineHost.LogException(e); }
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.destroyed || obj.pendingDestroy) return;
            obj.pendingDestroy = true;
            destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Tree(go).Reverse().ToArray())
                {
                    foreach (Component c in g.components.ToArray()) DestroyNow(c);
                    g.destroyed = true;
                    scene.Remove(g);
                }
                go.transform.SetParentRaw(null);
            }
            else if (obj is Component c)
            {
                if (c.awoken && c is MonoBehaviour) Invoke(c, "OnDestroy");
                c.destroyed = true;
                c.mGameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.enabled && mb.awoken && !mb.destroyed) yield return mb;
            }
        }

        static void Phase(string method)
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (!mb.started || !mb.enabled || mb.destroyed || mb.pendingDestroy || !mb.mGameObject.activeInHierarchy) continue;
                Invoke(mb, method);
            }
        }

        /// <summary>Destroyed, itself or with its object, before it started: it gets no Start and so no Update.</summary>
        static bool Doomed(Component c)
        {
            for (Transform t = c.mGameObject.transform; t != null; t = t.parent)
                if (t.gameObject.pendingDestroy) return true;
            return c.pendingDestroy;
        }

        static void StartPending()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour mb in Live())
                {
                    if (mb.started || Doomed(mb)) continue;
                    mb.started = any = true;
                    Invoke(mb, "Start");
                }
            }
        }

        internal static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            Input.BeginFrame();
            StartPending();
            // FixedUpdate runs exactly once per frame, with Time.deltaTime set to the frame's dt.
            // Unity runs it zero or more times per frame at the fixed timestep, and there
            // Time.deltaTime gives the fixed step.
            Phase("FixedUpdate");
            Phase("Update");
            Coroutines.Resume(false);
            Phase("LateUpdate");
            foreach (GameObject go in SceneObjects().Where(g => g.activeInHierarchy))
                foreach (Component c in go.components.ToArray())
                {
                    if (c is AudioSource a) a.Tick(dt);
                    if (c is ParticleSystem p) p.Tick(dt);
                }
            Coroutines.Resume(true);
            FlushDestroyed();
            if (pendingAsync != null && pendingAsync.allowSceneActivation) { pendingScene = pendingAsync.sceneName; }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
                if (pendingAsync != null) { pendingAsync.done = true; pendingAsync = null; }
            }
        }

        /// <summary>Destroys all but the kept objects, builds the scene, then wakes it.</summary>
        internal static void LoadScene(string name)
        {
            // An unknown scene name throws here, while Unity's scene loading logs an error and
            // loads nothing.
            if (!EngineHost.scenes.TryGetValue(name, out Action build)) throw new ArgumentException("No scene " + name);
            foreach (GameObject go in scene.Where(g => g.transform.parent == null && !g.persistent).ToArray()) Destroy(go);
            FlushDestroyed();
            Application.loadedLevelName = name;
            Application.loadedLevel = EngineHost.sceneOrder.IndexOf(name);
            loading = true;
            int first = scene.Count;
            try { build(); } finally { loading = false; }
            foreach (GameObject go in scene.Skip(first).ToArray())
                foreach (Component c in go.components.ToArray()) AwakeIfReady(c);
            FlushDestroyed();
        }
    }

    /// <summary>Instantiate: copies a whole object tree as a scene would hold it.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>(), true);
                return copy;
            }
            var map = new Dictionary<object, object>();
            var made = new List<GameObject>();
            bool wasLoading = Engine.loading;
            Engine.loading = true;
            GameObject result;
            try
            {
                result = CloneTree(root, null, map, made);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component oc && !(oc is Transform)) CopyFields(oc, pair.Value, map, IsEngineType(oc.GetType()));
                result.name = root.name + "(Clone)";
                result.transform.localPosition = root.transform.position;
                result.transform.localRotation = root.transform.rotation;
            }
            finally { Engine.loading = wasLoading; }
            foreach (GameObject go in made)
                foreach (Component c in go.components.ToArray()) Engine.AwakeIfReady(c);
            return original is Component ? (Object)map[original] : result;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made)
        {
            var go = new GameObject(src.name, false) { layer = src.layer, tag = src.tag };
            made.Add(go);
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                map[c] = copy;
            }
            Transform t = go.transform, st = src.transform;
            t.SetParentRaw(parent);
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, t, map, made);
            if (!src.activeSelf) go.SetActive(false);
            return go;
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>Fields the engine would save: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        static bool Serialized(FieldInfo f, bool allFields)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (allFields) return true;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            return t.IsSerializable || (IsEngineType(t) && t.IsValueType);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool allFields)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f, allFields)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsSerializable)
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, copy, map, true);
                return copy;
            }
            return v;
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool done;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.steppedFrame = Time.frameCount;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { EngineHost.LogException(e); more = false; }
            if (!more) { co.done = true; running.Remove(co); return; }
            co.waitFor = co.routine.Current;
            if (co.waitFor is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
        }

        /// <summary>Resumes what waits on a frame, a time, a coroutine or a load; endOfFrame: what waits on WaitForEndOfFrame.</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || (!endOfFrame && co.steppedFrame == Time.frameCount)) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; running.Remove(co); continue; }
                bool ready;
                if (endOfFrame) ready = co.waitFor is WaitForEndOfFrame;
                else if (co.waitFor is WaitForEndOfFrame) ready = false;
                else if (co.waitFor is WaitForSeconds) ready = Time.time >= co.resumeAt - 1e-5f;
                else if (co.waitFor is Coroutine inner) ready = inner.done;
                else if (co.waitFor is AsyncOperation op) ready = op.isDone;
                else ready = true;
                if (ready) Step(co);
            }
        }
    }

    /// <summary>Not engine API: the host program's entry for playing the engine's part.</summary>
    public static class EngineHost
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        /// <summary>Every call made through the Android bridge, in order.</summary>
        public static readonly List<string> BridgeLog = new List<string>();
        /// <summary>Every address handed to Application.OpenURL, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>A script's exception is written to the error stream and the frame goes on, as in the engine.</summary>
        public static void LogException(Exception e)
        {
            Console.Error.WriteLine("exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }
        public static void RegisterScene(string name, Action build) { scenes[name] = build; sceneOrder.Add(name); }
        public static void RegisterResource(string path, Object obj) { resources[path] = obj; }
        /// <summary>Builds objects without waking them; Prefab then takes a tree out of the scene.</summary>
        public static void Build(Action build)
        {
            Engine.loading = true;
            try { build(); } finally { Engine.loading = false; }
        }
        public static GameObject Prefab(GameObject root) { Engine.MakeAsset(root); return root; }
        public static void LoadScene(string name) { Engine.LoadScene(name); }
        public static void Frame(float deltaTime) { Engine.Frame(deltaTime); }
        public static void SendMessageToAll(string method, object value)
        {
            foreach (GameObject go in Engine.SceneObjects().ToArray()) go.SendMessage(method, value);
        }
        public static IEnumerable<GameObject> SceneObjects() { return Engine.SceneObjects(); }
        public static void Seed(int seed) { Random.rng = new System.Random(seed); }
    }
}
