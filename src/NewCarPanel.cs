/*
 * SetNewCar fills the car sprite and level text, OnEnter shows the panel with the level-up sound,
 * and the close button hides it with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the car of a new highest level after a merge.
/// </summary>
public class NewCarPanel : BasePanel
{
    public Button closeBtn;
    public Image carImg;
    public Text levelTxt;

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
        SoundControl.Instance.PlaySoundUI("level_up");
    }

    public override void OnExit()
    {
        gameObject.SetActive(false);
    }

    public void SetNewCar(CarItem item)
    {
        carImg.sprite = Resources.Load<Sprite>(item.SpritePath);
        carImg.SetNativeSize();
        levelTxt.text = "LV." + item.ID;
        // Every car of level 10 or more calls this again, so the time-prop unlock in MainPanel
        // runs on each such merge.
        if (item.ID >= 10)
        {
            ((MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel)).UnlockTimeProp();
        }
    }
}
