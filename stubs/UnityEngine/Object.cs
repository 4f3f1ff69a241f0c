// Stand-in for the Unity engine (UnityEngine): objects, components and transforms, with only the
// members this game's scripts, its start program and its tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Destruction takes effect at once here and sends no OnDestroy message, whereas Unity
        /// delays the actual destruction until after the current frame's update loop and calls
        /// OnDestroy on the object's scripts.
        /// </summary>
        public static void Destroy(Object obj) {
            if (obj is GameObject go) {
                go.transform.parent = null;
                go.Remove(true);
            } else if (obj is Component c) {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        public static void DontDestroyOnLoad(Object obj) {
            ((obj as Component)?.gameObject ?? (GameObject)obj).transform.root.gameObject.kept = true;
        }

        // Copies a prefab's hierarchy into the scene; references inside it point at the copies.
        public static Object Instantiate(Object original) {
            var map = new Dictionary<Object, Object>();
            GameObject copy = ((GameObject)original).Copy(map);
            copy.name += "(Clone)";
            foreach (Component c in map.Values.OfType<Component>().ToList()) {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        object value = f.GetValue(c);
                        if (value is Object o && map.ContainsKey(o)) {
                            f.SetValue(c, map[o]);
                        } else if (value is IList list && !(value is Array)) {
                            var newList = (IList)Activator.CreateInstance(value.GetType(), value);
                            for (int i = 0; i < newList.Count; i++) {
                                if (newList[i] is Object item && map.ContainsKey(item)) newList[i] = map[item];
                            }
                            f.SetValue(c, newList);
                        }
                    }
                }
            }
            foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>()) b.Call("Awake");
            return copy;
        }

        internal Object Clone() { return (Object)MemberwiseClone(); }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject") {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            (c as MonoBehaviour)?.Call("Awake");
            return c;
        }

        public T GetComponent<T>() where T : Component {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>
        /// Only an exact match on the object's own name is tried here, whereas Unity's
        /// GameObject.Find also accepts slash-separated hierarchy paths and skips inactive objects.
        /// </summary>
        public static GameObject Find(string name) {
            return Engine.objects.FirstOrDefault(o => o.name == name);
        }

        internal GameObject Copy(Dictionary<Object, Object> map) {
            var go = new GameObject(name) { layer = layer };
            map[this] = go;
            map[transform] = go.transform;
            go.transform.localPosition = transform.localPosition;
            go.transform.localRotation = transform.localRotation;
            foreach (Component c in components.Where(c => !(c is Transform))) {
                // MemberwiseClone copies every field, private and non-serialized ones included,
                // whereas Unity's Instantiate copies only serialized fields, so non-serialized
                // state does not carry over to a Unity copy.
                var copy = (Component)c.Clone();
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in transform) {
                Transform t = child.gameObject.Copy(map).transform;
                t.parentTransform = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        // Takes the object and its children out of the scene; destroyed unless only leaving it.
        internal void Remove(bool destroy) {
            destroyed |= destroy;
            Engine.objects.Remove(this);
            foreach (Component c in components) c.destroyed |= destroy;
            foreach (Transform child in transform.children) child.gameObject.Remove(destroy);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool started;

        /// <summary>
        /// Here nothing is returned, whereas Unity's StartCoroutine returns a Coroutine handle that
        /// can be yielded on or passed to StopCoroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            var c = new Engine.Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
        }

        // Calls a message method by name, private ones too, as the engine does; Start comes first.
        internal void Call(string method, params object[] args) {
            if (method != "Awake" && !started) {
                started = true;
                Call("Start");
            }
            var key = (GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m)) {
                methods[key] = m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : args);
        }
    }

    public class Transform : Component, IEnumerable {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Transform root { get { return parent == null ? this : parent.root; } }
        public int childCount { get { return children.Count; } }

        public Transform parent {
            get { return parentTransform; }
            set {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void LookAt(Transform target) {
            if (target != null) rotation = Quaternion.LookRotation(target.position - position);
        }
    }
}
