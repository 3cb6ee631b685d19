// Stand-in for the Unity engine: time, screen, input, application, scenes, resources, saved
// prefs, the on-screen keyboard, the Android bridge and the script attributes. The host sets
// what a device would report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, time;
        public static int frameCount;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 640, height = 960;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }
    public class Gyroscope { public bool enabled; }

    /// <summary>The host sets the touches held this frame and the tilt; the mouse follows the first finger.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 acceleration = new Vector3(0, -1, 0);
        public static readonly Gyroscope gyro = new Gyroscope();
        static bool mouse, mouseBefore;
        static Vector3 mouseAt;

        internal static void BeginFrame()
        {
            mouseBefore = mouse;
            mouse = touches.Length > 0;
            if (mouse) mouseAt = touches[0].position;
        }
        public static Vector3 mousePosition { get { return mouseAt; } }
        public static bool GetMouseButton(int button) { return button == 0 && mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouse && !mouseBefore; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouse && mouseBefore; }
        /// <summary>
        /// Only Fire1 is known, and only as the first finger going down; Unity reads the buttons
        /// set in its input settings and throws for a name that is not set up.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && GetMouseButtonDown(0); }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool done;
        public bool allowSceneActivation = true;
        public bool isDone { get { return done; } }
        /// <summary>Loading is instant here, so it waits at 0.9 until the scene may switch.</summary>
        public float progress { get { return done ? 1f : 0.9f; } }
    }

    public static class Application
    {
        public static string loadedLevelName = "";
        public static int loadedLevel = -1;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate = -1;

        /// <summary>The scene changes at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.pendingScene = name; }
        public static void LoadLevel(int index) { LoadLevel(EngineHost.sceneOrder[index]); }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { sceneName = name };
            Engine.pendingAsync = op;
            return op;
        }
        /// <summary>
        /// Nothing opens here and the link is only recorded, where Unity hands it to the device.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            EngineHost.resources.TryGetValue(path, out Object found);
            return found;
        }
        /// <summary>Editor-only asset lookup: there are no asset files here.</summary>
        public static T LoadAssetAtPath<T>(string path) where T : Object { return null; }
        public static Object LoadAssetAtPath(string path, Type type) { return null; }
    }

    /// <summary>Kept in a plain text file (one "kind key value" line each) whose path the host gives; in memory when none.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length < 3) continue;
                string key = Unescape(p[1]), v = Unescape(p[2]);
                values[key] = p[0] == "i" ? (object)int.Parse(v) : v;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }
        static void Save()
        {
            if (file == null) return;
            File.WriteAllLines(file, values.Select(kv =>
                (kv.Value is int ? "i" : "s") + "\t" + Escape(kv.Key) + "\t" + Escape(kv.Value.ToString())));
        }
        /// <summary>
        /// Every set rewrites the whole file at once. Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit, and this stub has no Save.
        /// </summary>
        static void Set(string key, object value) { values[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    /// <summary>The host types into the keyboard opened last and closes it.</summary>
    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard current;
        public string text;
        public bool done, active = true, wasCanceled;
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            return current = new TouchScreenKeyboard { text = text };
        }
    }

    /// <summary>The Android bridge: every call is written to EngineHost.BridgeLog; objects come back as further bridge objects.</summary>
    public class AndroidJavaObject : IDisposable
    {
        internal string what;
        protected AndroidJavaObject() { }
        public AndroidJavaObject(string className, params object[] args)
        {
            what = className;
            EngineHost.BridgeLog.Add("new " + className + "(" + Join(args) + ")");
        }
        internal static string Join(object[] args) { return string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.what : Convert.ToString(a))); }
        public void Call(string methodName, params object[] args) { EngineHost.BridgeLog.Add(what + "." + methodName + "(" + Join(args) + ")"); }
        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            // A result that is not an object is default(T), such as 0, false or null, and an
            // object result is a new bridge object under the same name, where Unity returns what
            // the Java method gave.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject { what = what } : default(T);
        }
        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject { what = what + "." + fieldName } : default(T);
        }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { what = className; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}
