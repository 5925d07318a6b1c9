/*
 * Splits this object's cube mesh into four quarter pieces around a local hit point and launches
 * them as physics bodies. Start caches the mesh and renderer, so Break must not run before Start.
 * Break builds four reshaped copies of the mesh in GenMesh. GenPiece turns each copy into a new
 * object with a rigidbody and convex collider and pushes it outward at the world hit position. It
 * then deactivates the cube.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hit : MonoBehaviour
{
    Mesh mesh;
    MeshRenderer meshRenderer;
    Material material;

    void Start() {
        mesh = GetComponent<MeshFilter> ().mesh;
        meshRenderer = GetComponent<MeshRenderer>();
        material = meshRenderer.material;
    }

    public void Break(Vector3 hitPoint, Vector3 hitPosition) {
        var meshes = GenMesh(mesh, hitPoint);
        GenPiece(meshRenderer, mesh, meshes, hitPosition);
    }
    /// <summary>
    /// Works only on a cube with vertex coordinates at exactly ±0.5, since vertices are matched by
    /// exact equality. Triangles and normals are reused unchanged for every piece.
    /// </summary>
    Mesh[] GenMesh(Mesh mesh,Vector3 hitPoint) {
        List<Vector3> Vs = new List<Vector3> (), 
            candidates1 = new List<Vector3> (),
            candidates2 = new List<Vector3> (),
            candidates3 = new List<Vector3> (),
            candidates4 = new List<Vector3> ();
        int[] triangles = mesh.GetTriangles (0);

        List < Vector3 > normals = new List<Vector3>();
        mesh.GetVertices (Vs);
        mesh.GetNormals (normals);
        foreach(Vector3 v in Vs)
        {
            candidates1.Add(v);
            candidates2.Add(v);
            candidates3.Add (v);
            candidates4.Add (v);
        }

        List<Vector3>[] cans = new List<Vector3>[] { candidates1, candidates2, candidates3, candidates4 };
        // The inner split lines are shared by all four pieces, so their cut edges meet. Each is
        // picked between -0.2 and 0.2.
        float roundValX = Random.Range(-0.2f, 0.2f), roundValY = Random.Range(-0.2f, 0.2f);
        // Each entry is the outer xy corner that its piece moves to the hit point (it keeps the
        // opposite quarter), in the same order as cans.
        Vector3[] axes = new Vector3[] { new Vector3(0.5f, 0.5f,0), new Vector3(-0.5f, 0.5f,0) ,
            new Vector3(0.5f,-0.5f,0),new Vector3(-0.5f,-0.5f,0) };
        int n = 0;
        foreach(List<Vector3> v in cans)
        {
            int vIndex = 0;
            foreach (Vector3 vs in Vs)
            {
                // Both z copies of the piece's outer corner move to the hit point. For axes (0.5,
                // 0.5) and a hit at (0.2, 0.3), the front and back corners at (0.5, 0.5) become
                // (0.2, 0.3).
                if (vs == new Vector3(axes[n].x, axes[n].y, 0.5f) || vs == new Vector3(axes[n].x, axes[n].y, -0.5f))
                {
                    v[vIndex] = new Vector3(hitPoint.x, hitPoint.y, vs.z);
                }
                else
                {
                    // Other vertices on the outer x face slide to the inner x split. Those on the
                    // outer y face slide to the inner y split.
                    if (vs.x == axes[n].x)
                    {
                        v[vIndex] = new Vector3(roundValX, vs.y, vs.z);
                    }
                    // When a vertex sits on both outer faces, the y move runs second and keeps the
                    // original x.
                    if (vs.y == axes[n].y)
                    {
                        v[vIndex] = new Vector3(vs.x, roundValY, vs.z);
                    }
                }
                vIndex++;
            }
            n++;
        }
        Mesh m1 = new Mesh (), m2 = new Mesh (), m3 = new Mesh (), m4 = new Mesh ();
        m1.SetVertices (candidates1);
        m1.SetTriangles (triangles, 0);
        m1.SetNormals (normals);
        m2.SetVertices (candidates2);
        m2.SetTriangles (triangles, 0);
        m2.SetNormals (normals);
        m3.SetVertices (candidates3);
        m3.SetTriangles (triangles, 0);
        m3.SetNormals (normals);
        m4.SetVertices (candidates4);
        m4.SetTriangles (triangles, 0);
        m4.SetNormals (normals);
        return new Mesh[] { m1,m2,m3,m4 };
    }
    List<GameObject> GenPiece(MeshRenderer meshRenderer, Mesh mesh, Mesh[] meshes,Vector3 hitPosition)
    {
        List<GameObject> gameObjects = new List<GameObject> ();
        // Each force is pushed at the piece with the same index. Every force has +z 50 plus a ±10
        // spread in x and y.
        Vector3[] forces = new Vector3[]
        {
            new Vector3(-10, -10, 50), new Vector3(10, -10, 50), new Vector3(-10, 10, 50), new Vector3(10, 10, 50)
        };
        int n = 0;
        foreach(Mesh m in meshes)
        {
            // 生成gameObject  并设置position和scale 并设置材质 并添加mesh组件 并添加rigidbody组件 并添加碰撞体
            GameObject piece = new GameObject("piece");
            piece.transform.position = transform.position;
            piece.transform.localScale = transform.localScale;
            piece.AddComponent<MeshRenderer>().material = meshRenderer.material;
            piece.AddComponent<MeshFilter>().mesh = m;

            gameObjects.Add(piece);

            Rigidbody rigidbody = piece.AddComponent<Rigidbody>();
            piece.AddComponent<MeshCollider>().convex = true;
            // Applied at the world hit point, the force also gives each piece spin.
            rigidbody.AddForceAtPosition(forces[n], hitPosition);
            n++;
        }
        // The original cube is hidden. Attack reactivates it with R.
        gameObject.SetActive(false);
        return gameObjects;
    }
}
