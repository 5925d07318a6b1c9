// Shared by the test files: a fresh save, the SDK switches at their defaults, the scene loaded
// (the game's by default) and run for 1 s, as the example starts it.
using System;
using System.IO;
using UnityEngine;

public static class TestScene
{
    public static void Load(Action build = null)
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        SdkSettings.AdsOn = true;
        SdkSettings.Channel = "default";
        EngineHost.LoadScene(build ?? GameScene.Build);
        EngineHost.Run(1f);
    }
}
