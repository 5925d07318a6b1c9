/*
 * Builds the runner mini-game's whole object tree in code and wires each new object into a field
 * of Course or of the object that needs it. Build creates the Course root with its event
 * listeners, the title and race UI, the camera and race settings, the start and end pieces, three
 * level templates, the runner template and the guard wall. It then switches the root off and calls
 * BuildCompletePanel. BuildCompletePanel hangs the result panel under "Canvas" instead of the
 * Course root, so that panel is not switched off with the course. Toggle and Btn are helpers used
 * only inside this class.
 */
using UnityEngine;
using UnityEngine.UI;
using woodman;
using static SceneKit;

/// <summary>
/// The runner mini-game: the inactive "Course" world (title, pages, start/end pieces, level
/// templates, runner template, guard wall), its controller "WoodGame", and CompletePanel under
/// "Canvas". The special-start panel is MainPanel's (MainScene).
/// </summary>
public static class WoodScene
{
    /// <summary>
    /// The root is switched off only at the very end, so every component is added and configured
    /// first. The Course and all its children are inactive once Build returns.
    /// </summary>
    public static void Build()
    {
        GameObject root = Go("Course");
        Course course = root.AddComponent<Course>();
        // Each event name gets its own CourseListener component on the root, so three listeners
        // are added here. Adding a name twice would give that event two listeners.
        foreach (string e in new[] { "home_start_button_tapped", "player_player_finish", "finish_next_button_tapped" })
        {
            root.AddComponent<CourseListener>().e = e;
        }
        // The WoodGame controller is a separate object and reaches the course only through this
        // reference.
        Add<WoodGameController>("WoodGame").course = course;
        Transform ui = Go("UI", root.transform, typeof(Canvas)).transform;

        // Title: the name field and the gender and vibration toggles
        course.titleSceneObject = Go("Title", ui);
        // The name field stores its text under the key "player_name" and starts with the default
        // set on the next lines.
        TextField nameField = Go("NameField", course.titleSceneObject.transform, typeof(InputField)).AddComponent<TextField>();
        nameField.key = "player_name";
        nameField.value = "我";
        // Both toggles take their states in argument order, so states[1] is "Female" for gender
        // and "On" for vibration.
        Toggle("GenderToggle", course.titleSceneObject.transform, "player_gender", "Male", "Female");
        Toggle("VibToggle", course.titleSceneObject.transform, "vib_on", "Off", "On");

        // Race pages
        course.gameSceneObject = Go("Game", ui);
        Transform game = course.gameSceneObject.transform;
        course.preGamePage = Go("PreGamePage", game);
        Transform pre = course.preGamePage.transform;
        course.preGameLevelTitleText = Add<Text>("LevelTitle", pre);
        // Two marker transforms are stored as the level title's path. TitleFrom sits 800 units
        // left of TitleTo, and both are at a height of 300.
        course.preGameLevelTitleTextPath = new[] { Go("TitleFrom", pre).transform, Go("TitleTo", pre).transform };
        course.preGameLevelTitleTextPath[0].localPosition = new Vector3(-800, 300, 0);
        course.preGameLevelTitleTextPath[1].localPosition = new Vector3(0, 300, 0);
        course.preGameGoText = Add<Text>("Go", pre);
        course.preGameGoText.text = "Go";
        course.tutText = Go("Tut", pre);
        // The tutorial object starts hidden.
        course.tutText.SetActive(false);
        // The pre-game bar reads its level and sublevel from the keys "current_level" and
        // "current_sublevel", and both counts are set to 1.
        ProgressBar bar = Go("LevelProgress", pre, typeof(Slider)).AddComponent<ProgressBar>();
        bar.levelKey = "current_level";
        bar.sublevelKey = "current_sublevel";
        bar.levelNum = 1;
        bar.sublevelNum = 1;
        course.raceProgressBar = Add<SimpleProgressBar>("RaceProgress", game);
        course.raceProgressBar.slider = course.raceProgressBar.gameObject.AddComponent<Slider>();

        course.victoryPage = Add<Page>("VictoryPage", game);
        Transform victory = course.victoryPage.transform;
        course.winText = Add<Text>("WinText", game);
        course.finishNumberText = Add<Text>("FinishNumber", victory);
        course.victoryText = Add<SnazText>("VictoryText", victory);
        EndProgressBar end = course.endProgressBar = Add<EndProgressBar>("EndProgress", victory);
        // The end bar gets the pre-game ProgressBar built above as its source.
        end.source = bar;
        end.slider = end.gameObject.AddComponent<Slider>();
        end.grayColor = Color.gray;
        end.orangeColor = new Color(1f, 0.5f, 0f);
        // The end bar has two level texts and two circles, each added as a child of the bar.
        end.texts = new[] { Add<Text>("Level1", end.transform), Add<Text>("Level2", end.transform) };
        end.circles = new[] { Add<Image>("Circle1", end.transform), Add<Image>("Circle2", end.transform) };
        // This array is sized to three before the loop fills Triangle1 to Triangle3.
        end.triangles = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            end.triangles[i] = Add<Image>("Triangle" + (i + 1), end.transform);
        }
        end.nextButton = Go("NextButton", end.transform, typeof(Button), typeof(Image)).GetComponent<Button>();
        // The Next button carries a ButtonEmit with the key "finish_next".
        end.nextButton.gameObject.AddComponent<ButtonEmit>().buttonKey = "finish_next";
        // The victory page is switched off inside the game page, which is also switched off.
        // Turning on the game page alone therefore still leaves the victory page hidden.
        course.victoryPage.gameObject.SetActive(false);
        course.gameSceneObject.SetActive(false);

        // Race settings and camera
        course.playerSeparation = 1.5f;
        // The runners' start distance and height are measured from the start piece. Runners are
        // spread 1.5 units apart, per playerSeparation above.
        course.playerZDistFromStart = 2f;
        course.playerVertDistFromStart = 0.5f;
        course.cam = Add<Camera>("Cam", root.transform);
        // The camera is tilted 20 degrees down around x. The follow offset sits higher and further
        // back than the start offset: 6 up and 10 back instead of 4 up and 8 back.
        course.cam.transform.eulerAngles = new Vector3(20, 0, 0);
        course.camStartOffset = new Vector3(0, 4, -8);
        course.camFollowOffset = new Vector3(0, 6, -10);
        course.camFollowAmount = 0.1f;

        // Start and end pieces (the finish line moves with the end); level templates 60, 70, 80 long
        course.startObject = Go("Start", root.transform);
        // StartSpan0 stays at the local origin and StartSpan1 is placed 5 units along +z, so the
        // start piece spans 5 units.
        course.startSpan = new[] { Go("StartSpan0", course.startObject.transform), Go("StartSpan1", course.startObject.transform) };
        course.startSpan[1].transform.localPosition = new Vector3(0, 0, 5);
        course.endObject = Go("End", root.transform);
        course.endSpan = new[] { Go("EndSpan0", course.endObject.transform), Go("EndSpan1", course.endObject.transform) };
        // EndSpan1 is placed 10 units along +z from EndSpan0.
        course.endSpan[1].transform.localPosition = new Vector3(0, 0, 10);
        course.finishLine = Go("FinishLine", course.endObject.transform);
        course.levelTemplates = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            Level level = Add<Level>("Level" + (i + 1), root.transform);
            level.span = new[] { Go("Span0", level.transform), Go("Span1", level.transform) };
            // Span0 stays at the template's local origin, so Span1's z offset gives the template's
            // length. For i = 2 the offset is 60 + 20, which is 80.
            level.span[1].transform.localPosition = new Vector3(0, 0, 60 + 10 * i);
            course.levelTemplates[i] = level.gameObject;
            // Each template is switched off as soon as it is built.
            level.gameObject.SetActive(false);
        }

        // Runner template: personas 0 (male) and 1 (female)
        Player player = Add<Player>("PlayerTemplate", root.transform);
        player.gameObject.AddComponent<WoodManShadow>();
        player.course = course;
        // The forward force acts along +z, the same axis along which the spans are laid out.
        player.forwardForce = new Vector3(0, 0, 12);
        player.personas = new[] { Go("Persona0", player.transform), Go("Persona1", player.transform) };
        course.playerTemplate = player.gameObject;

        // Guard wall: signs, monitor cone with its two prongs
        course.wall = Add<Wall>("Wall", root.transform);
        course.wall.course = course;
        // The wall's mesh object is stored on the course rather than on the Wall component.
        course.wallObject = Go("WallMesh", course.wall.transform, typeof(MeshRenderer));
        course.wall.monitor = Go("Monitor", course.wall.transform, typeof(MeshFilter), typeof(MeshRenderer));
        // Both prongs are children of the monitor, so they follow its transform.
        course.wall.monitorProngs = new[] { Go("Prong0", course.wall.monitor.transform).transform, Go("Prong1", course.wall.monitor.transform).transform };

        // Fluff
        course.confettis = new[] { Go("Confetti0", root.transform), Go("Confetti1", root.transform) };
        // Floor colours, danger colours and floor materials each have three entries, the same
        // count as the level templates.
        course.floorColors = new[] { new Color(0.9f, 0.8f, 0.6f), new Color(0.6f, 0.8f, 0.9f), new Color(0.7f, 0.9f, 0.6f) };
        course.dangerColors = new[] { Color.red, new Color(1f, 0.4f, 0f), new Color(0.8f, 0f, 0.8f) };
        course.floorMats = new[] { new Material(), new Material(), new Material() };
        course.names = new[] { "小明", "阿强", "大壮", "小红", "小雨" };
        root.SetActive(false);

        BuildCompletePanel();
    }

    /// <summary>
    /// Creates a button with one child object per state name, created in argument order. The
    /// toggle's value starts at 1 for every toggle built here.
    /// </summary>
    static void Toggle(string name, Transform parent, string key, params string[] states)
    {
        ToggleButton toggle = Go(name, parent, typeof(Button), typeof(Image)).AddComponent<ToggleButton>();
        toggle.key = key;
        toggle.value = 1;
        toggle.states = new GameObject[states.Length];
        for (int i = 0; i < states.Length; i++)
        {
            toggle.states[i] = Go(states[i], toggle.transform);
        }
    }

    static void BuildCompletePanel()
    {
        // The panel is parented to the transform of whatever Find returns for "Canvas", so that
        // object must exist when Build runs.
        CompletePanel panel = Add<CompletePanel>("CompletePanel", Find("Canvas").transform);
        // Each Btn call stores the button's GameObject in the panel field through the out
        // parameter. It returns the Button so the panel method can be attached to it.
        Btn("AwardADBtn", panel, out panel.awardADBtn).onClick.AddListener(panel.ADAward);
        Btn("AwardBtn", panel, out panel.awardBtn).onClick.AddListener(panel.GetAward);
        Btn("SkipBtn", panel, out panel.SkipBtn).onClick.AddListener(panel.Jump);
        Btn("BackBtn", panel, out panel.BackBtn).onClick.AddListener(panel.Back);
        // Five rank rows are built. Each row's index i becomes the displayed place i + 1.
        panel.ranks = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            // A row: 0 place, 1 avatar, 2 name, 3-5 decoration, 6 the "me" mark
            Transform rank = Go("Rank" + (i + 1), panel.transform).transform;
            string[] parts = { "Place", "Avatar", "Name", "Bg", "Frame", "Star", "Me" };
            foreach (string part in parts)
            {
                if (part == "Name" || part == "Place")
                {
                    // Only Place and Name get Text components. Place shows the row's rank, so i =
                    // 0 gives "1", and Name starts empty.
                    Add<Text>(part, rank).text = part == "Place" ? (i + 1).ToString() : "";
                }
                else
                {
                    Go(part, rank);
                }
            }
            panel.ranks[i] = rank;
            // Each row starts hidden, and the whole panel is hidden after the loop.
            rank.gameObject.SetActive(false);
        }
        panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The panel fields hold GameObjects while callers need the Button, so the object goes out
    /// through go and the Button is returned.
    /// </summary>
    static Button Btn(string name, CompletePanel panel, out GameObject go)
    {
        go = Go(name, panel.transform, typeof(Button), typeof(Image));
        return go.GetComponent<Button>();
    }
}
