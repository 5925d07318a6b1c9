using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Super air-drop panel (opened by a type 5 gift box). Plain panel that shows and hides instantly.
/// </summary>
public class SuperAirPanel : BasePanel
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
