// The game's one scene, built in code: the main screen, the race world and the runner world, then
// blank placeholders for every inspector reference the builders left unset.
using UnityEngine;

public static class GameScene
{
    public static void Build()
    {
        MainScene.Build();
        RaceScene.Build();
        WoodScene.Build();
        foreach (GameObject root in EngineHost.Roots())
        {
            SceneKit.AutoFill(root);
        }
    }
}
