// The small scenes of the first commit's demo scripts: mesh breaking, the steered car, the angle
// meter, and spinning pickups.
using UnityEngine;

public static class DemoScenes
{
    // A cube tagged Player (Hit and MeshBreaker on it) and the attacker 5 units in front of it.
    public static void Attack()
    {
        // The cube needs a mesh assigned by hand, since a bare MeshFilter starts empty. Hit and
        // MeshBreaker are added in the same Go call, so the GetComponent lookups further down find
        // them.
        GameObject cube = SceneKit.Go("Cube", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider), typeof(Hit), typeof(MeshBreaker));
        cube.tag = "Player";
        cube.GetComponent<MeshFilter>().sharedMesh = CubeMesh();
        global::Attack attack = SceneKit.Add<global::Attack>("Attacker");
        attack.transform.position = new Vector3(0, 0, -5);
        // The attacker keeps references to the cube's own Hit and MeshBreaker, not copies. It sits
        // at z = -5, five units from the cube at the origin.
        attack.hit = cube.GetComponent<Hit>();
        attack.breaker = cube.GetComponent<MeshBreaker>();
    }

    public static void GameCar()
    {
        GameObject car = SceneKit.Go("Car", null, typeof(Rigidbody), typeof(BoxCollider), typeof(global::GameCar));
        global::GameCar gameCar = car.GetComponent<global::GameCar>();
        gameCar.m_rigidbody = car.GetComponent<Rigidbody>();
        // The Rigidbody came from Go, so GetComponent finds it. Gravity is turned off on it.
        gameCar.m_rigidbody.useGravity = false;
        gameCar.SpeedMax = 20;
        gameCar.maxSpeedRate = 0.5f;
        gameCar.speedRate = 10;
        gameCar.rotateSpeed = 90;
    }

    public static void Angle()
    {
        AngleCalculator calculator = SceneKit.Add<AngleCalculator>("AngleCalculator");
        calculator.forwardSource = SceneKit.Go("Source");
        calculator.targetObject = SceneKit.Go("Target");
        // The source is turned 45° about y, so its forward is about (0.707, 0, 0.707). The target
        // is 3 units straight along +z from it, so the angle between that forward and the
        // direction to the target is 45°.
        calculator.forwardSource.transform.position = new Vector3(2, 0, 0);
        calculator.forwardSource.transform.eulerAngles = new Vector3(0, 45, 0);
        calculator.targetObject.transform.position = new Vector3(2, 0, 3);
    }

    public static void Rotate()
    {
        SceneKit.Add<RotateSelf>("RotateSelf");
        // Coin sits at x = -2 and Diamond at x = +2, each with its own RotateSelf. A separate
        // RotateSelf object stays at the origin.
        SceneKit.Go("Coin", null, typeof(BoxCollider), typeof(RotateSelf), typeof(CoinInScene)).transform.position = new Vector3(-2, 0, 0);
        SceneKit.Go("Diamond", null, typeof(BoxCollider), typeof(RotateSelf), typeof(DiamondInScene)).transform.position = new Vector3(2, 0, 0);
    }

    // Unity's default cube: 4 vertices per face at ±0.5, with the face normals.
    static Mesh CubeMesh()
    {
        Vector3[] normals = { Vector3.forward, Vector3.back, Vector3.up, Vector3.down, Vector3.right, Vector3.left };
        var vertices = new Vector3[24];
        var faceNormals = new Vector3[24];
        var triangles = new int[36];
        for (int f = 0; f < 6; f++)
        {
            // u is n with its components shifted (x,y,z)→(y,z,x), which for an axis normal is
            // another axis at right angles. v = n × u completes the frame. Example: n = forward
            // (0,0,1) gives u = (0,1,0) and v = (-1,0,0).
            Vector3 n = normals[f], u = new Vector3(n.y, n.z, n.x), v = Vector3.Cross(n, u);
            for (int i = 0; i < 4; i++)
            {
                // The corners go i = 0: +u+v, 1: -u+v, 2: +u-v, 3: -u-v, and halving puts every
                // coordinate at ±0.5. Example: the forward face at i = 0 is
                // ((0,0,1)+(0,1,0)+(-1,0,0))·0.5 = (-0.5, 0.5, 0.5).
                vertices[f * 4 + i] = (n + (i % 2 == 0 ? u : -u) + (i < 2 ? v : -v)) * 0.5f;
                faceNormals[f * 4 + i] = n;
            }
            // The two triangles (0,2,1) and (1,2,3) cover the face's four corners. The face offset
            // f*4 maps them to that face's own vertices.
            int[] quad = { 0, 2, 1, 1, 2, 3 };
            for (int i = 0; i < 6; i++)
            {
                triangles[f * 6 + i] = f * 4 + quad[i];
            }
        }
        // Each face has its own four vertices, so each corner keeps that face's normal instead of
        // a shared one. Vertices are assigned before triangles, so every triangle index already
        // has a vertex.
        return new Mesh { vertices = vertices, normals = faceNormals, triangles = triangles };
    }
}
