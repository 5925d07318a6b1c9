// Jobs 9-17 of the merge-car main screen (air drop, lottery, level-up, boosts, panels, crit panel,
// offline reward, purchase guide, challenge tries) and the mended slips, through the example's scene.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// These tests load the game scene from a JSON save string and work the main screen's side panels
/// by clicking their buttons.
/// </summary>
public class MainPanelsTests
{
    const string Lottery = "Canvas/LotteryPanel/";

    // A player at this guide step (past the purchase guide by default) with this save and ad switch.
    static void Load(string save = "{}", bool ads = true, int guide = GuideStep.guide_buy_end)
    {
        TestScene.Load(() =>
        {
            // The ad switch, the guide step and the save text are all set before Build reads them.
            // The save uses relaxed JSON with unquoted keys, and guide 0 leaves IsGuide unset.
            SdkSettings.AdsOn = ads;
            if (guide > 0)
            {
                PlayerPrefs.SetInt("IsGuide", guide);
            }
            PlayerPrefs.SetString("GameData", save);
            GameScene.Build();
        });
        // The ad manager's call log is cleared after loading, so assertions only see calls made by
        // the test.
        MrAdManager.Calls.Clear();
    }

    static MainPanel Main => (MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel);
    static LotteryPanel Wheel => (LotteryPanel)UIManager.Instance.GetPanel(PanelType.LotteryPanel);
    static bool Active(string path) => SceneKit.Find(path).activeInHierarchy;
    /// <summary>
    /// This counts the slots that show a gift box rather than a car.
    /// </summary>
    static int Boxes() => SlotPanel.Instance.slotList.Count(s => s.IsDisplayBox());

    [Fact]
    public void AirDropGivesItsGiftForDiamonds()
    {
        Load(ads: false);
        // With ads off, the air drop button is clicked after 60 s.
        EngineHost.Run(60f);
        Host.Click("Canvas/MainPanel/airBag");
        EngineHost.Run(0.5f);
        AirBagPanel bag = (AirBagPanel)UIManager.Instance.GetPanel(PanelType.AirBagPanel);
        Assert.True(bag.gameObject.activeSelf);
        Host.Click("Canvas/AirBagPanel/rewardBtn");
        // The reward costs 3 diamonds (10 → 7). The label updates at once, but the panel only
        // closes after its 0.5 s animation.
        Assert.Equal("7", Main.userDiamondTxt.text);
        EngineHost.Run(0.5f);
        Assert.False(bag.gameObject.activeSelf);
        Assert.Equal(7, GameData.Instance.diamondsNum);
        // A CarX4 gift leaves four boxes. Any other gift here must have started the 5x speed
        // boost.
        Assert.True(bag.lotteryGift == LotteryPanel.LotteryGift.CarX4 ? Boxes() == 4 : CarGameController.Instance.up5RateSpeed);
        Assert.True(Main.rewardGos[(int)bag.lotteryGift].activeInHierarchy);

        // Opened again while it closes, the panel stays open.
        bag.OnEnter();
        EngineHost.Run(0.5f);
        Host.Click("Canvas/AirBagPanel/closeBtn");
        bag.OnEnter();
        EngineHost.Run(0.5f);
        Assert.True(bag.gameObject.activeSelf);
    }

    [Fact]
    public void LotterySpinPaysThePrizeItStopsAt()
    {
        Load(ads: false);
        Host.Click("Canvas/MainPanel/luckyBtn");
        EngineHost.Run(0.5f);
        Host.Click(Lottery + "rewardBtn");
        // A spin costs 5 diamonds, so 10 becomes 5.
        Assert.Equal(5, GameData.Instance.diamondsNum);
        EngineHost.Run(4f);
        int gift = Array.FindIndex(Wheel.rewards, r => r.activeInHierarchy);
        // The wheel has six 60° sectors, and the prize lies near each sector's middle (+25° to
        // +35°). For gift 2, for example, the wheel must stop between 144.9° and 155.1°.
        Assert.InRange(Wheel.rotateSelfPro.transform.localEulerAngles.z, 60 * gift + 24.9f, 60 * gift + 35.1f);
        double coins = GameData.Instance.coinNum;
        Host.Click(Lottery + "getrewardPanel/getrewardpanelRoot/getReward");
        EngineHost.Run(0.5f);
        Assert.True(gift switch
        {
            0 or 3 => GameData.Instance.coinNum >= coins + 14400,
            1 => Boxes() == 4,
            2 => CarGameController.Instance.up5RateSpeed,
            4 => GameData.Instance.diamondsNum == 25,
            _ => BuyCarManager.Instance.coinSpeed == 2,
        });
        Host.Click(Lottery + "closeBtn");
        EngineHost.Run(0.5f);
        Assert.False(Wheel.gameObject.activeSelf);
        Assert.True(Main.rewardGos[gift].activeInHierarchy);
    }

    [Fact]
    public void MergeExpLevelsUpAndPaysTheReward()
    {
        Load("{currentUserHadExp:8, slotCars:[1,1]}");
        // The save gives 8 experience and two level-1 cars. The merge adds 2, reaching 10, which
        // raises the player to level 2 at once.
        Host.Drag("Canvas/MainPanel/SlotPanel/Slot1", "Canvas/MainPanel/SlotPanel/Slot2");
        Assert.Equal(2, GameData.Instance.currentUserLevel);
        Assert.Equal("2", Main.userLevelTxt.text);
        EngineHost.Run(0.5f);
        Assert.True(Active("Canvas/LevelUpPanel"));
        double coins = GameData.Instance.coinNum;
        Host.Click("Canvas/LevelUpPanel/rewardBtn");
        // The level-2 reward is 200 coins and 5 diamonds (10 → 15).
        Assert.Equal(coins + 200, GameData.Instance.coinNum);
        Assert.Equal(15, GameData.Instance.diamondsNum);
        EngineHost.Run(0.5f);
        Assert.False(Active("Canvas/LevelUpPanel"));
    }

    [Fact]
    public void BoostsRaiseTheCoinSpeed()
    {
        Load();
        CarGameController.Instance.AddupSpeedTime();
        EngineHost.Run(1.1f);
        Assert.Equal("x200%", Main.speedText.text);
        Assert.Equal("2/秒", Main.coinSpeedTxt.text);
        // The label shows about five minutes left on the x2 boost.
        Assert.StartsWith("04:5", Main.speedTime.text);
        double coins = GameData.Instance.coinNum;
        EngineHost.Run(3f);
        // At 2 coins/s, 3 s gives about 6 coins. The range allows for frame timing.
        Assert.InRange(GameData.Instance.coinNum - coins, 4.5, 6.5);
        CarGameController.Instance.Addup5SpeedTime();
        EngineHost.Run(1.1f);
        Assert.True(Main.Speed5Eff.activeSelf);
        Assert.Equal("x500%", Main.speedText.text);
        EngineHost.Run(60f);
        // The x5 boost ends within 60 s. The x2 boost is still running, so the label drops back to
        // x200%.
        Assert.False(Main.Speed5Eff.activeSelf);
        Assert.Equal("x200%", Main.speedText.text);
    }

    [Fact]
    public void MainButtonsOpenAndClosePanels()
    {
        // maxCarLevel 10 makes timePropBtn visible, so it can be clicked along with the rest.
        Load("{maxCarLevel:10}");
        string[] pairs = { "userCurrencyAddBtn CurrencyPanel", "timePropBtn TimePropPanel", "settingBtn SettingPanel",
            "taskBtn TaskPanel", "shopBtn ShopPanel", "fastSpeedBtn UpSpeedPanel", "fastSpeedPanelBtn FastSpeedPanel",
            "selectCarBtn SelectCarPanel" };
        // Each pair is "button panel". The button must open the panel, and the panel's closeBtn
        // must hide it again.
        foreach (string[] pair in pairs.Select(p => p.Split(' ')))
        {
            Host.Click("Canvas/MainPanel/" + pair[0]);
            Assert.True(Active("Canvas/" + pair[1]), pair[1]);
            Host.Click("Canvas/" + pair[1] + "/closeBtn");
            Assert.False(Active("Canvas/" + pair[1]), pair[1]);
        }
        Host.Click("Canvas/MainPanel/qianDaoBtn");
        Host.Click("Canvas/MainPanel/BuyDaimonBtn");
        Host.Click("Canvas/MainPanel/redeemBtn");
        // These three buttons only send ad-manager calls. The purchase stays "unpaid", so the
        // diamonds are unchanged.
        Assert.Subset(MrAdManager.Calls.ToHashSet(), new[] { "QiandaoBtnClick", "BuyBtnClick:unpaid", "RedeemOpenBtnClick" }.ToHashSet());
        Assert.Equal(10, GameData.Instance.diamondsNum);
    }

    [Fact]
    public void CritPanelShowsBothCars()
    {
        Load();
        CritPanel crit = UnityEngine.Object.FindObjectOfType<CritPanel>();
        crit.TriggerCritCar(3, 5);
        EngineHost.Run(0.5f);
        Assert.True(crit.panelBg.gameObject.activeSelf);
        // The panel labels the current car and the target car with their levels and their sprites.
        Assert.Equal("Lv3 car_3 Lv5 car_5", $"{crit.nowTxt.text} {crit.nowImg.sprite.name} {crit.targetTxt.text} {crit.targetImg.sprite.name}");
        Host.Click("Canvas/CritPanel/panelBg/panel/GetBtn");
        EngineHost.Run(0.5f);
        Assert.False(crit.panelBg.gameObject.activeSelf);
        // After Get, the panel hides, and so do the car labels and images inside it.
        Assert.False(crit.nowTxt.gameObject.activeInHierarchy || crit.targetImg.gameObject.activeInHierarchy);
    }

    [Fact]
    public void OfflineRewardPaysForTheTimeAway()
    {
        // lastTime is saved as a tick count from 20 minutes ago, which is 1200 s offline.
        Load("{lastTime:'" + DateTime.Now.AddMinutes(-20).Ticks + "'}");
        OfflineRewardPanel panel = (OfflineRewardPanel)UIManager.Instance.GetPanel(PanelType.OfflineRewardPanel);
        Assert.True(panel.gameObject.activeSelf);
        // 1 coin/s for 1200 s at the table's 0.5.
        Assert.Equal("600", panel.rewardTxt.text);
        double coins = GameData.Instance.coinNum;
        Host.Click("Canvas/OfflineRewardPanel/getBtn");
        Assert.InRange(GameData.Instance.coinNum - coins, 600, 601);
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void PurchaseGuideBuysMergesAndEnds()
    {
        Load(guide: GuideStep.guide_drive_step5);
        // Guide step drive_step5 opens the second guide panel, which has its own buy button and
        // slots.
        Assert.True(Active("Canvas/GuidePanelB"));
        Host.Click("Canvas/GuidePanelB/QuickBuyBtn");
        Host.Drag("Canvas/GuidePanelB/GuideSlots/Slot1", "Canvas/GuidePanelB/GuideSlots/Slot2");
        EngineHost.Run(0.5f);
        Assert.False(Active("Canvas/GuidePanelB"));
        Assert.Equal(2, SlotPanel.Instance.slotList[1].GetItemId());
        // When the guide closes, the guide slots are put back under SlotPanel, and the merged car
        // 2 sits in slot 2.
        Assert.Equal(SlotPanel.Instance.transform, SlotPanel.Instance.slotList[0].transform.parent);
        Assert.Equal(GuideStep.guide_buy_end, PlayerPrefs.GetInt("IsGuide"));
        Assert.Contains("ActiveQianDaoPanel", MrAdManager.Calls);
    }

    [Fact]
    public void ChallengeTriesAreBoughtWithDiamondsOrAnAd()
    {
        // Level 30 unlocks the challenge. Setting zero tries makes the button open the buy panel.
        Load("{currentLevelID:30}");
        GameData.Instance.challengTimes = 0;
        Host.Click("Canvas/MainPanel/challengBtn");
        EngineHost.Run(0.5f);
        Host.Click("Canvas/BuyClgTimesPanel/buyBtn");
        // Buying with diamonds costs all 10 and adds one try, which the challenge label shows as
        // "(1)".
        Assert.Equal(0, GameData.Instance.diamondsNum);
        Assert.Equal(1, GameData.Instance.challengTimes);
        Assert.EndsWith("(1)", Main.challengDistanceTxt.text);
        Assert.Equal("购买成功", TipManager.ins.tipText.text);
        EngineHost.Run(0.5f);
        Assert.False(Active("Canvas/BuyClgTimesPanel"));
        GameData.Instance.challengTimes = 0;
        Host.Click("Canvas/MainPanel/challengBtn");
        EngineHost.Run(0.5f);
        // The free button earns the try through an ad, which works here because ads default to on.
        Host.Click("Canvas/BuyClgTimesPanel/freeBtn");
        Assert.Equal(1, GameData.Instance.challengTimes);
    }

    // Free-spin count shown and counting down, a spin button back after a spin with ads on and
    // 5+ gems, the reward window (not the description) scaled.
    [Fact]
    public void LotterySlipsAreMended()
    {
        Load("{diamondsNum:0}");
        Host.Click("Canvas/MainPanel/luckyBtn");
        EngineHost.Run(0.5f);
        // A fresh wheel shows 3 of 3 free spins. The double button uses one and records a time for
        // getting it back.
        Assert.Equal("免费次数：3/3", Wheel.freeCount.text);
        Host.Click(Lottery + "doubleBtn");
        Assert.Equal("免费次数：2/3", Wheel.freeCount.text);
        Assert.NotEmpty(GameData.Instance.restorefreeTime);
        EngineHost.Run(4f);
        // Diamonds are raised to 20 before the prize is taken, so the spin buttons are rebuilt
        // with 5 or more gems.
        GameData.Instance.diamondsNum = 20;
        Host.Click(Lottery + "getrewardPanel/getrewardpanelRoot/getReward");
        EngineHost.Run(0.5f);
        // Exactly one of the two spin buttons must be shown.
        Assert.NotEqual(Wheel.rewardBtn.gameObject.activeSelf, Wheel.doubleBtn.gameObject.activeSelf);
        Assert.True(Wheel.getrewardpanelRoot.localScale == Vector3.zero);
        Assert.True(Wheel.DescpanelRoot.localScale == Vector3.one);
    }

    // The coin effect writes the plain balance.
    [Fact]
    public void CoinEffectWritesThePlainBalance()
    {
        Load();
        // The effect flies 30 coins, but the balance label must still read the 300 already owned.
        CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.coin, 30, Vector3.zero);
        EngineHost.Run(1.3f);
        Assert.Equal("300", SceneKit.Find("Canvas/MainPanel/coinBgTxt/CoinTxt").GetComponent<Text>().text);
    }
}
