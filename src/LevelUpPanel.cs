/*
 * Shows the level-up reward popup: GetReward receives plane, coin and diamond amounts, shows or
 * hides each reward row, shows the double button only when coins or diamonds are given, and stores
 * those two amounts. The player then claims once with RewardBtnClick, or twice with DoubleBtnClick
 * after a rewarded ad; both paths add to GameData, play currency effects, dispatch
 * "event_updatecoin" and close. OnEnter and OnExit fade and scale the panel on unscaled time, and
 * the Closing flag ignores further clicks and exits while the exit animation runs. The plane
 * amount is only displayed; neither claim path adds it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPanel : BasePanel
{
    public Text coinTxt;
    public Text currencyTxt;
    public Text diamondTxt;
    public Text levelTxt;
    
    public GameObject coinReward;
    public GameObject diamondReward;
    public GameObject planeReward;
    /// <summary>
    /// Found in Awake as the first child of each reward object, so Awake has to run before
    /// GetReward writes to them.
    /// </summary>
    Text coinrewardTxt;
    Text diamondrewardTxt;
    Text planerewardTxt;

    public Button rewardBtn;
    public Button doubleBtn;

    /// <summary>
    /// Kept as decimal and converted to double only when added to GameData.coinNum.
    /// </summary>
    decimal coinNum = 0;
    decimal diamondNum = 0;

    CanvasGroup CG;
    public Transform panelRoot;
    private bool Closing;

    private void Awake()
    {
        coinrewardTxt = coinReward.transform.GetChild(0).GetComponent<Text>();
        diamondrewardTxt = diamondReward.transform.GetChild(0).GetComponent<Text>();
        planerewardTxt = planeReward.transform.GetChild(0).GetComponent<Text>();
        rewardBtn.onClick.AddListener(RewardBtnClick);
        doubleBtn.onClick.AddListener(DoubleBtnClick);
    }
    private void OnEnable()
    {
        // Totals are refreshed every time the panel becomes active, because UpdateCoin skips
        // updates while it is hidden.
        coinTxt.text = ((decimal)GameData.Instance.coinNum).FormatNum(2);
        diamondTxt.text = GameData.Instance.diamondsNum.FormatNum(2);
        currencyTxt.text = GameData.Instance.currencyNum.FormatNum(2);
    }

    public override void UpdateCoin(double coinnum)
    {
        // While hidden the text is left alone, and OnEnable brings it up to date on the next show.
        if (gameObject.activeInHierarchy)
        {
            coinTxt.text = ((decimal)coinnum).FormatNum(2);
        }
    }

    void CloseBtnClick()
    {
        OnExit();
        SoundControl.Instance.PlaySoundUI("umenucl01", 1);
    }

    public override void OnEnter()
    {
        SoundControl.Instance.PlaySoundUI("level_up", 1);
        gameObject.SetActive(true);
        // 执行动画(逐渐展示)
        panelRoot.localScale = Vector3.zero;

        CG = gameObject.GetOrAddComponent<CanvasGroup>(); //引擎panel未添加canvasgroup组件
        CG.DOKill();   //构造动画 将 CanvasGroup 的Alpha值从 0 变成 1（构造时机：界面未显示之前）
        // Killing without completing drops a running exit tween, so its OnComplete cannot
        // deactivate a panel that has just been reopened.
        panelRoot.DOKill();
        CG.alpha = 0;
        // SetUpdate(true) runs the tween on unscaled time, so it plays even when Time.timeScale is
        // 0.
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        //1.将一个对象在一定时间内，设置在一个目标尺寸内
        //2.ignoreTimeScale参数
        //3.动画缓动曲线
        panelRoot.DOScale(Vector3.one, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);

        // Reset here as well, because a killed exit tween never reaches the OnComplete that would
        // clear it.
        Closing = false;

        MrAdManager.Instance.ShowBanner();
    }

    public override void OnExit()
    {
        // A second call during the exit animation is ignored, so the tweens are not restarted.
        if (Closing) return;

        Closing = true;
        //动画开始(界面以动画方式逐渐退出)
        CG.DOKill(); //当前物体（CanvasGroup）正在执行的动画杀死
        CG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
        // Closing clears only after the shrink finishes, so clicks stay blocked for the whole 0.2
        // s exit.
        panelRoot.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
        {
            gameObject.SetActive(false);
            Closing = false;
        });//执行完动画之后关闭窗口

        MrAdManager.Instance.CloseBanner();
    }

    /// <summary>
    /// 领取单倍奖励
    /// </summary>
    void RewardBtnClick()
    {
        if (Closing) return;
        
        SoundControl.Instance.PlaySoundUI("GetAward", 1);
        // The single claim adds the stored amounts exactly once.
        GameData.Instance.coinNum += (double)coinNum;
        GameData.Instance.diamondsNum += diamondNum;

        if (coinNum > 0)
        {
            CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.coin, 100, rewardBtn.transform.position, 0f);
        }
        if (diamondNum > 0)
        {
            CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.diamond, 20, rewardBtn.transform.position, 0f);
        }

        // Broadcasts the new coin total so listeners such as UpdateCoin can refresh their text.
        CarGameController.EventDispatcher.DispatchEvent<double>("event_updatecoin", GameData.Instance.coinNum);

        OnExit();

        //上报
        MrAdManager.Event("gold_get", "fromlevel", $"{coinNum}");
        MrAdManager.Event("dia_get", "fromlevel", $"{diamondNum}");
        MrAdManager.Event("levelup1", "", "");
    }

    /// <summary>
    /// 领取双倍奖励
    /// </summary>
    void DoubleBtnClick()
    {
        if (Closing) return;
        
        // Rewards are granted only inside the first callback passed to ShowIncent; no second
        // callback is given, so otherwise the panel stays open with nothing claimed.
        MrAdManager.Instance.ShowIncent(() =>
        {
            SoundControl.Instance.PlaySoundUI("GetAward", 1);
            // Doubles both amounts; for example, a stored coinNum of 150 adds 300 coins.
            GameData.Instance.coinNum += (double)coinNum * 2;
            GameData.Instance.diamondsNum += diamondNum * 2;
            if (coinNum > 0)
            {
                CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.coin, 100, doubleBtn.transform.position, 0f);
            }
            if (diamondNum > 0)
            {
                CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.diamond, 20, doubleBtn.transform.position, 0f);
            }

            CarGameController.EventDispatcher.DispatchEvent<double>("event_updatecoin", GameData.Instance.coinNum);

            OnExit();
            //上报
            MrAdManager.Event("gold_get", "fromlevel", $"{coinNum * 2}");
            MrAdManager.Event("dia_get", "fromlevel", $"{diamondNum * 2}");
            MrAdManager.Event("levelup2", "", "");
        }, null, true);
    }

    /// <summary>
    /// 配置奖励参数
    /// </summary>
    public void GetReward(int addPlaneNum, decimal coinNum, int diamondNum)
    {
        if (coinNum != 0)
        {
            coinReward.SetActive(true);
            coinrewardTxt.text = coinNum.FormatNum(2);
        }
        else
        {
            coinReward.SetActive(false);
        }
        if (addPlaneNum != 0)
        {
            planeReward.SetActive(true);
            planerewardTxt.text = addPlaneNum.ToString();
        }
        else
        {
            planeReward.SetActive(false);
        }
        if (diamondNum != 0)
        {
            diamondReward.SetActive(true);
            diamondrewardTxt.text = diamondNum.ToString();
        }
        else
        {
            diamondReward.SetActive(false);
        }

        // With coins or diamonds to give, visibility of the double button is handed to
        // AdObjActive; otherwise it is hidden directly.
        if(coinNum != 0 || diamondNum != 0)
        {
            CarGameController.Instance.AdObjActive(doubleBtn.gameObject);
        }
        else
        {
            doubleBtn.gameObject.SetActive(false);
        }

        // Stored for the claim handlers; calling GetReward again replaces them.
        this.coinNum = coinNum;
        this.diamondNum = diamondNum;
        //金币奖励
        if (this.coinNum > 0)
        {
            // The coin effect also plays when the reward is set up, and plays again when it is
            // claimed.
            CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.coin, 100, rewardBtn.transform.position, 0f);
        }
        levelTxt.text = GameData.Instance.currentUserLevel.ToString();
        MrAdManager.Event("person_level", $"{GameData.Instance.currentUserLevel}", "");
    }
}
