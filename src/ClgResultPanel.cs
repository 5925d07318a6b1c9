/*
 * Shows the outcome of a challenge run and pays its reward into GameData. ChallengeSuccess and
 * ChallengeEnd open the panel and fill the private reward amounts. The collect and double buttons
 * then add those amounts once or twice, close this panel and the game panel, reopen the main
 * panel, play currency effects and save. Opening and closing also toggle the banner and a
 * promotion image registered with MrAdManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClgResultPanel : BasePanel
{

    public Text coinTxt;//获得的金币数
    public Text diamondTxt;//世界中钻石数
    public Text lengthTxt;//跑马路程

    public Button rewardBtn;//领取按钮
    public Button doubleBtn;//双倍按钮

    private decimal rewardDiamondNum;//奖励钻石数
    private decimal rewardCoinNum;//奖励金币数

    public Image hudongImg;
    public Button hudongBtn;
    public Button hudongCloseBtn;


    private void Awake()
    {
        rewardBtn.onClick.AddListener(RewardBtnClick);
        doubleBtn.onClick.AddListener(DoubleBtnClick);

        // The promotion image and its buttons are handed to MrAdManager here, before any OnEnter
        // calls ActiveHuTui.
        MrAdManager.Instance.hutuiImg = hudongImg;
        hudongBtn.onClick.AddListener(MrAdManager.Instance.ShowHuTui);
        hudongCloseBtn.onClick.AddListener(MrAdManager.Instance.CloseHuTui);
    }

    void CloseBtnClick()
    {
        OnExit();
    }

    public override void OnEnter()
    {
        base.gameObject.SetActive(true);

        MrAdManager.Instance.ActiveHuTui();

        CarGameController.Instance.AdObjActive(doubleBtn.gameObject);
        MrAdManager.Instance.ShowBanner();
    }

    public override void OnExit()
    {
        base.gameObject.SetActive(false);

        MrAdManager.Instance.CloseHuTui();
        MrAdManager.Instance.CloseBanner();
    }

    public override void UpdateCoin(double coin)
    {
        coinTxt.text = MyExtension.FormatNum((decimal)coin, 2);
        diamondTxt.text = MyExtension.FormatNum(GameData.Instance.diamondsNum, 2);
    }
    //领取奖励
    void RewardBtnClick()
    {

        OnExit();
        UIManager.Instance.GetPanel(PanelType.GamePanel).OnExit();
        UIManager.Instance.GetPanel(PanelType.MainPanel).OnEnter();
        ((MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel)).ShowMainPanel();
        SoundControl.Instance.PlaySoundUI("umenucl01");

        SoundControl.Instance.StopWeatherBG();

        // Zero amounts are still added and saved, but their effect is skipped by the checks below.
        GameData.Instance.diamondsNum += rewardDiamondNum;
        GameData.Instance.coinNum += (double)rewardCoinNum;

        if (rewardDiamondNum > 0)
        {
            CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.diamond, 100, Vector3.zero);
        }

        if (rewardCoinNum > 0)
        {
            CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.coin, 100, Vector3.zero);
        }

        GameData.Instance.SaveData();


    }

    void DoubleBtnClick()
    {
        
        MrAdManager.Instance.ShowIncent(() =>
        {
        

            OnExit();
            UIManager.Instance.GetPanel(PanelType.GamePanel).OnExit();
            UIManager.Instance.GetPanel(PanelType.MainPanel).OnEnter();
            ((MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel)).ShowMainPanel();
            SoundControl.Instance.PlaySoundUI("umenucl01");

            SoundControl.Instance.StopWeatherBG();

            // Both amounts are doubled. For example, 12 diamonds and 300 coins from a run become
            // 24 and 600.
            GameData.Instance.diamondsNum += rewardDiamondNum * 2;
            GameData.Instance.coinNum += (double)rewardCoinNum * 2;

            if (rewardDiamondNum > 0)
            {
                CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.diamond, 100, Vector3.zero);
            }

            if (rewardCoinNum > 0)
            {
                CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.coin, 100, Vector3.zero);
            }

            GameData.Instance.SaveData();

        }, null, true);
    }

    /// <summary>
    /// 合成挑战成功
    /// </summary>
    public void ChallengeSuccess()
    {
        OnEnter();

        // Coins reset to 0. Diamonds come from the roadData row for the level just finished, or
        // stay 0 when no row is found.
        rewardCoinNum = 0;
        rewardDiamondNum = 0;

        roadData config = Table<roadData>.Find(GameData.Instance.currentLevelID);

        if (config != null)
            rewardDiamondNum = config.diamonds;

        rewardBtn.gameObject.SetActive(true);

        CarGameController.Instance.AdObjActive(doubleBtn.gameObject);

       
        MrAdManager.LevelFinish("level" + GameData.Instance.currentLevelID);

        // The completion event is logged with the old ID before the level advances. The ID stops
        // at 3000: from 2999 it becomes 3000 and then stays there.
        if (GameData.Instance.currentLevelID < 3000)
            GameData.Instance.currentLevelID += 1;

        MrAdManager.Instance.EnableCommentPanel();
        // An interstitial plays on every fourth success, and the counter lives on this panel
        // instance.
        insertTimes++;
        if(insertTimes >= 4)
        {
            insertTimes = 0;
            MrAdManager.Instance.ShowInsert();
        }
    }
    //插屏
    int insertTimes;
    /// <summary>
    /// 合成挑战失败
    /// </summary>
    public void ChallengeEnd()
    {
        SoundControl.Instance.PlaySound("Lose01");

        OnEnter();
        // A failed run pays what the endless map collected. The road length is copied into
        // GameData and saved before any reward button is pressed.
        rewardCoinNum = EndLessMapCreater.Instance.getCoin;
        rewardDiamondNum = EndLessMapCreater.Instance.getDiamond;

        coinTxt.text = MyExtension.FormatNum(rewardCoinNum, 2);
        diamondTxt.text = MyExtension.FormatNum(rewardDiamondNum, 2);

        GameData.Instance.roadLength = ((GamePanel)UIManager.Instance.GetPanel(PanelType.GamePanel)).roadLength;
        lengthTxt.text = MyExtension.DistanceToString(GameData.Instance.roadLength);
        GameData.Instance.SaveData();
        MrAdManager.Event("cha_end","distance",lengthTxt.text);
    }
}
