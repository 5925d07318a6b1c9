using UnityEngine;

/// <summary>
/// The race part of CarGameController: the running race's mode and timer, its road builder, the
/// scene colours, and the ends of a race.
/// </summary>
public partial class CarGameController
{
    public GameModel gameModel;
    public float GameTimer;
    public MapCreater mapCreater;
    public ColorHelper colorHelper;

    //本场已到终点的车数, 玩家的名次
    private int finishCount;
    private int playerRank;

    /// <summary>
    /// A new race (not a continue) of this mode is set up.
    /// </summary>
    public void RaceReady(GameModel model)
    {
        gameModel = model;
        GameTimer = 0;
        finishCount = 0;
        playerRank = 0;
    }

    public void CarFinish(bool isPlayer)
    {
        finishCount++;
        if (isPlayer)
        {
            playerRank = finishCount;
        }
    }

    /// <summary>
    /// The one-car race is won: the result panel pays the level's diamonds and moves to the next
    /// level. In the drive guide the guide ends with it.
    /// </summary>
    public void GameSuccess()
    {
        GuidePanel guide = FindObjectOfType<GuidePanel>();
        if (guide != null)
        {
            isGuide = GuideStep.guide_drive_step5;
            PlayerPrefs.SetInt("IsGuide", isGuide);
            guide.GameSuccess();
            guide.gameObject.SetActive(false);
        }
        ((ClgResultPanel)UIManager.Instance.GetPanel(PanelType.ClgResultPanel)).ChallengeSuccess();
        GameData.Instance.SaveData();
    }

    /// <summary>
    /// The player's car reached the finish of the multiplayer race: first place pays the diamonds
    /// and opens the next multiplayer level.
    /// </summary>
    public void MultiplayerSuccess(int diamonds)
    {
        FinishTimes(playerRank == 1);
        if (playerRank == 1)
        {
            GameData.Instance.diamondsNum += diamonds;
            if (Table<roadData>.Find(GameData.Instance.currentMultLevelID + 1) != null)
            {
                GameData.Instance.currentMultLevelID++;
            }
        }
        TipManager.ins.ShowText("第" + playerRank + "名");
        BackToMain();
    }

    /// <summary>
    /// The race is lost (a fall with no continue left). In the drive guide the guide offers a retry.
    /// </summary>
    public void GameOver()
    {
        GuidePanel guide = FindObjectOfType<GuidePanel>();
        if (guide != null)
        {
            guide.GameFail();
            return;
        }
        if (gameModel == GameModel.Multiplayer)
        {
            FinishTimes(false);
        }
        TipManager.ins.ShowText("挑战失败");
        BackToMain();
    }

    //多人模式: 连续第一为正数, 连续落后为负数
    void FinishTimes(bool first)
    {
        GameData data = GameData.Instance;
        data.multLevelFinishTimes = first ? Mathf.Max(data.multLevelFinishTimes, 0) + 1 : Mathf.Min(data.multLevelFinishTimes, 0) - 1;
    }

    void BackToMain()
    {
        UIManager.Instance.GetPanel(PanelType.GamePanel).OnExit();
        UIManager.Instance.GetPanel(PanelType.MainPanel).OnEnter();
        ((MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel)).ShowMainPanel();
        SoundControl.Instance.StopWeatherBG();
        GameData.Instance.SaveData();
    }
}
