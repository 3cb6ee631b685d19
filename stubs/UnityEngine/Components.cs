// Stand-in for the Unity engine: cameras, renderers, colliders, bodies, joints, sound, particles
// and animators as plain data with the members the scripts call. Nothing is drawn or simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        /// <summary>
        /// Read-only here and always the screen's width over height; in Unity aspect can also be
        /// set, which overrides that default.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
            }
        }

        float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float hh = HalfHeight(p.z), hw = hh * aspect;
            float lx = (p.x / Screen.width * 2 - 1) * hw, ly = (p.y / Screen.height * 2 - 1) * hh;
            return transform.position + transform.rotation * new Vector3(lx, ly, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float hh = HalfHeight(l.z), hw = hh * aspect;
            if (hh == 0) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, l.z);
            return new Vector3((l.x / hw + 1) * 0.5f * Screen.width, (l.y / hh + 1) * 0.5f * Screen.height, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
    }

    public class Texture : Object { }
    public class Material : Object { public Color color = Color.white; }
    /// <summary>Blank art: only a size.</summary>
    public class Sprite : Object { public Bounds bounds; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public int sortingOrder;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class MeshFilter : Component { }
    public class TextMesh : Component { public string text = ""; }

    public class PhysicMaterial : Object { public float bounciness; }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material = new PhysicMaterial();
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }
    public class MeshCollider : Collider { }
    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>Set by the host, which plays the physics.</summary>
        public float rpm;
        public bool isGrounded;
    }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 center;
        internal bool Contains(Vector2 p)
        {
            Vector3 l = transform.InverseTransformPoint(new Vector3(p.x, p.y, transform.position.z));
            return Math.Abs(l.x - center.x) <= size.x * 0.5f && Math.Abs(l.y - center.y) <= size.y * 0.5f;
        }
    }

    public class Rigidbody : Component
    {
        Vector3 mVelocity;
        bool mSleeping;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float drag;
        public Vector3 centerOfMass;
        public Vector3 velocity
        {
            get { return mVelocity; }
            set { mVelocity = value; if (value != Vector3.zero) mSleeping = false; }
        }
        /// <summary>
        /// Moves the transform at once; Unity's MovePosition moves the body during the next physics
        /// step, so the new position shows only after that step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        public void Sleep() { mSleeping = true; }
        public void WakeUp() { mSleeping = false; }
        public bool IsSleeping() { return mSleeping; }
    }
    public class Rigidbody2D : Component
    {
        bool mSleeping;
        public Vector2 velocity;
        public float angularVelocity;
        public void Sleep() { mSleeping = true; }
        public void WakeUp() { mSleeping = false; }
        public bool IsSleeping() { return mSleeping; }
    }

    public enum ConfigurableJointMotion { Locked, Limited, Free }
    public struct SoftJointLimit { public float limit, bounciness; }
    public struct JointLimits { public float min, max, minBounce, maxBounce; }
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, connectedAnchor;
    }
    public class HingeJoint : Joint { public JointLimits limits; public bool useLimits; }
    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion, yMotion, zMotion;
        public SoftJointLimit linearLimit;
    }

    public class Collision
    {
        public Collider collider;
        public Collision(Collider collider) { this.collider = collider; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly bool[,] ignored = new bool[32, 32];
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer2 < 0) return;
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored[layer1, layer2]; }

        /// <summary>Tests the enabled box colliders of active objects; the nearest hit wins.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            direction = direction.normalized;
            // Only boxes are tested, so a mesh or wheel collider never stops a ray here, while
            // Unity's Raycast hits every collider type in the mask.
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Transform t = box.transform;
                Vector3 o = t.InverseTransformPoint(origin) - box.center;
                Vector3 d = t.InverseTransformPoint(origin + direction) - box.center - o;
                // Because near starts at 0, a ray whose origin lies inside a box hits that box at
                // the origin, at distance 0. Unity's Physics.Raycast does not report colliders
                // that contain its start point.
                float near = 0, far = float.MaxValue;
                bool hit = true;
                for (int i = 0; i < 3 && hit; i++)
                {
                    float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                    float half = (i == 0 ? box.size.x : i == 1 ? box.size.y : box.size.z) * 0.5f;
                    if (Math.Abs(di) < 1e-8f) { hit = Math.Abs(oi) <= half; continue; }
                    float a = (-half - oi) / di, b = (half - oi) / di;
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                    hit = near <= far;
                }
                Vector3 at = t.TransformPoint(box.center + o + d * near);
                float dist = (at - origin).magnitude;
                if (hit && dist <= distance && dist < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = box, point = at, distance = dist };
            }
            return hitInfo.collider != null;
        }
    }

    public static class Physics2D
    {
        static readonly bool[,] ignored = new bool[32, 32];
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer2 < 0) return;
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored[layer1, layer2]; }
        /// <summary>
        /// The one-argument form uses every layer. Unity's default mask,
        /// Physics2D.DefaultRaycastLayers, leaves out the Ignore Raycast layer.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, -1); }
        /// <summary>The nearest (lowest z) enabled box of an active object that holds the point.</summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            return Object.FindObjectsOfType<BoxCollider2D>()
                .Where(b => b.enabled && (layerMask & (1 << b.gameObject.layer)) != 0 && b.Contains(point))
                .OrderBy(b => b.transform.position.z).FirstOrDefault();
        }
    }

    /// <summary>Blank sound: only a length.</summary>
    public class AudioClip : Object
    {
        public float length = 1f;
        public int frequency = 44100;
        public int samples { get { return (int)(length * frequency); } }
    }
    /// <summary>
    /// dspTime here is only Time.time as a double; in Unity it is the audio system's own clock,
    /// which runs apart from Time.time.
    /// </summary>
    public sealed class AudioSettings { public static double dspTime { get { return Time.time; } } }

    /// <summary>Keeps play state and position; the engine moves the position on each frame.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake = true, mute;
        public bool isPlaying;
        public float time;
        /// <summary>How often Play, PlayOneShot or PlayScheduled was called, for the host to show.</summary>
        public int playCount;
        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(time * clip.frequency); }
            set { time = clip == null ? 0 : (float)value / clip.frequency; }
        }
        public void Play() { isPlaying = true; playCount++; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; time = 0; }
        public void PlayOneShot(AudioClip oneShot) { playCount++; }
        /// <summary>
        /// The start time is ignored and the source plays at once; Unity's PlayScheduled starts it
        /// at the given dspTime.
        /// </summary>
        public void PlayScheduled(double when) { isPlaying = true; playCount++; }
        /// <summary>
        /// Does nothing here; in Unity a scheduled source stops at the given dspTime.
        /// </summary>
        public void SetScheduledEndTime(double when) { }
        internal void Tick(float dt)
        {
            if (!isPlaying || clip == null) return;
            time += dt * Math.Abs(pitch);
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else { isPlaying = false; time = 0; }
        }
    }

    /// <summary>Keeps its particles and moves them each frame; emits only when told to.</summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity;
            public float size, rotation, lifetime, startLifetime;
            public Color color;
        }
        public float time, duration = 5f, startSpeed = 5f, startSize = 1f, startLifetime = 5f;
        public Color startColor = Color.white;
        public bool loop = true, playOnAwake = true;
        internal bool playing, paused;
        internal readonly List<Particle> particles = new List<Particle>();
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public bool isPlaying { get { return playing; } }
        public bool isPaused { get { return paused; } }
        public int particleCount { get { return particles.Count; } }
        /// <summary>A stopped or finished system starts again from 0; a paused one goes on.</summary>
        public void Play(bool withChildren = true) { if (!playing && !paused) time = 0; playing = true; paused = false; }
        public void Pause(bool withChildren = true) { if (playing) { playing = false; paused = true; } }
        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color color)
        {
            particles.Add(new Particle { position = position, velocity = velocity, size = size, lifetime = lifetime, startLifetime = lifetime, color = color });
        }
        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, n);
            return n;
        }
        public void SetParticles(Particle[] buffer, int size)
        {
            particles.Clear();
            particles.AddRange(buffer.Take(size));
        }
        internal void Tick(float dt)
        {
            if (!playing) return;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.lifetime -= dt;
                p.position += p.velocity * dt;
                if (p.lifetime <= 0) particles.RemoveAt(i); else particles[i] = p;
            }
            time += dt;
            if (time < duration) return;
            if (loop) time %= duration;
            else { time = duration; if (particles.Count == 0) playing = false; }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
    }
    public class AnimationState { public float speed = 1f; }
    public class Animation : Behaviour, IEnumerable
    {
        public bool isPlaying;
        public List<AnimationState> states = new List<AnimationState>();
        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
    public static class GUI
    {
        public static Color color;
        public static int depth;
        public static void DrawTexture(Rect position, Texture image) { }
    }
    /// <summary>
    /// A plain field that stays false unless set; in Unity it is read-only and true in the editor
    /// and in development builds.
    /// </summary>
    public static class Debug { public static bool isDebugBuild = false; }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { public Color color = Color.white; }
}
