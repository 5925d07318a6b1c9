/*
 * Turns this cube into a single quarter piece that falls by gravity. The piece's outer corner
 * moves to the hit point and the rest is trimmed to the lower-left quadrant. Break builds the
 * mesh, spawns the piece and hides the cube. Start must run first to cache the mesh and renderer.
 */
using System.Collections.Generic;
using UnityEngine;
public class MeshBreaker : MonoBehaviour
{
    Mesh mesh;
    MeshRenderer meshRenderer;

    void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        meshRenderer = GetComponent<MeshRenderer>();
    }

    public void Break(Vector3 hitPoint)
    {
        GenPiece(GenMesh(mesh, hitPoint), meshRenderer);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Like Hit.GenMesh but for one piece and without random offsets. Vertices are matched by exact
    /// equality against a unit cube at ±0.5.
    /// </summary>
    Mesh GenMesh(Mesh mesh, Vector3 hitPoint)
    {
        List<Vector3> Vs = new List<Vector3>();
        List<Vector3> candidates1 = new List<Vector3>();
        int[] triangles = mesh.GetTriangles(0);

        List<Vector3> normals = new List<Vector3>();
        mesh.GetVertices(Vs);
        mesh.GetNormals(normals);
        foreach(Vector3 v in Vs)
        {
            candidates1.Add(v);
        }

        int n = 0;
        foreach(Vector3 v in Vs)
        {
            // Both z copies of the (0.5, 0.5) corner go to the hit point. A hit at (0.2, 0.3) puts
            // that corner at (0.2, 0.3).
            if(v == new Vector3(0.5f,0.5f,0.5f) || v == new Vector3(0.5f, 0.5f, -0.5f)){
                candidates1[n] = new Vector3(hitPoint.x, hitPoint.y, v.z);
            }
            else
            {
                // Other vertices on the +x face move to x 0 and those on the +y face to y 0. That
                // leaves the lower-left quarter. For a vertex on both, the y move runs second and
                // keeps the original x.
                if(v.x == 0.5f)
                {
                    candidates1[n] = new Vector3(0, v.y, v.z);
                }
                if(v.y == 0.5f)
                {
                    candidates1[n] = new Vector3(v.x, 0, v.z);
                }
            }
            n++;
        }

        Mesh meshT = new Mesh ();
        meshT.SetVertices (candidates1);
        meshT.SetTriangles (triangles, 0);
        meshT.SetNormals (normals);
        return meshT;
    }

    /// <summary>
    /// The piece gets the cube's position and scale but no force. It falls only under the
    /// rigidbody's gravity.
    /// </summary>
    GameObject GenPiece(Mesh pieceMesh, MeshRenderer meshRender)
    {
        GameObject piece = new GameObject("piece");
        piece.transform.position = transform.position;
        piece.transform.localScale = transform.localScale;
        piece.AddComponent<MeshRenderer>().material = meshRender.material;
        piece.AddComponent<MeshFilter>().mesh = pieceMesh;
        piece.AddComponent<Rigidbody>();
        piece.AddComponent<MeshCollider>().convex = true;
        return piece;
    }
}
