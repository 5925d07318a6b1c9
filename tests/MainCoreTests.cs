// Jobs 1-8 of the merge-car main screen and the save, through the scene the example builds.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests build the full game scene through GameScene.Build and read the results from the
/// panels, from GameData and from the slot list.
/// </summary>
public class MainCoreTests
{
    /// <summary>
    /// This is the path prefix of the slot board's children (Slot1, Slot2, and so on, and Trash)
    /// under the main panel.
    /// </summary>
    const string Board = "Canvas/MainPanel/SlotPanel/";

    // A fresh save; past the purchase guide unless newPlayer.
    static void Load(bool newPlayer = false)
    {
        TestScene.Load(() =>
        {
            // IsGuide is written to PlayerPrefs before Build, so the scene starts past the
            // purchase guide. A new player leaves it unset, and that is why the guide panel shows.
            if (!newPlayer)
            {
                PlayerPrefs.SetInt("IsGuide", GuideStep.guide_buy_end);
            }
            GameScene.Build();
        });
    }

    static void Reload()
    {
        // The scene is built again without clearing the prefs, so it must restore everything from
        // the save. The 1 s run lets the start-up work finish.
        EngineHost.LoadScene(GameScene.Build);
        EngineHost.Run(1f);
    }

    static MainPanel Main => (MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel);

    /// <summary>
    /// Slots are numbered from 1 here. GetItemId returns -1 for an empty slot.
    /// </summary>
    static int Car(int slot) => SlotPanel.Instance.slotList[slot - 1].GetItemId();

    [Fact]
    public void StartUpShowsTheNewPlayersValues()
    {
        Load(true);
        Assert.Equal("300", Main.coinBgTxt.text);
        Assert.Equal("10", Main.userDiamondTxt.text);
        Assert.Equal("1", Main.userLevelTxt.text);
        Assert.Equal(0f, Main.userExpSlider.fillAmount);
        Assert.Equal("1-1", Main.levelText.text);
        Assert.Equal("100", Main.buyCarText.text);
        Assert.Equal("x100%", Main.speedText.text);
        Assert.Equal("1/秒", Main.coinSpeedTxt.text);
        Assert.True(Main.challengBtnObj.GetChild(1).gameObject.activeSelf);
        Assert.False(Main.challengBtnObj.GetChild(0).gameObject.activeSelf);
        // A new player starts with one level-1 car in slot 1, which earns the 1 coin/s shown
        // above.
        Assert.Equal(1, Car(1));
        Assert.True(CarGameController.Instance.guidePanel.gameObject.activeSelf);
    }

    [Fact]
    public void QuickBuyPaysAndRaisesThePrice()
    {
        Load();
        Host.Click("Canvas/MainPanel/buyCatrItem");
        // The first buy costs 100 coins, so 300 becomes 200. The price then rises 15%: 100 × 1.15
        // = 115.
        Assert.Equal(200, GameData.Instance.coinNum);
        Assert.Equal("200", Main.coinBgTxt.text);
        Assert.Equal(1, Car(2));
        Assert.Equal("115", Main.buyCarText.text);

        GameData.Instance.coinNum = 0;
        GameData.Instance.maxCarLevel = 8;
        for (int i = 0; i < 4; i++)
        {
            Host.Click("Canvas/MainPanel/buyCatrItem");
        }
        // With no coins and maxCarLevel 8, none of the four clicks buys a car. The no-money panel
        // instead offers a free LV.6 car.
        Assert.Equal(-1, Car(3));
        Assert.True(Main.BuyNoMoneyPanel.activeSelf);
        Assert.Equal("LV.6", Main.FreeAnimalLevel.text);
        Host.Click("Canvas/MainPanel/BuyNoMoneyPanel/GetFreeBtn");
        Assert.Equal(6, Car(3));

        GameData.Instance.coinNum = 1000;
        // The loop index only counts. CreateCarItemByID fills the first empty slot, which is why
        // slots 4 to 12 get filled here and slot 2 gets filled in other tests.
        for (int slot = 4; slot <= 12; slot++)
        {
            SlotPanel.Instance.CreateCarItemByID(1);
        }
        Host.Click("Canvas/MainPanel/buyCatrItem");
        // With all 12 slots taken, the buy shows a tip and charges nothing.
        Assert.Equal("车位已满", TipManager.ins.tipText.text);
        Assert.Equal(1000, GameData.Instance.coinNum);
    }

    [Fact]
    public void CarsEarnCoinsOverTime()
    {
        Load();
        EngineHost.Run(3f);
        // At 1 coin/s, 3 s adds 3 or 4 coins depending on frame timing. The label shows 303.
        Assert.InRange(GameData.Instance.coinNum, 303, 304);
        Assert.Equal("303", Main.coinBgTxt.text);
    }

    [Fact]
    public void SameCarsMergeIntoTheNextLevel()
    {
        Load();
        Host.Click("Canvas/MainPanel/buyCatrItem");
        Host.Drag(Board + "Slot2", Board + "Slot1");
        // The merging car can't be dragged away before its upgrade lands.
        Host.Drag(Board + "Slot1", Board + "Slot5");
        EngineHost.Run(0.5f);
        Assert.Equal(2, Car(1));
        Assert.Equal(-1, Car(2));
        Assert.Equal(-1, Car(5));
        Assert.True(Main.startBtn.interactable);
        // One merge gives 2 experience and raises the highest car level to 2, which opens the
        // new-car panel.
        Assert.Equal(2, GameData.Instance.currentUserHadExp);
        Assert.Equal(2, GameData.Instance.maxCarLevel);
        Assert.True(SceneKit.Find("Canvas/NewCarPanel").activeSelf);
    }

    [Fact]
    public void MergingTheFirstCarTenUnlocksTheTimeProp()
    {
        Load();
        GameData.Instance.maxCarLevel = 9;
        // Slot 1 already holds car 1, so the two level-9 cars go into slots 2 and 3. Merging them
        // makes the first level-10 car.
        SlotPanel.Instance.CreateCarItemByID(9);
        SlotPanel.Instance.CreateCarItemByID(9);
        Assert.False(Main.timePropBtn.gameObject.activeSelf);
        Host.Drag(Board + "Slot3", Board + "Slot2");
        EngineHost.Run(0.5f);
        Assert.True(Main.timePropBtn.gameObject.activeSelf);
    }

    [Fact]
    public void DragMovesOrSwapsCars()
    {
        Load();
        Host.Drag(Board + "Slot1", Board + "Slot5");
        Assert.Equal(-1, Car(1));
        Assert.Equal(1, Car(5));
        SlotPanel.Instance.CreateCarItemByID(3);
        Host.Drag(Board + "Slot1", Board + "Slot5");
        Assert.Equal(1, Car(1));
        Assert.Equal(3, Car(5));
    }

    [Fact]
    public void TrashSellsTheCar()
    {
        Load();
        Host.Drag(Board + "Slot1", Board + "Trash");
        Assert.Equal(-1, Car(1));
        // Selling a level-1 car pays 25 coins (300 → 325). With the board empty, income drops to
        // 0/s.
        Assert.Equal(325, GameData.Instance.coinNum);
        Assert.Equal("0/秒", Main.coinSpeedTxt.text);
    }

    [Fact]
    public void PreviewSlotTakesTheRacingCar()
    {
        Load();
        SlotPanel.Instance.CreateCarItemByID(3);
        Host.Drag(Board + "Slot2", "Canvas/MainPanel/PreviewSolt");
        Assert.Equal("car_3", CarGameController.Instance.carPreviewImg.sprite.name);
        Transform carRoot = CarGameController.Instance.mapCreater.carRoot.transform;
        // The preview slot swaps the race car model under carRoot from "1" to "3". The car itself
        // stays in slot 2.
        Assert.NotNull(carRoot.Find("3"));
        Assert.Null(carRoot.Find("1"));
        Assert.Equal(3, Car(2));
    }

    [Fact]
    public void GiftBoxesOpen()
    {
        Load();
        // After the 0.5 s animation, AddFreeCar(2, 1) has left gift boxes in slots 2 and 3.
        // Clicking a box opens it at once.
        CarGameController.Instance.AddFreeCar(2, 1);
        EngineHost.Run(0.5f);
        Host.Click(Board + "Slot2/Box");
        Assert.Equal(1, Car(2));
        Assert.Equal(-1, Car(3));
        // An unclicked level-1 box opens by itself within 10 s.
        EngineHost.Run(10f);
        Assert.Equal(1, Car(3));

        CarGameController.Instance.AddFreeCar(1, 5);
        // The level-5 box goes to slot 4, the first free slot. It is still closed after 11 s, and
        // clicking it opens SuperAirPanel.
        EngineHost.Run(11f);
        Assert.Equal(-1, Car(4));
        Host.Click(Board + "Slot4/Box");
        Assert.True(SceneKit.Find("Canvas/SuperAirPanel").activeSelf);
    }

    [Fact]
    public void ASecondLoadSeesTheSave()
    {
        Load();
        Host.Click("Canvas/MainPanel/buyCatrItem");
        Host.Click("Canvas/MainPanel/buyCatrItem");
        Host.Drag(Board + "Slot2", Board + "Slot1");
        EngineHost.Run(0.5f);
        Reload();
        // Two buys cost 100 + 115, so 300 - 215 = 85.
        Assert.Equal(85, GameData.Instance.coinNum);
        Assert.Equal(2, Car(1));
        Assert.Equal(1, Car(3));
        Assert.Equal(2, GameData.Instance.maxCarLevel);
        // The next price is 115 × 1.15 = 132.25, shown as 132. This proves that the price was
        // restored from the save.
        Assert.Equal("132", Main.buyCarText.text);
    }
}
