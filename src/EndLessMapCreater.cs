using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The endless challenge: road segments (grid groups) laid one after another, each closed by an
/// EndPoint just past its end. Passing one drops the oldest segment and adds one ahead. Coins and a
/// diamond lie on the straights; a fall ends the run.
/// </summary>
public class EndLessMapCreater : MonoBehaviour
{
    public static EndLessMapCreater Instance;

    public CarChallengeControl carChallenge;
    public GameObject coinPrefab;
    public GameObject diamondPrefab;
    public GameObject endPointPrefab;
    //同时存在的路段数
    public int segmentCount = 4;
    public List<GameObject> mapRoot = new List<GameObject>();
    //所有路段的路面
    public List<GameObject> roadObjs = new List<GameObject>();
    public decimal getCoin;
    public decimal getDiamond;

    private List<GameObject> coinObjs = new List<GameObject>();
    private Vector3 cursor;
    private int lastDir;
    private int passTimes;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        carChallenge.InitLight(CarGameController.Instance.mapCreater.carRoot.transform.Find("Car"));
    }

    /// <summary>
    /// Builds the first segments (a straight start, then random ones), puts the car at the start and
    /// readies GamePanel for the run.
    /// </summary>
    public void TestCreate()
    {
        foreach (GameObject segment in mapRoot)
        {
            Destroy(segment);
        }
        mapRoot.Clear();
        roadObjs.Clear();
        coinObjs.Clear();
        getCoin = 0;
        getDiamond = 0;
        passTimes = 0;
        cursor = transform.position;
        lastDir = -1;
        AddSegment(Table<gridgroupData>.values[0]);
        while (mapRoot.Count < segmentCount)
        {
            AddRandomSegment();
        }

        MapCreater map = CarGameController.Instance.mapCreater;
        Vector3 startPos = roadObjs[0].transform.position + new Vector3(12f, 0.1f, -6f);
        map.carRoot.SetActive(true);
        map.carRoot.transform.position = startPos;
        map.carCam.Init();
        CarController car = map.carRoot.GetComponent<CarController>();
        car.GameReady(GameModel.EndLess);
        car.continueTimes = 0;
        CarGameController.Instance.colorHelper.LoadEnvironment(Random.Range(0, 4));
        carChallenge.ChangeWeather(WeatherType.normal);
        ((GamePanel)UIManager.Instance.GetPanel(PanelType.GamePanel)).InitProgress(startPos, startPos, map.carRoot.transform, GameModel.EndLess);
    }

    public void SureCarStart()
    {
        CarGameController.Instance.mapCreater.carRoot.GetComponent<CarController>().CarStart();
    }

    /// <summary>
    /// An EndPoint was passed: that segment goes and a new one is added ahead.
    /// </summary>
    public void PassRemoveTrigger(GameObject segment)
    {
        mapRoot.Remove(segment);
        roadObjs.RemoveAll(o => o.transform.parent == segment.transform);
        coinObjs.RemoveAll(o => o == null || o.transform.parent == segment.transform);
        Destroy(segment);
        AddRandomSegment();
    }

    /// <summary>
    /// Each segment passed brings the next weather: night, rain, snow, wind, then clear again.
    /// </summary>
    public void UpdateWeather()
    {
        passTimes++;
        carChallenge.ChangeWeather((WeatherType)(passTimes % 5));
    }

    public void DestroyCoinObj()
    {
        foreach (GameObject coin in coinObjs)
        {
            Destroy(coin);
        }
        coinObjs.Clear();
    }

    /// <summary>
    /// The car fell: the best distance is kept and the result panel shows the run.
    /// </summary>
    public void ChallengeOver()
    {
        float length = ((GamePanel)UIManager.Instance.GetPanel(PanelType.GamePanel)).roadLength;
        if (length > PlayerPrefs.GetFloat("ChallengDistance"))
        {
            PlayerPrefs.SetFloat("ChallengDistance", length);
        }
        ((ClgResultPanel)UIManager.Instance.GetPanel(PanelType.ClgResultPanel)).ChallengeEnd();
    }

    void AddRandomSegment()
    {
        List<gridgroupData> groups = Table<gridgroupData>.values;
        AddSegment(groups[Random.Range(1, groups.Count)]);
    }

    void AddSegment(gridgroupData group)
    {
        group.InitGrids();
        GameObject segment = new GameObject(group.UID.ToString());
        segment.transform.SetParent(transform, false);
        segment.transform.position = cursor;
        mapRoot.Add(segment);
        int width = 12;
        foreach (gridData grid in group.m_grids)
        {
            width = grid.width;
            if (lastDir != -1 && lastDir != grid.dir)
            {
                AddPiece(segment, "lu01", grid.dir, width, width);
            }
            lastDir = grid.dir;
            Vector3 start = cursor;
            AddPiece(segment, grid.m_gridresData.name, grid.dir, width, grid.length);
            if (grid.resId == 1)
            {
                // Coins every 8 along the middle of a straight, the last one a diamond.
                Vector3 step = grid.dir == 0 ? Vector3.right : Vector3.back;
                Vector3 middle = start + (grid.dir == 0 ? new Vector3(0, 1, -width / 2f) : new Vector3(width / 2f, 1, 0));
                for (int d = 8; d < grid.length; d += 8)
                {
                    coinObjs.Add(AddObj(segment, d + 8 < grid.length ? coinPrefab : diamondPrefab, middle + step * d));
                }
            }
        }
        // The EndPoint lies across the road a little past the end, on the next segment.
        GameObject end = AddObj(segment, endPointPrefab, cursor + (lastDir == 0 ? new Vector3(4, 0, -width / 2f) : new Vector3(width / 2f, 0, -4)));
        end.GetComponent<BoxCollider>().size = lastDir == 0 ? new Vector3(2, 4, width + 4) : new Vector3(width + 4, 4, 2);
    }

    void AddPiece(GameObject segment, string name, int dir, int width, int length)
    {
        GameObject piece = Instantiate(CarGameController.Instance.mapCreater.objs.Find(o => o.name == name));
        piece.transform.SetParent(segment.transform, false);
        piece.transform.position = cursor;
        piece.transform.localScale = dir == 0 ? new Vector3(length / 12f, 1, width / 12f) : new Vector3(width / 12f, 1, length / 12f);
        piece.SetActive(true);
        roadObjs.Add(piece);
        cursor += dir == 0 ? new Vector3(length, 0, 0) : new Vector3(0, 0, -length);
    }

    GameObject AddObj(GameObject segment, GameObject prefab, Vector3 pos)
    {
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent(segment.transform, false);
        obj.transform.position = pos;
        obj.SetActive(true);
        return obj;
    }
}
