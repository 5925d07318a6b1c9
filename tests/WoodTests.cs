/*
 * Exercises the runner mini-game as xUnit tests that drive the loaded scene with simulated clicks,
 * touches and frame steps, then check the scene objects, saved prefs and static data. Load resets
 * static state, seeds Unity's random generator, loads the scene and stores the Course component in
 * the shared field that each test then reads. StartRace and RunUntil build on it: the first passes
 * the start panels and the second advances frames until a condition holds. Each test calls Load
 * first, because the field and the static resets depend on it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using woodman;
using Xunit;

// Runner mini-game (jobs 24-27) through the scene the example builds.
public class WoodTests
{
    /// <summary>
    /// Set only by Load, so it stays null in a test that skips Load.
    /// </summary>
    Course course;

    void Load()
    {
        // Static fields survive from one test to the next, so they are reset before the scene
        // loads and reads them.
        Course.isAddSpeed = false;
        CompletePanel.ClearAll();
        // Seeded before the scene loads, so any random choices made during startup repeat on every
        // run.
        UnityEngine.Random.InitState(3);
        TestScene.Load();
        course = SceneKit.Find("Course").GetComponent<Course>();
    }

    // Main start button, the special-start panel, then its video or normal start; the race starts.
    void StartRace(bool video)
    {
        // The waits are 0.6 s for the special-start panel to appear and 2.8 s for the title and Go
        // phase; the first test sees the race become active within 2.6 s of the click.
        Host.Click("Canvas/MainPanel/startBtn");
        EngineHost.Run(0.6f);
        Host.Click("Canvas/MainPanel/SpecialStartPanel/Root/" + (video ? "VideoStart" : "NormalStart"));
        EngineHost.Run(2.8f);
    }

    /// <summary>
    /// Checks done before each frame, so it returns at once without stepping if the condition
    /// already holds. It calls done once more at the end, so the result reflects the last frame
    /// run. With a FrameTime of 0.02, a 2 s limit allows at most 100 frames.
    /// </summary>
    bool RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += EngineHost.FrameTime)
        {
            EngineHost.Frame();
        }
        return done();
    }

    [Fact]
    public void StartShowsWorldTitleAndCountdown()
    {
        Load();
        Assert.False(course.gameObject.activeSelf);
        Host.Click("Canvas/MainPanel/startBtn");
        EngineHost.Run(0.6f);
        Assert.True(SceneKit.Find("Canvas/MainPanel/SpecialStartPanel").activeSelf);
        Host.Click("Canvas/MainPanel/SpecialStartPanel/Root/NormalStart");
        // The course becomes active on the click itself, before any frame runs.
        Assert.True(course.gameObject.activeSelf);
        EngineHost.Run(0.6f);
        Assert.True(course.preGameLevelTitleText.gameObject.activeSelf);
        Assert.False(course.titleSceneObject.activeSelf);
        Assert.True(course.gameSceneObject.activeSelf);
        Assert.Equal("关卡 1", course.preGameLevelTitleText.text);
        Assert.Equal("Go", course.preGameGoText.text);
        Assert.Equal(0f, SceneKit.Find("Canvas/MainPanel").GetComponent<CanvasGroup>().alpha);
        Assert.True(RunUntil(() => course.raceActive, 2f));
        // Once the race is active, the level title sits at the second point of its path.
        Assert.Equal(course.preGameLevelTitleTextPath[1].position, course.preGameLevelTitleText.transform.position);
        // Each wait starts only after the previous one returns, so these lines check that the
        // signs come on in the order 3, 2, 1.
        Assert.True(RunUntil(() => course.wall.green3Sign.activeSelf, 3f));
        Assert.True(RunUntil(() => course.wall.green2Sign.activeSelf, 2f));
        Assert.True(RunUntil(() => course.wall.green1Sign.activeSelf, 2f));
        // A normal start gives a forward force of 12, and a video start gives 25 (see the next
        // test).
        Assert.Equal(12f, course.players[0].forwardForce.z);
    }

    [Fact]
    public void RedLightSendsBackWhoMoves()
    {
        Load();
        StartRace(false);
        Player human = course.players[0];
        float start = human.transform.position.z;
        Host.Touch(1f);
        Assert.True(human.transform.position.z > start + 8f);
        Assert.True(course.raceProgressBar.slider.value > 0.1f);
        float ai = course.players[1].transform.position.z;
        // Touch held into the red light: the guard's cone catches the human (the phone buzzes).
        AndroidJavaObject.Calls.Clear();
        Input.touchCount = 1;
        Assert.True(RunUntil(() => human.state == PlayerState.GoingBack, 5f));
        Input.touchCount = 0;
        Assert.Contains("performHapticFeedback(1)", AndroidJavaObject.Calls);
        // The AI runner keeps moving while the human is sent back.
        Assert.True(course.players[1].transform.position.z > ai);
        // Nobody runs while the guard looks, a runner sent back early (P3) included.
        Assert.False(RunUntil(() => Array.Exists(course.players, p => p.state == PlayerState.Going), 1.5f));
        // The human ends back at the starting z, compared to 2 decimal places.
        Assert.Equal(start, human.transform.position.z, 2);
        // Stopping the cycle while the guard looks ends its look.
        Assert.True(course.wall.visionOn);
        course.wall.StopCycle();
        Assert.False(course.IsVisionOn());
    }

    [Fact]
    public void FinishPaysByPlaceAndNextStartRunsNextLevel()
    {
        Load();
        StartRace(true);
        Assert.Equal(25f, course.players[0].forwardForce.z);
        Input.touchCount = 1;
        Assert.True(RunUntil(() => course.players[0].state == PlayerState.Finished, 4f));
        Input.touchCount = 0;
        // One more frame after the finish, before the finish order and the panel are checked.
        EngineHost.Frame();
        Assert.Same(course.players[0], course.finishOrder[0]);
        Assert.True(course.players[0].crown.activeSelf);
        Assert.True(course.winText.gameObject.activeInHierarchy);
        CompletePanel panel = SceneKit.Find("Canvas/CompletePanel").GetComponent<CompletePanel>();
        Assert.True(panel.gameObject.activeSelf);
        Assert.True(panel.ranks[0].GetChild(6).gameObject.activeSelf);
        Assert.Equal("15", panel.RewardText.text);
        // Finishing advanced the saved sublevel from its default of 1 to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("current_sublevel", 1));
        EngineHost.Run(5f);
        Assert.True(course.victoryPage.gameObject.activeSelf);
        Assert.True(course.endProgressBar.nextButton.gameObject.activeSelf);
        Assert.Equal(1f / 3f, course.endProgressBar.slider.value, 3);
        Assert.Equal(course.finishOrder[1].playername, panel.ranks[1].GetChild(2).GetComponent<Text>().text);
        Assert.Equal("第1名", course.finishNumberText.text);
        decimal gems = GameData.Instance.diamondsNum;
        Host.Click("Canvas/CompletePanel/AwardBtn");
        EngineHost.Run(0.5f);
        Assert.Equal(gems + 5, GameData.Instance.diamondsNum);
        Assert.False(panel.gameObject.activeSelf);
        Assert.False(course.gameObject.activeSelf);
        Assert.Equal(1f, SceneKit.Find("Canvas/MainPanel").GetComponent<CanvasGroup>().alpha);
        StartRace(false);
        Assert.Equal("关卡 2", course.preGameLevelTitleText.text);
        // The next race keeps the progress slider at one third, read through its source bar.
        Assert.Equal(1f / 3f, course.endProgressBar.source.slider.value, 3);
        Assert.False(course.victoryPage.gameObject.activeSelf);
        Assert.Equal(12f, course.players[0].forwardForce.z);
        // 4th place pays nothing: only Skip and Back.
        CompletePanel.names.AddRange(new[] { "甲", "乙", "丙", "" });
        panel.OnEnter();
        Assert.False(panel.awardADBtn.activeSelf);
        Assert.True(panel.SkipBtn.activeSelf && panel.BackBtn.activeSelf);
    }

    [Fact]
    public void WidgetsKeepStateAndEmit()
    {
        Load();
        // Starts the mini-game directly and skips the main-menu start button.
        WoodGameController.Instance.StartWoodGame();
        EngineHost.Run(0.1f);
        SceneKit.Find("Course/UI/Title/NameField").GetComponent<InputField>().onEndEdit.Invoke("Bob");
        Host.Click("Course/UI/Title/GenderToggle");
        ProgressBar bar = SceneKit.Find("Course/UI/Game/PreGamePage/LevelProgress").GetComponent<ProgressBar>();
        course.gameSceneObject.SetActive(true);
        EngineHost.Run(0.1f);
        // Three progress steps bring the slider back to 0 and set the level text to 3.
        for (int i = 0; i < 3; i++)
        {
            bar.OnProgress();
        }
        Assert.Equal(0f, bar.slider.value);
        Assert.Equal("3", bar.level2Text.text);
        course.victoryPage.Present();
        EngineHost.Run(0.1f);
        Host.Click("Course/UI/Game/VictoryPage/EndProgress/NextButton");
        Assert.False(course.victoryPage.gameObject.activeSelf);

        // A new session sees what was kept.
        EngineHost.LoadScene(GameScene.Build);
        WoodGameController.Instance.StartWoodGame();
        EngineHost.Run(0.1f);
        Assert.Equal("Bob", SceneKit.Find("Course/UI/Title/NameField").GetComponent<InputField>().text);
        Assert.Equal("Bob", NameCreater.GetPlayerName());
        Assert.True(SceneKit.Find("Course/UI/Title/GenderToggle/Male").activeSelf);
        Assert.False(SceneKit.Find("Course/UI/Title/GenderToggle/Female").activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("current_level", 1));
    }
}
