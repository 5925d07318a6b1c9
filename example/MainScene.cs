/*
 * Builds the main screen in code with SceneKit's Go and Add, as the inspector would have wired it.
 * Canvas is made with a RectTransform so that Go gives every UI child one too. Most panels come
 * out inactive through Panel. The board's car prefab is built under Prefabs and then hidden with
 * it. The gifts array is shared, so the award panel's texts and pictures and the lottery's rewards
 * line up index by index. RaceScene later looks up the CarGameController and Canvas made here, so
 * this must run first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The merge-car main screen: the main camera, "Scripts" (SlotManager, OfflineRewardManager,
/// BuyCarManager, SoundControl), "CarGameController", and "Canvas" with MainPanel (the slot
/// board inside it), the main-screen panels, GuidePanelB, the tip and the dragged car. Wired as the
/// inspector would; other engine fields are left to AutoFill.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// The order sets the index: gifts[i] names rewardTexts[i], rewardGos[i] and
    /// lottery.rewards[i], so all three arrays hold six entries in this order.
    /// </summary>
    static readonly string[] gifts = { "oneDayCoin", "CarX4", "SpeedUpX5", "forHoursCoin", "diamond20", "SpeedUpX2" };

    public static void Build()
    {
        Camera cam = Add<Camera>("MainCamera");
        // The MainCamera tag is what Camera.main looks up.
        cam.gameObject.tag = "MainCamera";
        CameraCtrl camCtrl = cam.gameObject.AddComponent<CameraCtrl>();
        // The race's chase view of the road start (GameCameraFllow's offset and angles).
        camCtrl.runPoint = Go("RunPoint").transform;
        // RunPoint has no parent, so it keeps this world pose wherever the camera moves.
        camCtrl.runPoint.position = new Vector3(-11f, 20f, 15f);
        camCtrl.runPoint.eulerAngles = new Vector3(44.789f, 144.593f, -8.795f);

        GameObject scripts = Go("Scripts", null, typeof(SlotManager), typeof(OfflineRewardManager), typeof(BuyCarManager), typeof(SoundControl));
        CarGameController game = Add<CarGameController>("CarGameController");
        Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;

        MainPanel main = BuildMainPanel(canvas, game);
        Transform prefabs = Go("Prefabs", canvas).transform;
        // The car prefab is built before Prefabs is hidden. Its components exist, but it is
        // inactive in the hierarchy, and every slot holds this same reference.
        BuildSlots(main.transform, Car("CarItem", prefabs).gameObject);
        prefabs.gameObject.SetActive(false);

        Panel<AirBagPanel>(canvas);
        Panel<BuyClgTimesPanel>(canvas);
        Panel<CurrencyPanel>(canvas);
        Panel<FastSpeedPanel>(canvas);
        Panel<LuckyPanel>(canvas);
        Panel<NewCarPanel>(canvas);
        Panel<OfflineRewardPanel>(canvas);
        Panel<SelectCarPanel>(canvas);
        // These six objects carry a LuckyPanel component but have their own names, so a path
        // reaches each one separately.
        Panel<LuckyPanel>(canvas, "SettingPanel");
        Panel<LuckyPanel>(canvas, "ShopPanel");
        Panel<LuckyPanel>(canvas, "SuperAirPanel");
        Panel<LuckyPanel>(canvas, "TaskPanel");
        Panel<LuckyPanel>(canvas, "TimePropPanel");
        Panel<LuckyPanel>(canvas, "UpSpeedPanel");
        Panel<UpgradeCarPanel>(canvas);
        BuildLotteryPanel(canvas);

        LevelUpPanel levelUp = Panel<LevelUpPanel>(canvas);
        levelUp.coinReward = Reward("coinReward", levelUp.transform);
        levelUp.diamondReward = Reward("diamondReward", levelUp.transform);
        levelUp.planeReward = Reward("planeReward", levelUp.transform);

        // CritPanel stays active: its OnEnter shows only panelBg.
        CritPanel crit = Add<CritPanel>("CritPanel", canvas);
        crit.panelBg = Add<Image>("panelBg", crit.transform);
        // panel is a child of panelBg, so hiding panelBg also hides the button, pictures and
        // texts.
        crit.panel = Go("panel", crit.panelBg.transform).transform;
        Btn("GetBtn", crit.panel, crit.GetBtnClick);
        crit.nowImg = Add<Image>("nowImg", crit.panel);
        crit.nowTxt = Add<Text>("nowTxt", crit.panel);
        crit.targetImg = Add<Image>("targetImg", crit.panel);
        crit.targetTxt = Add<Text>("targetTxt", crit.panel);
        crit.panelBg.gameObject.SetActive(false);

        // Purchase guide: child 0 holds the two slots lifted into the guide.
        GuidePanelB guide = Add<GuidePanelB>("GuidePanelB", canvas);
        // GuideSlots has to be created before any other child of the guide. Adding one earlier
        // would move it off child 0.
        Go("GuideSlots", guide.transform);
        Button quickBuy = Btn("QuickBuyBtn", guide.transform, guide.QuickBuyBtnClick);
        guide.anim1Objs = new[] { Go("BuyFinger", guide.transform), quickBuy.gameObject };
        guide.anim2Objs = new[] { Go("MergeFinger", guide.transform) };
        guide.gameObject.SetActive(false);
        game.GuidePanelB = guide;

        Add<TipManager>("TipManager", canvas);

        // The dragged car is built like a board car but sits directly under the canvas, so it
        // isn't hidden with Prefabs. It starts inactive.
        ItemUI pick = Car("pickItem", canvas);
        pick.isPickItemUI = true;
        pick.gameObject.SetActive(false);
        SlotManager slotManager = scripts.GetComponent<SlotManager>();
        slotManager.pickItem = pick;
        // The cast holds because Canvas was created with a RectTransform.
        slotManager.canvaRecttrans = (RectTransform)canvas;
        slotManager.UICamera = cam;
    }

    static MainPanel BuildMainPanel(Transform canvas, CarGameController game)
    {
        MainPanel main = Add<MainPanel>("MainPanel", canvas);
        Transform t = main.transform;
        main.mainCG = main.gameObject.AddComponent<CanvasGroup>();
        main.coinBgTxt = Add<Text>("coinBgTxt", t);
        // CoinTxt is not stored on MainPanel. It is kept here to become the coin effect's target.
        Text coinTxt = Add<Text>("CoinTxt", main.coinBgTxt.transform);
        main.userDiamondTxt = Add<Text>("userDiamondTxt", t);
        main.levelCurrentObj = Go("levelCurrentObj", t);
        main.levelLeftObj = Go("levelLeftObj", t);
        main.levelRightObj = Go("levelRightObj", t);
        foreach (GameObject level in new[] { main.levelCurrentObj, main.levelLeftObj, main.levelRightObj })
        {
            // Each of the three level objects gets a child named "Text".
            Add<Text>("Text", level.transform);
        }

        main.buyCatrItem = Btn("buyCatrItem", t, () => main.Buy(false));
        main.buyCarImage = Add<Image>("buyCarImage", main.buyCatrItem.transform);
        main.buyCarText = Add<Text>("buyCarText", main.buyCatrItem.transform);
        // timePropBtn, luckyBtn and shopBtn get no listener here.
        main.timePropBtn = Btn("timePropBtn", t);
        main.timePropBtn.gameObject.SetActive(false);
        main.luckyBtn = Btn("luckyBtn", t);
        // Both red points are named "RedPoint". Only their parent button tells them apart in a
        // path.
        main.freeLotteryObj = Go("RedPoint", main.luckyBtn.transform);
        main.shopBtn = Btn("shopBtn", t);
        main.freeShop = Go("RedPoint", main.shopBtn.transform);
        Btn("fastSpeedPanelBtn", t, main.FastSpeedBtnClick);
        Btn("selectCarBtn", t, main.SelectCarBtnClick);
        Btn("multiplayerBtn", t, main.MultiplayerGameStart);

        // Challenge button: child 0 the unlocked look, child 1 the locked look.
        main.challengBtnObj = Btn("challengBtn", t, main.InfiniteStartGame).transform;
        // Unlocked and Locked must be the first two children. challengDistanceTxt comes after them
        // as child 2.
        Go("Unlocked", main.challengBtnObj);
        Go("Locked", main.challengBtnObj);
        main.challengDistanceTxt = Add<Text>("challengDistanceTxt", main.challengBtnObj);

        main.airBag = Btn("airBag", t, main.ClickAirBag).transform;
        main.airBag.gameObject.SetActive(false);
        main.airBagStart = Go("airBagStart", t).transform;
        // The air bag's start and end points are 300 to the left and right, 500 up.
        main.airBagStart.localPosition = new Vector3(-300, 500, 0);
        main.airBagEnd = Go("airBagEnd", t).transform;
        main.airBagEnd.localPosition = new Vector3(300, 500, 0);

        main.SpecialStartPanel = Go("SpecialStartPanel", t);
        Transform special = Go("Root", main.SpecialStartPanel.transform).transform;
        // Root starts at zero scale inside a panel that is also hidden.
        special.localScale = Vector3.zero;
        main.VideoStart = Btn("VideoStart", special);
        main.NormalStart = Btn("NormalStart", special);
        main.SpecialStartPanel.SetActive(false);

        main.BuyNoMoneyPanel = Go("BuyNoMoneyPanel", t);
        Transform noMoney = main.BuyNoMoneyPanel.transform;
        main.FreeAnimalImage = Add<Image>("FreeAnimalImage", noMoney);
        main.FreeAnimalLevel = Add<Text>("FreeAnimalLevel", noMoney);
        Btn("GetFreeBtn", noMoney, main.GetFreeAnimal);
        Btn("CloseBtn", noMoney, main.CloseBuyNoMoneyPanel);
        main.BuyNoMoneyPanel.SetActive(false);

        // Award shown after a lottery or air-drop gift: one text and one picture per LotteryGift.
        main.awardPanel = Go("awardPanel", t);
        main.rewardTexts = new GameObject[gifts.Length];
        main.rewardGos = new GameObject[gifts.Length];
        for (int i = 0; i < gifts.Length; i++)
        {
            // For i = 0 this makes "oneDayCoinTxt" with a Text and "oneDayCoin" with an Image.
            main.rewardTexts[i] = Go(gifts[i] + "Txt", main.awardPanel.transform, typeof(Text));
            main.rewardGos[i] = Go(gifts[i], main.awardPanel.transform, typeof(Image));
        }
        main.awardPanel.SetActive(false);

        main.EffectRoot = Go("EffectRoot", t);
        // The coin effect points at CoinTxt and the diamond effect at userDiamondTxt. Both live
        // under EffectRoot.
        main.coinCurrencyEffect = Effect("CoinEffect", main.EffectRoot.transform, CurrencyEffect.CurrencyType.coin, coinTxt);
        main.diamondCurrencyEffect = Effect("DiamondEffect", main.EffectRoot.transform, CurrencyEffect.CurrencyType.diamond, main.userDiamondTxt);
        main.maskImage = Add<Image>("maskImage", t);
        main.maskImage.gameObject.SetActive(false);

        // Preview slot: the car shown there is the car that races.
        PreviewSolt preview = Add<PreviewSolt>("PreviewSolt", t);
        // The preview image is stored on the controller, not on PreviewSolt, even though it is
        // PreviewSolt's child.
        game.carPreviewImg = Add<Image>("carPreviewImg", preview.transform);
        return main;
    }

    /// <summary>
    /// SlotPanel with 12 slots (3 rows of 4, each with its gift box) and the trash slot.
    /// </summary>
    static void BuildSlots(Transform parent, GameObject carPrefab)
    {
        SlotPanel board = Add<SlotPanel>("SlotPanel", parent);
        board.slotBoxSprites = new Sprite[4];
        for (int i = 0; i < 4; i++)
        {
            // Loads the sprites box1 to box4. One missing from Resources loads as null.
            board.slotBoxSprites[i] = Resources.Load<Sprite>("box" + (i + 1));
        }
        for (int i = 0; i < 12; i++)
        {
            Slot slot = Add<Slot>("Slot" + (i + 1), board.transform);
            ((RectTransform)slot.transform).anchoredPosition = new Vector2(-300 + 200 * (i % 4), 200 - 200 * (i / 4));
            slot.carItemPrefab = carPrefab;
            // Btn put an Image on Box, so boxImg reads that one.
            slot.Box = Btn("Box", slot.transform, slot.ClickBox);
            slot.Box.gameObject.AddComponent<Animator>();
            slot.boxImg = slot.Box.GetComponent<Image>();
            slot.boxStart = Go("boxStart", slot.transform).transform;
            // boxStart is 300 above the slot. boxEnd stays at the slot's own origin.
            slot.boxStart.localPosition = new Vector3(0, 300, 0);
            slot.boxEnd = Go("boxEnd", slot.transform).transform;
        }
        // Trash is a thirteenth Slot with no box and no position set.
        Slot trash = Add<Slot>("Trash", board.transform);
        trash.isTrash = true;
        trash.carItemPrefab = carPrefab;
        board.trash = trash.transform;
    }

    static LotteryPanel BuildLotteryPanel(Transform canvas)
    {
        LotteryPanel lottery = Panel<LotteryPanel>(canvas);
        Transform t = lottery.transform;
        lottery.rotateSelfPro = Add<RotateSelfPro>("rotateSelfPro", t);

        lottery.descPanel = Go("descPanel", t);
        lottery.DescpanelRoot = Go("DescpanelRoot", lottery.descPanel.transform).transform;
        // closeDescBtn and getReward get no listener.
        lottery.closeDescBtn = Btn("closeDescBtn", lottery.DescpanelRoot);

        lottery.getrewardPanel = Go("getrewardPanel", t);
        lottery.getrewardpanelRoot = Go("getrewardpanelRoot", lottery.getrewardPanel.transform).transform;
        lottery.getReward = Btn("getReward", lottery.getrewardpanelRoot);
        lottery.rewards = new GameObject[gifts.Length];
        for (int i = 0; i < gifts.Length; i++)
        {
            lottery.rewards[i] = Go(gifts[i], lottery.getrewardpanelRoot, typeof(Image));
        }
        return lottery;
    }

    static T Panel<T>(Transform canvas, string name = null) where T : BasePanel
    {
        // The name defaults to the component's type name, e.g. "AirBagPanel".
        T panel = Add<T>(name ?? typeof(T).Name, canvas);
        panel.gameObject.SetActive(false);
        return panel;
    }

    static Button Btn(string name, Transform parent, UnityAction click = null)
    {
        // The Image is added before the Button on the same object.
        Button button = Go(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (click != null)
        {
            button.onClick.AddListener(click);
        }
        return button;
    }

    // A car on the board (also the dragged copy): picture, level and the coin popup.
    static ItemUI Car(string name, Transform parent)
    {
        ItemUI car = Add<ItemUI>(name, parent);
        // The cast holds because every parent passed in lies under the canvas.
        car.recttrans = (RectTransform)car.transform;
        car.Img = Add<Image>("Img", car.transform);
        car.levelTxt = Add<Text>("levelTxt", car.transform);
        car.outputcoin_text = Add<Text>("outputcoin_text", car.transform);
        return car;
    }

    // A level-up reward icon: child 0 holds its amount.
    static GameObject Reward(string name, Transform parent)
    {
        GameObject reward = Go(name, parent, typeof(Image));
        // Num is created first, so it is child 0.
        Add<Text>("Num", reward.transform);
        return reward;
    }

    static CurrencyEffect Effect(string name, Transform root, CurrencyEffect.CurrencyType type, Text label)
    {
        CurrencyEffect effect = Add<CurrencyEffect>(name, root);
        effect.currencyType = type;
        effect.coinText = label;
        effect.targetPos = label.transform;
        effect.EffectRoot = root;
        // coinPrefab is a hidden template under the effect. targetPos is the label's own
        // transform.
        effect.coinPrefab = Go("coinPrefab", effect.transform, typeof(Image));
        effect.coinPrefab.SetActive(false);
        return effect;
    }
}
