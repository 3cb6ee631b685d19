// The host: plays the engine's part for the game's scripts. It loads the scenes, runs frames with
// a fixed time step and passes on the player's input, read as one command a line on standard
// input; after each line it prints one line of state. It holds no game logic of its own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using zenvitra;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Program
    {
        public const float Step = 1f / 60f;

        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string prefs = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--prefs") prefs = args[i + 1];
                else if (args[i] == "--platform") Application.platform = args[i + 1] == "iPhone" ? RuntimePlatform.IPhonePlayer : RuntimePlatform.Android;
                else { Console.Error.WriteLine("usage: host [--prefs FILE] [--platform Android|iPhone]"); return 2; }
            }
            PlayerPrefs.UseFile(prefs);
            Scenes.Register();
            EngineHost.LoadScene("submit_logo");
            var player = new Player();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                try { player.Run(line); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
                Console.WriteLine(State.Line());
                foreach (string extra in State.Since()) Console.WriteLine(extra);
            }
            return 0;
        }
    }

    /// <summary>Turns the player's commands into touches, tilt, keys and device events, frame by frame.</summary>
    public class Player
    {
        readonly List<Touch> held = new List<Touch>();

        void Frame(float dt = Program.Step)
        {
            Input.touches = held.ToArray();
            EngineHost.Frame(dt);
        }

        void Hold(int finger, Vector2 at)
        {
            held.RemoveAll(t => t.fingerId == finger);
            held.Add(new Touch { fingerId = finger, position = at });
        }

        void Lift(int finger) { held.RemoveAll(t => t.fingerId == finger); }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>An object by name or path; "NAME#N" is the N-th active object of that name, from 0.</summary>
        static GameObject Find(string name)
        {
            string[] nth = name.Split('#');
            GameObject go = nth.Length == 2
                ? EngineHost.SceneObjects().Where(g => g.name == nth[0] && g.activeInHierarchy).ElementAtOrDefault(int.Parse(nth[1]))
                : GameObject.Find(name);
            if (go == null) throw new ArgumentException("no object " + name);
            return go;
        }

        /// <summary>A screen point given as "x y", or the screen position of a named object.</summary>
        static Vector2 Point(string[] a, ref int i)
        {
            if (float.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
            {
                i += 2;
                return new Vector2(x, F(a[i - 1]));
            }
            GameObject go = Find(a[i++]);
            GameObject gui = GameObject.Find("GUICamera");
            Camera cam = go.layer == Scenes.UI && gui != null ? gui.camera : Camera.main;
            return cam.WorldToScreenPoint(go.transform.position);
        }

        public void Run(string line)
        {
            string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string rest = a.Length > 1 ? line.Substring(line.IndexOf(' ') + 1) : "";
            int i = 1;
            switch (a[0])
            {
                case "frames":
                    for (int n = int.Parse(a[1]); n > 0; n--) Frame();
                    break;
                case "tap":
                    Hold(0, Point(a, ref i));
                    Frame();
                    Lift(0);
                    Frame();
                    break;
                case "press":
                {
                    Vector2 at = Point(a, ref i);
                    Hold(a.Length > i ? int.Parse(a[i]) : 0, at);
                    Frame();
                    break;
                }
                case "move":
                {
                    int finger = a.Length > 3 ? int.Parse(a[3]) : 0;
                    Touch t = held.Find(h => h.fingerId == finger);
                    Hold(finger, t.position + new Vector2(F(a[1]), F(a[2])));
                    Frame();
                    break;
                }
                case "release":
                    if (a.Length > 1) Lift(int.Parse(a[1])); else held.Clear();
                    Frame();
                    break;
                case "drag":
                case "flick":
                {
                    Vector2 at = Point(a, ref i);
                    Vector2 by = new Vector2(F(a[i]), a[0] == "flick" ? F(a[i + 1]) : 0);
                    int steps = a[0] == "flick" ? 4 : 10;
                    Hold(0, at);
                    Frame();
                    for (int s = 0; s < steps; s++)
                    {
                        at += by / steps;
                        Hold(0, at);
                        Frame();
                    }
                    Lift(0);
                    Frame();
                    break;
                }
                case "pinch":
                {
                    Vector2 at = Point(a, ref i);
                    float spread = F(a[i]) / 10;
                    Vector2 left = at - new Vector2(50, 0), right = at + new Vector2(50, 0);
                    Hold(0, left);
                    Hold(1, right);
                    Frame();
                    Frame();
                    for (int s = 0; s < 5; s++)
                    {
                        left.x -= spread;
                        right.x += spread;
                        Hold(0, left);
                        Hold(1, right);
                        Frame();
                    }
                    Lift(0);
                    Lift(1);
                    Frame();
                    break;
                }
                case "tilt":
                    Input.acceleration = new Vector3(F(a[1]), F(a[2]), F(a[3]));
                    Frame();
                    break;
                case "type":
                    TouchScreenKeyboard.current.text = rest;
                    Frame();
                    break;
                case "enter":
                    TouchScreenKeyboard.current.done = true;
                    Frame();
                    break;
                case "background":
                    EngineHost.SendMessageToAll("OnApplicationPause", true);
                    break;
                case "foreground":
                    EngineHost.SendMessageToAll("OnApplicationPause", false);
                    Frame();
                    break;
                case "longframe":
                    Frame(F(a[1]));
                    break;
                case "message":
                    Find(a[1]).SendMessage(a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : "");
                    break;
                case "trigger":
                case "collision":
                    Contact(a[0] == "trigger", a[1], Find(a[2]), Find(a[3]));
                    break;
                case "wheels":
                    foreach (string w in new[] { "WheelL", "WheelR" })
                    {
                        WheelCollider wheel = Find(w).GetComponent<WheelCollider>();
                        wheel.rpm = F(a[w == "WheelL" ? 1 : 2]);
                        wheel.isGrounded = a[3] == "1";
                    }
                    break;
                case "body":
                {
                    Transform t = Find(a[1]).transform;
                    var v = new Vector3(F(a[3]), F(a[4]), F(a[5]));
                    if (a[2] == "position") t.position = v;
                    else if (a[2] == "rotation") t.eulerAngles = v;
                    else t.GetComponent<Rigidbody>().velocity = v;
                    break;
                }
                case "ios":
                    if (a[1] == "headphones") Device.HostSetHeadphonePlugged(int.Parse(a[2]));
                    else if (a[1] == "music") Device.HostSetMusicPlaying(int.Parse(a[2]));
                    else Device.HostSetVolume(F(a[2]));
                    break;
                case "show":
                    Console.WriteLine("show: " + Show(Find(a[1]), a[2], a[3]));
                    break;
                default:
                    throw new ArgumentException("unknown command " + a[0]);
            }
        }

        /// <summary>What the physics engine reports: both sides hear of the contact, if both colliders are on.</summary>
        static void Contact(bool trigger, string phase, GameObject a, GameObject b)
        {
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            if (ca == null || cb == null || !ca.enabled || !cb.enabled || !a.activeInHierarchy || !b.activeInHierarchy) return;
            string method = (trigger ? "OnTrigger" : "OnCollision") + char.ToUpper(phase[0]) + phase.Substring(1);
            a.SendMessage(method, trigger ? (object)cb : new Collision(cb));
            b.SendMessage(method, trigger ? (object)ca : new Collision(ca));
        }

        static string Show(GameObject go, string component, string member)
        {
            Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == component);
            if (c == null) throw new ArgumentException(go.name + " has no " + component);
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(member, all);
                if (f != null) return Format(f.GetValue(c));
                PropertyInfo p = t.GetProperty(member, all);
                if (p != null) return Format(p.GetValue(c));
                MethodInfo m = t.GetMethod(member, all, null, Type.EmptyTypes, null);
                if (m != null) return Format(m.Invoke(c, null));
            }
            throw new ArgumentException(component + " has no " + member);
        }

        static string Format(object v)
        {
            if (v is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
            if (v is Object o) return o ? o.name : "null";
            if (v is ValueType && v.GetType().Namespace == "UnityEngine" && v.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType == typeof(ValueType))
                return string.Join(",", v.GetType().GetFields().Select(f => f.Name + "=" + Format(f.GetValue(v))));
            if (v is System.Collections.IDictionary d) return string.Join(",", d.Keys.Cast<object>().Select(k => k + "=" + d[k]));
            if (v is System.Collections.IList list) return "[" + string.Join("; ", list.Cast<object>().Select(Format)) + "]";
            return v == null ? "null" : v.ToString();
        }
    }

    /// <summary>What the iOS device reports through the plugin's stand-in (stubs/ios).</summary>
    static class Device
    {
        [System.Runtime.InteropServices.DllImport("__Internal")] public static extern void HostSetHeadphonePlugged(int plugged);
        [System.Runtime.InteropServices.DllImport("__Internal")] public static extern void HostSetMusicPlaying(int playing);
        [System.Runtime.InteropServices.DllImport("__Internal")] public static extern void HostSetVolume(float volume);
    }

    /// <summary>The line of state printed after each command, and what the bridge and the browser were asked since.</summary>
    public static class State
    {
        static int bridgeSeen, urlSeen;
        static readonly Dictionary<AudioSource, int> plays = new Dictionary<AudioSource, int>();

        static string List(IEnumerable<string> names) { return "[" + string.Join(",", names.Distinct()) + "]"; }

        public static string Line()
        {
            var sb = new StringBuilder("scene=" + Application.loadedLevelName);
            StageManager stage = Object.FindObjectOfType<StageManager>();
            if (stage != null && Object.FindObjectOfType<Minecart>() != null)
            {
                sb.Append(" state=" + stage.getNowStageState());
                try { sb.Append(" time=" + stage.getTimesLeft().ToString("0.0")); } catch (NullReferenceException) { }
                sb.Append(" cargo=" + Cargo.getCargosLeft() + " safe=" + Cargo.getSafetyCargo());
            }
            GameManager game = Object.FindObjectOfType<GameManager>();
            if (game != null) sb.Append(" stage=" + game.mStageNumger + " score=" + game.getScore().ToString("0.#"));
            sb.Append(" gravity=" + Physics.gravity);
            if (Pauser.isPause) sb.Append(" paused");
            sb.Append(" windows=" + List(Object.FindObjectsOfType<GUI_Window>().Where(w => w.isOpen && w.windowItemObj != null).Select(w => w.windowItemObj.name)));
            sb.Append(" music=" + List(Object.FindObjectsOfType<ralvato.BGMPlayer>().Where(p => p.IsPlaying()).Select(p => p.name)));
            var played = new List<string>();
            foreach (ralvato.SEPlayer p in Object.FindObjectsOfType<ralvato.SEPlayer>())
            {
                AudioSource src = p.GetComponent<AudioSource>();
                plays.TryGetValue(src, out int seen);
                if ((src.isPlaying && src.volume > 0) || src.playCount != seen) played.Add(p.name.Replace("(Clone)", ""));
                plays[src] = src.playCount;
            }
            sb.Append(" se=" + List(played));
            return sb.ToString();
        }

        public static IEnumerable<string> Since()
        {
            var lines = EngineHost.BridgeLog.Skip(bridgeSeen).Select(c => "bridge: " + c.Replace("\n", "\\n"))
                .Concat(EngineHost.OpenedUrls.Skip(urlSeen).Select(u => "url: " + u)).ToList();
            bridgeSeen = EngineHost.BridgeLog.Count;
            urlSeen = EngineHost.OpenedUrls.Count;
            return lines;
        }
    }
}
