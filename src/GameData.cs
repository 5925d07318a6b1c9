using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's save: one JSON string in PlayerPrefs under "GameData". A new player starts from
/// the field defaults.
/// </summary>
public class GameData
{
    private static GameData _instance;
    public static GameData Instance
    {
        get
        {
            if (_instance == null)
            {
                Load();
            }
            return _instance;
        }
    }

    public double coinNum = 300;
    public decimal diamondsNum = 10;
    public decimal currencyNum = 0;
    public decimal coinSpeed = 0;
    public int currentLevelID = 1;
    public int currentMultLevelID = 1;
    public int currentUserLevel = 1;
    public int currentUserHadExp = 0;
    public int maxCarLevel = 1;
    public int challengTimes = 3;
    public string challengTimeStr = "";
    public int freeLotteryCount = 3;
    public string restorefreeTime = "";
    public string lastTime = "";
    public int multLevelFinishTimes = 0;
    public float roadLength = 0;
    //每个槽位的车等级(0为空), null为新玩家
    public List<int> slotCars;

    private int _multLevelDifficulty = 1;
    //多人模式难度 1~5
    public int multLevelDifficulty
    {
        get { return _multLevelDifficulty; }
        set { _multLevelDifficulty = Mathf.Clamp(value, 1, 5); }
    }

    //车的最高等级(车表的行数)
    [JsonIgnore]
    public int MaxLevel { get; private set; }
    //用户的最高等级(等级表的行数)
    [JsonIgnore]
    public int MaxUserLevel { get; private set; }

    //远程配置
    [JsonIgnore]
    public WaterParkMessage waterParkMessage = new WaterParkMessage();

    public class WaterParkMessage
    {
        public string Guide = "1";
        public string changewindow = "3";
    }

    /// <summary>
    /// (Re)loads the save from PlayerPrefs; CarGameController calls it on every scene load.
    /// </summary>
    public static void Load()
    {
        string json = PlayerPrefs.GetString("GameData", "");
        _instance = string.IsNullOrEmpty(json) ? new GameData() : JsonConvert.DeserializeObject<GameData>(json);
        _instance.MaxLevel = RowCount("che");
        _instance.MaxUserLevel = RowCount("LevelData");
    }

    static int RowCount(string table)
    {
        return Resources.Load<TextAsset>(table).text.Trim().Split('\n').Length - 1;
    }

    public void OutputCoin(decimal coin)
    {
        coinNum += (double)coin;
    }

    /// <summary>
    /// Saves everything, with the cars of the slots.
    /// </summary>
    public void SaveData()
    {
        if (SlotPanel.Instance != null)
        {
            slotCars = SlotPanel.Instance.GetCarIds();
        }
        PlayerPrefs.SetString("GameData", JsonConvert.SerializeObject(this));
        PlayerPrefs.Save();
    }

    public LevelData GetUserData()
    {
        return SlotManager.Instance.GetLevelDataById(currentUserLevel);
    }

    /// <summary>
    /// True when the challenge day saved by MainPanel.UpdateChallenge ("year,month,day") is before
    /// today, or none is saved.
    /// </summary>
    public bool IsSecondDay()
    {
        string day = PlayerPrefs.GetString("ChallengDayTime", "");
        if (string.IsNullOrEmpty(day))
        {
            return true;
        }
        string[] parts = day.Split(',');
        return new DateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2])) < DateTime.Today;
    }
}
