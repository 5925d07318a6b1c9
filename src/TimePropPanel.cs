using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Limited-time prop panel. Plain panel that shows and hides instantly, with no animation.
/// </summary>
public class TimePropPanel : BasePanel
{
    public Button closeBtn;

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
    }

    public override void OnExit()
    {
        gameObject.SetActive(false);
    }
}
