using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The player's car (MapCreater.carRoot). Once started it drives the built road along +x; a held
/// touch or Space turns it towards -z and letting go turns it back, as GameCar steers. Leaving the
/// road makes it fall; reaching the last road piece (the finish) ends the race.
/// </summary>
public class CarController : MonoBehaviour
{
    public float speed = 20f;
    //每秒转向量：1/turnSpeed 秒转满 90 度
    public float turnSpeed = 3f;
    public int continueTimes;
    public float finishAngle;
    public Vector3 lastLeavePos;
    public Vector3 continuePos;

    private bool isRun;
    private bool isFall;
    private float fallTime;
    //0 朝 +x，1 朝 -z
    private float turn;

    public void GameReady(GameModel model)
    {
        // A continue puts the car on continuePos first; the race keeps its mode then.
        if (transform.position != continuePos)
        {
            CarGameController.Instance.RaceReady(model);
        }
        isRun = false;
        isFall = false;
        turn = 0;
        transform.eulerAngles = new Vector3(0, 90, 0);
    }

    public void CarStart()
    {
        isRun = true;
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
                Fell();
            }
            return;
        }
        bool hold = Input.touchCount > 0 || Input.GetKey(KeyCode.Space);
        turn = Mathf.Clamp01(turn + (hold ? turnSpeed : -turnSpeed) * Time.deltaTime);
        float angle = turn * 90f;
        transform.eulerAngles = new Vector3(0, 90 + angle, 0);
        transform.position += new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), 0, -Mathf.Sin(angle * Mathf.Deg2Rad)) * speed * Time.deltaTime;

        bool endless = CarGameController.Instance.gameModel == GameModel.EndLess;
        List<GameObject> road = endless ? EndLessMapCreater.Instance.roadObjs : CarGameController.Instance.mapCreater.roadObjs;
        if (!OnRoad(road, transform.position))
        {
            lastLeavePos = transform.position;
            isFall = true;
            fallTime = 0;
        }
        else if (!endless && OnTile(road[road.Count - 1], transform.position))
        {
            Finish();
        }
    }

    void Fell()
    {
        isRun = false;
        gameObject.SetActive(false);
        if (CarGameController.Instance.gameModel == GameModel.EndLess)
        {
            EndLessMapCreater.Instance.ChallengeOver();
        }
        else if (continueTimes > 0)
        {
            continueTimes--;
            ((GamePanel)UIManager.Instance.GetPanel(PanelType.GamePanel)).DisplayContinuePanel();
        }
        else
        {
            CarGameController.Instance.GameOver();
        }
    }

    void Finish()
    {
        isRun = false;
        transform.DORotate(new Vector3(0, finishAngle, 0), 0.5f);
        CarGameController.Instance.CarFinish(true);
        MapCreater map = CarGameController.Instance.mapCreater;
        map.carCam.FinishCamAnim(map.finishPos);
    }

    void OnTriggerEnter(Collider other)
    {
        CoinInScene coin = other.GetComponent<CoinInScene>();
        if (coin != null)
        {
            coin.Eat();
            EndLessMapCreater.Instance.getCoin += 10 + GameData.Instance.coinSpeed * 10;
        }
        DiamondInScene diamond = other.GetComponent<DiamondInScene>();
        if (diamond != null)
        {
            diamond.Eat();
            EndLessMapCreater.Instance.getDiamond += 1;
        }
    }

    /// <summary>
    /// Whether a point is on one of the road pieces. Every piece is a 12 x 12 prefab from its
    /// position along +x and -z, scaled to its grid.
    /// </summary>
    public static bool OnRoad(List<GameObject> road, Vector3 pos)
    {
        foreach (GameObject piece in road)
        {
            if (piece != null && OnTile(piece, pos))
            {
                return true;
            }
        }
        return false;
    }

    public static bool OnTile(GameObject piece, Vector3 pos)
    {
        Vector3 p = piece.transform.position;
        Vector3 s = piece.transform.lossyScale * 12f;
        return pos.x >= p.x && pos.x <= p.x + s.x && pos.z <= p.z && pos.z >= p.z - s.z;
    }
}
