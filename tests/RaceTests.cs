// Jobs 18-23 (the car races) and the mended race slips, through the scene the example builds.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests start races from the built game scene and run them with EngineHost time, using Space
/// holds to steer.
/// </summary>
public class RaceTests
{
    static void Load(int level = 1, int guide = GuideStep.guide_buy_end)
    {
        TestScene.Load(() =>
        {
            PlayerPrefs.SetInt("IsGuide", guide);
            GameScene.Build();
        });
        // The level is set after Build, so it only affects the races started later.
        GameData.Instance.currentLevelID = level;
    }

    static MapCreater Map => CarGameController.Instance.mapCreater;
    static GameObject Car => Map.carRoot;
    static GamePanel Game => (GamePanel)UIManager.Instance.GetPanel(PanelType.GamePanel);
    static bool Shown(string path) => SceneKit.Find(path).activeInHierarchy;
    static string Tip => TipManager.ins.tipText.text;

    static void StartOneCarRace()
    {
        // StarGame builds the road and places the car. GamePanel.OnEnter then starts the
        // countdown, which is why the timer reads "3".
        Map.StarGame();
        Game.OnEnter();
    }

    // Level 1's road: the car starts 2.4 s after GamePanel opens and meets the first corner 2.5 s
    // later; holding 2.3 s takes it down the -z stretch, letting go turns it back onto +x.
    static void Steer()
    {
        // 4.9 s is the 2.4 s start delay plus the 2.5 s to the first corner.
        EngineHost.Run(4.9f);
        Host.Hold(KeyCode.Space, 2.31f);
    }

    [Fact]
    public void OneCarRaceIsWonBySteeringAndPaysTheLevelsDiamonds()
    {
        Load();
        StartOneCarRace();
        Assert.Equal("3", Game.TimerTxt.text);
        Steer();
        EngineHost.Run(0.5f);
        Assert.Equal(90f, Car.transform.eulerAngles.y, 1);
        EngineHost.Run(4f);
        // At the finish, the camera stops 9 units short of finishPos on x.
        Assert.Equal(Map.finishPos.x, Map.carCam.transform.position.x + 9, 1);
        EngineHost.Run(2.5f);
        Assert.True(Shown("Canvas/ClgResultPanel"));
        Assert.Equal(2, GameData.Instance.currentLevelID);
        Host.Click("Canvas/ClgResultPanel/rewardBtn");
        // Winning level 1 moves the player to level 2. The reward adds 5 diamonds (10 → 15) and
        // hands back to a fully visible main panel.
        Assert.Equal(15, GameData.Instance.diamondsNum);
        Assert.False(Shown("Canvas/GamePanel"));
        Assert.Equal(1f, ((MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel)).mainCG.alpha);
    }

    [Fact]
    public void MultiplayerRaceIsLockedBelowLevelTenThenRunsAgainstAiCars()
    {
        Load(9);
        Host.Click("Canvas/MainPanel/multiplayerBtn");
        Assert.Equal("暂未解锁", Tip);
        Assert.False(Shown("Canvas/GamePanel"));

        GameData.Instance.currentLevelID = 10;
        // The fixed seed makes the AI cars repeat the same race, so that steering wins first
        // place.
        UnityEngine.Random.InitState(3);
        Host.Click("Canvas/MainPanel/multiplayerBtn");
        Assert.True(Shown("Canvas/GamePanel"));
        CarControllerAI[] ais = UnityEngine.Object.FindObjectsOfType<CarControllerAI>();
        Assert.Equal(5, ais.Length);
        Steer();
        EngineHost.Run(7f);
        Assert.Equal("第1名", Tip);
        Assert.Equal(1, GameData.Instance.multLevelFinishTimes);
        // First place adds 2 diamonds (10 → 12) and one finish, and it moves the multiplayer level
        // to 2.
        Assert.Equal(12, GameData.Instance.diamondsNum);
        Assert.Equal(2, GameData.Instance.currentMultLevelID);
        Assert.False(Shown("Canvas/GamePanel"));
    }

    [Fact]
    public void ContinueAfterAFallPutsTheCarBackAndATimeoutEndsTheRace()
    {
        Load();
        StartOneCarRace();
        // Without steering, the progress text shows 10% to 99% and the car then falls off at the
        // first corner.
        EngineHost.Run(4f);
        Assert.Matches("^[1-9][0-9]%$", Game.grogressTxt.text);
        EngineHost.Run(2.5f);
        Assert.True(Shown("Canvas/GamePanel/ContinuePanel"));
        Assert.False(Car.activeSelf);
        Assert.Equal("3", Game.continueTimerTxt.text);

        EngineHost.Run(2f);
        Host.Click("Canvas/GamePanel/ContinuePanel/ContinueBtn");
        // Continuing through the ad leaves the time scale at 1, hides the panel and puts the car
        // back on one of the map's safe points.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("Canvas/GamePanel/ContinuePanel"));
        Assert.True(Car.activeSelf);
        Vector3 back = Car.transform.position;
        Assert.Contains(back, Map.safePoints);
        EngineHost.Run(0.5f);
        // Within 0.5 s the car is driving again, more than 5 units further along +x.
        Assert.True(Car.transform.position.x > back.x + 5);
        Assert.Matches("%$", Game.grogressTxt.text);

        // With ads off the video fails: time runs on and the countdown ends the race.
        EngineHost.Run(3f);
        Assert.True(Shown("Canvas/GamePanel/ContinuePanel"));
        SdkSettings.AdsOn = false;
        Host.Click("Canvas/GamePanel/ContinuePanel/ContinueBtn");
        Assert.Equal(1f, Time.timeScale);
        // When the video fails, the car stays hidden. The countdown then ends the race as a fail,
        // and the level stays at 1.
        Assert.False(Car.activeSelf);
        EngineHost.Run(3.5f);
        Assert.False(Shown("Canvas/GamePanel"));
        Assert.Equal("挑战失败", Tip);
        Assert.Equal(1, GameData.Instance.currentLevelID);
    }

    [Fact]
    public void EndlessChallengePicksUpRecyclesAndEndsOnAFall()
    {
        Load(29);
        Host.Click("Canvas/MainPanel/challengBtn");
        Assert.Equal("暂未解锁", Tip);

        GameData.Instance.currentLevelID = 30;
        Host.Click("Canvas/MainPanel/challengBtn");
        // Level 30 unlocks the endless run, and starting it leaves 2 tries.
        Assert.Equal(2, GameData.Instance.challengTimes);
        EndLessMapCreater endless = EndLessMapCreater.Instance;
        Camera sky = endless.carChallenge.cam;
        Color day = sky.backgroundColor;
        GameObject first = endless.mapRoot[0];
        EngineHost.Run(5.5f);
        // After 5.5 s the first road segment has been destroyed. New ones keep four segments
        // alive, and 2 diamonds and some coins have been picked up.
        Assert.True(first == null);
        Assert.Equal(4, endless.mapRoot.Count);
        Assert.Equal(2, endless.getDiamond);
        Assert.True(endless.getCoin > 0);

        EngineHost.Run(1.5f);
        Assert.True(Shown("Canvas/ClgResultPanel"));
        // The fall ends the run with a saved distance of 60.
        Assert.Equal(60, PlayerPrefs.GetFloat("ChallengDistance"), 0);
        double coins = GameData.Instance.coinNum;
        Host.Click("Canvas/ClgResultPanel/doubleBtn");
        // Double pays twice the run's coins. Diamonds end at 14, up from 10.
        Assert.Equal(coins + 2 * (double)endless.getCoin, GameData.Instance.coinNum);
        Assert.Equal(14, GameData.Instance.diamondsNum);

        // The first segment passed brought night; the next weather brings the day sky back.
        Assert.Equal(Color.black, sky.backgroundColor);
        endless.UpdateWeather();
        EngineHost.Run(1.1f);
        Assert.Equal(day, sky.backgroundColor);

        // A one-car win after the run pays the level's diamonds and no coins of the run.
        coins = GameData.Instance.coinNum;
        CarGameController.Instance.GameSuccess();
        Host.Click("Canvas/ClgResultPanel/rewardBtn");
        // GameSuccess pays the level's reward only. The endless run's coins are not paid again.
        Assert.Equal(coins, GameData.Instance.coinNum);
    }

    [Fact]
    public void WeatherComesFromLevelThirtyAndMusicBarsOnMeizu()
    {
        Load(29);
        StartOneCarRace();
        CarChallengeControl weather = EndLessMapCreater.Instance.carChallenge;
        EngineHost.Run(1.5f);
        // Below level 30 the weather light stays off and the music bars get no points.
        Assert.False(weather.light1.gameObject.activeSelf);
        Assert.Empty(Map.musicEff.PointList);

        GameData.Instance.currentLevelID = 30;
        StartOneCarRace();
        EngineHost.Run(1.5f);
        Assert.True(weather.light1.gameObject.activeSelf);
        // From level 30 the light is parented to the car and the directional light turns black.
        Assert.Equal(Car.transform, weather.light1.parent);
        Assert.Equal(Color.black, weather.dirLight.color);

        GameData.Instance.currentLevelID = 35;
        // Level 35 on the meizu channel adds a weather object, a lightning timer and music-bar
        // points.
        SdkSettings.Channel = "meizu";
        StartOneCarRace();
        EngineHost.Run(1.5f);
        Assert.True(weather.weatherObjs[0].activeInHierarchy);
        Assert.True(TimerManager.IsHaveTimer("LightningTimer"));
        Assert.NotEmpty(Map.musicEff.PointList);
        float intensity = weather.dirLight.intensity;
        // The loop waits up to 600 frames for a lightning flash to change the light. Within 0.7 s
        // the intensity must return to its earlier value.
        for (int i = 0; i < 600 && weather.dirLight.intensity == intensity; i++)
        {
            EngineHost.Frame();
        }
        Assert.NotEqual(intensity, weather.dirLight.intensity);
        EngineHost.Run(0.7f);
        Assert.Equal(intensity, weather.dirLight.intensity);
    }

    [Fact]
    public void DriveGuideOffersARetryAfterAFailAndEndsOnSuccess()
    {
        Load(guide: 0);
        GuidePanel guide = SceneKit.Find("Canvas/GuidePanel").GetComponent<GuidePanel>();
        Assert.True(guide.gameObject.activeSelf);
        Host.Click("Canvas/GuidePanel/PlayBtn");
        // While the drive guide runs, Host.Click throws when it is aimed at the main buy button.
        Assert.Throws<InvalidOperationException>(() => Host.Click("Canvas/MainPanel/buyCatrItem"));
        EngineHost.Run(1.6f);
        Host.Click("Canvas/GuidePanel/StartBtn");
        // Without steering, the guided race fails within 11 s. The guide then plays its animation
        // again and offers StartBtn.
        EngineHost.Run(11f);
        Assert.False(Shown("Canvas/GamePanel"));
        Assert.True(guide.anim.isPlaying);
        Assert.True(Shown("Canvas/GuidePanel/StartBtn"));

        Host.Click("Canvas/GuidePanel/StartBtn");
        // The retry puts the car back at the map's start position.
        Assert.Equal(Map.startPos, Car.transform.position);
        Steer();
        EngineHost.Run(7f);
        Assert.False(guide.gameObject.activeSelf);
        // Winning the guided race ends the drive guide at step drive_step5 and moves the player to
        // level 2.
        Assert.Equal(GuideStep.guide_drive_step5, PlayerPrefs.GetInt("IsGuide"));
        Assert.True(Shown("Canvas/ClgResultPanel"));
        Assert.Equal(2, GameData.Instance.currentLevelID);
    }
}
