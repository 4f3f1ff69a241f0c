/*
 * Adds mesh colliders to the children of this object, one per frame, feeding progress to
 * LevelLoader and calling CompleteLoad at the end. A child is skipped if its name starts with
 * Road, if it is listed in exceptions, or if it has no MeshFilter. Any other child gets a collider
 * from its own mesh, except children whose names start with Markers. From those, a new collision
 * mesh is built: the original vertices plus two raised strips along the left and right edges.
 * first and isFirst carry edge points from one Markers child to the next so consecutive pieces
 * join.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoadColliderMaker : MonoBehaviour {
    public PhysicMaterial material;
    /// <summary>
    /// These are heights above each marker vertex for the top and bottom of the generated strips;
    /// sideOffset pushes the strips outward along the left-right direction.
    /// </summary>
    public float highOffset = 4;
    public float sideOffset;
    public float lowOffset;
    public List<Transform> exceptions;
    /// <summary>
    /// Sets whether vertex 0 of a Markers mesh counts as a left vertex; the vertices are read as
    /// alternating left and right.
    /// </summary>
    public bool startLeft = true;

    void Start() {
        StartCoroutine(PrepareRoad());
    }

    IEnumerator PrepareRoad() {

        //Local vars
        MeshCollider col = null;
        Renderer ren = null;
        MeshFilter filter = null;
        Mesh mesh = null;
        Mesh newMesh = null;
        Vector3[] vertices = null;
        Vector3[] newVertices = null;
        // Entries 0 and 1 hold the last left low/high pair, and entries 2 and 3 the last right
        // low/high pair, saved for the next Markers child.
        Vector3[] first = new Vector3[4];
        Vector3 dir = Vector3.zero;
        Vector3 up = Vector3.up;
        Vector3 aux = Vector3.zero;
        int[] tris = null;
        int[] newTris = null;
        bool isLeft = startLeft;
        string childName = null;
        bool isFirst = true;

        //Construction
        Transform me = transform;
        // Every child counts toward progress, skipped or not: with 4 children the bar reads 0.25,
        // 0.5, 0.75 and then 1.
        float invFactor = 1.0f / me.childCount;
        float counter = 0.0f;
        foreach (Transform child in me) {
            childName = child.name;

            counter = counter + 1.0f;
            LevelLoader.percentageLoaded = counter * invFactor;

            //Road?
            if (childName.StartsWith("Road")) {
                //Ignore roads

            } else {
                //Check exceptions
                if (exceptions.Contains(child)) {
                    continue;
                }

                //Get mesh to get vertices
                filter = child.gameObject.GetComponent<MeshFilter>();
                if (filter == null) {
                    continue;
                }

                //Normal road
                if (!childName.StartsWith("Markers")) {
                    col = child.gameObject.AddComponent<MeshCollider>();
                    if (childName.StartsWith("SCcut")) {
                        col.material = material;
                    }

                    ren = child.renderer;
                    ren.castShadows = false;
                    ren.receiveShadows = false;

                    // Yields after each collider so the work spreads over frames; Road, exception
                    // and MeshFilter-less children pass without yielding.
                    yield return null;
                    continue;
                } 

                //Markers
                mesh = filter.mesh;
                newMesh = new Mesh();
                vertices = mesh.vertices;
                int lengthV = vertices.Length;
                // With startLeft true and an even count L, slots 0..L-1 hold the original
                // vertices, L..2L-1 the left strip and 2L..3L-1 the right strip.
                newVertices = new Vector3[lengthV * 4];
                isLeft = startLeft;

                for (int i = 0; i < lengthV; i++) {
                    //Old one
                    newVertices[i] = vertices[i];

                    if (isLeft) {
                        //Calc side offset
                        if (i + 1 < lengthV) {
                            // Points from the right partner to this vertex, so sideOffset pushes
                            // outward; the last vertex uses its previous neighbour instead.
                            dir = vertices[i] - vertices[i + 1];
                        } else {
                            dir = vertices[i] - vertices[i - 1];
                        }
                        dir.Normalize();

                        //storage right side
                        newVertices[i + lengthV] = vertices[i] + dir * sideOffset + up * highOffset;
                        newVertices[i + lengthV + 1] = vertices[i] + dir * sideOffset + up * lowOffset;

                        if (i == lengthV - 2) { //last one
                            first[1] = newVertices[i + lengthV];
                            first[0] = newVertices[i + lengthV + 1];
                        }

                        // For each Markers child after the first, vertex 2's pair is replaced by
                        // the previous child's saved left pair. The swap then trades slots L+3 and
                        // L+1, the low points of vertices 2 and 0 (with L=8, slots 11 and 9).
                        if (i == 2) { //second one (the first will be overwritten)
                            if (!isFirst) {
                                newVertices[i + lengthV] = first[1];
                                newVertices[i + lengthV + 1] = first[0];
                            }

                            aux = newVertices[i + lengthV + 1];

                            //Swap to triangulate correctly
                            newVertices[i + lengthV + 1] = newVertices[lengthV + 1];
                            newVertices[lengthV + 1] = aux;
                        }
                    } else {
                        //Calc side offset
                        if (i - 1 >= 0) {
                            dir = vertices[i] - vertices[i - 1];
                        } else {
                            dir = vertices[i] - vertices[i + 1];
                        }
                        dir.Normalize();

                        //storage right side
                        newVertices[i + lengthV * 2 - 1] = vertices[i] + dir * sideOffset + up * lowOffset;
                        newVertices[i + lengthV * 2] = vertices[i] + dir * sideOffset + up * highOffset;

                        // Later children take vertex 1's pair from the previous child's last right
                        // pair; otherwise the last vertex's pair is saved for the next child.
                        if (!isFirst && i == 1) {
                            newVertices[i + lengthV * 2 - 1] = first[2];
                            newVertices[i + lengthV * 2] = first[3];
                        } else if (i == lengthV - 1) {
                            first[2] = newVertices[i + lengthV * 2 - 1];
                            first[3] = newVertices[i + lengthV * 2];
                        }

                        // Trades slots 2L+2 and 2L, the low points of vertices 3 and 1.
                        if (i == 3) { //second one
                            aux = newVertices[i + lengthV * 2 - 1];

                            //Swap to triangulate correctly
                            newVertices[i + lengthV * 2 - 1] = newVertices[lengthV * 2];
                            newVertices[lengthV * 2] = aux;
                        }
                    }

                    isLeft = !isLeft;
                }

                isFirst = false;

                tris = mesh.triangles;
                int lengthT = tris.Length;
                newTris = new int[lengthT * 3];

                // Each copy reuses the original triangles with indices shifted into its block:
                // with L=8, index 5 becomes 13 and 21.
                for (int i = 0; i < lengthT; i++) {
                    newTris[i] = tris[i];
                    newTris[i + lengthT] = tris[i] + lengthV;
                    newTris[i + lengthT * 2] = tris[i] + lengthV * 2;
                }

                 newMesh.vertices = newVertices;
                 newMesh.triangles = newTris;

                 col = child.gameObject.AddComponent<MeshCollider>();
                 // The generated mesh is used only by the collider; the MeshFilter keeps the
                 // original markers mesh for rendering.
                 col.sharedMesh = newMesh;
                 col.material = material;

                 ren = child.renderer;
                 ren.castShadows = false;
                 ren.receiveShadows = false;
                 
                yield return null;
            }
        }

        //Loading bar stuff
        LevelLoader.percentageLoaded = 1.0f;

        yield return new WaitForSeconds(0.25f);

        LevelLoader.CompleteLoad();
    }
}
