/*
 * SetReward keeps the amount and shows it shortened; the claim button adds it to the coins,
 * announces the new total, saves and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using static CarGameController;

/// <summary>
/// Offers the coins earned while away; the claim button pays them and closes the panel.
/// </summary>
public class OfflineRewardPanel : BasePanel
{
    public Button getBtn;
    public Text rewardTxt;
    double reward;

    void Awake()
    {
        getBtn.onClick.AddListener(GetBtnClick);
    }

    public override void OnEnter()
    {
        gameObject.SetActive(true);
    }

    public override void OnExit()
    {
        gameObject.SetActive(false);
    }

    public void SetReward(double coin)
    {
        reward = coin;
        // FormatNum takes a decimal, so the double is converted for display only; the stored
        // double is what gets paid.
        rewardTxt.text = ((decimal)coin).FormatNum();
    }

    void GetBtnClick()
    {
        SoundControl.Instance.PlaySoundUI("GetAward");
        GameData.Instance.coinNum += reward;
        EventDispatcher.DispatchEvent<double>("event_updatecoin", GameData.Instance.coinNum);
        GameData.Instance.SaveData();
        // Zeroed so that a second claim before the next SetReward adds nothing.
        reward = 0;
        OnExit();
    }
}
