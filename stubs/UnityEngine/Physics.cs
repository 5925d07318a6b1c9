// Stand-in for the Unity engine (UnityEngine): plain physics — Rigidbody motion, box-shaped colliders, Raycast,
// OnTriggerEnter when an overlap with a trigger starts. Not Unity's code; only the members the game uses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public partial struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static partial class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore)
                ignoredLayers.Add(key);
            else
                ignoredLayers.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) =>
            ignoredLayers.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        // Nearest enabled collider of an active object whose world bounds the ray enters.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                // Each collider is tested only as its axis-aligned world box, so a rotated box or
                // a mesh can be hit where Unity, which tests the real shape, would miss it or
                // would report another point.
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.bounds.IntersectRay(ray, out float d) || d > best)
                    continue;
                best = d;
                found = true;
                hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d) };
            }
            return found;
        }

        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();

        static List<Collider> Colliders()
        {
            colliders.RemoveAll(c => c.destroyed);
            return colliders.FindAll(c => c.enabled && c.go.activeInHierarchy);
        }

        internal static void Reset()
        {
            touching.Clear();
            ignoredLayers.Clear();
            colliders.Clear();
            bodies.Clear();
        }

        // One fixed step: rigidbodies move; a rigidbody's collider that starts to overlap a trigger: OnTriggerEnter on both sides.
        internal static void Step(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            if (bodies.Count == 0)
            {
                touching.Clear();
                return;
            }
            // Unlike Unity, bodies only drift by velocity and gravity: solid colliders never push
            // each other apart, nothing rotates, and no OnCollision, OnTriggerStay or
            // OnTriggerExit message is ever sent.
            foreach (Rigidbody rb in bodies.ToArray())
                if (rb.go.activeInHierarchy)
                    rb.Move(dt);
            // pairs: a rigidbody's collider and another collider, one of them a trigger
            var mine = new List<(Collider c, Bounds b, Rigidbody rb)>();
            foreach (Rigidbody rb in bodies)
                if (rb.go.activeInHierarchy)
                    foreach (Collider c in rb.GetComponentsInChildren<Collider>())
                        if (c.enabled && c.attachedRigidbody == rb)
                            mine.Add((c, c.bounds, rb));
            bool anyTrigger = mine.Exists(x => x.c.isTrigger);
            var others = new List<(Collider c, Bounds b, Rigidbody rb)>();
            colliders.RemoveAll(c => c.destroyed);
            foreach (Collider c in colliders)
                if (c.enabled && (c.isTrigger || anyTrigger) && c.go.activeInHierarchy)
                    others.Add((c, c.bounds, c.attachedRigidbody));
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in mine)
                foreach (var b in others)
                    if (b.rb != a.rb && (a.c.isTrigger || b.c.isTrigger) && a.b.Intersects(b.b)
                        && !GetIgnoreLayerCollision(a.c.gameObject.layer, b.c.gameObject.layer))
                        now.Add(a.c.GetInstanceID() < b.c.GetInstanceID() ? (a.c, b.c) : (b.c, a.c));
            foreach (var pair in now)
                if (!touching.Contains(pair))
                {
                    Send(pair.Item1, pair.Item2);
                    Send(pair.Item2, pair.Item1);
                }
            touching = now;
        }

        // Unity sends it to the collider's object and to its rigidbody's object, disabled scripts included.
        static void Send(Collider self, Collider other)
        {
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject)
                targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
                        mb.Call(mb.Msgs.OnTriggerEnter, other);
        }
    }

    public partial class Rigidbody : Component
    {
        internal override void OnCreated() => Physics.bodies.Add(this);

        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;

        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
                return;
            float dt = Time.fixedDeltaTime;
            velocity += mode == ForceMode.Force ? force * (dt / mass)
                : mode == ForceMode.Acceleration ? force * dt
                : mode == ForceMode.Impulse ? force / mass : force;
        }

        /// <summary>
        /// The position is ignored here. Unity also adds the torque the force makes about the
        /// centre of mass, while this stub makes only the linear change that AddForce makes.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

        internal void Move(float dt)
        {
            if (isKinematic)
                return;
            if (useGravity)
                velocity += Physics.gravity * dt;
            transform.position += velocity * dt;
        }
    }

    public partial class Collider : Component
    {
        internal override void OnCreated() => Physics.colliders.Add(this);

        bool colliderEnabled = true;

        public bool enabled { get => colliderEnabled; set => colliderEnabled = value; }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => go.GetComponentInParent<Rigidbody>();

        // World-space box around the collider (its local box transformed, then axis-aligned).
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Matrix4x4 m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 e = local.extents;
                    b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                }
                return b;
            }
        }

        internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.zero);
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds() => new Bounds(center, size);
    }

    public partial class MeshCollider : Collider
    {
        public bool convex { get; set; }
        public Mesh sharedMesh { get; set; }
        internal override Bounds LocalBounds() => sharedMesh == null ? new Bounds(Vector3.zero, Vector3.zero) : sharedMesh.bounds;
    }
}
