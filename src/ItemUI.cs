/*
 * Displays one car on the merge grid, or the floating copy of a car during a drag, and makes grid
 * cars pay out coins at intervals. Update counts up a timer whose period shrinks as the coin speed
 * boost grows. When the period is reached, ShowOutputCoin credits the earned amount through
 * GameData, shows a rising '+$' label and broadcasts the new total. The SetItem overloads either
 * load a car's sprite from Resources or copy the sprite and car from another ItemUI. Items with
 * isPickItemUI set never pay out and never cache the label's RectTransform.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static CarGameController;

public class ItemUI : MonoBehaviour
{
    public Image Img;
    public RectTransform recttrans;
    public Sprite ItemSprite;
    public Text levelTxt;
    public Text outputcoin_text;

    private RectTransform outputcoin_recttrans;

    public CarItem item { get;private set ; }

    public bool isFirstItem;
    public bool isPickItemUI;

    private float timer=0;//计时器
    private float timeRate;//计时器时间
    public void Start()
    {
        // Only paying items need the label's RectTransform, and ShowOutputCoin relies on it being
        // cached here.
        if (isPickItemUI== false)
        {
            outputcoin_recttrans = outputcoin_text.GetComponent<RectTransform>();
        }


        if (isFirstItem)
        {
            // The starting car is car ID 1, which SlotManager maps to its first parsed data row.
            item = SlotManager.Instance.GetCarItemById(1);
            SetItem(item);
            EventDispatcher.DispatchEvent<decimal>("event_outputspeed", SlotPanel.Instance.UpdateOutputSpeed());
        }
    }
    private void Update()
    {
        if (isPickItemUI == true)
        {
            return;
        }


        timer += Time.deltaTime;

        // The period is 3 seconds when the boost is 1 or less, and 3 divided by the boost above
        // that; for example, a boost of 2 pays every 1.5 seconds.
        if (BuyCarManager.Instance.coinSpeed <= 1)
        {
            timeRate = 3;
        }
        else
        {
            timeRate = 3 / BuyCarManager.Instance.coinSpeed;
        }
        if (timer >= timeRate)
        {
            // The whole accumulated timer is passed, which can be slightly over the period, so the
            // payout covers the time that actually passed.
            ShowOutputCoin(timer);
            timer = 0;//计数清零
        }
    }

    /// <summary>
    /// 通过ItemUI设置外观
    /// </summary>
    /// <param name="itemUI"></param>
    public void SetItem(ItemUI itemUI)
    {
        // Copies the sprite and car reference from another ItemUI without reloading from
        // Resources, which is how the floating drag copy takes on the dragged car's look.
        Img.sprite = itemUI.ItemSprite;
        ItemSprite = itemUI.ItemSprite;
        item =itemUI.item;
        Img.SetNativeSize();
        if (levelTxt != null)
        {
            levelTxt.text = item.ID.ToString();
        }
    }
    /// <summary>
    /// 通过CarItem设置外观
    /// </summary>
    /// <param name="carItem"></param>
    public void SetItem(CarItem carItem)
    {
        ItemSprite = Resources.Load<Sprite>(carItem.SpritePath);
        item=carItem;
        Img.sprite = ItemSprite;

        Img.SetNativeSize();
        if (levelTxt != null)
        {
            levelTxt.text = carItem.ID.ToString();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置局部坐标
    /// </summary>
    /// <param name="position"></param>
    public void SetLocalPosition(Vector3 position)
    {
        transform.localPosition= position;
    }

    public void PickedState()
    {
        Img.color = new Color(1,1,1, 0.5f);
    }
    public void RevertPickState()
    {
        Img.color = Color.white;

    }

    private void ShowOutputCoin(float time)
    {
        outputcoin_recttrans.localPosition = Vector3.zero;
        outputcoin_text.enabled = true;
        // The amount is per-second output times the elapsed seconds times the boost.
        decimal outputcoin = item.OutputGold_second * (decimal)(time * BuyCarManager.Instance.coinSpeed);
        string outputcoin_unit="";

        // Amounts are scaled into units with two decimals: 2500 shows as 2.50k and 3400000 as
        // 3.40m. From 10^15 up the label is fixed at 999.00t, but the full amount is still
        // credited below.
        if (outputcoin < 1000)
        {
            outputcoin_unit = outputcoin.ToString("f2");
        }
        else if (outputcoin < 1000000)
        {
            outputcoin_unit = (outputcoin / 1000).ToString("f2")+"k";
        }
        else if (outputcoin < 1000000000)
        {
            outputcoin_unit = (outputcoin / 1000000).ToString("f2") + "m";
        }
        else if (outputcoin < 1000000000000)
        {
            outputcoin_unit = (outputcoin / 1000000000).ToString("f2") + "b";
        }
        else if (outputcoin < 1000000000000000)
        {
            outputcoin_unit = (outputcoin / 1000000000000).ToString("f2") + "t";
        }
        else
        {
           outputcoin_unit = 999.ToString("f2") + "t";
        }
        outputcoin_text.text = "+$" + outputcoin_unit;

        // The label starts at the origin on each payout, rises to y 112.4 over 0.3 seconds and is
        // then hidden.
        outputcoin_recttrans.DOAnchorPosY(112.4f, 0.3f).SetEase(Ease.Linear).OnComplete(() => { outputcoin_text.enabled = false; });
        GameData.Instance.OutputCoin(outputcoin);
        EventDispatcher.DispatchEvent<double>("event_updatecoin", GameData.Instance.coinNum);
    }
}
