/*
 * Animates earned coins or diamonds flying from a screen point into a counter label, then
 * refreshes that label from the saved totals. The static entry routes a request to the matching
 * instance held by the main panel. That instance spawns up to ten icon copies under its effect
 * root and tweens each to the target with a staggered delay. Once every icon has arrived, it
 * refreshes the label, which abbreviates large totals with k, m, b and t suffixes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyEffect : MonoBehaviour
{
    public enum CurrencyType
    {
        coin, diamond
    }

    public Text coinText;
    public GameObject coinPrefab;
    public CurrencyType currencyType;
    public Transform targetPos;
    public Transform EffectRoot;

    /// <summary>
    /// Both branches fetch the main panel anew, and a type matching neither enum value does
    /// nothing.
    /// </summary>
    public static void PlayEffect(CurrencyType _currencyType, int _coinCount, Vector3 startPos, float delayTime = 0)
    {
        if (_currencyType == CurrencyType.coin)
        {
            MainPanel mainPanel = (MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel);
            mainPanel.coinCurrencyEffect._PlayEffect(_currencyType, _coinCount, startPos, delayTime);
        }
        else if (_currencyType == CurrencyType.diamond)
        {
            MainPanel mainPanel = (MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel);
            mainPanel.diamondCurrencyEffect._PlayEffect(_currencyType, _coinCount, startPos, delayTime);
        }
    }

    void SyncCoin()
    {
        if (currencyType == CurrencyType.coin)
        {
            coinText.text = NumToString(GameData.Instance.coinNum);
        }
        else if (currencyType == CurrencyType.diamond)
        {
            coinText.text = NumToString(GameData.Instance.diamondsNum);
        }
    }

    /// <summary>
    ///  //播放货币获得动画
    /// </summary>
    /// <param name="_coinCount">获得的数量</param>
    /// <param name="startPos">动画起始位置</param>
    public void _PlayEffect(CurrencyType _currencyType, int _coinCount, Vector3 startPos, float delayTime)
    {
        // Stored so the later label refresh, which may run after the tweens finish, reads the
        // right total.
        currencyType = _currencyType;

        int count = 0;
        if (_currencyType == CurrencyType.coin)
        {
            // Coins spawn one icon per three earned, rounded down, so 2 coins spawn none; 30 coins
            // spawn 10.
            count = (int)(_coinCount / 3f);
        }
        else
            count = _coinCount;
        // Diamonds map one to one, so 25 diamonds are capped here to 10 icons, as are 45 coins,
        // which give 15 before the cap.
        if (count > 10)
        {
            count = 10;
        }
        // With no icon to land, the label is refreshed at once.
        if (count == 0)
        {
            SyncCoin();
        }
        // Shared by every completion callback through the closure, so the icon whose arrival
        // brings it to count triggers the single label refresh.
        int tempCount = 0;
        for (int i = 0; i < count; i++)
        {
            var go = Instantiate(coinPrefab);
            go.gameObject.SetActive(true);
            go.transform.SetParent(EffectRoot, false);
            go.transform.position = startPos;

            // Each icon moves for 0.3 seconds after a delay of 0.1 s per index plus delayTime, so
            // three icons with delayTime 0 leave at 0, 0.1 and 0.2 s and land by 0.5 s.
            go.GetComponent<RectTransform>().DOMove(targetPos.position, 0.3f).OnComplete(() =>
            {
                var delayScale = UnityEngine.Random.Range(0.4f, 0.8f);
                go.transform.DOScale(0.5f, delayScale);
                tempCount++;
                if (tempCount == count)
                {
                    SyncCoin();
                }
                Destroy(go);
            }).SetDelay(0.1f * i + delayTime);

        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

	/// <summary>
	/// Values under 1000 show as whole numbers, and larger ones are divided down to two decimals
	/// with a suffix, so 1500 gives 1.50k and 2,340,000 gives 2.34m. From 10^15 up the text is
	/// fixed at 999.00t.
	/// </summary>
	string NumToString(decimal num)
	{
		string str = "";
        
        if (num < 1000)
        {
            str = num.ToString("f0");
        }
		else if(num < 1000000)
		{
			str = (num/1000).ToString("f2")+"k";
		}
		else if(num < 1000000000)
		{
			str = (num/1000000).ToString("f2")+"m";
		}
		else if(num < 1000000000000)
		{
			str = (num/1000000000).ToString("f2")+"b";
		}
		else if(num < 1000000000000000)
		{
			str = (num/1000000000000).ToString("f2")+"t";
		}
		else
		{
			str = (999).ToString("f2")+"t";
		}

        return str;
    }
	
	/// <summary>
	/// Same thresholds and formatting as the decimal overload, for double values.
	/// </summary>
	string NumToString(double num)
	{
		string str = "";
        
        if (num < 1000)
        {
            str = num.ToString("f0");
        }
		else if(num < 1000000)
		{
			str = (num/1000).ToString("f2")+"k";
		}
		else if(num < 1000000000)
		{
			str = (num/1000000).ToString("f2")+"m";
		}
		else if(num < 1000000000000)
		{
			str = (num/1000000000).ToString("f2")+"b";
		}
		else if(num < 1000000000000000)
		{
			str = (num/1000000000000).ToString("f2")+"t";
		}
		else
		{
			str = (999).ToString("f2")+"t";
		}

        return str;
    }
}
