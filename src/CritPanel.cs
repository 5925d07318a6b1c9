/*
 * Shows a critical merge: the car obtained beside the target car, with their levels.
 * TriggerCritCar opens the panel, loads both sprites from Resources through SlotManager's car
 * items and, when ads are allowed, shows a bottom banner. The collect button logs an event and
 * closes the panel, which removes the banner and calls ShowNormal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CritPanel : BasePanel
{
    public Image panelBg;
    public Transform panel;

    public Image nowImg;//获得赛车
    public Image targetImg;//目标赛车

    public Text nowTxt;
    public Text targetTxt;

    CarItem nowItem;
    CarItem targetItem;

    public override void OnEnter()
    {
        panelBg.gameObject.SetActive(true);
        panelBg.color = new Color(0, 0, 0, 0);
        panel.transform.localScale = Vector3.zero;
        panelBg.DOFade(0.9f, 0.2f);
        panel.DOScale(1, 0.2f).SetEase(Ease.OutBack).SetUpdate(true);
    }

    public override void OnExit()
    {
        panelBg.DOFade(0, 0.2f);
        panel.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            panelBg.gameObject.SetActive(false);
        });

        TJADHelp.RemoveBanner();
        TJADHelp.ShowNormal();
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    public void GetBtnClick()
    {
        MrAdManager.Event("zhenjing");
        OnExit();
    }

    /// <summary>
    /// 触发暴击领取奖励
    /// </summary>
    public void TriggerCritCar(int currentCarId, int targetCarId)
    {
        SoundControl.Instance.PlaySound("Victory01");
        OnEnter();

        nowItem = SlotManager.Instance.GetCarItemById(currentCarId);
        targetItem = SlotManager.Instance.GetCarItemById(targetCarId);

        // SetNativeSize resizes each image to its sprite, so car art of different sizes keeps its
        // proportions.
        nowImg.sprite = Resources.Load<Sprite>(nowItem.SpritePath);
        nowImg.SetNativeSize();
        nowTxt.text = "Lv" + currentCarId;

        targetImg.sprite = Resources.Load<Sprite>(targetItem.SpritePath);
        targetImg.SetNativeSize();
        targetTxt.text = "Lv" + targetCarId;

        if (TJCfgHelp.TJCfgCanShowAD())
        {
            TJADHelp.ShowDownBanner();
        }
        
    }
}
