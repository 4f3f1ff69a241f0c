// Stand-in for the Unity engine (UnityEngine): the built-in components this game uses: meshes,
// renderers, colliders, rigidbodies, the camera and audio.
using System;
using System.Linq;

namespace UnityEngine {
    public class Mesh : Object {
        Vector3[] vertexArray = new Vector3[0];
        int[] triangleArray = new int[0];
        public Bounds bounds;

        public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone(); } set { vertexArray = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])triangleArray.Clone(); } set { triangleArray = (int[])value.Clone(); RecalculateBounds(); } }

        public void RecalculateBounds() {
            Func<Func<Vector3, float>, float> min = f => vertexArray.Min(f), max = f => vertexArray.Max(f);
            var low = new Vector3(min(v => v.x), min(v => v.y), min(v => v.z));
            var high = new Vector3(max(v => v.x), max(v => v.y), max(v => v.z));
            bounds = new Bounds((low + high) / 2, high - low);
        }

        internal Bounds WorldBounds(Transform t) {
            return new Bounds(t.position + t.rotation * bounds.center, bounds.size);
        }
    }

    public class MeshFilter : Component {
        public Mesh mesh;
    }

    public class Renderer : Behaviour {
        public bool castShadows = true, receiveShadows = true;
        public bool isVisible { get; internal set; }

        public Bounds bounds {
            // Only the centre of the mesh box is rotated and moved into world space, and its size
            // stays unrotated and unscaled, unlike Unity, whose bounds enclose the fully
            // transformed mesh.
            get { return GetComponent<MeshFilter>()?.mesh.WorldBounds(transform) ?? new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class PhysicMaterial : Object { }

    public class Collider : Behaviour {
        public bool isTrigger;
        public PhysicMaterial material;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider {
        public Vector3 size = new Vector3(1, 1, 1);
        public override Bounds bounds { get { return new Bounds(transform.position, size); } }
    }

    public class MeshCollider : Collider {
        public Mesh sharedMesh;

        public override Bounds bounds {
            get { return (sharedMesh ?? GetComponent<MeshFilter>()?.mesh)?.WorldBounds(transform) ?? base.bounds; }
        }
    }

    public class Rigidbody : Component {
        public bool isKinematic;
        public Vector3 velocity;
    }

    public class Camera : Behaviour {
        public float fieldOfView = 60, farClipPlane = 1000;
    }

    public class AudioSource : Behaviour {
        /// <summary>
        /// Only logs; unlike Unity, no clip is played.
        /// </summary>
        public void Play() { Debug.Log("AudioSource.Play " + name); }
    }
}
