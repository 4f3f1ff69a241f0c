/*
 * Rebases each child mesh so that its transform sits at the mesh's first vertex and its vertices
 * become offsets from that point. It adds a building collider to every mesh whose name does not
 * start with walk_Block, and it feeds progress to LevelLoader before calling CompleteLoad.
 */
using UnityEngine;
using System.Collections;

public class CityFixer : MonoBehaviour {

	void Start () {

	    StartCoroutine(DelayCompletion());	
	}

    IEnumerator DelayCompletion() {

        Vector3[] vertices = null;
        Transform trs = null;
        Transform parent = null;
        MeshFilter[] meshFilters = gameObject.GetComponentsInChildren<MeshFilter>();
        
        int i = 0;
        float invFactor = 1.0f / meshFilters.Length;
        float counter = 0.0f;
        int intCount = 0;

        foreach( MeshFilter mFilter in meshFilters ) {
            trs = mFilter.transform;
            vertices = mFilter.mesh.vertices;
            parent = trs.parent;
            trs.parent = null;

            //Move to first one
            trs.position = vertices[0];
            
            //Move verts
            for (i = 0; i < vertices.Length; i++) {
                // Example: if the first vertex is (5,0,2), the transform moves to (5,0,2), that
                // vertex becomes (0,0,0) and a vertex at (7,1,2) becomes (2,1,0).
                vertices[i] -= trs.position;
            }

            //Set Verts
            mFilter.mesh.vertices = vertices;
            mFilter.mesh.RecalculateBounds();

            if (!trs.name.StartsWith("walk_Block")) {
                trs.gameObject.AddComponent<SimpleBuildingCollider>();
            }

            trs.parent = parent;

            intCount++;
            counter = counter + 1.0f;
            LevelLoader.percentageLoaded = counter * invFactor;

            // Yields one frame every 100 meshes so the loading bar can redraw, but runs straight
            // through once loadComplete is already set.
            if (!LevelLoader.loadComplete && (intCount > 0 && intCount % 100 == 0)) {
                yield return null;
            }
        }

        LevelLoader.percentageLoaded = 1.0f;
        
        yield return new WaitForSeconds(0.25f);

        LevelLoader.CompleteLoad();
    }
}
