/*
 * Offers one random gift, four free cars or a five-times speed-up, for 3 diamonds or a rewarded
 * ad. OnEnable rolls the gift and shows its art, OnEnter animates the panel in and picks which
 * purchase button is visible, and both purchase paths grant the gift, pass it to the main panel
 * and close through OnExit. The Closing flag ignores clicks and repeated close requests while the
 * close tween runs; when the tween ends, the panel deactivates and asks the main panel to check
 * its award area.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MergeCar;

public class AirBagPanel : BasePanel
{

    public Button rewardBtn;
    public Button freeBtn;
    public Button closeBtn;

    public LotteryPanel.LotteryGift lotteryGift;//奖券面板上点击“安全气囊”按钮，这个按钮上根据随机数2选1出现的礼物：（1赛车x4或2加速x5）

    public GameObject CarX4;//4倍赛车礼物样式
    public GameObject SpeedUpX5;//5倍加速礼物样式

    /// <summary>
    /// Set in OnEnable and used by the close callback and both purchase paths, so the panel must
    /// have been enabled before any of them run.
    /// </summary>
    MainPanel mainPanel;
    CanvasGroup CG;
    public Transform panelRoot;

    private void Awake()
    {
        closeBtn.onClick.AddListener(CloseBtnClick);

        rewardBtn.onClick.AddListener(RewardBtnClick);
        freeBtn.onClick.AddListener(FreeBtnClick);
    }

    private void OnEnable()
    {
        // Random.Range(0, 2) on ints returns 0 or 1, so CarX4 or SpeedUpX5 is picked with equal
        // odds. The gift is re-rolled every time the panel is enabled.
        lotteryGift = Random.Range(0, 2) == 0 ? LotteryPanel.LotteryGift.CarX4 : LotteryPanel.LotteryGift.SpeedUpX5;

        CarX4.SetActive(lotteryGift == LotteryPanel.LotteryGift.CarX4);
        SpeedUpX5.SetActive(lotteryGift == LotteryPanel.LotteryGift.SpeedUpX5);

        mainPanel = (MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel);

    }

    void CloseBtnClick()
    {
        SoundControl.Instance.PlaySoundUI("umenucl01");
        OnExit();
    }

    bool Closing = false;
    public override void OnEnter()
    {
        SoundControl.Instance.PlaySoundUI("level_up");

        gameObject.SetActive(true);

        panelRoot.localScale = Vector3.zero;

        CG = gameObject.GetOrAddComponent<CanvasGroup>();
        // Kills the fade and scale left over from an unfinished close, so they cannot fight the new
        // open or hide the panel when they end.
        CG.DOKill();
        panelRoot.DOKill();
        CG.alpha = 0;

        // SetUpdate(true) runs the tweens on unscaled time, so they still play when the time scale
        // is zero.
        CG.DOFade(1, 0.2f).SetEase(Ease.Linear).SetUpdate(true);
        panelRoot.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).SetUpdate(true);
        Closing = false;

        CarGameController.Instance.AdObjActive(freeBtn.gameObject);
        MrAdManager.Instance.ShowBanner();
        ButtonState();
    }

    /// <summary>
    /// Shows one of the two purchase buttons. Without ads, only the diamond button is shown. Below
    /// 3 diamonds, only the ad button is shown. Otherwise GaiLv decides, and it favours the ad
    /// button.
    /// </summary>
    public void ButtonState()
    {
        if (!TJCfgHelp.TJCfgCanShowAD())
        {
            rewardBtn.gameObject.SetActive(true);
            freeBtn.gameObject.SetActive(false);
            return;
        }

        if (GameData.Instance.diamondsNum < 3)
        {
            rewardBtn.gameObject.SetActive(false);
            freeBtn.gameObject.SetActive(true);
        }
        else
        {
            if (GaiLv())
            {
                freeBtn.gameObject.SetActive(true);
                rewardBtn.gameObject.SetActive(false);
            }
            else
            {
                freeBtn.gameObject.SetActive(false);
                rewardBtn.gameObject.SetActive(true);
            }
        } 
    }

    public override void OnExit()
    {
        if (Closing)
            return;

        Closing = true;

        CG.DOKill();
        CG.DOFade(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true);
        // The completion callback sits on the scale tween, so deactivation, the Closing reset and
        // the main panel check wait until the scale reaches zero.
        panelRoot.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
            Closing = false;
            mainPanel.CheckShowAwardRoot();
        });

        MrAdManager.Instance.CloseBanner();

    }

    //钻石奖励
    void RewardBtnClick()
    {

        if (Closing)
            return;

        if (GameData.Instance.diamondsNum < 3)
        {
            TipManager.ins.ShowText("钻石不足");
            return;
        }

        GameData.Instance.diamondsNum -= 3;
        CarGameController.EventDispatcher.DispatchEvent<double>("event_updatecoin", GameData.Instance.coinNum);
        SoundControl.Instance.PlaySoundUI("GetAward");

        switch (lotteryGift)
        {
            case LotteryPanel.LotteryGift.CarX4:
                CarGameController.Instance.AddFreeCar(4, 2);
                break;
            case LotteryPanel.LotteryGift.SpeedUpX5:
                CarGameController.Instance.Addup5SpeedTime();
                break;
            default:
                break;
        }

        // Set before the close starts, so the main panel already holds the gift when
        // CheckShowAwardRoot runs at the end of the close tween.
        mainPanel.lotteryGift = lotteryGift;

        OnExit();
        MrAdManager.Event("diaairz");
        MrAdManager.Event("allairz");
    }
    //免费奖励
    void FreeBtnClick()
    {
        if (Closing)
            return;

        // Nothing is spent on this path, and the gift is granted only inside the callback given to
        // ShowIncent.
        MrAdManager.Instance.ShowIncent(() =>
        {
            SoundControl.Instance.PlaySoundUI("GetAward");

            switch (lotteryGift)
            {
                case LotteryPanel.LotteryGift.CarX4:
                    CarGameController.Instance.AddFreeCar(4, 2);
                    break;
                case LotteryPanel.LotteryGift.SpeedUpX5:
                    CarGameController.Instance.Addup5SpeedTime();
                    break;
                default:
                    break;
            }

            mainPanel.lotteryGift = lotteryGift;

            OnExit();

            MrAdManager.Event("allairz");
            MrAdManager.Event("advairz");
        }, null, true);
    }

    int time;
    /// <summary>
    /// Returns true with odds 2 in 3, because Random.Range(0,3) yields 0, 1 or 2. It never returns
    /// false twice in a row: a false sets time to 1, and the next call then returns true without
    /// rolling and resets time.
    /// </summary>
    bool GaiLv()
    {
        if(time == 1)
        {
            time = 0;
            return true;
        }

        if(Random.Range(0,3) < 2)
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
