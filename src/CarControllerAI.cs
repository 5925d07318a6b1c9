using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// An AI car of the multiplayer race (MapCreater.aiCarPrefab). It drives the road by itself in its
/// own lane and turns at each corner; its AILevel letter (S, A, B, C, D) sets its speed and how
/// often it misses a corner. A missed corner makes it fall, and MapCreater.MultiAIContinue puts it
/// back on the road.
/// </summary>
public class CarControllerAI : MonoBehaviour
{
    public CarItem carItem;
    public MapCreater mapCreater;
    public char AILevel;
    public float finishAngle;
    public Vector3 lastLeavePos;
    public Vector3 continuePos;
    public float speed = 20f;

    //S A B C D 的速度倍率和错过弯道的概率
    private const string levels = "SABCD";
    private static readonly float[] speedRates = { 1.15f, 1.05f, 0.97f, 0.92f, 0.85f };
    private static readonly float[] missRates = { 0.05f, 0.1f, 0.2f, 0.3f, 0.4f };

    private bool isRun;
    private bool isFall;
    private float fallTime;
    //0 朝 +x，1 朝 -z
    private int dir;
    //相对路中线向左的偏移
    private float lane;
    //下一个弯道 (roadCornerList 的 0 号是起点)
    private int corner;
    private bool miss;

    public void GameReady()
    {
        lane = transform.position.z - mapCreater.startPos.z;
        Ready();
    }

    public void CarStart()
    {
        isRun = true;
    }

    public void ContinueGame()
    {
        lane = 0;
        Ready();
    }

    void Ready()
    {
        isRun = false;
        isFall = false;
        dir = 0;
        transform.eulerAngles = new Vector3(0, 90, 0);
        // The road only runs along +x and -z, so x - z grows along it.
        corner = 1;
        while (corner < mapCreater.roadCornerList.Count && Centre(corner).x - Centre(corner).z < transform.position.x - transform.position.z)
        {
            corner++;
        }
        NextMiss();
    }

    Vector3 Centre(int index)
    {
        return (mapCreater.roadCornerList[index].insidePoint + mapCreater.roadCornerList[index].outsidePoint) / 2;
    }

    void NextMiss()
    {
        miss = Random.Range(0f, 1f) < missRates[levels.IndexOf(AILevel)];
    }

    void Update()
    {
        if (!isRun)
        {
            return;
        }
        if (isFall)
        {
            transform.position += Vector3.down * speed * Time.deltaTime;
            fallTime += Time.deltaTime;
            if (fallTime >= 0.5f)
            {
                isRun = false;
                gameObject.SetActive(false);
                mapCreater.MultiAIContinue(this);
            }
            return;
        }
        Vector3 pos = transform.position + (dir == 0 ? Vector3.right : Vector3.back) * speed * speedRates[levels.IndexOf(AILevel)] * Time.deltaTime;
        if (!miss && corner < mapCreater.roadCornerList.Count)
        {
            // Turns where its lane meets the lane of the next stretch.
            Vector3 c = Centre(corner);
            if (dir == 0 && pos.x >= c.x + lane)
            {
                pos.x = c.x + lane;
                Turn(1);
            }
            else if (dir == 1 && pos.z <= c.z + lane)
            {
                pos.z = c.z + lane;
                Turn(0);
            }
        }
        transform.position = pos;

        List<GameObject> road = mapCreater.roadObjs;
        if (!CarController.OnRoad(road, pos))
        {
            lastLeavePos = pos;
            isFall = true;
            fallTime = 0;
        }
        else if (CarController.OnTile(road[road.Count - 1], pos))
        {
            isRun = false;
            transform.DORotate(new Vector3(0, finishAngle, 0), 0.5f);
            CarGameController.Instance.CarFinish(false);
        }
    }

    void Turn(int newDir)
    {
        dir = newDir;
        transform.eulerAngles = new Vector3(0, 90 + dir * 90, 0);
        corner++;
        NextMiss();
    }
}
