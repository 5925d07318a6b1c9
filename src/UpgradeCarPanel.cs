using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens after a purchase that moves the quick-buy offer up: shows the car bought and the car
/// the quick-buy now offers.
/// </summary>
public class UpgradeCarPanel : BasePanel
{
    public Button closeBtn;
    public Image nowImg;
    public Text nowTxt;
    public Image upImg;
    public Text upTxt;

    void Awake()
    {
        closeBtn.onClick.AddListener(CloseBtnClick);
    }

    void CloseBtnClick()
    {
        SoundControl.Instance.PlaySoundUI("umenucl01");
        OnExit();
    }

    public override void OnEnter()
    {
        gameObject.SetActive(true);
    }

    public override void OnExit()
    {
        gameObject.SetActive(false);
    }

    public void SetCar(int id, int upId)
    {
        nowImg.sprite = Resources.Load<Sprite>(SlotManager.Instance.GetCarItemById(id).SpritePath);
        nowTxt.text = "LV." + id;
        upImg.sprite = Resources.Load<Sprite>(SlotManager.Instance.GetCarItemById(upId).SpritePath);
        upTxt.text = "LV." + upId;
        OnEnter();
    }
}
