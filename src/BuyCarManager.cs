using System;
using UnityEngine;

/// <summary>
/// Quick-buy offer and prices, gift-box cars and the coin speed multiplier. Lives on "Scripts".
/// </summary>
public class BuyCarManager : MonoBehaviour
{
    private static BuyCarManager _instance;
    public static BuyCarManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Scripts").GetOrAddComponent<BuyCarManager>();
            }
            return _instance;
        }
    }

    //金币倍率(加速), 无加速为1
    public float coinSpeed = 1;

    //购买多少次后快速购买栏升级到下一辆车
    const int upgradeBuyCount = 10;

    /// <summary>
    /// Recomputes the multiplier from the x2 end time "up2RateSpeedTarget" and the x5 flag (the
    /// higher one counts) and refreshes the output speed and its text.
    /// </summary>
    public void SyncSpeed()
    {
        float speed = 1;
        string target = PlayerPrefs.GetString("up2RateSpeedTarget");
        if (!string.IsNullOrEmpty(target) && new DateTime(UtilTools.LongParse(target)) > DateTime.Now)
        {
            speed = 2;
        }
        if (CarGameController.Instance.up5RateSpeed)
        {
            speed = 5;
        }
        coinSpeed = speed;
        CarGameController.EventDispatcher.DispatchEvent<decimal>("event_outputspeed", SlotPanel.Instance.UpdateOutputSpeed());
    }

    /// <summary>
    /// The quick-buy car: from four levels below the highest car, one level up for every car
    /// bought upgradeBuyCount times, at most two below the highest.
    /// </summary>
    public int GetQuickCarID()
    {
        int maxCarLevel = GameData.Instance.maxCarLevel;
        int id = Mathf.Max(1, maxCarLevel - 4);
        while (id < maxCarLevel - 2 && PlayerPrefs.GetInt("CarBuyCount" + id, 0) >= upgradeBuyCount)
        {
            id++;
        }
        return id;
    }

    //价格随购买次数上涨
    public double getCarCoinPrice(int id)
    {
        int count = PlayerPrefs.GetInt("CarBuyCount" + id, 0);
        return Math.Round(SlotManager.Instance.GetCarItemById(id).price * Math.Pow(1.15, count));
    }

    /// <summary>
    /// Called after a purchase of id is counted: the new quick-buy car when the offer moved up,
    /// else -1.
    /// </summary>
    public int CheckUpgradeCar(int id)
    {
        int quickId = GetQuickCarID();
        return quickId != id ? quickId : -1;
    }

    //免费礼盒的车
    public int GetFreeCarID()
    {
        return Mathf.Max(1, GetQuickCarID() - 1);
    }

    //广告礼盒的车
    public int GetADCarID()
    {
        return Mathf.Min(GetQuickCarID() + 1, GameData.Instance.maxCarLevel);
    }
}
