/*
 * Drives the main menu screen of the car-merging game: it shows coin, diamond, level and speed
 * figures, wires the menu buttons to their panels, and starts the normal, rewarded-video,
 * endless-challenge and multiplayer runs. Start builds a reusable coin pulse tween, registers
 * click handlers, and starts two timers: a one-second repeat for the speed-boost countdown and a
 * 60-second delay that launches the floating air-drop gift. Quick buy keeps the current car ID and
 * price in fields that RefreshQuickCar fills and that Buy and GuideBuy read and then refresh
 * again. Hiding and showing the menu use a CanvasGroup rather than deactivating the object, so
 * this component's timers and tweens keep running during a run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using woodman;

//主界面
public class MainPanel : BasePanel
{
    /// <summary>
    /// Cached controller reference, filled lazily by the GameContrl getter on its first read.
    /// </summary>
    private CarGameController gameController;
    public CarGameController GameContrl
    {
        get
        {
            // Looks up the singleton only while the cache is null, so later reads return the
            // stored reference.
            if (gameController == null)
            {
                gameController = CarGameController.Instance;
            }
            return gameController;
        }
    }
    public Text coinBgTxt;      //底部的煤币数量
    /// <summary>
    /// Not assigned in the Inspector; Awake finds it as the child named "CoinTxt" under coinBgTxt.
    /// </summary>
    private Text coinTxt;                       //顶部的煤币数量
    public Text coinSpeedTxt;        //煤币速度
    public Text LevelText;

    //===========主界面===============
    //用户等级
    public Text userLevelTxt;
    //货币(金币)
    public Text userCurrencyTxt;
    //货币(钻石)
    public Text userDiamondTxt;
    //进度条
    public Image userExpSlider;

    //添加货币
    public Button userCurrencyAddBtn;
    //开始
    public Button startBtn;
    //限时道具
    public Button timePropBtn;
    //大转盘
    public Button luckyBtn;
    //设置
    public Button settingBtn;
    //签到
    public Button qianDaoBtn;
    //购买钻石
    public Button BuyDaimonBtn;
    //任务
    public Button taskBtn;
    //商店
    public Button shopBtn;
    //加速 
    public Button fastSpeedBtn;
    //快速购买栏的车
    public Button buyCatrItem;
    //兑换
    public Button redeemBtn;
    //狂暴跑酷按钮
    public Button VideoStart;
    public Button NormalStart;

    public GameObject SpecialStartPanel;
    public GameObject BuyNoMoneyPanel;

    //快速购买
    public Image FreeAnimalImage;
    public Text FreeAnimalLevel;
    public Image buyCarImage;
    public Text buyCarText;
    /// <summary>
    /// ID of the car currently offered for quick purchase, set by RefreshQuickCar and used by Buy
    /// and GuideBuy.
    /// </summary>
    int quickCar;  //快速购买
    /// <summary>
    /// Price of quickCar, cached at refresh time; a purchase deducts this stored value, so it must
    /// be refreshed after each buy.
    /// </summary>
    double quickCarNeedCoin;

    /// <summary>
    /// Last coin value passed to UpdateCoin, kept only so the pulse tween plays when the amount
    /// actually changes.
    /// </summary>
    double coin;
    public Text speedText;
    public Text speedTime;

    public CanvasGroup mainCG;  //主界面

    public Text challengDistanceTxt;  //挑战距离
    public GameObject levelCurrentObj;
    public GameObject levelLeftObj;
    public GameObject levelRightObj;
    Text levelCurrentTxt;
    Text levelLeftTxt;
    Text levelRightTxt;
    public GameObject Startani;


    /// <summary>
    /// One tween reused for every coin pulse; it is kept alive and paused in Start so UpdateCoin
    /// can Restart it.
    /// </summary>
    Tweener coinTxtTweener;


    [Header("货币特效")]
    public CurrencyEffect coinCurrencyEffect;

    [Header("钻石特效")]
    public CurrencyEffect diamondCurrencyEffect;

    [Header("奖励")]
    public GameObject[] rewardTexts;
    public GameObject[] rewardGos;
    public GameObject EffectRoot;

    public LotteryPanel.LotteryGift lotteryGift;
    /// <summary>
    /// True until the first StartNormalGame delay fires, which selects the home-start event instead
    /// of advancing the course.
    /// </summary>
    private bool isFirst=true;
    public GameObject Speed5Eff;

    private void Awake()
    {
        // The top coin label is found by child name, so renaming the "CoinTxt" child breaks this
        // lookup with a null reference.
        coinTxt = coinBgTxt.transform.Find("CoinTxt").GetComponent<Text>();
        levelCurrentTxt = levelCurrentObj.transform.GetComponentInChildren<Text>();
        levelLeftTxt = levelLeftObj.transform.GetComponentInChildren<Text>();
        levelRightTxt = levelRightObj.transform.GetComponentInChildren<Text>();
    }
    private void OnEnable()
    {
        // Re-evaluated on every enable, so the diamond purchase button follows the current payment
        // config each time the panel reappears.
        BuyDaimonBtn.gameObject.SetActive(TJCfgHelp.TJCfgCanShowPay());
    }

    // Use this for initialization
    void Start()
    {        
        // Grows the label to 1.3x over 0.1 s, and its completion tween shrinks it back to 1x over
        // another 0.1 s.
        coinTxtTweener = coinTxt.transform.DOScale(1.3f, 0.1f).OnComplete(() =>
        {
            coinTxt.transform.DOScale(1f, 0.1f);
        });
        // Without disabling auto-kill, DOTween would destroy the tween after its first play and
        // the later Restart calls would do nothing.
        coinTxtTweener.SetAutoKill(false);
        coinTxtTweener.Pause();

        Init();
        userCurrencyAddBtn.onClick.AddListener(AddCurrencyBtnClick);
        timePropBtn.onClick.AddListener(TimePropBtnClick);
        luckyBtn.onClick.AddListener(LuckyBtnClick);
        settingBtn.onClick.AddListener(SettingBtnClick);
        qianDaoBtn.onClick.AddListener(QianDaoBtnClick);
        BuyDaimonBtn.onClick.AddListener(HuaweiPayBtnClick);
        taskBtn.onClick.AddListener(TaskBtnClick);
        shopBtn.onClick.AddListener(ShopBtnClick);
        fastSpeedBtn.onClick.AddListener(UpSpeedPanel);
        redeemBtn.onClick.AddListener(MrAdManager.Instance.RedeemOpenBtnClick);
        VideoStart.onClick.AddListener(StartSpecialGame);
        NormalStart.onClick.AddListener(StartNormalGame);
        startBtn.onClick.AddListener(StartGame);

        Speed5Eff.gameObject.SetActive(false);
        BuyCarManager.Instance.SyncSpeed();

        // Pushes the saved coin total through the event dispatcher once so the coin labels show it
        // before any other change arrives.
        CarGameController.EventDispatcher.DispatchEvent<double>("event_updatecoin", GameData.Instance.coinNum);
        buyCatrItem.interactable = true;
        RefreshQuickCar();

        // Removing any existing timer with this name first keeps a second Start from leaving two
        // one-second repeats running.
        TimerManager.Destroy("MainPanelShowTime");
        TimerManager.AddTimerRepeat("MainPanelShowTime", 1, SyncTime);
        // Called once directly so the countdown label is correct immediately rather than one
        // second later.
        SyncTime();
        lotteryGift = LotteryPanel.LotteryGift.none;

        // The first air-drop gift appears 60 seconds after the menu starts; AddAirBag and
        // ClickAirBag each reschedule it under the same name.
        TimerManager.AddDelayTimer("waitAirBag", 60, (args) => { AddAirBag(); });


        // The timed-prop button is revealed here only once the highest owned car level has reached
        // 10.
        if(GameData.Instance.maxCarLevel >= 10)
        {
            UnlockTimeProp();
        }

        AddLotteryPoint();
        AddShopPoint();
    }
    /// <summary>
    /// Updates the x2 boost display from a target time stored as DateTime ticks in PlayerPrefs.
    /// With no stored target, or one already passed, the label reads "x2"; otherwise it shows the
    /// remaining seconds. Each branch also shows the x5 effect while up5RateSpeed is set, and
    /// otherwise hides it and resyncs the coin speed.
    /// </summary>
    private void SyncTime(params object[] args)
    {
        string speedTargetS = PlayerPrefs.GetString("up2RateSpeedTarget");
        if (string.IsNullOrEmpty(speedTargetS))
        {
            speedTime.text = "x2";
            if(CarGameController.Instance.up5RateSpeed)
            {
                Speed5Eff.gameObject.SetActive(true);
            }
            else
            {
                Speed5Eff.gameObject.SetActive(false);
                BuyCarManager.Instance.SyncSpeed();
            }
            return;
        }
        long tick = UtilTools.LongParse(speedTargetS);
        DateTime target = new DateTime(tick);
        // A target 90.7 s ahead gives miao 90.7 and sec 90, since the int cast truncates toward
        // zero.
        double miao = (target - DateTime.Now).TotalSeconds;
        int sec = (int)miao;

        // Only the expired branch re-dispatches the output speed, so the displayed income drops
        // back once the boost ends.
        if(sec < 0)
        {
            if (CarGameController.Instance.up5RateSpeed)
            {
                Speed5Eff.gameObject.SetActive(true);
            }
            else
            {
                Speed5Eff.gameObject.SetActive(false);
                BuyCarManager.Instance.SyncSpeed();
            }            
            speedTime.text = "x2";
            CarGameController.EventDispatcher.DispatchEvent<decimal>("event_outputspeed", SlotPanel.Instance.UpdateOutputSpeed());
            return;
        }
        else
        {
            if (CarGameController.Instance.up5RateSpeed)
            {
                Speed5Eff.gameObject.SetActive(true);
            }
            else
            {
                Speed5Eff.gameObject.SetActive(false);
                BuyCarManager.Instance.SyncSpeed();
            }
            speedTime.text = UtilTools.TimeFormatWithoutHour(sec);
        }

    }

    public void UpdateSpeedText()
    {
        // Turns the multiplier into a percentage, nudged up by one when it is not a multiple of 5.
        // For example, 1.5 gives 150 and shows "x150%", and 1.234 gives 123, then 124, shown as
        // "x124%".
        int v = (int)(BuyCarManager.Instance.coinSpeed * 100f);
        if (v % 5 != 0)
            v++;
        speedText.text = UtilTools.StringBuilder("x" + v + "%");
    }

    //刷新快速购买栏的车
    public void RefreshQuickCar()
    {
        quickCar = BuyCarManager.Instance.GetQuickCarID();       
        CarItem carItem = SlotManager.Instance.GetCarItemById(quickCar);
        // The car sprite is loaded by its Resources path; the native size and reset scale keep
        // earlier sizing from carrying over.
        buyCarImage.sprite = Resources.Load<Sprite>(carItem.SpritePath);
        buyCarImage.SetNativeSize();
        buyCarImage.transform.localScale = new Vector3(1, 1, 1);
        quickCarNeedCoin = BuyCarManager.Instance.getCarCoinPrice(quickCar);
        buyCarText.text = ((decimal)quickCarNeedCoin).FormatNum();
    }

    public void GetFreeAnimal()
    {
        // Plays a rewarded ad and, if it completes, creates the bonus car defined for the player's
        // highest car level.
        TJADHelp.ShowIncent((bool ok) => {
            if (ok)
            {
                int maxcarlv = GameData.Instance.maxCarLevel;
                var car = SlotManager.Instance.GetCarItemById(maxcarlv);
                // The reward creates the offered bonus car.
                SlotPanel.Instance.CreateCarItemByID(car.bonusCar_level, true);

                //记录广告使用事件            
                MrAdManager.Event("maingetadvcarz");
            }
            else
            {
                TipManager.ins.ShowText("暂无视频");
            }
        });
        // Closes the offer panel as soon as the ad is requested, without waiting for the ad
        // result.
        BuyNoMoneyPanel.SetActive(false);
    }
    public void CloseBuyNoMoneyPanel()
    {
        BuyNoMoneyPanel.SetActive(false);
    }
    /// <summary>
    /// Buys the quick-buy car. When v is true the coin check is skipped. A failed buy only counts
    /// attempts until the player owns level 8 or higher; then, once the attempt count exceeds the
    /// configured changewindow value, the count resets and the free-car offer opens. For example,
    /// with changewindow "3" the fourth failed tap opens the offer.
    /// </summary>
    public void Buy(bool v)
    {
        if (GameData.Instance.coinNum < quickCarNeedCoin && !v)
        {
            TryAnimal++;
            TipManager.ins.ShowText("金币不足");

            int maxcarlv = GameData.Instance.maxCarLevel;
            // Below max car level 8 a failed purchase shows only the tip and never the free-car
            // offer.
            if (maxcarlv < 8)
                return;

            if (TryAnimal <= int.Parse(GameData.Instance.waterParkMessage.changewindow))
            {
                return;
            }
            else
            {
                TryAnimal = 0;
            }

            var car = SlotManager.Instance.GetCarItemById(maxcarlv);

            BuyNoMoneyPanel.SetActive(true);
            FreeAnimalImage.sprite = Resources.Load<Sprite>(SlotManager.Instance.GetCarItemById(car.bonusCar_level).SpritePath);
            FreeAnimalLevel.text = "LV." + car.bonusCar_level;
            FreeAnimalImage.transform.localScale = new Vector3(1, 1, 1);
            FreeAnimalImage.SetNativeSize();
            // The native size is applied first and then overridden by a fixed 350x350, so any
            // sprite fills the same box.
            FreeAnimalImage.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(350, 350);

            MrAdManager.Event("nomoney");

            return;//金币不足
        }

        // Coins are deducted only when the slot panel reports the car was placed, so a full board
        // costs nothing.
        bool canCreate = SlotPanel.Instance.CreateCarItemByID(quickCar);
        if (canCreate)
        {
            Debug.Log("购买成功");

            GameData.Instance.coinNum -= quickCarNeedCoin;
            CarGameController.EventDispatcher.DispatchEvent<double>("event_updatecoin", GameData.Instance.coinNum);
            // Each car ID keeps its own lifetime purchase count in PlayerPrefs under "CarBuyCount"
            // plus the ID.
            int count = PlayerPrefs.GetInt("CarBuyCount" + quickCar, 0);
            count++;
            PlayerPrefs.SetInt("CarBuyCount" + quickCar, count);

            //任务 - 解锁动物动物升级
            int upLevelID = BuyCarManager.Instance.CheckUpgradeCar(quickCar);
            // A result of -1 means no upgrade was triggered; any other value is passed to the
            // upgrade panel along with the bought car.
            if (upLevelID != -1)
            {
                UpgradeCarPanel _upgradeCarPanel = (UpgradeCarPanel)UIManager.Instance.GetPanel(PanelType.UpgradeCarPanel);
                _upgradeCarPanel.SetCar(quickCar, upLevelID);
            }
            else
            {
                // The mission event is sent only for cars with ID above 2, and only when no
                // upgrade panel was shown.
                if (quickCar > 2) CarGameController.EventDispatcher.DispatchEvent<int>("event_updatemission", quickCar);
            }


            // Refreshing after the purchase reloads the offered car and its price, so the next Buy
            // uses current values.
            RefreshQuickCar();

            //声音
            SoundControl.Instance.PlaySoundUI("BuyCar");
            GameData.Instance.SaveData();
        }

    }
    public void GuideBuy()
    {
        // Tutorial purchase: it follows Buy's success path but uses the guide placement, checks no
        // coins, sends no mission event and does not save game data.
        bool canCreate = SlotPanel.Instance.CreateCarItemGuide(quickCar);
        if (canCreate)
        {
            GameData.Instance.coinNum -= quickCarNeedCoin;
            CarGameController.EventDispatcher.DispatchEvent<double>("event_updatecoin", GameData.Instance.coinNum);
            int count = PlayerPrefs.GetInt("CarBuyCount" + quickCar, 0);
            count++;
            PlayerPrefs.SetInt("CarBuyCount" + quickCar, count);
            RefreshQuickCar();
            //声音
            SoundControl.Instance.PlaySoundUI("BuyCar");
        }
    }

    public override void OnEnter()
    {
        //显示主界面
        SoundControl.Instance.PlaySoundBG("bensound-dance");   //背景音乐
        Debug.Log("主界面");
        this.gameObject.SetActive(true);

        UpdateLevelTxt();
    }


    //显示顶部的煤币
    public override void UpdateCoin(double coinnum)
    {
        // The value is converted to decimal so FormatNum formats it; the top and bottom labels
        // always show the same text.
        string coinText = ((decimal)coinnum).FormatNum();
        coinBgTxt.text = coinText;
        coinTxt.text = coinText;

        userDiamondTxt.text = GameData.Instance.diamondsNum.FormatNum();

        // The pulse plays only when the amount differs from the last one shown, so repeated
        // refreshes with the same total stay still.
        if (coin != coinnum)
        {
            coinTxtTweener.Restart();
            coin = coinnum;
        }
    }
    public void UpdateLevelTxt()
    {
        int curLevel = Saver.GetInt("current_level", 1);
        int subLevel = Saver.GetInt("current_sublevel", 1);
        // Shows the saved level and sublevel as "level-sublevel", defaulting to "1-1" when nothing
        // is saved.
        levelText.text = curLevel + "-" + subLevel;
    }

    //显示顶部的煤币速度
    public void UpdateOutputSpeed(decimal outputspeed)
    {
        //金币加成(暴击）
        outputspeed = (decimal)((double)outputspeed * BuyCarManager.Instance.coinSpeed);

        GameData.Instance.coinSpeed = outputspeed;
        UpdateSpeedText();

        coinSpeedTxt.text = outputspeed.FormatNum() + "/秒";
    }

    //更新王朝等级和晋升条件
    public void UpdateUserInfo(int userLevel, int exp, int maxExp)
    {
        userLevelTxt.text = userLevel.ToString();
        // The float cast keeps the fraction; exp 30 with maxExp 120 fills the bar to 0.25.
        float exps = (float)exp / maxExp;
        userExpSlider.fillAmount = exps;

        userDiamondTxt.text = GameData.Instance.diamondsNum.FormatNum();
    }

    //初始化
    void Init()
    {
        // Reads the user level data once and fills level, experience, currency and diamond
        // displays before the challenge state is applied.
        LevelData _levelData = GameData.Instance.GetUserData();

        UpdateUserInfo(_levelData.user_level, GameData.Instance.currentUserHadExp, _levelData.levelup_exp);
        userCurrencyTxt.text = GameData.Instance.currencyNum.FormatNum();
        userDiamondTxt.text = GameData.Instance.diamondsNum.FormatNum();

        UpdateChallenge();
    }
    /// <summary>
    /// Unlocks the endless challenge at level ID 30 by showing the button's first child and hiding
    /// the second. On a new day the attempts reset to 3, and the best challenge distance is shown
    /// with the remaining attempts in brackets.
    /// </summary>
    public void UpdateChallenge()
    {
        if (GameData.Instance.currentLevelID >= 30)
        {
            challengBtnObj.GetChild(0).gameObject.SetActive(true);
            challengBtnObj.GetChild(1).gameObject.SetActive(false);



            if (GameData.Instance.IsSecondDay())
            {
                GameData.Instance.challengTimes = 3;
                challengDistanceTxt.text = (MyExtension.DistanceToString(PlayerPrefs.GetFloat("ChallengDistance"))) + "(" + 3 + ")";
            }
            else
            {
                challengDistanceTxt.text = (MyExtension.DistanceToString(PlayerPrefs.GetFloat("ChallengDistance"))) + "(" + GameData.Instance.challengTimes + ")";
            }
            // Stores today's date as "year,month,day" without zero padding, both in GameData and
            // in PlayerPrefs under "ChallengDayTime".
            GameData.Instance.challengTimeStr = System.DateTime.Now.Year.ToString() + "," + System.DateTime.Now.Month.ToString() + "," + System.DateTime.Now.Day.ToString();
            PlayerPrefs.SetString("ChallengDayTime", GameData.Instance.challengTimeStr);
        }
        else
        {
            challengBtnObj.GetChild(0).gameObject.SetActive(false);
            challengBtnObj.GetChild(1).gameObject.SetActive(true);
        }
    }

    //增加货币
    void AddCurrencyBtnClick()
    {
        Debug.Log("添加货币");

        UIManager.Instance.GetPanel(PanelType.CurrencyPanel).OnEnter();
    }

    //限时道具
    public void TimePropBtnClick()
    {
        UIManager.Instance.GetPanel(PanelType.TimePropPanel).OnEnter();
        SoundControl.Instance.PlaySoundUI("umenucl01");
    }

    //大转盘
    public void LuckyBtnClick()
    {
        UIManager.Instance.GetPanel(PanelType.LotteryPanel).OnEnter();
        SoundControl.Instance.PlaySoundUI("umenucl01");

        //记录广告使用事件            
        MrAdManager.Event("allturnz");

    }

    //设置面板
    public void SettingBtnClick()
    {
        UIManager.Instance.GetPanel(PanelType.SettingPanel).OnEnter();
        SoundControl.Instance.PlaySoundUI("umenucl01");
    }

    //签到
    public void QianDaoBtnClick()
    {
        MrAdManager.Instance.qiandaoScript.QiandaoBtnClick();
    }

    //购买钻石
    public void HuaweiPayBtnClick()
    {
        MrAdManager.Instance.huaweiPay.BuyBtnClick();
    }

    //任务
    public void TaskBtnClick()
    {
        UIManager.Instance.GetPanel(PanelType.TaskPanel).OnEnter();
        SoundControl.Instance.PlaySoundUI("umenucl01");

        //记录广告使用事件            
        MrAdManager.Event("task");


    }
    //商店
    public void ShopBtnClick()
    {
        UIManager.Instance.GetPanel(PanelType.ShopPanel).OnEnter();
        SoundControl.Instance.PlaySoundUI("umenucl01");
    }

    //加速
    public void UpSpeedPanel()
    {
        UIManager.Instance.GetPanel(PanelType.UpSpeedPanel).OnEnter();
        SoundControl.Instance.PlaySoundUI("umenucl01");

        //记录广告使用事件            
        MrAdManager.Event("allspeedz");

    }
    //加速
    public void FastSpeedBtnClick()
    {
        UIManager.Instance.GetPanel(PanelType.FastSpeedPanel).OnEnter();
        SoundControl.Instance.PlaySoundUI("umenucl01");
    }

    //快速购买
    public void SelectCarBtnClick()
    {
        UIManager.Instance.GetPanel(PanelType.SelectCarPanel).OnEnter();
        SoundControl.Instance.PlaySoundUI("umenucl01");
    }

    //快速购买
    public void FastBuyBtnClick()
    {

    }




    //==========开始按钮点击回调=======
    public void StartSpecialGame()
    {
        // Rewarded start: only a completed ad sets the course speed bonus flag before the normal
        // start runs.
        TJADHelp.ShowIncent((bool ok) =>
        {
            if (ok)
            {
                woodman.Course.isAddSpeed = true;
                StartNormalGame();
            }
            else
            {
                TipManager.ins.ShowText("暂无广告");
            }

        });
    }
    /// <summary>
    /// Fades a full-screen mask from transparent to opaque over 0.5 s, and a 0.5 s timer then hides
    /// the menu. The first start emits the home-start event; later starts advance the Course object
    /// to its next level and emit the finish-next event. The wood game itself is started at once,
    /// not after the fade.
    /// </summary>
    public void StartNormalGame()
    {
        loading = true;
        maskImage.color = new Color(1, 1, 1, 0);
        maskImage.gameObject.SetActive(true);
        maskImage.DOFade(1, 0.5f);

        TimerManager.AddDelayTimer("Loading", 0.5f, (args) =>
        {
            HideMainPanel();
            if (isFirst)
            {
                Broker.Emit("home_start_button_tapped");
            }
            else
            {
                GameObject.Find("Course").GetComponent<Course>().ToNextLevel();
                Broker.Emit("finish_next_button_tapped");
            }          

            isFirst = false;
        });

        WoodGameController.Instance.StartWoodGame();
        SoundControl.Instance.StopBG();

        SpecialStartPanel.SetActive(false);
        // Resetting the child's scale to zero lets the next StartGame animate the special panel
        // from nothing up to full size.
        SpecialStartPanel.transform.GetChild(0).localScale = Vector3.zero;
    }

    /// <summary>
    /// When the ad config allows ads, this opens the choice panel between the video start and the
    /// normal start; otherwise it goes straight to a normal start.
    /// </summary>
    public void StartGame()
    {
        Startani.gameObject.SetActive(false);


        MrAdManager.Event("game_start");

        if (TJCfgHelp.TJCfgCanShowAD())
        {
            SpecialStartPanel.SetActive(true);
            SpecialStartPanel.transform.GetChild(0).DOScale(1, 0.5f);
        }
        else
        {
            StartNormalGame();
        }
    }

    /// <summary>
    /// Endless challenge: at level ID 30 or above it spends one attempt, swaps the normal map
    /// creator for the endless one and opens the game panel. With no attempts left it opens the
    /// attempt purchase panel instead.
    /// </summary>
    public void InfiniteStartGame()
    {


        if (GameData.Instance.currentLevelID >= 30)
        {
            if (GameData.Instance.challengTimes > 0)
            {
                CarGameController.Instance.mapCreater.gameObject.SetActive(false);
                EndLessMapCreater.Instance.gameObject.SetActive(true);
                EndLessMapCreater.Instance.TestCreate();
                HideMainPanel();
                // The attempt is deducted before SaveData, so the reduced count is what gets
                // saved.
                GameData.Instance.challengTimes--;

                UIManager.Instance.GetPanel(PanelType.GamePanel).OnEnter();

                //关闭背景音乐
                SoundControl.Instance.StopBG();
                GameData.Instance.SaveData();

                //记录广告使用事件            
                MrAdManager.Event("cha_start");

            }
            else
            {
                UIManager.Instance.GetPanel(PanelType.BuyClgTimesPanel).OnEnter();
                SoundControl.Instance.PlaySoundUI("umenucl01");

            }
        }
        else
        {
            TipManager.ins.ShowText("暂未解锁");
        }

    }
    public void MultiplayerGameStart()
    {

        // Multiplayer needs level ID 10; it re-enables the normal map creator and clears the
        // endless map's coins before starting.
        if (GameData.Instance.currentLevelID >= 10)
        {
            CarGameController.Instance.mapCreater.gameObject.SetActive(true);
            EndLessMapCreater.Instance.gameObject.SetActive(false);
            EndLessMapCreater.Instance.DestroyCoinObj();
            CarGameController.Instance.mapCreater.MultiPlayStarGame();
            HideMainPanel();
            UIManager.Instance.GetPanel(PanelType.GamePanel).OnEnter();

            //关闭背景音乐
            SoundControl.Instance.StopBG();
        }

        else
        {
            TipManager.ins.ShowText("暂未解锁");
        }
    }

    /// <summary>
    /// Hides the menu through the CanvasGroup, so the GameObject stays active and its timers keep
    /// running. With blocksRaycasts off the invisible buttons cannot be clicked.
    /// </summary>
    public void HideMainPanel()
    {   //隐藏主界面
        MrAdManager.Instance.ShowBanner();
        mainCG.alpha = 0;
        mainCG.blocksRaycasts = false;
        EffectRoot.SetActive(false);
    }

    /// <summary>
    /// Restores the menu after a run, hides the loading mask left from StartNormalGame, previews
    /// the highest-level car and refreshes the level and challenge displays.
    /// </summary>
    public void ShowMainPanel()
    {
        MrAdManager.Instance.CloseBanner();
        maskImage.gameObject.SetActive(false);
        CarGameController.Instance.UpdataCarPreView(SlotManager.Instance.GetCarItemById(GameData.Instance.maxCarLevel));
        mainCG.alpha = 1;
        mainCG.blocksRaycasts = true;
        SlotPanel.Instance.effObj.SetActive(false);
        EffectRoot.SetActive(true);

        UpdateLevelTxt();
        UpdateChallenge();
    }

    /// <summary>
    /// When a lottery gift is pending, activates only the reward text and object whose index equals
    /// the gift's enum value and opens the award panel for 2 seconds. The gift is then reset to
    /// none, so the award is shown once.
    /// </summary>
    public void CheckShowAwardRoot()
    {
        if (lotteryGift != LotteryPanel.LotteryGift.none)
        {
            for (int i = 0; i < rewardTexts.Length; i++)
            {
                if (i == (int)lotteryGift)
                {
                    rewardTexts[i].SetActive(true);
                }
                else
                {
                    rewardTexts[i].SetActive(false);
                }
            }
            for (int i = 0; i < rewardGos.Length; i++)
            {
                if (i == (int)lotteryGift)
                {
                    rewardGos[i].SetActive(true);
                }
                else
                {
                    rewardGos[i].SetActive(false);
                }
            }
            // The panel is deactivated before being reactivated so it goes through Unity's
            // OnEnable again; the old hide timer is destroyed so the 2 s count restarts.
            awardPanel.gameObject.SetActive(false);
            TimerManager.Destroy("DelayShowAwardRoot");
            lotteryGift = LotteryPanel.LotteryGift.none;
            awardPanel.gameObject.SetActive(true);
            TimerManager.AddDelayTimer("DelayShowAwardRoot", 2, (args) =>
            {
                awardPanel.gameObject.SetActive(false);
            });
        }
    }

    public Transform airBag;//空投礼包
    public Transform airBagStart;
    public Transform airBagEnd;

    public Transform challengBtnObj;

    public GameObject taskUnlockTipImg;//任务解锁提示
    public Image qianDaoTipImg;//签到解锁



    /// <summary>
    /// Scales the gift in to 0.8 over 0.2 s, then moves it between the start and end points 8 times
    /// at 3.75 s each, 30 s in all. After that it scales out and schedules the next appearance 60 s
    /// later. SetUpdate(true) makes the scale tweens ignore Time.timeScale.
    /// </summary>
    public void AddAirBag()
    {
        airBag.transform.position = airBagStart.transform.position;
        airBag.localScale = Vector3.zero;
        airBag.gameObject.SetActive(true);
        airBag.DOScale(Vector3.one * 0.8f, 0.2f).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() => {
            airBag.DOMove(airBagEnd.transform.position, 3.75f).SetLoops(8, LoopType.Yoyo).SetEase(Ease.InOutQuad).OnComplete(
                 () =>
                 {
                     airBag.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(
                         () =>
                         {
                             airBag.gameObject.SetActive(false);
                             TimerManager.AddDelayTimer("waitAirBag", 60, (args) => { AddAirBag(); });
                         }
                         );
                 }
               );
        });


        //记录广告使用事件  
        MrAdManager.Event("findairz");

    }

    public void ClickAirBag()
    {
        // Killing the tweens stops the pending chain from AddAirBag, so its 60-second reschedule
        // never runs and the one scheduled below takes its place.
        airBag.DOKill();
        airBag.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(
              () =>
              {
                  airBag.gameObject.SetActive(false);
                  UIManager.Instance.GetPanel(PanelType.AirBagPanel).OnEnter();
              }
              );

        TimerManager.AddDelayTimer("waitAirBag", 60, (args) => { AddAirBag(); });
    }

    /// <summary>
    /// Only activates the button when it is inactive in the hierarchy; calling it again has no
    /// further effect.
    /// </summary>
    public void UnlockTimeProp()
    {
        if (!timePropBtn.gameObject.activeInHierarchy)
        {
            timePropBtn.gameObject.SetActive(true);
        }
        Debug.Log("解锁");
    }

    public GameObject freeLotteryObj;
    public GameObject freeShop;
    //添加拉丝机红点
    public void AddLotteryPoint()
    {
        // Registers the lottery button as the red-dot target and gives the red-point manager its
        // lottery sync action to decide when the dot appears.
        RedPointManager.Instance.AddPoint(RedPointManager.PointType.freeLottery, freeLotteryObj);
        RedPointManager.Instance.AddPointAction(RedPointManager.PointType.freeLottery, RedPointManager.Instance.SyncLottery);
    }

    //添加商店红点
    public void AddShopPoint()
    {
        // Same registration for the shop button, using the shop sync action.
        RedPointManager.Instance.AddPoint(RedPointManager.PointType.freeShop, freeShop);
        RedPointManager.Instance.AddPointAction(RedPointManager.PointType.freeShop, RedPointManager.Instance.SyncShop);
    }

    //任务解锁提示
    public void UpdateTaskUnlockTip(bool state)
    {
        // Shows or hides the task-unlock hint object.
        taskUnlockTipImg.SetActive(state);
    }
    //签到解锁提示
    public void UpdateQianDaoUnlockTip(bool state)
    {
        // Toggles only the Image component, so the hint's GameObject and any children stay active.
        qianDaoTipImg.enabled = state;
    }

    public Sprite[] QuickButtonSprite; 
    public Image maskImage;
    /// <summary>
    /// Count of failed quick-buy attempts since the free-car offer last opened; Buy compares it
    /// with the configured changewindow value.
    /// </summary>
    public int TryAnimal;
    public Text levelText;
    bool loading = false;
    /// <summary>
    /// Award panel opened by CheckShowAwardRoot and closed again by its 2-second timer.
    /// </summary>
    public GameObject awardPanel;
}
