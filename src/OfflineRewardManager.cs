/*
 * Computes an offline coin reward from the time since the saved timestamp and hands it to the
 * offline reward panel. The reward is the current per-second output, times the elapsed seconds,
 * times a multiplier picked from the offlinereward table. The panel is opened, and the timestamp
 * renewed and saved, only once the guide conditions hold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfflineRewardManager : MonoBehaviour
{
    //离线奖励
    //内置变量（倍数，收益）
    //时间比率  效率  领取   
    public static bool hasCheck;
    private static OfflineRewardManager _instance;
    public string lastTime;
    public static OfflineRewardManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = GameObject.Find("Scripts").GetComponent<OfflineRewardManager>();
            }

            return _instance;
        }
    }
    private void Awake()
    {
    }

    void Start()
    {
    }

    public void CheckOffLine()
    {
        // Nothing is checked until the IsGuide preference is non-zero.
        if (PlayerPrefs.GetInt("IsGuide", 0) == 0)
        {
            return;
        }
        lastTime = GameData.Instance.lastTime;
        DateTime oldTime;
        if (!string.IsNullOrEmpty(lastTime))
        {
            oldTime = new DateTime(UtilTools.LongParse(lastTime));
        }
        else
        {
            // With no saved time the elapsed span is zero, so the 10-minute check below returns.
            oldTime = DateTime.Now;
        }
        double minute = (DateTime.Now - oldTime).TotalMinutes;
   
        if (minute < 10)
        {
            return;
        }

        List<offlinerewardData> list = Table<offlinerewardData>.values;
        //防止越界
        double revenueMultiple = list[list.Count - 1].revenue_multiple;

        // Rows match on [min_time, max_time). A later matching row overrides an earlier one, and
        // with no match the last row's multiplier is kept.
        foreach (var data in list)
        {
            if (minute >= data.min_time && minute < data.max_time)
            {
                revenueMultiple = data.revenue_multiple;
            }
        }
        // For example, an output of 5 per second over 30 minutes with multiplier 2 gives 5 × 1800
        // × 2 = 18000.
        double carOutput = (double)SlotPanel.Instance.UpdateOutputSpeed();
        (UIManager.Instance.GetPanel(PanelType.OfflineRewardPanel) as OfflineRewardPanel)
            .SetReward(carOutput * minute * 60 * revenueMultiple);
        // The reward is set on the panel even when these conditions fail, but then the timestamp
        // is not renewed, so a later call measures from the same old time.
        if (CarGameController.Instance.isGuide >= GuideStep.guide_drive_step5 && GameData.Instance.waterParkMessage.Guide == "1")
        {
            UIManager.Instance.GetPanel(PanelType.OfflineRewardPanel).OnEnter();
            GameData.Instance.lastTime = DateTime.Now.Ticks.ToString();
            hasCheck = true;
            GameData.Instance.SaveData();
        }

    }
}
