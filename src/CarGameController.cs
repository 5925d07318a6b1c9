/*
 * Starts the car game and holds the main screen's shared state. Awake loads GameData, reads guide
 * progress from "IsGuide", and re-registers three listeners on a freshly cleared EventDispatcher.
 * Start runs after that: it opens the main panel, loads the slot cars, shows the highest car in
 * the preview, checks the offline reward, starts a guide if one is unfinished, and schedules a
 * save every 10 seconds. Coin updates, output speed and experience arrive as dispatched events.
 * The speed boosts change state and then call BuyCarManager.SyncSpeed, which dispatches the new
 * output speed back through the same dispatcher.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's start and the main screen's shared state (the race part is in
/// CarGameController.Race.cs).
/// </summary>
public partial class CarGameController : MonoBehaviour
{
    private static CarGameController _instance;
    public static CarGameController Instance
    {
        get
        {
            if (_instance == null)
            {
                // This lookup covers access before Awake has run; Awake then sets the field to
                // this instance.
                _instance = FindObjectOfType<CarGameController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Named events with one value. Listeners are dropped on each scene load (CarGameController.Awake).
    /// </summary>
    public static class EventDispatcher
    {
        static Dictionary<string, Delegate> events = new Dictionary<string, Delegate>();

        public static void AddEventListener<T>(string name, Action<T> listener)
        {
            Delegate old;
            events.TryGetValue(name, out old);
            // Delegate.Combine returns the listener itself when nothing is stored yet. It throws
            // when the stored listener has a different Action type, so each event name must keep
            // one value type.
            events[name] = Delegate.Combine(old, listener);
        }

        public static void DispatchEvent<T>(string name, T value)
        {
            Delegate listeners;
            // The `as` cast gives null when the dispatched T differs from the registered one, and
            // then no listener runs and no error is raised.
            if (events.TryGetValue(name, out listeners))
            {
                (listeners as Action<T>)?.Invoke(value);
            }
        }

        public static void Clear()
        {
            events.Clear();
        }
    }

    //x5加速中
    public bool up5RateSpeed;
    //引导进度 (GuideStep), 保存为"IsGuide"
    public int isGuide;
    public GuidePanelB GuidePanelB;
    public GuidePanel guidePanel;
    //预览栏的车图片
    public Image carPreviewImg;
    GameObject previewCarObj;

    MainPanel mainPanel
    {
        get { return (MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel); }
    }

    private void Awake()
    {
        _instance = this;
        GameData.Load();
        isGuide = PlayerPrefs.GetInt("IsGuide", 0);

        // Clearing first means a reloaded scene does not keep the previous scene's handlers
        // alongside the new ones.
        EventDispatcher.Clear();
        EventDispatcher.AddEventListener<double>("event_updatecoin", UpdateCoin);
        // The main panel is looked up at each dispatch, not when the listener is registered.
        EventDispatcher.AddEventListener<decimal>("event_outputspeed", (speed) => { mainPanel.UpdateOutputSpeed(speed); });
        EventDispatcher.AddEventListener<int>("event_getexp", GetExp);
    }

    private void Start()
    {
        mainPanel.OnEnter();
        SlotPanel.Instance.LoadCars();
        // The preview shows the car of the highest level reached, GameData.maxCarLevel.
        UpdataCarPreView(SlotManager.Instance.GetCarItemById(GameData.Instance.maxCarLevel));
        OfflineRewardManager.Instance.CheckOffLine();

        //新玩家: 先驾驶引导(赢了才算完成), 之后进入时购买引导
        if (isGuide == 0)
        {
            guidePanel.FirstGuideAnim();
        }
        else if (isGuide < GuideStep.guide_buy_end)
        {
            // Guide progress below guide_buy_end is moved straight to guide_buy_end before the buy
            // guide plays.
            isGuide = GuideStep.guide_buy_end;
            GuidePanelB.PlayGuideBAnim();
        }

        //定时保存 (离线奖励从lastTime算起)
        TimerManager.AddTimerRepeat("AutoSave", 10, (args) =>
        {
            // The current time is stored as ticks, so the offline reward is counted from the last
            // save, at most about 10 seconds old.
            GameData.Instance.lastTime = DateTime.Now.Ticks.ToString();
            GameData.Instance.SaveData();
        });
    }

    //刷新所有已打开过的面板的金币
    void UpdateCoin(double coin)
    {
        foreach (PanelType type in Enum.GetValues(typeof(PanelType)))
        {
            // Only panels the UIManager reports as already obtained are updated.
            if (UIManager.Instance.IsGetPanel(type))
            {
                UIManager.Instance.GetPanel(type).UpdateCoin(coin);
            }
        }
    }

    //获得经验, 满了升级
    void GetExp(int exp)
    {
        GameData data = GameData.Instance;
        data.currentUserHadExp += exp;
        LevelData level = data.GetUserData();
        // The loop handles several level-ups from one gain and reloads the level data each round.
        // For example, with 0 exp, a gain of 250, and thresholds of 100 and then 120, the player
        // rises two levels and is left with 30 exp. At MaxUserLevel the extra exp stays unspent.
        while (data.currentUserHadExp >= level.levelup_exp && data.currentUserLevel < data.MaxUserLevel)
        {
            data.currentUserHadExp -= level.levelup_exp;
            data.currentUserLevel++;
            LevelUpPanel levelUpPanel = GameObject.Find("Canvas").transform.Find("LevelUpPanel").GetComponent<LevelUpPanel>();
            levelUpPanel.OnEnter();
            levelUpPanel.GetReward(level.reward_plane, level.reward_coin, level.reward_diamond);
            level = data.GetUserData();
        }
        mainPanel.UpdateUserInfo(data.currentUserLevel, data.currentUserHadExp, level.levelup_exp);
        data.SaveData();
    }

    //是否显示广告按钮
    public bool GetAdBtnState()
    {
        return TJCfgHelp.TJCfgCanShowAD();
    }

    public void AdObjActive(GameObject go)
    {
        go.SetActive(GetAdBtnState());
    }

    /// <summary>
    /// Gift boxes of boxType into up to count empty slots.
    /// </summary>
    public void AddFreeCar(int count, int boxType)
    {
        foreach (Slot slot in SlotPanel.Instance.slotList)
        {
            // The loop walks slotList in order and fills empty slots until count reaches 0. Any
            // remaining boxes are dropped when there are fewer empty slots.
            if (count > 0 && slot.isEmpty())
            {
                slot.AddBox(boxType);
                count--;
            }
        }
    }

    //x2加速 5分钟, 可叠加
    public void AddupSpeedTime()
    {
        DateTime target = new DateTime(UtilTools.LongParse(PlayerPrefs.GetString("up2RateSpeedTarget")));
        // An end time already in the past restarts the count from now; otherwise the 300 seconds
        // extend it. For example, 100 seconds left becomes 400.
        if (target < DateTime.Now)
        {
            target = DateTime.Now;
        }
        PlayerPrefs.SetString("up2RateSpeedTarget", target.AddSeconds(300).Ticks.ToString());
        BuyCarManager.Instance.SyncSpeed();
    }

    //x5加速 60秒
    public void Addup5SpeedTime()
    {
        up5RateSpeed = true;
        BuyCarManager.Instance.SyncSpeed();
        TimerManager.AddDelayTimer("up5RateSpeed", 60, (args) =>
        {
            up5RateSpeed = false;
            BuyCarManager.Instance.SyncSpeed();
        });
    }

    /// <summary>
    /// Shows the car in the preview slot and puts its model into the race car (mapCreater.carRoot).
    /// </summary>
    public void UpdataCarPreView(CarItem item, bool playEff = false)
    {
        carPreviewImg.sprite = Resources.Load<Sprite>(item.SpritePath);
        if (previewCarObj != null)
        {
            // The previous model is destroyed first, so only one preview model stays under
            // carRoot.
            Destroy(previewCarObj);
        }
        previewCarObj = Instantiate(mapCreater.LoadCarItem(item));
        previewCarObj.name = item.car_path;
        previewCarObj.transform.SetParent(mapCreater.carRoot.transform, false);
        if (playEff)
        {
            SlotPanel.Instance.playEffect(carPreviewImg.transform.position);
        }
    }
}
