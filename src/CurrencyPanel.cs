/*
 * Plain info panel with no animation. Opening activates it and shows the banner ad, and the close
 * button hides both.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyPanel : BasePanel
{
    public Button closeBtn;

    private void Awake()
    {
        closeBtn.onClick.AddListener(CloseBtnClick);
    }


    void CloseBtnClick()
    {
        OnExit();
    }

    public override void OnEnter()
    {
        base.gameObject.SetActive(true);

        MrAdManager.Instance.ShowBanner();
    }

    public override void OnExit()
    {
        base.gameObject.SetActive(false);

        MrAdManager.Instance.CloseBanner();
    }
}
