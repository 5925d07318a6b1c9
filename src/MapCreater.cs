/*
 * Builds a race track from table data, places the player car on it and, in multiplayer, AI
 * opponents, then respawns cars that leave the road. CreateRoad looks up a roadData row, resolves
 * its Block columns into grid groups, lays every grid out in sequence with _create, then merges
 * the child meshes into this object's mesh and collider with CombineMesh. _create also fills the
 * shared lists the rest of the class reads: roadObjs for start and finish positions,
 * roadCornerList for turn geometry and the first road width, and safePoints for respawning.
 * StarGame and MultiPlayStarGame tear down the previous track with DestroyRoads before rebuilding,
 * so they must run before SureCarStart, MultiSureStart or any continue call. ContinueGame and
 * MultiAIContinue move a car to the safe point nearest its lastLeavePos and, in the flashing
 * weather mode, blink it before restarting.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Expects a MeshFilter and MeshRenderer on this same object, since CombineMesh writes the merged
/// track into them, plus an assigned musicEff that DestroyRoads clears on every rebuild.
/// </summary>
public class MapCreater : MonoBehaviour
{
    /// <summary>
    /// Every placed piece in layout order, including the square filler inserted at each turn; the
    /// finish marker is always added last, so StarGame reads the final two entries as the end of
    /// the track.
    /// </summary>
    public List<GameObject> roadObjs = new List<GameObject>();
    /// <summary>
    /// One parent per grid group plus the final End object; destroying these in DestroyRoads takes
    /// their child pieces with them.
    /// </summary>
    public List<GameObject> roadParents = new List<GameObject>();
    /// <summary>
    /// Respawn positions collected on straight pieces running along +x; the continue methods pick
    /// the one nearest a car's lastLeavePos.
    /// </summary>
    public List<Vector3> safePoints = new List<Vector3>();
    /// <summary>
    /// Turns in layout order. Because lastDir starts at -1 for each build, the first grid always
    /// produces an entry, so index 0 holds the first piece's position and width.
    /// </summary>
    public List<RoadCorner> roadCornerList = new List<RoadCorner>();
    public GameObject carRoot;
    public GameCameraFllow carCam;
    public List<GameObject> objs;
    /// <summary>
    /// Prefab lookup by GameObject name, built in Start; a duplicate name in objs makes
    /// Dictionary.Add throw.
    /// </summary>
    public Dictionary<string, GameObject> objsDic;

    /// <summary>
    /// Static, so it is shared by all instances and survives scene reloads; -1 means not yet seeded
    /// from RoadID.
    /// </summary>
    private static int _RoadID = -1;
    public int RoadID = 1;

    private roadData m_roadData;
    public bool AutioNext;

    private CarController car;
    public Vector3 startPos;
    public Vector3 finishPos;
    private int normalModelWeatherType; //0正常,1闪现

    /// <summary>
    /// Maps a multiplayer difficulty level to a ten-entry pool of AI grade letters, so each
    /// letter's share of the pool is its chance of being drawn.
    /// </summary>
    private Dictionary<int, List<char>> multiLevelDifficultyDic = new Dictionary<int, List<char>>();

    public GameObject aiCarPrefab;
    private List<CarControllerAI> aiCarList = new List<CarControllerAI>();

    /// <summary>
    /// Grades drawn for the current race; entry i goes to AI car i.
    /// </summary>
    private List<char> selectMultiDifDic;

    void Start()
    {
        // The lookup must exist before CreateRoad, because _create instantiates pieces by name
        // from objsDic.
        objsDic = new Dictionary<string, GameObject>();
        foreach (var obj in objs)
        {
            objsDic.Add(obj.name, obj);
        }
        // With AutioNext set, the track is built immediately from the shared static ID, and
        // TestLoad bumps that ID after ten seconds so a later build uses the next road.
        if (AutioNext)
        {
            StartCoroutine(TestLoad());
            if (_RoadID == -1)
            {
                _RoadID = RoadID;
            }
            CreateRoad(_RoadID);
        }
        // Keys run only 1 to 5; CreateAICar indexes the dictionary directly with
        // multLevelDifficulty, so any other value throws KeyNotFoundException.
        multiLevelDifficultyDic.Clear();
        multiLevelDifficultyDic.Add(1, new List<char> { 'C', 'C', 'C', 'C', 'C', 'D', 'D', 'D', 'D', 'D' }); //AI 50%C  50%D
        multiLevelDifficultyDic.Add(2, new List<char> { 'B', 'B', 'C', 'C', 'C','C', 'D', 'D', 'D', 'D' }); //AI 20%B  40%C 40%D
        multiLevelDifficultyDic.Add(3, new List<char> { 'A', 'A', 'B', 'B', 'B', 'C', 'C', 'C', 'C', 'C' }); //20%A  30%B 50%C
        multiLevelDifficultyDic.Add(4, new List<char> { 'A', 'A', 'A', 'B', 'B', 'B', 'B', 'B', 'B', 'B' }); //30%A 70%B
        multiLevelDifficultyDic.Add(5, new List<char> { 'S', 'A', 'A', 'B', 'B', 'B', 'B', 'B', 'B', 'B' }); //10%S 20%A 70%B
    }

    /// <summary>
    /// The increment affects only a later build that reads _RoadID, not the track already created
    /// in Start.
    /// </summary>
    IEnumerator TestLoad()
    {
        yield return new WaitForSeconds(10);
        _RoadID++;
    }

    void Update()
    {
    }

    public void CreateRoad(int roadID)
    {
        // A fresh list on each call, so groups from the previous road never carry over; for an
        // unknown ID it stays empty and nothing is built.
        m_gridGroup = new List<gridgroupData>();

        m_roadData = Table<roadData>.Find(roadID);
        if (m_roadData == null)
        {
            Debug.Log("没有这条路:" + roadID);
            return;
        }
        // Order matters: grids are resolved before layout, and layout must create the child pieces
        // before CombineMesh gathers their meshes.
        Initgridgroup();
        _create();
        CombineMesh();
        StartCoroutine(DelayShow());

    }

    IEnumerator DelayShow()  // 延迟显示汽车（防止车掉入地下）
    {
        // StarGame and MultiPlayStarGame activate carRoot right away, so this delayed activation
        // mainly matters for the AutioNext path in Start.
        yield return new WaitForSeconds(0.1f);
        carRoot.gameObject.SetActive(true);
    }

    List<gridgroupData> m_gridGroup;
    /// <summary>
    /// Reads properties Block1 to Block30 of the road row by reflection, in order, so the track
    /// follows column order. A zero ID is an empty slot and an ID with no gridgroupData row is
    /// skipped silently; only the surviving groups, each with its grids initialised, reach _create.
    /// </summary>
    private void Initgridgroup()
    {
        for(int i=1;i<=30;i++)
        {
            int id =  (int)m_roadData.GetType().GetProperty("Block" + i).GetValue(m_roadData,null);
            if (id == 0)//默认为0
            {
                continue;
            }
            else
            {
                gridgroupData m_gridGroupData = Table<gridgroupData>.Find(id);
                if (m_gridGroupData != null)
                {
                    m_gridGroupData.InitGrids();
                    m_gridGroup.Add(m_gridGroupData);
                }
            }
        }
        Debug.Log("m_gridGroup.Count:"+ m_gridGroup.Count);
    }

    /// <summary>
    /// 单人模式下开始游戏
    /// </summary>
    public Vector3 StarGame()
    {
        // Single-player entry point: rebuilds the track for currentLevelID, places the player at
        // the start and derives the finish heading. It needs two entries in roadObjs and one in
        // roadCornerList, which any road with at least one grid provides, since _create adds the
        // finish marker and the first grid records a corner.
        DestroyRoads();
        CreateRoad(GameData.Instance.currentLevelID);
        CarGameController.Instance.colorHelper.LoadEnvironment(m_roadData.sceneColor);
        normalModelWeatherType = EndLessMapCreater.Instance.carChallenge.NormalModelWeather(GameData.Instance.currentLevelID);
        carRoot.SetActive(true);
        Debug.Log(roadObjs[0].transform.localScale.z * 12f);
        // Offsets from the first piece's origin by 12 along x and half its scaled z-extent along
        // -z, the ×12 matching the /12 used for square pieces in _create. Example: scale.z 2 gives
        // 2 × 12 × 0.5 = 12, so the car sits 12 units back along z and 0.1 up.
        startPos = roadObjs[0].transform.position + new Vector3(12f, 0.1f, -roadObjs[0].transform.localScale.z * 12f * 0.5f); //车的坐标还是要在格子整数点
        carRoot.transform.position = startPos;
        carCam.Init();
        car = carRoot.GetComponent<CarController>();
        car.GameReady(GameModel.normal);
        car.continueTimes = 2;

        // The last entry is the finish marker and the one before it the final road piece; both get
        // the same half-extent z offset, so their difference shows which axis the track ends
        // along.
        Vector3 finalPos1 = roadObjs[roadObjs.Count - 1].transform.position + new Vector3(0, 0, -roadObjs[roadObjs.Count - 1].transform.localScale.z * 12f * 0.5f);
        Vector3 finalPos2 = roadObjs[roadObjs.Count - 2].transform.position + new Vector3(0, 0, -roadObjs[roadObjs.Count - 2].transform.localScale.z * 12f * 0.5f);
        Vector3 dit = finalPos1 - finalPos2;

        finishPos = finalPos1;
        // Example: a difference of (30, 0, -4) has |x| 30 > |z| 4, so the finish angle is 90; an
        // exact tie falls through to 180.
        if (Mathf.Abs(dit.x) > Mathf.Abs(dit.z))  //当x方向差距大时  旋转90度
        {
            car.finishAngle = 90f;
        }
        else  //当z方向差距大时  旋转180度
        {
            car.finishAngle = 180f;
        }
        Debug.Log("终点角度：" + car.finishAngle);
        ((GamePanel)UIManager.Instance.GetPanel(PanelType.GamePanel)).InitProgress(startPos, finishPos, carRoot.transform, GameModel.OnePerson);
        Debug.Log("多人模式路面宽度：" + roadCornerList[0].roadWidth);

        // Returns the first piece's origin, not startPos.
        return roadObjs[0].transform.position;
    }

    public void MultiPlayStarGame()
    {
        // Multiplayer counterpart of StarGame: same rebuild and finish heading, but the player
        // goes onto layer 13 and AI cars are spawned from roadCornerList[0].roadWidth, which is
        // the first piece's width.
        DestroyRoads();
        CreateRoad(GameData.Instance.currentMultLevelID);
        CarGameController.Instance.colorHelper.LoadEnvironment(m_roadData.sceneColor);
        carRoot.SetActive(true);
        Debug.Log(roadObjs[0].transform.localScale.z * 12f);
        startPos = roadObjs[0].transform.position + new Vector3(12f, 0.1f, -roadObjs[0].transform.localScale.z * 12f * 0.5f); //车的坐标还是要在格子整数点
       
        carRoot.transform.position = startPos;
        // Layer 13 is set on the root here and passed to UtilTools.SetLayer below; CreateAICar
        // later disables collisions within layer 13, so the player and AI cars pass through each
        // other.
        carRoot.layer = 13;
        carCam.Init();
        car = carRoot.GetComponent<CarController>();
        car.GameReady(GameModel.Multiplayer);
        normalModelWeatherType = EndLessMapCreater.Instance.carChallenge.NormalModelWeather(GameData.Instance.currentMultLevelID);
        car.continueTimes = 2;
        UtilTools.SetLayer(car.gameObject, 13);

        Vector3 finalPos1 = roadObjs[roadObjs.Count - 1].transform.position + new Vector3(0, 0, -roadObjs[roadObjs.Count - 1].transform.localScale.z * 12f * 0.5f);
        Vector3 finalPos2 = roadObjs[roadObjs.Count - 2].transform.position + new Vector3(0, 0, -roadObjs[roadObjs.Count - 2].transform.localScale.z * 12f * 0.5f);
        Vector3 dit = finalPos1 - finalPos2;     

        finishPos = finalPos1;
        //当x方向差距大时  旋转90度
        if (Mathf.Abs(dit.x) > Mathf.Abs(dit.z))  
        {
            car.finishAngle = 90f;
        }
        else  //当z方向差距大时  旋转180度
        {
            car.finishAngle = 180f;
        }
        Debug.Log("终点角度：" + car.finishAngle);
        ((GamePanel)UIManager.Instance.GetPanel(PanelType.GamePanel)).InitProgress(startPos, finishPos, carRoot.transform, GameModel.Multiplayer);
        Debug.Log("多人模式路面宽度：" + roadCornerList[0].roadWidth);
        // 产生AI
        CreateAICar(roadCornerList[0].roadWidth); 
    }


    /// <summary>
    /// 产生AI车
    /// </summary>
    /// <param name="roadwidth"></param>
    private void CreateAICar(float roadwidth)
    {
        // Only the list is reset here; the previous AI objects are destroyed in DestroyRoads,
        // which MultiPlayStarGame calls first.
        aiCarList.Clear();

        // Difficulty moves by one per race from multLevelFinishTimes and is not clamped here, so
        // it must stay within the 1 to 5 keys of multiLevelDifficultyDic.
        if (GameData.Instance.multLevelFinishTimes >= 2)  //大于2超越AI
        {
            GameData.Instance.multLevelDifficulty++;
        }
        if (GameData.Instance.multLevelFinishTimes <= -1)  //小于-1
        {
            GameData.Instance.multLevelDifficulty--;
        }

        // One car per two units of width minus one, kept within 2 to 10, with the odd car on the
        // left. Example: width 12 gives 12 / 2 - 1 = 5 cars, 2 right and 3 left; width 4 gives 1,
        // clamped up to 2.
        int carCount = (int)(roadCornerList[0].roadWidth / 2f) - 1;
        carCount = Mathf.Clamp(carCount, 2, 10);
        int rightCarCount = carCount / 2;
        int leftCarCount = carCount - rightCarCount;

        // Indexed by i below, so the returned list needs at least carCount entries.
        selectMultiDifDic = MyExtension.GetRandomList(multiLevelDifficultyDic[GameData.Instance.multLevelDifficulty], carCount);

        for (int i = 0; i < carCount; i++)
        {
            var carController = MonoBehaviour.Instantiate(aiCarPrefab).GetComponent<CarControllerAI>();

            // The level window is maxCarLevel - 5 to maxCarLevel + 6, clamped to 1..MaxLevel;
            // integer Random.Range excludes the upper bound, so with maxCarLevel 10 and room
            // above, IDs 5 to 15 come out.
            int minLevel = GameData.Instance.maxCarLevel - 5;
            int maxLevel = GameData.Instance.maxCarLevel + 6;
            minLevel = Mathf.Clamp(minLevel, 1, GameData.Instance.MaxLevel);
            maxLevel = Mathf.Clamp(maxLevel, 1, GameData.Instance.MaxLevel);
            int id = Random.Range(minLevel, maxLevel);
            // 随机等级
            CarItem carItem = SlotManager.Instance.GetCarItemById(id);
            // The visual model is a separate instance parented under the AI controller at local
            // zero, so it follows the controller's transform.
            GameObject cloneObj = MonoBehaviour.Instantiate(LoadCarItem(carItem)); 
            carController.carItem = carItem;
            carController.mapCreater = this;
            cloneObj.transform.SetParent(carController.transform, false);

            UtilTools.SetLayer(carController.gameObject, 13);
            cloneObj.transform.localPosition = Vector3.zero;
            aiCarList.Add(carController);
            // The first leftCarCount cars go in a column 7 units toward +x of startPos and the
            // rest 7 units toward -x, spaced 2 apart along z and centred on startPos.z. Example: 3
            // cars (odd) get z offsets -2, 0, +2; 2 cars (even) get -1, +1; 4 get -3, -1, +1, +3.
            if (i < leftCarCount)
            {
                if (leftCarCount % 2 == 0)
                {
                    carController.transform.position = new Vector3(startPos.x + 7, startPos.y, startPos.z - ((leftCarCount / 2 - 1) * 2 + 1) + i * 2);
                }
                else
                {
                    carController.transform.position = new Vector3(startPos.x + 7, startPos.y, startPos.z - leftCarCount / 2 * 2 + i * 2);
                }
            }
            else
            {
                if (rightCarCount % 2 == 0)
                {
                    carController.transform.position = new Vector3(startPos.x - 7, startPos.y, startPos.z - ((rightCarCount / 2 - 1) * 2 + 1) + (i - leftCarCount) * 2);
                }
                else
                {
                    carController.transform.position = new Vector3(startPos.x - 7, startPos.y, startPos.z - rightCarCount / 2 * 2 + (i - leftCarCount) * 2);
                }
            }
            Debug.Log("AI车坐标：" + carController.transform.position);
            // Each AI car takes its grade from the drawn list and copies the player's finish
            // angle, so all cars share one finish heading.
            carController.AILevel = selectMultiDifDic[i];
            carController.finishAngle = car.finishAngle;
            carController.GameReady();
        }
        // Disables collision between all layer-13 colliders, covering every AI car and the player
        // set up in MultiPlayStarGame.
        Physics.IgnoreLayerCollision(13, 13, true);

    }

    /// <summary>
    /// 加载车
    /// </summary>
    public GameObject LoadCarItem(CarItem carItem)
    {
        // Loads from Resources at Cars/car_path/car_path, using car_path as both folder and asset
        // name; the caller instantiates the returned prefab.
        return Resources.Load<GameObject>("Cars/" + carItem.car_path + "/" + carItem.car_path);
    }



    public void MultiSureStart()
    {
        // AI cars start before the player within the same call, so all begin on the same frame;
        // car must already be set by MultiPlayStarGame.
        if (aiCarList.Count > 0)
        {
            for (int i = 0; i < aiCarList.Count; i++)
            {
                aiCarList[i].CarStart();
            }
        }
        car.CarStart();
    }

    /// <summary>
    /// 单机主角开启
    /// </summary>
    public void SureCarStart()
    {
        // Guarded because car is only assigned by a start or continue method.
        if (car != null)
        {
            car.CarStart();
        }
    }

    public void ContinueGame()
    {
        Debug.Log("继续游戏");
        // Reuses the multiplayer respawn for single player: it moves the car to the nearest safe
        // point and, in flash weather, starts the blink coroutine that calls SureCarStart itself;
        // otherwise the car starts right here.
        MultiContinueGame();
        // WaitForSeconds in the blink coroutine counts scaled time, so it only advances while
        // timeScale is nonzero.
        Time.timeScale = 1;
        if (normalModelWeatherType != 1)
        {
            SureCarStart();
        }
    }

    public void MultiContinueGame()
    {
        // Linear scan for the safe point with the smallest squared distance to lastLeavePos;
        // squaring keeps the same ordering without a square root. Ties keep the earlier point, and
        // an empty safePoints list throws on the index below.
        car = carRoot.GetComponent<CarController>();
        float minDis = float.MaxValue;
        int minIndex = 0;
        for (int i = 0; i < safePoints.Count; i++)
        {
            float squareDis = Vector3.SqrMagnitude(safePoints[i] - car.lastLeavePos);
            if (squareDis < minDis)
            {
                minDis = squareDis;
                minIndex = i;
            }
        }
        car.continuePos = safePoints[minIndex];
        carRoot.SetActive(true);
        carRoot.transform.position = safePoints[minIndex];
        carCam.Init();
        car.GameReady(GameModel.Multiplayer);
        if (normalModelWeatherType == 1)
        {
            // Flash mode blinks the car three times, 0.3 s off and 0.3 s on, about 1.8 s in all,
            // before it starts.
            StartCoroutine(MultiCarFlash());
        }
    }

    IEnumerator MultiCarFlash()
    {
        // The coroutine runs on this component, not on the car, so deactivating the car does not
        // stop it.
        for (int i = 0; i < 3; i++)
        {
            car.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            car.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);
        }
        SureCarStart();
    }

    IEnumerator MultiAICarFlash(CarControllerAI aicar)
    {
        // Three 0.2 s off/on cycles, about 1.2 s, then CarStart; running on this component lets it
        // survive the AI car being inactive.
        for (int i = 0; i < 3; i++)
        {
            aicar.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            aicar.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }
        aicar.CarStart();
    }
   
    public void MultiAIContinue(CarControllerAI aiCar)
    {
        // Same nearest-safe-point search as MultiContinueGame, applied to an AI car, which then
        // always blinks before restarting whatever the weather.
        float minDis = float.MaxValue;
        int minIndex = 0;
        for (int i = 0; i < safePoints.Count; i++)
        {
            float squareDis = Vector3.SqrMagnitude(safePoints[i] - aiCar.lastLeavePos);
            if (squareDis < minDis)
            {
                minDis = squareDis;
                minIndex = i;
            }
        }
        aiCar.continuePos = safePoints[minIndex];
        aiCar.gameObject.SetActive(true);
        aiCar.transform.position = safePoints[minIndex];
        aiCar.ContinueGame();
        StartCoroutine(MultiAICarFlash(aiCar));
    }

    // 删除所有Roads
    public void DestroyRoads()
    {
        // DestroyImmediate removes old pieces within this frame, so a CreateRoad right after, as
        // in StarGame, does not pick them up in CombineMesh's GetComponentsInChildren. Corner and
        // safe-point lists stay until the next _create clears them.
        for (int i = 0; i < roadParents.Count; i++)
        {
            DestroyImmediate(roadParents[i]);
        }
        roadParents.Clear();
        roadObjs.Clear();
        musicEff.ClearAll();
        if (aiCarList.Count > 0)
        {
            for (int i = 0; i < aiCarList.Count; i++)
            {
                // Unity's overloaded null check skips AI cars already destroyed elsewhere.
                if (aiCarList[i] != null)
                {
                    GameObject.Destroy(aiCarList[i].gameObject);
                }
            }
        }
        aiCarList.Clear();
    }

    private List<GameObject> cubes = new List<GameObject>();
    /// <summary>
    /// Carried across grid groups and reset only at the start of _create, so turns are detected at
    /// group boundaries too; CreateMusicObj reads its final value.
    /// </summary>
    int lastDir = -1; // 0表示左，1右
    public void _create()
    {
        // x and z hold each group's origin; within a group localx grows along +x for dir 0 and
        // localz falls along -z for dir 1, so the track only extends toward +x and -z.
        int x = 0;
        int z = 0;
        // Width of the previous grid, used for the inside point of the next turn; 0 before the
        // first grid.
        float lastWidth = 0.0f;

        lastDir = -1;
        safePoints.Clear();
        roadCornerList.Clear();
        foreach (var item in m_gridGroup)
        {
            // Each group gets its own parent at the point where the previous group ended.
            GameObject go = new GameObject(item.UID.ToString());
            go.transform.SetParent(transform, false);
            go.transform.localPosition = new Vector3(x, 0, z);
            roadParents.Add(go);
            int localx = 0;
            int localz = 0;
            bool isStraightLine = true;
            // Direction of the group's first grid, used with isStraightLine for the group-end safe
            // point.
            int ifdir = -1;  //判断之间路段方向
            foreach (var grid in item.m_grids)
            {
                GameObject obj;
                //==============弯道
                GameObject endObj1 = null; // 弯道内侧节点
                GameObject endObj2 = null;// 弯道外侧节点
                //修复为13 转角小格子
                if (grid.resId == 11 || grid.resId == 4 || grid.resId == 12 || grid.resId == 5 || grid.resId == 9 || grid.resId == 2 || grid.resId == 14 || grid.resId == 7 || grid.resId == 6 || grid.resId == 13) // 转角
                {
                    // For turn pieces whose direction differs from the last one, a square lu01
                    // filler of side grid.width is placed first and the cursor moves past it, so
                    // the turn piece itself starts after the filler.
                    if (lastDir != grid.dir)
                    {
                        Debug.Log("NeedAdd:" + grid.id);
                        GameObject road = Instantiate<GameObject>(objsDic["lu01"]);
                        road.transform.SetParent(go.transform, false);
                        road.transform.localPosition = new Vector3(localx, 0, localz);
                        if (grid.dir == 0)
                        {
                            localx += grid.width;
                            road.transform.localScale = new Vector3(grid.width / 12f, 1, grid.width / 12f);
                        }
                        else
                        {
                            localz -= grid.width;
                            road.transform.localScale = new Vector3(grid.width / 12f, 1, grid.width / 12f);
                        }
                        road.SetActive(true);
                        roadObjs.Add(road); // 记录每一步
                        //增加弯道 不是继承的转角格子、且方向发生改变时
                        if (lastDir != grid.dir)
                        {
                            // For dir 1 the inside point sits lastWidth along -z from the filler
                            // and the outside point grid.width along +x; for dir 0 they are
                            // lastWidth along +x and grid.width along -z. Example: dir 0 to dir 1
                            // with widths 10 then 12, filler at (100, 0, 0), gives inside (100, 0,
                            // -10) and outside (112, 0, 0).
                            if (grid.dir == 1)
                            {
                                endObj1 = new GameObject(item.UID.ToString() + "-" + grid.UID.ToString());
                                endObj1.transform.position = road.transform.position + new Vector3(0, 0, -lastWidth);
                            }
                            else
                            {
                                endObj1 = new GameObject(item.UID.ToString() + "-" + grid.UID.ToString());
                                endObj1.transform.position = road.transform.position + new Vector3(lastWidth, 0, 0);
                            }
                        }
                        if (lastDir != grid.dir)
                        {
                            if (grid.dir == 1)
                            {
                                endObj2 = new GameObject(item.UID.ToString() + "-" + grid.UID.ToString());
                                endObj2.transform.position = road.transform.position + new Vector3(grid.width, 0, 0);
                            }
                            else
                            {
                                endObj2 = new GameObject(item.UID.ToString() + "-" + grid.UID.ToString());
                                endObj2.transform.position = road.transform.position + new Vector3(0, 0, -grid.width);
                            }
                        }
                        if (endObj1 != null && endObj2 != null)
                        {
                            Debug.Log(endObj1.name + endObj2.name);
                            // Example continued: outside z 0 >= inside z -10, so turnCornerType is
                            // 0.
                            int tempDir = endObj2.transform.position.z >= endObj1.transform.position.z ? 0 : 1;    // 0为直角弯左转弯，1为直角弯右转弯 ，坐标系所定义左右              
                            roadCornerList.Add(new RoadCorner { insidePoint = endObj1.transform.position, outsidePoint = endObj2.transform.position, roadWidth = grid.width, turnCornerType = tempDir });
                            Destroy(endObj1);
                            Destroy(endObj2);
                            // Destroy is deferred to the end of the frame, so without nulling
                            // these the check after the main piece would still see both objects
                            // and record the turn a second time.
                            endObj1 = null;
                            endObj2 = null;
                        }
                        // Updating lastDir here makes the turn check after the main piece see no
                        // change, so each turn is recorded once.
                        lastDir = grid.dir;
                    }
                }

                // 根据对应的contrID 找到相应的路段预设
                if (objsDic.ContainsKey(grid.m_gridresData.name))
                {
                    // A grid whose resource name has no prefab in objsDic still gets an empty
                    // placeholder, so the cursor advances and it counts in roadObjs.
                    obj = Instantiate<GameObject>(objsDic[grid.m_gridresData.name]);
                }
                else
                {
                    obj = new GameObject();
                }
                obj.name = grid.UID.ToString();
                obj.transform.SetParent(go.transform, false);
                obj.transform.localPosition = new Vector3(localx, 0, localz);
                //如果有一段不是直道的话，isStraightLine 的值设置为false
                isStraightLine = isStraightLine && (grid.resId == 1 || grid.resId == 8);

                if (ifdir == -1) { ifdir = grid.dir; }

                // The piece sits at its start before the cursor advances by its length; scale maps
                // the table length and width onto the prefab's own length and width, axes swapped
                // for dir 1. Example: length 24 on a prefab of length 12 gives scale 2 along the
                // travel axis.
                if (grid.dir == 0)
                {
                    localx += grid.length;
                    obj.transform.localScale = new Vector3((float)grid.length / grid.m_gridresData.length, 1, (float)(grid.width) / grid.m_gridresData.width);

                }
                else
                {
                    localz -= grid.length;
                    obj.transform.localScale = new Vector3((float)(grid.width) / grid.m_gridresData.width, 1, (float)grid.length / grid.m_gridresData.length);
                }
                //===========增加弯道
                if (lastDir != grid.dir)
                {
                    // Same turn detection for pieces without a filler; it fires for the road's
                    // very first grid, where lastDir is -1 and lastWidth 0, so the inside point is
                    // the piece's own origin.
                    if (grid.dir == 1)
                    {
                        endObj1 = new GameObject(item.UID.ToString() + "-" + grid.UID.ToString());
                        endObj1.transform.position = obj.transform.position + new Vector3(0, 0, -lastWidth);
                    }
                    else
                    {
                        endObj1 = new GameObject(item.UID.ToString() + "-" + grid.UID.ToString());
                        endObj1.transform.position = obj.transform.position + new Vector3(lastWidth, 0, 0);
                    }
                }              
                if (lastDir != grid.dir)
                {
                    if (grid.dir == 1)
                    {
                        endObj2 = new GameObject(item.UID.ToString() + "-" + grid.UID.ToString());
                        endObj2.transform.position = obj.transform.position + new Vector3(grid.width, 0, 0);
                    }
                    else
                    {
                        endObj2 = new GameObject(item.UID.ToString() + "-" + grid.UID.ToString());
                        endObj2.transform.position = obj.transform.position + new Vector3(0, 0, -grid.width);
                    }
                }
                if (endObj1 != null && endObj2 != null)
                {
                    Debug.Log(endObj1.name + endObj2.name);
                    int tempDir = endObj2.transform.position.z >= endObj1.transform.position.z ? 0 : 1;   // 0为直角弯左转弯，1为直角弯右转弯 ，坐标系所定义左右              
                    roadCornerList.Add(new RoadCorner { insidePoint = endObj1.transform.position, outsidePoint = endObj2.transform.position, roadWidth = grid.width, turnCornerType = tempDir });
                    Destroy(endObj1);
                    Destroy(endObj2);
                }

                // These become the previous values for the next grid, including across group
                // boundaries.
                lastWidth = grid.width;
                lastDir = grid.dir;

                obj.SetActive(true);
                roadObjs.Add(obj); // 记录每一步

                if (grid.resId == 1 || grid.resId == 8)
                {
                    //只对横向直线采集安全点
                    if (localx > 30 && grid.dir == 0)
                    {
                        // Only straight pieces (resId 1 or 8) running along +x qualify, once the
                        // group cursor is past 30; the point is half a width in on both axes, e.g.
                        // width 12 gives +6 in x and -6 in z.
                        safePoints.Add(obj.transform.position + new Vector3(lastWidth / 2, 0, -lastWidth / 2));
                    }
                }
            }
            // 保存最后一段到安全点
            if (isStraightLine && ifdir == 0 && localx > 30)
            {
                // When the whole group is straight and starts along +x, its origin also becomes a
                // safe point, offset by the last grid's width.
                safePoints.Add(go.transform.position + new Vector3(lastWidth / 2, 0, -lastWidth / 2));
            }
            // The next group begins where this one ended.
            x += localx;
            z += localz;
        }
        //创建终点
        _gridGroupObj = new GameObject("End");
        _gridGroupObj.transform.SetParent(transform, false);
        _gridGroupObj.transform.localPosition = new Vector3(x, 0, z);
        roadParents.Add(_gridGroupObj);

        GameObject endPoint = Instantiate<GameObject>(objsDic["EndPoint"]);
        endPoint.transform.SetParent(_gridGroupObj.transform, false);
        endPoint.transform.localPosition = new Vector3(0, 0, 0);
        // The finish marker is 2.5 times the last width and shifted by 0.75 of it, along +z for
        // dir 0 and -x otherwise. Example: width 12 gives a 30-unit marker, scale 2.5, shifted 9
        // units.
        float addWidth = lastWidth * 0.75f;
        lastWidth *= 2.5f;
        if (lastDir == 0)
        {
            endPoint.transform.localScale = new Vector3(lastWidth / 12f, 1, lastWidth / 12f);
            endPoint.transform.localPosition = new Vector3(0, 0, addWidth);
        }
        else
        {
            endPoint.transform.localPosition = new Vector3(-addWidth, 0, 0);
            endPoint.transform.localScale = new Vector3(lastWidth / 12f, 1, lastWidth / 12f);
        }
        endPoint.SetActive(true);
        roadObjs.Add(endPoint);
        // Music obstacles are built only when the channel string equals this literal; musicEff is
        // cleared in DestroyRoads either way.
        if (ZenleLor.channel == "meizu")  //增加音乐障碍物
        {
            CreateMusicObj();
        }       
    }

    private GameObject _gridGroupObj;
    private void CreateMusicObj()
    {
        // Corners 0 and 1 are both read below, so a track with fewer than two turns gets no bars.
        if (roadCornerList == null || roadCornerList.Count < 2)
        {
            return;
        }
        // The first segment, between corners 0 and 1, always uses the Dir0 methods; later segments
        // use Dir1 for odd i and Dir0 for even i, which assumes successive corners alternate
        // direction.
        musicEff.AddPointLeftDir0(roadCornerList[0].insidePoint + Vector3.forward * 5, roadCornerList[1].outsidePoint + (5 * Vector3.right) + Vector3.forward * 5);
        musicEff.AddPointRightDir0(roadCornerList[0].outsidePoint - Vector3.forward * 5, roadCornerList[1].insidePoint - 5 * Vector3.right);
        // Covers segments from corner i to i+1; with exactly two corners this loop does not run.
        for (int i = 1; i < roadCornerList.Count - 1; i++)
        {
            //横向
            if (i % 2 == 1)
            {
                musicEff.AddPointLeftDir1(roadCornerList[i].outsidePoint + (5 * Vector3.right) + Vector3.forward * 5, roadCornerList[i + 1].insidePoint + 5 * Vector3.right + Vector3.forward * 5);
                musicEff.AddPointRightDir1(roadCornerList[i].insidePoint - (6 * Vector3.right) - Vector3.forward * 6, roadCornerList[i + 1].outsidePoint - 5 * Vector3.right - Vector3.forward * 5);
            }
            else  //竖向
            {
                musicEff.AddPointLeftDir0(roadCornerList[i].insidePoint + Vector3.forward * 5 + 5 * Vector3.right, roadCornerList[i + 1].outsidePoint + (5 * Vector3.right) + Vector3.forward * 5);
                musicEff.AddPointRightDir0(roadCornerList[i].outsidePoint - Vector3.forward * 5 - (6 * Vector3.right), roadCornerList[i + 1].insidePoint - 5 * Vector3.right);
            }
        }
        // The closing segment runs from the last corner to the End object, choosing Dir0 or Dir1
        // from the direction the track finished in.
        if (lastDir == 0)
        {
            musicEff.AddPointLeftDir0(roadCornerList[roadCornerList.Count - 1].insidePoint + Vector3.forward * 5 + 5 * Vector3.right, _gridGroupObj.transform.position);
            musicEff.AddPointRightDir0(roadCornerList[roadCornerList.Count - 1].outsidePoint - Vector3.forward * 5 - (6 * Vector3.right), _gridGroupObj.transform.position);
        }
        else
        {
            musicEff.AddPointLeftDir1(roadCornerList[roadCornerList.Count - 1].outsidePoint + (5 * Vector3.right) + Vector3.forward * 5, _gridGroupObj.transform.position - Vector3.forward);
            musicEff.AddPointRightDir1(roadCornerList[roadCornerList.Count - 1].insidePoint - (6 * Vector3.right) - Vector3.forward * 6, _gridGroupObj.transform.position);
        }

    }

    public MusicEff musicEff;


    /// <summary>
    /// 把路合并
    /// </summary>
    private void CombineMesh()
    {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (meshFilter.mesh != null)
        {
            UnityEngine.Object.Destroy(meshFilter.mesh);
            meshFilter.mesh = null;
        }
        // Only active children are returned, plus this object's own MeshFilter; the name check
        // below keeps the merged mesh from being folded into itself.
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();//子对象的Mesh对象
        CombineInstance[] combines = new CombineInstance[meshFilters.Length];//CombineInstance数组：相同材质的mesh可以合并在一起
        Material[] materials = new Material[meshFilters.Length]; //以下分别处理
        Matrix4x4 worldToLocal = transform.worldToLocalMatrix;
        for (int i = 0; i < meshFilters.Length; ++i)
        {
            // The finish marker is left out and keeps its own renderer; skipped slots keep a
            // default CombineInstance with no mesh.
            if (meshFilters[i].GetComponent<EndPoint>() || (meshFilters[i].sharedMesh && meshFilters[i].sharedMesh.name.Contains("Combined")))
                continue;
            MeshFilter filter = meshFilters[i];
            MeshRenderer render = meshFilters[i].GetComponent<MeshRenderer>();
            if (render == null)
                continue;
            combines[i].mesh = filter.sharedMesh;//填充Mesh对象
            // Multiplying by worldToLocal puts every piece in this object's local space, so the
            // merged mesh renders in place under this transform.
            combines[i].transform = worldToLocal * filter.transform.localToWorldMatrix;//填充Transform矩阵信息
            // Child renderers are turned off so only the merged mesh draws; the child objects
            // themselves stay.
            render.enabled = false;
            materials[i] = render.sharedMaterial; //填充材质
        }

        // 合并Mesh与材质
        meshFilter = GetComponent<MeshFilter>();

        if (meshFilter.mesh != null)
        {
            DestroyImmediate(meshFilter.mesh);
        }
        Mesh newmesh = new Mesh();
        newmesh.name = "Combined";
        meshFilter.mesh = newmesh;
        // mergeSubMeshes is true, so all pieces end up in one submesh drawn with this object's
        // single material.
        newmesh.CombineMeshes(combines, true);
        GetComponent<MeshRenderer>().enabled = true;//启用合并后的MeshRennder
        MeshCollider meshCollider = GetComponent<MeshCollider>();
        // The collider gets the same merged mesh, so it matches the rebuilt track.
        if (meshCollider != null)
            meshCollider.sharedMesh = newmesh;
    }

    /// <summary>
    /// Tearing down on disable means that re-enabling this object leaves no track until a start
    /// method or CreateRoad runs again.
    /// </summary>
    void OnDisable()
    {
        //把合并的路径也删掉
        DestroyRoads();
    }
}
