using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a short tip on screen for a moment, then hides it. Runs on unscaled time so a tip
/// still goes away while the game is paused.
/// </summary>
public class TipManager : MonoBehaviour
{
    public static TipManager ins;

    public Text tipText;
    public float showTime = 1.5f;
    float leftTime;

    void Awake()
    {
        ins = this;
        tipText.gameObject.SetActive(false);
    }

    void Update()
    {
        if (leftTime <= 0)
            return;
        leftTime -= Time.unscaledDeltaTime;
        if (leftTime <= 0)
        {
            tipText.gameObject.SetActive(false);
        }
    }

    public void ShowText(string text)
    {
        Debug.Log("Tip: " + text);
        tipText.text = text;
        tipText.gameObject.SetActive(true);
        leftTime = showTime;
    }
}
