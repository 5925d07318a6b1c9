using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the highest unlocked car; UnlockCar updates it when a merge unlocks a new one.
/// </summary>
public class SelectCarPanel : BasePanel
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
        OnExit();
    }

    public override void OnEnter()
    {
        gameObject.SetActive(true);
        UnlockCar(GameData.Instance.maxCarLevel);
    }

    public override void OnExit()
    {
        gameObject.SetActive(false);
    }

    public void UnlockCar(int id)
    {
        carImg.sprite = Resources.Load<Sprite>(SlotManager.Instance.GetCarItemById(id).SpritePath);
        levelTxt.text = "LV." + id;
    }
}
