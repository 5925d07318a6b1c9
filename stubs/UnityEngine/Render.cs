// Stand-in for the Unity engine (UnityEngine): meshes, renderers, materials, lights, cameras, sprites,
// canvases, particle systems. Not Unity's code; only the members the game uses. Nothing is drawn: these hold state.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.y >= a.y && p.z >= a.z && p.x <= b.x && p.y <= b.y && p.z <= b.z;
        }
    }

    public partial struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    /// <summary>One submesh only: the submesh arguments are accepted and ignored.</summary>
    public partial class Mesh : Object
    {
        List<Vector3> verts = new List<Vector3>();
        List<Vector3> norms = new List<Vector3>();
        List<int> tris = new List<int>();
        internal MeshFilter owner;

        public Vector3[] vertices { get { return verts.ToArray(); } set { verts = new List<Vector3>(value ?? new Vector3[0]); } }
        public Vector3[] normals { get { return norms.ToArray(); } set { norms = new List<Vector3>(value ?? new Vector3[0]); } }
        public int[] triangles { get { return tris.ToArray(); } set { tris = new List<int>(value ?? new int[0]); } }

        public void GetVertices(List<Vector3> list) { list.Clear(); list.AddRange(verts); }
        public void GetNormals(List<Vector3> list) { list.Clear(); list.AddRange(norms); }
        public void GetTriangles(List<int> list, int submesh) { list.Clear(); list.AddRange(tris); }
        public int[] GetTriangles(int submesh) { return tris.ToArray(); }
        public void SetVertices(List<Vector3> list) { verts = new List<Vector3>(list); }
        public void SetNormals(List<Vector3> list) { norms = new List<Vector3>(list); }
        public void SetTriangles(int[] list, int submesh) { tris = new List<int>(list); }
        public void SetTriangles(List<int> list, int submesh) { tris = new List<int>(list); }

        public void Clear()
        {
            verts.Clear();
            norms.Clear();
            tris.Clear();
        }

        /// <summary>Always computed from the vertices.</summary>
        public Bounds bounds
        {
            get
            {
                if (verts.Count == 0)
                    return new Bounds();
                Vector3 a = verts[0], b = verts[0];
                foreach (Vector3 v in verts)
                {
                    a = Vector3.Min(a, v);
                    b = Vector3.Max(b, v);
                }
                return new Bounds((a + b) * 0.5f, b - a);
            }
        }

        /// <summary>Appends every instance's mesh moved by its matrix (when useMatrices) into this one mesh.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true, bool hasLightmapData = false)
        {
            Clear();
            // mergeSubMeshes and hasLightmapData are ignored, so all triangles land in the single
            // list. With mergeSubMeshes false, Unity instead makes one submesh per instance.
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null)
                    continue;
                Mesh m = ci.mesh;
                int start = verts.Count;
                foreach (Vector3 v in m.verts)
                    verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                for (int i = 0; i < m.verts.Count; i++)
                    norms.Add(i >= m.norms.Count ? Vector3.zero : useMatrices ? ci.transform.MultiplyVector(m.norms[i]).normalized : m.norms[i]);
                foreach (int t in m.tris)
                    tris.Add(start + t);
            }
        }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.name = name + " Instance";
            m.verts = new List<Vector3>(verts);
            m.norms = new List<Vector3>(norms);
            m.tris = new List<int>(tris);
            return m;
        }
    }

    /// <summary>As in Unity, mesh gives this filter its own copy of a shared mesh (or a new empty mesh when none).</summary>
    public partial class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                    sharedMesh = new Mesh();
                else if (!ReferenceEquals(sharedMesh.owner, this))
                    sharedMesh = sharedMesh.Copy();
                sharedMesh.owner = this;
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                if (value != null)
                    value.owner = this;
            }
        }
    }

    public partial class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader, even a name no shader has, where Unity returns null. Each
        /// call gives a different object.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public partial class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        internal Renderer owner;

        public Material()
        {
        }

        public Material(Shader shader) : this()
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            shader = source.shader;
        }
    }

    /// <summary>As in Unity, material gives this renderer its own copy ("name (Instance)") of the shared
    /// material; sharedMaterial gives the asset itself.</summary>
    public partial class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[0];

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }

        public Material material
        {
            get
            {
                if (mats.Length == 0)
                    mats = new Material[1];
                return Own(0);
            }
            set
            {
                sharedMaterial = value;
                if (value != null)
                    value.owner = this;
            }
        }

        Material Own(int i)
        {
            if (mats[i] == null)
                mats[i] = new Material();
            else if (!ReferenceEquals(mats[i].owner, this))
                mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
            mats[i].owner = this;
            return mats[i];
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public partial class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
    }

    /// <summary>A blank picture: rect 100x100 unless set.</summary>
    public partial class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);
    }

    public partial class Canvas : Behaviour
    {
    }

    /// <summary>interactable/blocksRaycasts are honoured by Button.OnPointerClick for the buttons under it.</summary>
    public partial class CanvasGroup : Behaviour
    {
        float a = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        public float alpha { get { return a; } set { a = Mathf.Clamp01(value); } }
    }

    /// <summary>No particles: Play does nothing.</summary>
    public partial class ParticleSystem : Component
    {
        public void Play(bool withChildren = true)
        {
        }
    }
}
