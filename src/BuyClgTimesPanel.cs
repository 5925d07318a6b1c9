/*
 * Sells one extra challenge attempt for 10 diamonds or a rewarded ad. The panel fades and scales
 * in and out. Both paths add one to challengTimes, refresh the main panel's challenge display,
 * close the panel and save.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BuyClgTimesPanel : BasePanel
{
    public Image recttransImg;
    public Transform panel;

    public Button buyBtn;
    public Button freeBtn;
    public Button closeBtn;




    private void Awake()
    {
        buyBtn.onClick.AddListener(BuyBtnClick);
        freeBtn.onClick.AddListener(FreeBtnClick);
        closeBtn.onClick.AddListener(CloseBtnClick);
    }

    public override void OnEnter()
    {
        base.gameObject.SetActive(true);
        recttransImg.color = new Color(0, 0, 0, 0);
        panel.localScale = Vector3.zero;
        // The backdrop fades only to 0.9 alpha, so the game behind stays faintly visible.
        recttransImg.DOFade(0.9f, 0.2f);
        panel.DOScale(1, 0.2f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(() =>
        {
           
        });

        MrAdManager.Instance.ShowBanner();
    }

    public override void OnExit()
    {
        recttransImg.DOFade(0, 0.2f);
        panel.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            // Deactivation waits for the shrink tween to finish, so the exit animation stays
            // visible.
            gameObject.SetActive(false);
        });
        MrAdManager.Instance.CloseBanner();
    }

    void BuyBtnClick()
    {
        // Exactly 10 diamonds is enough. With 9, the tip shows and nothing is spent.
        if(GameData.Instance.diamondsNum >= 10)
        {
            GameData.Instance.diamondsNum -= 10;
            GameData.Instance.challengTimes++;
            ((MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel)).UpdateChallenge();

            OnExit();
            GameData.Instance.SaveData();

            TipManager.ins.ShowText("购买成功");
            MrAdManager.Event("coin_ticket");
        }
        else
        {
            TipManager.ins.ShowText("钻石不足");
        }
    }

    void FreeBtnClick()
    {
        MrAdManager.Instance.ShowIncent(() =>
        {
            GameData.Instance.challengTimes++;
            ((MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel)).UpdateChallenge();

            OnExit();
            GameData.Instance.SaveData();
            MrAdManager.Event("ad_ticket");
        }, null, true);
    }


    void CloseBtnClick()
    {
        OnExit();
    }

}
