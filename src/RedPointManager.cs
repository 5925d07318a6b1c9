using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Red dots on main-screen buttons: each point type has a dot object and a check; the dot shows
/// while its check holds.
/// </summary>
public class RedPointManager
{
    public enum PointType
    {
        freeLottery,
        freeShop
    }

    private static RedPointManager _instance;
    public static RedPointManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RedPointManager();
            }
            return _instance;
        }
    }

    Dictionary<PointType, GameObject> points = new Dictionary<PointType, GameObject>();
    Dictionary<PointType, Func<bool>> checks = new Dictionary<PointType, Func<bool>>();

    public void AddPoint(PointType type, GameObject point)
    {
        points[type] = point;
    }

    /// <summary>
    /// Registers the check and shows the dot's current state at once.
    /// </summary>
    public void AddPointAction(PointType type, Func<bool> check)
    {
        checks[type] = check;
        SyncPointState(type);
    }

    public void SyncPointState(PointType type)
    {
        GameObject point;
        Func<bool> check;
        if (points.TryGetValue(type, out point) && point != null && checks.TryGetValue(type, out check))
        {
            point.SetActive(check());
        }
    }

    /// <summary>
    /// A free lottery spin is left and ads can pay for it.
    /// </summary>
    public bool SyncLottery()
    {
        return GameData.Instance.freeLotteryCount > 0 && TJCfgHelp.TJCfgCanShowAD();
    }

    /// <summary>
    /// The shop's free (ad) car is on offer while ads are on.
    /// </summary>
    public bool SyncShop()
    {
        return TJCfgHelp.TJCfgCanShowAD();
    }
}
