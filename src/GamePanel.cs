/*
 * Runs the in-race overlay: on entering, a coroutine counts down 3, 2, 1, then tells the mode's
 * map creator to start the car and switches on per-frame progress display. Update adds frame time
 * to the controller's GameTimer while the timer flag is set and, once the race has started, shows
 * progress as a percentage of the start-to-finish distance in one-person and multiplayer modes, or
 * as raw distance in any other mode. InitProgress has to run before the countdown ends, because
 * the coroutine reads gameModel, startPos and finishPos at that point. DisplayContinuePanel pauses
 * progress and gives three seconds to accept a rewarded ad, otherwise the panel exits and the game
 * ends.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GamePanel : BasePanel
{
    CarGameController gameController;

    /// <summary>
    /// Reads CarGameController.Instance on first access and caches it, so the singleton need not
    /// exist when this panel is created.
    /// </summary>
    public CarGameController GameContrl
    {
        get
        {
            if (gameController == null)
            {
                gameController = CarGameController.Instance;
            }
            return gameController;
        }
    }
    #region 计时器倒计时
    //计时器
    public Text TimerTxt;

    //继续界面
    public GameObject continuePanel;
    //继续倒计时图片
    public Image continueTimerImg;
    //继续倒计时文本
    public Text continueTimerTxt;
    //继续游戏按钮
    public Button continueBtn;
    //取消按钮
    public Button NoContinue;

    //是否继续
    bool isContinue;
    //是否继续游戏界面倒计时
    bool isContinueTimer;
    Coroutine continueTimer;
    //是否在倒计时
    bool isTimer = false;
    #endregion

    //跑道进度文本
    public Text grogressTxt;

    public Vector3 startPos;
    public Vector3 finishPos;
    public Transform carTrans;
    private Vector3 carDeltaPos;
    /// <summary>
    /// Start-to-finish distance counted as |dx| + |dz|; for example, start (0,0,0) and finish
    /// (30,0,40) give 70.
    /// </summary>
    float totalProgress;

    bool isGameStart = false;

    GameModel gameModel;

    public float roadLength;

    void Awake()
    {
    }
    public override void OnEnter()
    {
        base.OnEnter();
        SoundControl.Instance.StopBG();
        gameObject.SetActive(true);
        StartTimer();
        // The flag is set at once, so GameTimer also counts the 2.4 s countdown as well as driving
        // time.
        isTimer = true;
        grogressTxt.text = "";

        MrAdManager.LevelStart("level" + GameData.Instance.currentLevelID);

        if (TJApp.channel != "haoyou")
        {
            TJADHelp.ShowDownBanner();
        }
    }
    public override void OnExit()
    {
        base.OnExit();
        gameObject.SetActive(false);
        continuePanel.SetActive(false);
        isTimer = false;
        isGameStart = false;
        grogressTxt.text = "";

        MrAdManager.Instance.CloseBanner();
    }
    void Update()
    {
        if (isTimer)
        {
            GameTimer();
        }

        if (isGameStart)
        {
            GameProgress();
        }
    }

    void GameProgress()
    {
        // Offset of the car from the start, measured the same |x| + |z| way as totalProgress.
        carDeltaPos = carTrans.position - startPos;
        if (gameModel == GameModel.OnePerson || gameModel == GameModel.Multiplayer)
        {
            // With a car offset of (15,0,20) against a totalProgress of 70, the ratio is 35/70 =
            // 0.5, shown as "50%"; the clamp holds the display between 0% and 100% if the car
            // overshoots.
            grogressTxt.text = ((Mathf.Clamp((Mathf.Abs(carDeltaPos.x) + Mathf.Abs(carDeltaPos.z)) / totalProgress, 0, 1)) * 100).ToString("f0") + "%";
        }
        else
        {
            // The number is formatted by DistanceToString, and NumToString also stores it in the
            // public roadLength field as a side effect.
            grogressTxt.text = NumToString(Mathf.Abs(carDeltaPos.x) + Mathf.Abs(carDeltaPos.z));
        }
    }
    string NumToString(float roadlength)
    {
        roadLength = roadlength;

        return roadlength.DistanceToString();
    }
    //计时器
    void GameTimer()
    {
        // Time.deltaTime is scaled, so the timer stops while Time.timeScale is 0, such as during
        // the rewarded ad.
        GameContrl.GameTimer += Time.deltaTime;

    }
    /// <summary>
    /// 初始化进度信息
    /// </summary>
    public void InitProgress(Vector3 startpos, Vector3 finishpos, Transform car, GameModel gamemodel)
    {
        grogressTxt.text = "";
        startPos = startpos;
        finishPos = finishpos;
        carTrans = car;
        gameModel = gamemodel;
    }

    #region 计时器倒计时
    public void StartTimer()
    {
        StartCoroutine(Timer());
    }

    IEnumerator Timer()
    {
        TimerTxt.transform.localScale = Vector3.one;
        // Shows 3, 2 and 1 for 0.8 s each, which is 2.4 s of scaled time before the car starts.
        for (int i = 3; i > 0; i -= 1)
        {
            TimerAnim(i.ToString());
            yield return new WaitForSeconds(.8f);
        }
        TimerTxt.enabled = false;
        //关卡类型 ： onePerson ：独自游戏
        if (gameModel == GameModel.OnePerson)
        {
            CarGameController.Instance.mapCreater.SureCarStart();
            if (TJApp.channel != "haoyou")
            {
                MrAdManager.Instance.ShowBanner();
            }

            isGameStart = true;
            Vector3 totalDelta = finishPos - startPos;
            // totalProgress is only set in the two finite modes; GameProgress divides by it only
            // in those same modes.
            totalProgress = Mathf.Abs(totalDelta.x) + Mathf.Abs(totalDelta.z);
        }

        //多人游戏
        else if (gameModel == GameModel.Multiplayer)
        {
            CarGameController.Instance.mapCreater.MultiSureStart();
            if (TJApp.channel != "haoyou")
            {
                MrAdManager.Instance.ShowBanner();
            }


            isGameStart = true;
            Vector3 totalDelta = finishPos - startPos;
            totalProgress = Mathf.Abs(totalDelta.x) + Mathf.Abs(totalDelta.z);
        }

        //无尽跑道
        else
        {
            // The remaining (endless) mode shows no banner and leaves totalProgress unset, since
            // its progress is shown as distance.
            EndLessMapCreater.Instance.SureCarStart();
            isGameStart = true;
        }
    }
    void TimerAnim(string time)
    {
        SoundControl.Instance.PlaySound("Start01", 1);
        if (!TimerTxt.enabled)
        {
            TimerTxt.enabled = true;
        }
        TimerTxt.text = time;
        // Pulses the digit up to 1.3x and back to 1 over 0.34 s in total, which fits inside each
        // 0.8 s step.
        TimerTxt.transform.DOScale(1.3f, 0.17f).OnComplete(() =>
        {
            TimerTxt.transform.DOScale(1, 0.17f);
        });
    }
    #endregion

    #region 继续界面
    //显示继续界面
    public void DisplayContinuePanel()
    {
        isContinueTimer = true;
        isContinue = false;
        continuePanel.SetActive(true);
        // The handle is kept so a successful ad in ContinueBtnClick can stop this countdown before
        // it reaches GameOver.
        continueTimer = StartCoroutine(ContinueTimer());
    }
    //继续界面倒计时
    IEnumerator ContinueTimer()
    {
        // Progress updates stop while the panel is shown, but isTimer stays set, so GameTimer
        // keeps counting unless time is paused.
        isGameStart = false;
        grogressTxt.text = "";
        continueTimerImg.fillAmount = 1;
        // The fill drains from 1 to 0 over 3 s, matching the three one-second steps of the loop
        // below.
        continueTimerImg.DOFillAmount(0, 3).SetEase(Ease.Linear);//三秒图片计时缩小

        for (int i = 3; i > 0; i -= 1)
        {
            ContinueTimerAnim(i.ToString());
            yield return new WaitForSeconds(1);
        }
        // After three seconds with no completed ad, the panel exits and the controller ends the
        // game.
        if (isContinue == false)
        {
            isContinueTimer = false;
            OnExit();
            CarGameController.Instance.GameOver();
        }
    }
    void ContinueTimerAnim(string time)
    {
        if (!continueTimerTxt.enabled)
        {
            continueTimerTxt.enabled = true;
        }
        continueTimerTxt.text = time;
    }
    /// <summary>
    /// 继续按钮点击
    /// </summary>
    public void ContinueBtnClick()
    {
        Debug.Log("继续游戏按钮");
        // Pausing time also freezes the scaled WaitForSeconds in ContinueTimer while the ad shows;
        // the second callback passed to ShowIncent sets the scale back to 1.
        Time.timeScale = 0;
        MrAdManager.Instance.ShowIncent(() =>
        {
            // Stopping the coroutine here keeps its end-of-countdown check from calling GameOver
            // after the player chose to continue.
            StopCoroutine(continueTimer);
            isContinue = true;
            isGameStart = true;
            CarGameController.Instance.mapCreater.ContinueGame();
            Debug.Log("继续游戏");
            continuePanel.gameObject.SetActive(false);

            //上报
            MrAdManager.Event("restart", "", "");
        }, () =>
        {
            Time.timeScale = 1;
        }, false);
    }
    #endregion
}
