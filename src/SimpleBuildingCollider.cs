using UnityEngine;

/// <summary>
/// This class adds a collider to the current gameobject and disables the collider
/// when the gameobject isn't visible, and enables it again when it is. This should optimize the scene tremendously.
/// </summary>
public class SimpleBuildingCollider : MonoBehaviour {
    Collider mCollider;

    /// <summary>
    /// Adds a mesh collider when none exists; only PQ_Road starts enabled, others wait until seen.
    /// </summary>
    void Start() {
        mCollider = collider;

        if (mCollider == null) {
            mCollider = gameObject.AddComponent<MeshCollider>();
        }

        mCollider.enabled = gameObject.name.Equals("PQ_Road");
        Renderer ren  = renderer;
        ren.castShadows = false;
        ren.receiveShadows = false;
    }

    /// <summary>
    /// Colliders follow visibility, which also includes any camera such as the shadow or scene
    /// camera.
    /// </summary>
    void OnBecameInvisible() {
        mCollider.enabled = false;
    }

    void OnBecameVisible() {
        mCollider.enabled = true;
    }
}
