// The demo scripts (jobs 28-31) in their small scenes, and the example's command loop.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DemoTests
{
    [Fact]
    public void AttackBreaksThePlayerCubeIntoFourAndRBringsItBack()
    {
        // TestScene.Load builds the Attack scene. Holding D for 0.2 s and then J for 0.1 s is
        // enough to break the cube, which deactivates the original object.
        TestScene.Load(DemoScenes.Attack);
        GameObject cube = SceneKit.Find("Cube");
        Host.Hold(KeyCode.D, 0.2f);
        Host.Hold(KeyCode.J, 0.1f);
        Assert.False(cube.activeSelf);
        Rigidbody[] pieces = UnityEngine.Object.FindObjectsOfType<Rigidbody>();
        Assert.Equal(4, pieces.Length);
        // Every one of the four pieces must have forward (positive z) velocity and some sideways x
        // velocity.
        Assert.All(pieces, p => Assert.True(p.velocity.z > 0 && p.velocity.x != 0));
        // Apart from their common drift, each piece flies toward its own quarter.
        Vector3 drift = pieces.Aggregate(Vector3.zero, (s, p) => s + p.velocity) / 4;
        // Vector3.Scale multiplies component-wise, so a positive x and y means the piece's
        // velocity, less the mean drift, has the same signs as its mesh centre. For example, a
        // piece centred at (-0.25, 0.25) must move with x < 0 and y > 0 relative to the others.
        Assert.All(pieces, p => Assert.True(Vector3.Scale(p.velocity - drift, p.GetComponent<MeshFilter>().sharedMesh.bounds.center) is { x: > 0, y: > 0 }));
        // A 0.02 s hold of R is a press of about one frame, and it is enough to restore the cube.
        Host.Hold(KeyCode.R, 0.02f);
        Assert.True(cube.activeSelf);
        cube.GetComponent<MeshBreaker>().Break(new Vector3(0.1f, 0.2f, 0));
        Assert.False(cube.activeSelf);
        // The test takes the last MeshFilter that the search returns. It expects the hit point
        // (0.1, 0.2) to appear among that piece's vertices at z 0.5.
        GameObject piece = UnityEngine.Object.FindObjectsOfType<MeshFilter>().Last().gameObject;
        Assert.Contains(new Vector3(0.1f, 0.2f, 0.5f), piece.GetComponent<MeshFilter>().sharedMesh.vertices);
        Assert.NotNull(piece.GetComponent<Rigidbody>());
    }

    [Fact]
    public void GameCarTurnsTowardMinusZWhileSpaceIsHeldAndRReloads()
    {
        TestScene.Load(DemoScenes.GameCar);
        Rigidbody car = SceneKit.Find("Car").GetComponent<Rigidbody>();
        // After 1.5 s of holding Space, the car has turned to a yaw of 90° and moves at 10 units/s
        // along -z.
        Host.Hold(KeyCode.Space, 1.5f);
        Assert.Equal(90f, car.transform.eulerAngles.y, 1);
        Assert.Equal(new Vector3(0, 0, -10), car.velocity);
        // After Space is released, 1.5 s is enough for the car to turn back to a yaw of 0° and
        // move at 10 units/s along +x.
        EngineHost.Run(1.5f);
        Assert.Equal(0f, car.transform.eulerAngles.y, 1);
        Assert.Equal(new Vector3(10, 0, 0), car.velocity);
        // Setting -1 first means that the next assert can only pass if R really loaded level 0.
        EngineHost.LoadedLevel = -1;
        Host.Hold(KeyCode.R, 0.02f);
        Assert.Equal(0, EngineHost.LoadedLevel);
        // The test uses == rather than Assert.Null. Unity's overloaded == reports a destroyed
        // object as null even though the C# reference still exists.
        Assert.True(car == null);
        Assert.Equal(Vector3.zero, SceneKit.Find("Car").transform.position);
    }

    [Fact]
    public void AngleIsMeasuredFromTheSourceToTheTarget()
    {
        TestScene.Load(DemoScenes.Angle);
        AngleCalculator calculator = SceneKit.Find("AngleCalculator").GetComponent<AngleCalculator>();
        Assert.Equal(45f, calculator.angle, 1);
        calculator.targetObject.transform.position = new Vector3(2, 0, -3);
        // One frame is enough for the angle to follow the target, so the calculator works it out
        // again each frame.
        EngineHost.Frame();
        Assert.Equal(135f, calculator.angle, 1);
    }

    [Fact]
    public void PickupsSpinAndWhenEatenRiseGrowAndVanish()
    {
        TestScene.Load(DemoScenes.Rotate);
        Transform spinner = SceneKit.Find("RotateSelf").transform;
        // The readings fit a turn rate of 100°/s. The 0.1 s and 0.3 s runs below add 40°, so the
        // angle goes from 100° to 140°.
        Assert.Equal(100f, spinner.eulerAngles.y, 1);
        SceneKit.Find("Coin").GetComponent<CoinInScene>().Eat();
        SceneKit.Find("Diamond").GetComponent<DiamondInScene>().Eat();
        EngineHost.Run(0.1f);
        foreach (string name in new[] { "Coin", "Diamond" })
        {
            GameObject go = SceneKit.Find(name);
            // An eaten pickup stops colliding and spinning, then rises and grows during its
            // animation.
            Assert.False(go.GetComponent<BoxCollider>().enabled);
            Assert.False(go.GetComponent<RotateSelf>().enabled);
            Assert.True(go.transform.position.y > 1 && go.transform.localScale.x > 3);
        }
        EngineHost.Run(0.3f);
        // Within 0.4 s the animation has finished and both pickups have been destroyed.
        Assert.Null(SceneKit.Find("Coin"));
        Assert.Null(SceneKit.Find("Diamond"));
        Assert.Equal(140f, spinner.eulerAngles.y, 1);
    }

    [Fact]
    public void TheStartRunsTypedCommands()
    {
        var output = new StringWriter();
        // Console In and Out are saved and restored in finally, so that later tests get the real
        // console even if Main throws.
        TextReader oldIn = Console.In;
        TextWriter oldOut = Console.Out;
        Console.SetIn(new StringReader("show RotateSelf\nwait 0.5\nshow RotateSelf\nclick Coin\nquit\nshow Coin\n"));
        Console.SetOut(output);
        try
        {
            // A new temp file for the prefs keeps this run's save apart from any earlier one.
            Program.Main(new[] { "rotate", "--prefs", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs") });
        }
        finally
        {
            Console.SetIn(oldIn);
            Console.SetOut(oldOut);
        }
        string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        // Only echoed commands start with ">". The missing "show Coin" shows that quit stops the
        // reading of commands.
        Assert.Equal(new[] { "> show RotateSelf", "> wait 0.5", "> show RotateSelf", "> click Coin" }, lines.Where(l => l.StartsWith(">")));
        // The indices assume that each show prints one line and that wait prints none. That gives
        // lines[1] after the first show, lines[4] after the second, and lines[6] after the click.
        // At 100°/s, the 0.5 s wait turns 100° into 150°.
        Assert.Contains("RotateSelf: active position (0.00, 0.00, 0.00) euler (0.00, 100.00, 0.00)", lines[1]);
        Assert.Contains("euler (0.00, 150.00, 0.00)", lines[4]);
        Assert.Equal("error: Coin is not an interactable button", lines[6].Trim());
    }
}
