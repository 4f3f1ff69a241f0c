// Stand-in for the Unity engine (UnityEngine): the frame loop, scenes, time, input, physics and
// the other engine services this game calls. Engine is what the start program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class Engine {
        public const float FrameStep = 0.02f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<string> log = new List<string>(), drawn = new List<string>();
        public static bool quit;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Vector2> taps = new List<Vector2>(), holds = new List<Vector2>();
        internal static readonly List<KeyCode> keys = new List<KeyCode>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frameCount;
        internal static string pendingLevel;

        internal class Coroutine {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float until;
            public int frame;

            public void Step() {
                if (!routine.MoveNext()) {
                    coroutines.Remove(this);
                    return;
                }
                // Any yield but WaitForSeconds, a nested coroutine included, waits one frame here;
                // Unity waits for a nested coroutine to finish.
                until = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
                frame = frameCount;
            }
        }

        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

        // A fresh run: nothing in the scene or in PlayerPrefs, then the first scene.
        public static void Start() {
            foreach (GameObject o in objects.ToList()) o.Remove(true);
            coroutines.Clear();
            touching.Clear();
            holds.Clear();
            PlayerPrefs.prefs.Clear();
            log.Clear();
            quit = false;
            Time.time = 0;
            Time.timeScale = 1;
            AudioListener.volume = 1;
            Load(scenes[0].name);
        }

        // Takes the object and its children out of the scene without destroying them.
        public static void Prefab(GameObject prefab) { prefab.Remove(false); }

        public static void Tap(float x, float y) { taps.Add(new Vector2(x, y)); }
        public static void Hold(float x, float y) { holds.Add(new Vector2(x, y)); }
        public static void Release() { holds.Clear(); }
        public static void Key(KeyCode key) { keys.Add(key); }

        internal static IEnumerable<T> All<T>() where T : Component {
            return objects.ToList().SelectMany(o => o.components.OfType<T>().ToList()).Where(c => !c.destroyed);
        }

        static void Each(string method, params object[] args) {
            foreach (MonoBehaviour b in All<MonoBehaviour>()) {
                if (b.enabled) b.Call(method, args);
            }
        }

        static void Send(GameObject target, string method, params object[] args) {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList()) b.Call(method, args);
        }

        public static void Frame() {
            frameCount++;
            // A fixed 0.02 seconds per frame, scaled, where Unity measures each frame's real time.
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Each("Update");
            foreach (Coroutine c in coroutines.ToList()) {
                if (c.owner.destroyed) coroutines.Remove(c);
                else if (c.frame < frameCount && Time.time >= c.until) c.Step();
            }
            Simulate();
            drawn.Clear();
            GUI.Reset();
            foreach (GUITexture t in All<GUITexture>().Where(t => t.enabled)) {
                drawn.Add(string.Format("GUITexture {0} {1}", t.texture?.name, t.pixelInset));
            }
            Each("OnGUI");
            UpdateVisibility();
            taps.Clear();
            keys.Clear();
            if (pendingLevel != null) Load(pendingLevel);
        }

        // Moving rigidbodies, and triggers that their colliders enter.
        static void Simulate() {
            Collider[] triggers = All<Collider>().Where(c => c.isTrigger && c.enabled).ToArray();
            foreach (Rigidbody body in All<Rigidbody>().Where(b => !b.isKinematic)) {
                body.transform.position += body.velocity * Time.deltaTime;
                foreach (Collider c in body.gameObject.GetComponentsInChildren<Collider>()) {
                    foreach (Collider trigger in triggers) {
                        if (!c.bounds.Intersects(trigger.bounds)) touching.Remove((c, trigger));
                        else if (touching.Add((c, trigger))) Send(trigger.gameObject, "OnTriggerEnter", c);
                    }
                }
            }
        }

        // A renderer is visible in front of the enabled camera and within its far distance.
        static void UpdateVisibility() {
            Camera cam = All<Camera>().FirstOrDefault(c => c.enabled);
            foreach (Renderer r in All<Renderer>()) {
                Vector3 toRenderer = r.bounds.center - (cam?.transform.position ?? Vector3.zero);
                // Only one camera's facing and far distance count here, with no field of view,
                // unlike Unity's frustum test.
                bool visible = cam != null && r.enabled && Vector3.Dot(toRenderer, cam.transform.forward) > 0 && toRenderer.magnitude <= cam.farClipPlane;
                if (visible != r.isVisible) {
                    r.isVisible = visible;
                    Send(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible");
                }
            }
        }

        static void Load(string level) {
            pendingLevel = null;
            foreach (GameObject o in objects.ToList()) {
                if (!o.transform.root.gameObject.kept) o.Remove(true);
            }
            // A name never added gives -1 and the next line throws; Unity logs an error instead.
            Application.loadedLevel = scenes.FindIndex(s => s.name == level);
            Application.loadedLevelName = level;
            scenes[Application.loadedLevel].build();
        }

        internal static string SceneName(int index) { return scenes[index].name; }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public sealed class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Application {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(string name) { Engine.pendingLevel = name; }
        public static void LoadLevel(int index) { Engine.pendingLevel = Engine.SceneName(index); }
        public static void Quit() { Engine.quit = true; }
    }

    public static class Screen {
        /// <summary>
        /// A fixed size, unlike Unity, which gives the window's.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public enum KeyCode { C }

    public struct Touch {
        public Vector2 position;
    }

    public static class Input {
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }

        // Held touches and this frame's taps, with their origin at the bottom left.
        public static Touch[] touches {
            get { return Engine.holds.Concat(Engine.taps).Select(p => new Touch { position = new Vector2(p.x, Screen.height - p.y) }).ToArray(); }
        }
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Ints only, kept in memory and cleared by Engine.Start, where Unity saves them across
        /// runs.
        /// </summary>
        internal static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
    }

    public static class Debug {
        public static void Log(object message) { Engine.log.Add(message.ToString()); }
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    public struct LayerMask {
        public int value;
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit {
        public float distance;
    }

    public static class Physics {
        // Casts against the bounds of enabled colliders on the mask's layers.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
            hitInfo = new RaycastHit { distance = distance };
            bool hit = false;
            Vector3 d = direction.normalized;
            // Tests each collider's axis-aligned box and hits from inside at distance 0, while
            // Unity tests true shapes and misses colliders the ray starts in. On a miss,
            // hitInfo.distance here is the given maximum.
            foreach (Collider c in Engine.All<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0)) {
                Bounds b = c.bounds;
                float near = 0, far = hitInfo.distance;
                for (int i = 0; i < 3 && near <= far; i++) {
                    if (Math.Abs(d[i]) < 1e-6f) {
                        if (origin[i] < b.min[i] || origin[i] > b.max[i]) near = far + 1;
                        continue;
                    }
                    float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far) {
                    hitInfo.distance = near;
                    hit = true;
                }
            }
            return hit;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
