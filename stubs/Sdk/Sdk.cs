// Stand-in for the publisher's ad/analytics/billing SDK and its remote switches: no network, no
// ads. Rewarded videos answer from SdkSettings.AdsOn; everything else is logged and recorded in
// MrAdManager.Calls; billing always answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class SdkSettings
{
    public static bool AdsOn = true;
    public static string Channel = "default";
}

public class MrAdManager : MonoBehaviour
{
    public static readonly List<string> Calls = new List<string>();
    static MrAdManager instance;

    public Image hutuiImg;
    public qiandaoScript qiandaoScript;
    public huaweiPay huaweiPay;

    public static MrAdManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("MrAdManager");
                instance = go.AddComponent<MrAdManager>();
                GameObject img = new GameObject("hutuiImg");
                img.transform.SetParent(go.transform, false);
                instance.hutuiImg = img.AddComponent<Image>();
                instance.qiandaoScript = go.AddComponent<qiandaoScript>();
                instance.huaweiPay = go.AddComponent<huaweiPay>();
            }
            return instance;
        }
    }

    internal static void Record(string call)
    {
        Calls.Add(call);
        Debug.Log("[SDK] " + call);
    }

    public void ShowBanner() { Record("ShowBanner"); }
    public void CloseBanner() { Record("CloseBanner"); }
    public void ShowInsert() { Record("ShowInsert"); }
    public void EnableCommentPanel() { Record("EnableCommentPanel"); }
    public void RedeemOpenBtnClick() { Record("RedeemOpenBtnClick"); }
    public void ShowHuTui() { Record("ShowHuTui"); }
    public void CloseHuTui() { Record("CloseHuTui"); }
    public void ActiveHuTui() { Record("ActiveHuTui"); }

    // A rewarded video: watched while ads are on, unavailable while they are off.
    public void ShowIncent(Action onReward, Action onFail = null, bool flag = true)
    {
        Record("ShowIncent");
        if (SdkSettings.AdsOn)
        {
            if (onReward != null)
                onReward();
        }
        else if (onFail != null)
        {
            onFail();
        }
    }

    // Recorded as "Event:name", or "Event:name:key:value" when a key or value is given.
    public static void Event(string name, string key = "", string value = "")
    {
        Record("Event:" + name + (key == "" && value == "" ? "" : ":" + key + ":" + value));
    }

    public static void LevelStart(string name) { Record("LevelStart:" + name); }
    public static void LevelFinish(string name) { Record("LevelFinish:" + name); }
}

public class qiandaoScript : MonoBehaviour
{
    public void QiandaoBtnClick() { MrAdManager.Record("QiandaoBtnClick"); }
    public void ActiveQianDaoPanel() { MrAdManager.Record("ActiveQianDaoPanel"); }
}

// Billing: the request is recorded, nothing is bought or granted.
public class huaweiPay : MonoBehaviour
{
    public void BuyBtnClick() { MrAdManager.Record("BuyBtnClick:unpaid"); }
}

public static class TJADHelp
{
    public static void ShowIncent(Action<bool> callback)
    {
        MrAdManager.Record("ShowIncent");
        if (callback != null)
            callback(SdkSettings.AdsOn);
    }

    public static void RemoveBanner() { MrAdManager.Record("RemoveBanner"); }
    public static void ShowNormal() { MrAdManager.Record("ShowNormal"); }
    public static void ShowDownBanner() { MrAdManager.Record("ShowDownBanner"); }
    public static void ShowUpBanner() { MrAdManager.Record("ShowUpBanner"); }
}

public static class TJCfgHelp
{
    public static bool TJCfgCanShowAD() { return SdkSettings.AdsOn; }
    public static bool TJCfgCanShowPay() { return true; }
}

public static class TJApp
{
    public static string channel { get { return SdkSettings.Channel; } }
}

public static class ZenleLor
{
    public static string channel { get { return SdkSettings.Channel; } }
}
