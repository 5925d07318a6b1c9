/*
 * Builds the race world in code and wires it to objects MainScene already made. It finds the
 * CarGameController with FindObjectOfType and Canvas with GameObject.Find, so MainScene.Build must
 * run first. Prefab templates go under RacePrefabs, which is hidden before anything is added to
 * it. One road material is shared by the map, the road pieces and ColorHelper. The race panels
 * under Canvas come out inactive. For GuidePanel, only the anim1Objs stay active inside it.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The race world: the road builder and its road prefabs, the car and its camera, the AI car, the
/// music bars, the endless challenge with its weather, the light, and the race panels under "Canvas".
/// Prefabs are kept under the inactive "RacePrefabs" (their clones are made active).
/// </summary>
public static class RaceScene
{
    public static void Build()
    {
        Transform prefabs = Go("RacePrefabs").transform;
        prefabs.gameObject.SetActive(false);
        // The map renderer, every road piece and ColorHelper.roadMaterial all hold this one
        // Material instance.
        Material roadMat = new Material(Shader.Find("Standard"));

        MapCreater map = Add<MapCreater>("MapCreater");
        map.gameObject.AddComponent<MeshFilter>();
        map.gameObject.AddComponent<MeshRenderer>().sharedMaterial = roadMat;
        map.gameObject.AddComponent<MeshCollider>();
        foreach (string name in new[] { "lu01", "lu02", "lu03", "EndPoint" })
        {
            // A road piece: 12 x 12 from its pivot along +x and -z, scaled to its grid.
            GameObject piece = Go(name, prefabs, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
            // Each piece gets an empty mesh. Its size comes only from the collider.
            piece.GetComponent<MeshFilter>().sharedMesh = new Mesh();
            piece.GetComponent<MeshRenderer>().sharedMaterial = roadMat;
            // A centre of (6, -0.5, -6) and size (12, 1, 12) span x 0..12, y -1..0 and z -12..0,
            // so the top face is level with the pivot.
            piece.GetComponent<BoxCollider>().center = new Vector3(6, -0.5f, -6);
            piece.GetComponent<BoxCollider>().size = new Vector3(12, 1, 12);
            map.objs.Add(piece);
        }
        // Index 3 is EndPoint, given the loop's order.
        map.objs[3].AddComponent<EndPoint>();

        GameObject car = Go("CarParent", null, typeof(CarController), typeof(Rigidbody), typeof(BoxCollider));
        // The car body is kinematic. Its collider is 2 wide, 1 high and 4 long.
        car.GetComponent<Rigidbody>().isKinematic = true;
        car.GetComponent<BoxCollider>().size = new Vector3(2, 1, 4);
        Transform body = Go("Car", car.transform).transform;
        // Two front points at x = ±0.6, 0.5 up and 2 forward of the body.
        Go("Front1", body).transform.localPosition = new Vector3(-0.6f, 0.5f, 2);
        Go("Front2", body).transform.localPosition = new Vector3(0.6f, 0.5f, 2);
        car.SetActive(false);
        map.carRoot = car;

        Camera cam = Add<Camera>("RaceCamera");
        map.carCam = cam.gameObject.AddComponent<GameCameraFllow>();
        map.carCam.followTarget = car.transform;

        GameObject ai = Go("AICar", prefabs, typeof(CarControllerAI));
        map.aiCarPrefab = ai;

        map.musicEff = Add<MusicEff>("MusicEff");
        map.musicEff.musicPrefabLeft = Go("MusicBarLeft", prefabs);
        map.musicEff.musicPrefabRight = Go("MusicBarRight", prefabs);

        // Reuses an active object named "Directional Light" if there is one. Otherwise it makes
        // one with a Light.
        GameObject lightObj = GameObject.Find("Directional Light") ?? Go("Directional Light", null, typeof(Light));
        CarChallengeControl challenge = Add<CarChallengeControl>("CarChallenge");
        challenge.dirLight = lightObj.GetComponent<Light>();
        challenge.cam = cam;
        challenge.lightPrefab = Go("CarLight", prefabs, typeof(Light));
        Transform weather = Go("Weather").transform;
        // The order is Rain, Snow, Wind, and Lightning sits under Rain at index 0.
        challenge.weatherObjs = new[] { Go("Rain", weather), Go("Snow", weather), Go("Wind", weather) };
        Lightning lightning = Add<Lightning>("Lightning", challenge.weatherObjs[0].transform);
        lightning.startValue = 1;
        lightning.endValue = 3;
        lightning.singletime = 0.3f;
        // The curve rises from 0 to 1 at half time and falls back to 0 at 1.
        lightning.curve = new AnimationCurve(new Keyframe { time = 0, value = 0 }, new Keyframe { time = 0.5f, value = 1 }, new Keyframe { time = 1, value = 0 });
        foreach (GameObject w in challenge.weatherObjs)
        {
            w.SetActive(false);
        }

        // Far from the one-car road, so the two never meet.
        EndLessMapCreater endless = Add<EndLessMapCreater>("EndLessMapCreater");
        // The endless challenge starts 1000 units along z.
        endless.transform.position = new Vector3(0, 0, 1000);
        endless.carChallenge = challenge;
        endless.coinPrefab = Pickup<CoinInScene>("Coin", prefabs);
        endless.diamondPrefab = Pickup<DiamondInScene>("Diamond", prefabs);
        endless.endPointPrefab = Go("EndTrigger", prefabs, typeof(BoxCollider), typeof(EndPoint));
        endless.endPointPrefab.GetComponent<BoxCollider>().isTrigger = true;

        ColorHelper colors = Add<ColorHelper>("ColorHelper");
        colors.cam = cam;
        colors.roadMaterial = roadMat;
        colors.skyColors = new[] { new Color(0.5f, 0.8f, 1f), new Color(1f, 0.8f, 0.6f), new Color(0.6f, 1f, 0.8f), new Color(0.8f, 0.7f, 1f) };
        colors.roadColors = new[] { Color.gray, new Color(0.6f, 0.5f, 0.4f), new Color(0.4f, 0.5f, 0.4f), new Color(0.5f, 0.4f, 0.6f) };

        // This finds the controller MainScene created. If none exists, it is null and the next
        // line throws.
        CarGameController controller = Object.FindObjectOfType<CarGameController>();
        controller.mapCreater = map;
        controller.colorHelper = colors;

        // Canvas must exist and be active here, or Find returns null and the next line throws.
        Transform canvas = GameObject.Find("Canvas").transform;
        GamePanel game = Add<GamePanel>("GamePanel", canvas);
        game.TimerTxt = Add<Text>("TimerTxt", game.transform);
        game.grogressTxt = Add<Text>("ProgressTxt", game.transform);
        game.continuePanel = Go("ContinuePanel", game.transform);
        game.continueTimerImg = Add<Image>("TimerImg", game.continuePanel.transform);
        game.continueTimerTxt = Add<Text>("TimerTxt", game.continuePanel.transform);
        game.continueBtn = Add<Button>("ContinueBtn", game.continuePanel.transform);
        game.continueBtn.onClick.AddListener(game.ContinueBtnClick);
        game.NoContinue = Add<Button>("NoContinue", game.continuePanel.transform);
        game.continuePanel.SetActive(false);
        game.gameObject.SetActive(false);

        Add<ClgResultPanel>("ClgResultPanel", canvas).gameObject.SetActive(false);

        // The GuidePanel is added after CanvasGroup, Image and Animation, so its GetComponent
        // lookups find them.
        GuidePanel guide = Go("GuidePanel", canvas, typeof(CanvasGroup), typeof(Image), typeof(Animation)).AddComponent<GuidePanel>();
        guide.Cg = guide.GetComponent<CanvasGroup>();
        guide.img = guide.GetComponent<Image>();
        guide.anim = guide.GetComponent<Animation>();
        guide.playBtn = Add<Button>("PlayBtn", guide.transform);
        guide.playBtn.onClick.AddListener(guide.PlayBtnClick);
        guide.anim1Objs = new[] { guide.playBtn.gameObject, Go("Hand", guide.transform) };
        guide.anim2Objs = new[] { Go("Road", guide.transform), Go("TipBg", guide.transform), Go("Finger", guide.transform), Go("StartBtn", guide.transform, typeof(Button)) };
        // Index 3 of anim2Objs is StartBtn, the only one of the four created with a Button.
        Button start = guide.anim2Objs[3].GetComponent<Button>();
        start.onClick.AddListener(guide.GamePlayBtnClick);
        foreach (GameObject o in guide.anim2Objs)
        {
            o.SetActive(false);
        }
        guide.gameTipTxt = Add<Text>("GameTipTxt", guide.transform);
        guide.gameObject.SetActive(false);
        controller.guidePanel = guide;
    }

    static GameObject Pickup<T>(string name, Transform parent) where T : Component
    {
        GameObject go = Go(name, parent, typeof(T), typeof(RotateSelf), typeof(BoxCollider));
        // Pickups are 3 × 3 × 3 triggers.
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.GetComponent<BoxCollider>().size = new Vector3(3, 3, 3);
        return go;
    }
}
