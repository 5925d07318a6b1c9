/*
 * Runs the first-play tutorial overlay and keeps a once-per-day record in PlayerPrefs.
 * FirstGuideAnim opens the overlay on GuideAnim1. PlayBtnClick hides the main panel, switches to
 * the second lesson and starts two coroutines. GamePlayBtnClick clears the overlay and starts the
 * map and game panel. GameFail brings the overlay back on GuideAnim2 and shows the start button
 * again.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 首次进入游戏的引导界面及游戏内部引导
/// </summary>
public class GuidePanel : MonoBehaviour
{
    public string qiandaodataStr;  //文件中读取的字符串数据
    /// <summary>
    /// Holds "year,month,day" as written by SaveQiandaoData, or "-" when PlayerPrefs has no
    /// DailyGuidetime key.
    /// </summary>
    private string qiandaoTimeStr; //更新保存的时间数据
    private int qiandaoIndex;      //更新保存的长期签到天数

    public CanvasGroup Cg;
    public Image img;
    public Animation anim;
    public Button playBtn;
    //教学1的对象
    public GameObject[] anim1Objs;
    //教学2的对象
    public GameObject[] anim2Objs;
    public Text gameTipTxt;
    private bool isGameStart;
    private bool isMouseDown;
    /// <summary>
    /// Handle of the TipText coroutine, kept so GameFail can stop it.
    /// </summary>
    private Coroutine tipText;

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Returns true when no day is recorded, or when the current year, month or day is greater than
    /// the stored one, tested in that order; e.g. same year and month with today's day one above
    /// the stored day gives true.
    /// </summary>
    public bool IsCanQianDao()
    {
        if (PlayerPrefs.HasKey("DailyGuidetime"))
        {
            qiandaoTimeStr = PlayerPrefs.GetString("DailyGuidetime");
        }
        else
        {
            qiandaoTimeStr = "-";
        }
        if (qiandaoTimeStr == "-")
        {
            //还没签到
            return true;
        }
        // Expects the three comma-separated integers SaveQiandaoData writes; int.Parse throws if
        // the stored text has another shape.
        string[] times = qiandaoTimeStr.Split(',');
        int myear = int.Parse(times[0]);
        int mmonth = int.Parse(times[1]);
        int mday = int.Parse(times[2]);

        if (System.DateTime.Now.Year > myear)
        {
            return true;
        }
        else if (System.DateTime.Now.Month > mmonth)
        {
            return true;
        }
        else if (System.DateTime.Now.Day > mday)
        {
            return true;
        }

        return false;
    }
    public void SaveQiandaoData()
    {
        // Numbers are joined without padding, the form IsCanQianDao splits and parses back.
        qiandaoTimeStr = DateTime.Now.Year + "," + DateTime.Now.Month + "," + DateTime.Now.Day;
        //保存签到时间
        PlayerPrefs.SetString("DailyGuidetime", qiandaoTimeStr);
        // Writes the changed prefs to disk now rather than when the application quits.
        PlayerPrefs.Save();

    }
    public void FirstGuideAnim()
    {
        // Stores the controller's isGuide value under IsGuide as soon as the guide opens.
        PlayerPrefs.SetInt("IsGuide", CarGameController.Instance.isGuide);
        img.enabled = true;
        gameObject.SetActive(true);
        Cg.alpha = 1;
        // Full alpha with blocksRaycasts makes the overlay visible and lets it take input instead
        // of the scene behind it.
        Cg.blocksRaycasts = true;
        anim.Play("GuideAnim1");
    }

    public void PlayBtnClick()
    {
        CameraCtrl.Instance.WaitForRun();
        (UIManager.Instance.GetPanel(PanelType.MainPanel) as MainPanel).HideMainPanel();
        SoundControl.Instance.StopBG();
        anim.Stop("GuideAnim1");
        for (int j = 0; j < anim1Objs.Length; j++)
        {
            anim1Objs[j].SetActive(false);
        }
        // Both coroutines run on this component, so deactivating its GameObject halts them.
        StartCoroutine(ActiveStartBtn());
        tipText = StartCoroutine(TipText());
    }
    /// <summary>
    /// Reveals anim2Objs[3] after 1.5 seconds; GameFail starts it again to show that object after a
    /// failure.
    /// </summary>
    IEnumerator ActiveStartBtn()
    {
        yield return new WaitForSeconds(1.5f);
        anim2Objs[3].SetActive(true);
    }
    IEnumerator TipText()
    {
        gameTipTxt.gameObject.SetActive(true);

        anim2Objs[1].SetActive(true);
        anim2Objs[2].SetActive(true);//手指
        // Slides the finger to local x 300 over 1.5 seconds and back, looping without end (-1
        // loops, Yoyo).
        anim2Objs[2].transform.DOLocalMoveX(300, 1.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        gameTipTxt.text = "左右滑动，控制方向";
        yield return new WaitForSeconds(1f);
        isGameStart = true;
        gameTipTxt.gameObject.SetActive(true);
    }

    public void GamePlayBtnClick()
    {
        // Hides both object groups and the background image, keeping the tip text object active
        // but empty, before starting the map.
        this.anim.Stop("GuideAnim2");
        for (int j = 0; j < anim1Objs.Length; j++)
        {
            anim1Objs[j].SetActive(false);
        }
        for (int j = 0; j < anim2Objs.Length; j++)
        {
            anim2Objs[j].SetActive(false);
        }
        gameTipTxt.text = "";
        gameTipTxt.gameObject.SetActive(true);
        this.img.enabled = false;
        CarGameController.Instance.mapCreater.StarGame();
        UIManager.Instance.GetPanel(PanelType.GamePanel).OnEnter();
    }

    public void GameFail()
    {
        // Resets the input flags and restores the visible, input-blocking overlay as
        // FirstGuideAnim does, but plays GuideAnim2.
        isGameStart = false;
        isMouseDown = false;
        this.gameObject.SetActive(true);
        for (int j = 0; j < anim1Objs.Length; j++)
        {
            anim1Objs[j].SetActive(false);
        }
        for (int j = 0; j < anim2Objs.Length; j++)
        {
            anim2Objs[j].SetActive(false);
        }
        gameTipTxt.text = "";
        UIManager.Instance.GetPanel(PanelType.GamePanel).OnExit();
        Cg.alpha = 1;
        Cg.blocksRaycasts = true;
        this.img.enabled = true;

        anim.Play("GuideAnim2");
        // Ends the tip coroutine from PlayBtnClick before the start button delay runs again.
        StopCoroutine(tipText);
        StartCoroutine(ActiveStartBtn());
    }
    public void GameSuccess()
    {
        gameTipTxt.gameObject.SetActive(false);
    }
}
