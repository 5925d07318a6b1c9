/*
 * Runs a prize-wheel popup: opening and closing animate with DOTween, a spin costs either 5
 * diamonds or one free spin unlocked by a rewarded ad, and a random prize is chosen when the wheel
 * stops. StartLottery hides the buttons and speeds the wheel, and a delay timer calls StopLottery.
 * StopLottery picks the gift and stops the wheel, then shows the reward popup. Closing that popup
 * pays out through GetReward and restores the buttons. Free spins refill to 3 when an 8-hour
 * deadline, stored as tick text in GameData, passes; a repeating timer keyed "LotteryPanelTime"
 * tracks it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LotteryPanel : BasePanel
{
    public Button rewardBtn;
    public Button doubleBtn;
    public Button closeBtn;
    public Button openDescBtn;
    public Button closeDescBtn;
    public Button getReward;
    public Text freeCount;
    public Text freeTime;
    private MainPanel mainPanel;
    private CanvasGroup CG;
    public Transform panelRoot;
    /// <summary>
    /// True while the close animation runs; OnExit and both spin buttons ignore input while it is
    /// set, and the tween's completion clears it.
    /// </summary>
    bool Closing;
    private CanvasGroup DescCG;
    public Transform DescpanelRoot;
    public GameObject descPanel;
    bool DescClosing;
    private CanvasGroup getrewardCG;
    public Transform getrewardpanelRoot;
    public GameObject getrewardPanel;
    public GameObject[] rewards;
    bool getrewardClosing;

    /// <summary>
    /// Values 0 to 5 index both the rewards array and the 60-degree wheel slots used in
    /// StopLottery; none (-1) matches no reward object.
    /// </summary>
    public enum LotteryGift
    {
        none = -1,
        oneDayCoin,
        CarX4,
        SpeedUpX5,
        forHoursCoin,
        diamond20,
        SpeedUpX2
    }
    private LotteryGift lotteryGift;
    public RotateSelfPro rotateSelfPro;
    /// <summary>
    /// Read and written only by GaiLv; 1 means its previous call returned false.
    /// </summary>
    private int time;

    private void Awake() {
        closeBtn.onClick.AddListener(CloseBtnClick);
        rewardBtn.onClick.AddListener(RewardBtnClick);
        doubleBtn.onClick.AddListener(DoubleBtnClick);
        openDescBtn.onClick.AddListener(DescOnEnter);
        closeDescBtn.onClick.AddListener(DescOnExit);
        getReward.onClick.AddListener(getrewardOnExit);
    }

    void Start() {

    }

    /// <summary>
    /// Restores the close and description buttons that StartLottery hides, resets both sub-panels,
    /// and fetches mainPanel, which OnExit and GetReward use later.
    /// </summary>
    private void OnEnable() {
        closeBtn.gameObject.SetActive(true);
        openDescBtn.gameObject.SetActive(true);
        descPanel.SetActive(false);
        getrewardPanel.SetActive(false);
        mainPanel = (MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel);
    }

    private void CloseBtnClick()
    {
        SoundControl.Instance.PlaySoundUI("umenucl01");
        OnExit();
    }

    public override void OnEnter()
    {
        gameObject.SetActive(true);
        panelRoot.localScale = Vector3.zero;
        CG = gameObject.GetOrAddComponent<CanvasGroup>();
        // Kills any running close fade and scale first, so a reopen during the close animation isn't
        // overridden or hidden by those tweens.
        CG.DOKill();
        panelRoot.DOKill();
        CG.alpha = 0;
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        panelRoot.DOScale(Vector3.one, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);
        Closing = false;
        MrAdManager.Instance.ShowBanner();
        ButtonState();
        SyncCount();
    }
    /// <summary>
    /// A full count shows the fixed 8-hour text. Otherwise the timer is destroyed before re-adding
    /// so repeated calls never stack, and SetTimeTest runs once at once so the text is right before
    /// the first tick.
    /// </summary>
    public void SyncCount()
    {
        freeCount.text = "免费次数："+GameData.Instance.freeLotteryCount+"/3";
        if (GameData.Instance.freeLotteryCount == 3)
            freeTime.text = "恢复时间：08：00：00";
        else
        {
            TimerManager.Destroy("LotteryPanelTime");
            SetTimeTest(null);
            TimerManager.AddTimerRepeat("LotteryPanelTime", 1, SetTimeTest);
        }
    }

    /// <summary>
    /// The deadline is the tick count of a DateTime saved as text in restorefreeTime; an empty
    /// value means no deadline.
    /// </summary>
    public void SetTimeTest(object[] args) {
        if (string.IsNullOrEmpty(GameData.Instance.restorefreeTime)) {
            if (GameData.Instance.freeLotteryCount != 3) {
                // Starts the restore window on first need: with 2 free spins left and no deadline,
                // it is set to now plus 8 hours, so the first display reads about 28800 seconds.
                GameData.Instance.restorefreeTime = System.DateTime.Now.AddHours(8).Ticks.ToString();
            }
            else {
                freeTime.text = "恢复时间：08：00：00";
                freeCount.text = "免费次数：" + GameData.Instance.freeLotteryCount + "/3";
                return;
            }
        }
        long time = UtilTools.LongParse(GameData.Instance.restorefreeTime);
        System.DateTime dateTime = new System.DateTime(time);
        // Once the deadline has passed, the count refills to 3, the deadline is cleared and saved,
        // and the timer stops itself.
        if ((dateTime - System.DateTime.Now).TotalSeconds <= 0) {
            GameData.Instance.freeLotteryCount = 3;
            RedPointManager.Instance.SyncPointState(RedPointManager.PointType.freeLottery);
            freeCount.text = "免费次数：" + GameData.Instance.freeLotteryCount + "/3";
            GameData.Instance.restorefreeTime = string.Empty;
            freeTime.text = "恢复时间：08：00：00";
            GameData.Instance.SaveData();
            TimerManager.Destroy("LotteryPanelTime");
        }
        else
            freeTime.text = "恢复时间：" + UtilTools.TimeFormatWithoutHour((int)(dateTime - System.DateTime.Now).TotalSeconds);
    }

    /// <summary>
    /// Chooses which spin button shows. When ads can't be shown, only the diamond spin is offered.
    /// </summary>
    public void ButtonState()
    {
        if (!TJCfgHelp.TJCfgCanShowAD())
        {
            rewardBtn.gameObject.SetActive(true);
            doubleBtn.gameObject.SetActive(false);
            return;
        }
        // With ads and fewer than 5 gems, the ad spin replaces the gem spin. Otherwise GaiLv picks
        // the button.
        if (GameData.Instance.diamondsNum < 5 || GaiLv())
        {
            rewardBtn.gameObject.SetActive(false);
            doubleBtn.gameObject.SetActive(true);
        }
        else
        {
            rewardBtn.gameObject.SetActive(true);
            doubleBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Expects OnEnter to have run first, since CG is only assigned there. The deactivate, flag
    /// reset and main-panel check wait for the scale tween to finish.
    /// </summary>
    public override void OnExit()
    {
        if (Closing)
            return;
        Closing = true;
        CG.DOKill();
        CG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
        panelRoot.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
        {
            gameObject.SetActive(false);
            Closing = false;
            mainPanel.CheckShowAwardRoot();
        });
        // The countdown timer and banner stop at once, not after the animation.
        TimerManager.Destroy("LotteryPanelTime");
        MrAdManager.Instance.CloseBanner();
    }

    /// <summary>
    /// Same fade-and-scale pattern as OnEnter, applied to the description sub-panel with its own
    /// closing flag.
    /// </summary>
    public void DescOnEnter() {
        descPanel.SetActive(true);
        DescpanelRoot.localScale = Vector3.zero;
        DescCG = descPanel.GetOrAddComponent<CanvasGroup>();
        DescCG.DOKill();
        DescCG.alpha = 0;
        DescCG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        DescpanelRoot.DOScale(Vector3.one, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);
        DescClosing = false;
    }

    public void DescOnExit() {
        if (DescClosing)
            return;
        DescClosing = true;
        DescCG.DOKill();
        DescCG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
        DescpanelRoot.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
        {
            descPanel.SetActive(false);
            DescClosing = false;
        });
    }
    /// <summary>
    /// Shows only the reward object whose index equals the chosen gift; with none (-1) all are
    /// hidden.
    /// </summary>
    public void getrewardOnEnter() {
        getrewardPanel.SetActive(true);
        getrewardpanelRoot.localScale = Vector3.zero;
        getrewardCG = getrewardPanel.GetOrAddComponent<CanvasGroup>();
        getrewardCG.DOKill();
        getrewardCG.alpha = 0;
        getrewardCG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        getrewardpanelRoot.DOScale(Vector3.one, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);
        getrewardClosing = false;
        for (int a = 0; a < rewards.Length; a++) {
            rewards[a].SetActive(a == (int)lotteryGift);
        }
    }
    /// <summary>
    /// The guard comes before GetReward, so a second tap during the close animation can't pay the
    /// prize twice.
    /// </summary>
    public void getrewardOnExit() {
        if (getrewardClosing)
            return;
        GetReward();
        getrewardClosing = true;
        getrewardCG.DOKill();
        getrewardCG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
        getrewardpanelRoot.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
        {
            getrewardPanel.SetActive(false);
            getrewardClosing = false;
        });
    }

    /// <summary>
    /// A diamond spin costs 5; with fewer, a message is shown and nothing is spent.
    /// </summary>
    void RewardBtnClick()
    {
        if (Closing)
            return;
        if (GameData.Instance.diamondsNum < 5)
        {
            TipManager.ins.ShowText("钻石不足");
            return;
        }
        GameData.Instance.diamondsNum -= 5;
        SoundControl.Instance.PlaySoundUI("GetAward");
        StartLottery();
        MrAdManager.Event("diaturnz", "", "");
    }
    /// <summary>
    /// The ad spin needs at least one free spin left.
    /// </summary>
    void DoubleBtnClick()
    {
        if (Closing)
            return;
        if (GameData.Instance.freeLotteryCount <= 0)
        {
            TipManager.ins.ShowText("免费次数不足");
            return;
        }
        MrAdManager.Instance.ShowIncent(() =>
        {
            // The free spin is spent and the prize started only inside the callback given to
            // ShowIncent.
            GameData.Instance.freeLotteryCount--;
            SyncCount();
            RedPointManager.Instance.SyncPointState(RedPointManager.PointType.freeLottery);
            SoundControl.Instance.PlaySoundUI("GetAward");
            StartLottery();
            MrAdManager.Event("advturnz", "", "");
        });
    }

    /// <summary>
    /// Hides every button so no second spin or close can start mid-spin; the wheel stops after a
    /// random 0.5 to 1.5 second delay.
    /// </summary>
    public void StartLottery()
    {
        rotateSelfPro.AddSpeed();
        rewardBtn.gameObject.SetActive(false);
        doubleBtn.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(false);
        openDescBtn.gameObject.SetActive(false);
        TimerManager.AddDelayTimer("WaitStopLottery", Random.Range(0.5f, 1.5f), (args) => { StopLottery(); });

    }

    public void StopLottery()
    {
        // Out of 100 values: oneDayCoin 1, CarX4 35, SpeedUpX5 30, forHoursCoin 2, diamond20 2,
        // SpeedUpX2 30. For example, 67 falls in 66..67 and gives forHoursCoin.
        int random = Random.Range(0, 100);
        if (random >= 0 && random < 1)
            lotteryGift = LotteryGift.oneDayCoin;
        else if (random >= 1 && random < 36)
            lotteryGift = LotteryGift.CarX4;
        else if (random >= 36 && random < 66)
            lotteryGift = LotteryGift.SpeedUpX5;
        else if (random >= 66 && random < 68)
            lotteryGift = LotteryGift.forHoursCoin;
        else if (random >= 68 && random < 70)
            lotteryGift = LotteryGift.diamond20;
        else if (random >= 70 && random < 100)
            lotteryGift = LotteryGift.SpeedUpX2;

        // Each gift takes a 60-degree slot; the stop angle is inside it with a random 25 to 35
        // offset, so SpeedUpX5 (2) gives 145 to 155.
        float eulerAngles = 60 * (int)(lotteryGift) + Random.Range(25f, 35f);
        rotateSelfPro.StopSpeed(eulerAngles, () =>
        {
            getrewardOnEnter();
            Debug.Log(lotteryGift);
            SoundControl.Instance.PlaySoundUI("GetAward");
        });
    }
    /// <summary>
    /// Pays the gift, records it on mainPanel, and brings back the spin, close and description
    /// buttons that StartLottery hid.
    /// </summary>
    private void GetReward()
    {
        SoundControl.Instance.PlaySoundUI("GetAward");
        switch (lotteryGift)
        {
            case LotteryGift.oneDayCoin:
                // Coin gifts pay the current output speed times a period: speed 10 gives 10 ×
                // 86400 = 864000 for a day, and 10 × 14400 = 144000 for four hours.
                double coinSpeed = (double)SlotPanel.Instance.UpdateOutputSpeed();
                CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.coin, 100, Vector3.zero);
                GameData.Instance.coinNum += coinSpeed * 24 * 60 * 60;
                break;
            case LotteryGift.CarX4:
                CarGameController.Instance.AddFreeCar(4, 4);
                break;
            case LotteryGift.SpeedUpX5:
                CarGameController.Instance.Addup5SpeedTime();
                break;
            case LotteryGift.forHoursCoin:
                double coinSpeed1 = (double)SlotPanel.Instance.UpdateOutputSpeed();
                CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.coin, 100, Vector3.zero);
                GameData.Instance.coinNum += coinSpeed1 * 1 * 4 * 60 * 60;
                break;
            case LotteryGift.diamond20:
                CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.diamond, 20, Vector3.zero);
                GameData.Instance.diamondsNum += 20;
                MrAdManager.Event("gold_get", "fromturn", 20.ToString());
                break;
            case LotteryGift.SpeedUpX2:
                CarGameController.Instance.AddupSpeedTime();
                break;
        }
        ButtonState();
        mainPanel.lotteryGift = lotteryGift;
        closeBtn.gameObject.SetActive(true);
        openDescBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Never returns false twice in a row: after a false (time 1) the next call returns true.
    /// Otherwise it is a 50/50 roll.
    /// </summary>
    private bool GaiLv()
    {
        if (time == 1)
        {
            time = 0;
            return true;
        }
        else
        {
            if (Random.Range(0, 2) < 1)
            {
                time = 0;
                return true;
            }
            else
            {
                time = 1;
                return false;
            }
        }
    }

}
