/*
 * Shows the finishing order of a round and the player's reward. Finishers are reported through the
 * static AddName, and an empty name stands for the player. If the panel exists, each arrival
 * slides into the next rank row at once; otherwise OnEnter lays out every recorded name. A place
 * in the first three grants diamonds, collected plainly or tripled through an ad, and advances a
 * Saver-stored level of three sublevels. OnExit clears the names and hides the rows after its
 * fade.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using woodman;

public class CompletePanel : BasePanel
{
    /// <summary>
    /// Shared by all instances and kept between opens until OnExit calls ClearAll. A name's index
    /// in this list is its rank.
    /// </summary>
    public static List<string> names = new List<string>();
    public static void AddName(string name)
    {
        names.Add(name);

        if (UIManager.Instance.IsGetPanel(PanelType.CompletePanel))
        {
            ((CompletePanel)UIManager.Instance.GetPanel(PanelType.CompletePanel)).ShowAddRank(name);
        }
    }

    public static void ClearAll()
    {
        names.Clear();
    }

    public GameObject awardADBtn;
    public GameObject awardBtn;
    public Text RewardText;

    public GameObject SkipBtn;
    public GameObject BackBtn;
    int award;

    public Transform[] ranks;
    CanvasGroup CG;

    public GameObject successImg;//成功图片
    public GameObject failImg;//失败图片

    public Text startLevel;
    public Text nextLevel;
    public Slider levelSlider;

    
    bool Closing = false;
    public void ShowAddRank(string name)
    {
        // Uses the last index, so it must run after the name is appended, as AddName does. Child 6
        // marks the player's row and child 2 holds the name text.
        RectTransform rank = ranks[names.Count - 1].GetComponent<RectTransform>();
        rank.GetChild(6).gameObject.SetActive(name == "");
        rank.GetChild(2).GetComponent<Text>().text = name == "" ? NameCreater.GetPlayerName() : name;
        // Each row starts 1100 units to the left and slides to x 0 with an overshoot.
        rank.anchoredPosition = new Vector2(-1100, rank.anchoredPosition.y);
        rank.gameObject.SetActive(true);
        rank.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutBack);
    }
    private void Awake()
    {
    }
    private void OnEnable()
    {
    }

    void CloseBtnClick()
    {
        SoundControl.Instance.PlaySoundUI("umenucl01");
        OnExit();
    }

    public override void OnEnter()
    {
        award = 0;
        SoundControl.Instance.PlaySoundUI("level_up");
        gameObject.SetActive(true);

        CG = gameObject.GetOrAddComponent<CanvasGroup>();
        CG.DOKill();
        CG.alpha = 0;
        MrAdManager.Instance.EnableCommentPanel();


        CG.DOFade(1, 0.2f).SetEase(Ease.Linear).SetUpdate(true);
        Closing = false;

        // The success image shows when three or fewer names are recorded at opening, otherwise the
        // fail image.
        if (names.Count <= 3)
        {
            successImg.SetActive(true);
            failImg.SetActive(false);
        }
        else
        {
            successImg.SetActive(false);
            failImg.SetActive(true);
        }

        for (int i = 0; i < names.Count; i++)
        {
            RectTransform rank = ranks[i].GetComponent<RectTransform>();
            rank.GetChild(6).gameObject.SetActive(names[i] == "");
            rank.GetChild(2).GetComponent<Text>().text = names[i] == "" ? NameCreater.GetPlayerName() : names[i];
            rank.anchoredPosition = new Vector2(-1100, rank.anchoredPosition.y);
            rank.gameObject.SetActive(true);
            rank.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutBack);

            // The player's placing sets the reward. First pays 5 diamonds, second pays 3 and third
            // pays 1, and the text shows the tripled ad amount (15, 9, 3). Any lower place leaves
            // award at 0.
            if (names[i] == "")
            {
                if(i == 0)
                {
                    award = 5;
                    RewardText.text ="15";
                }
                else if(i == 1)
                {
                    award = 3;
                    RewardText.text = "9";
                }
                else if(i == 2)
                {
                    award = 1;
                    RewardText.text ="3";
                }
            }

        }

        // With an award, the collect buttons replace skip and back.
        awardADBtn.SetActive(award != 0);
        awardBtn.SetActive(award != 0);

        SkipBtn.SetActive(award == 0);
        BackBtn.SetActive(award == 0);

        if (award != 0)
            CarGameController.Instance.AdObjActive(awardADBtn);

        int level = Saver.GetInt("current_level", 1);
        int sublevel = Saver.GetInt("current_sublevel", 1);

        startLevel.text = level.ToString();
        nextLevel.text = (level + 1).ToString();
        // Three sublevels fill the slider: sublevel 1 gives 0, 2 gives 1/3, and 3 gives 2/3.
        levelSlider.value = (sublevel - 1) / 3f;

        if (award != 0)
            AddLevel(false);
    }

    int GetCurrentLevelNum()
    {
        int level = Saver.GetInt("current_level", 1);
        int sublevel = Saver.GetInt("current_sublevel", 1);
        // Flattens to a running count. For example, level 2, sublevel 3 gives 3 + 3 = 6.
        return (level - 1) * 3 + sublevel;
    }

    /// <summary>
    /// Advances one sublevel and wraps to the next level after the third. For example, level 2
    /// sublevel 3 becomes sublevel 4, the slider animates to 1, and level 3 sublevel 1 is saved.
    /// Passing true skips the slider animation.
    /// </summary>
    void AddLevel(bool isEnd = false)
    {
        int level = Saver.GetInt("current_level", 1);
        int sublevel = Saver.GetInt("current_sublevel", 1);
        sublevel++;
        if (!isEnd)
            levelSlider.DOValue((sublevel-1) / 3f, 0.5f).SetDelay(0.2f);
        if(sublevel > 3)
        {
            level++;
            sublevel = 1;
        }

        Saver.SetInt("current_level", level);
        Saver.SetInt("current_sublevel", sublevel);
    }

    public override void OnExit()
    {
        if (Closing)
            return;
        // Names are cleared as soon as closing starts, so arrivals reported during the fade begin
        // a fresh list.
        ClearAll();

        Closing = true;

        CG.DOKill();
        CG.DOFade(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
            Closing = false;
            for (int i = 0; i < ranks.Length; i++)
            {
                ranks[i].gameObject.SetActive(false);
            }
        });
    }

    public void ADAward()
    {
        TJADHelp.ShowIncent(ok =>
        {
            if (ok)
            {
                // The ad pays three times the base award, matching the text set in OnEnter.
                GameData.Instance.diamondsNum += (award*3);
                CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.diamond, 100, Vector3.zero);
                WoodGameController.Instance.CloseWoodGame();
                OnExit();
            }
            else
            {
                TipManager.ins.ShowText("暂无广告");
            }
        });
    }



    public void GetAward()
    {
        GameData.Instance.diamondsNum += (award);
        CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.diamond, 100, Vector3.zero);
        WoodGameController.Instance.CloseWoodGame();

        OnExit();
    }

    public void Jump()
    {
        TJADHelp.ShowIncent(ok =>
        {
            if (ok)
            {
                // The level advances only when the ad reports success. A failed ad shows a tip and
                // leaves the panel open.
                AddLevel(true);
                WoodGameController.Instance.CloseWoodGame();
                OnExit();
            }
            else
            {
                TipManager.ins.ShowText("暂无广告");
            }
        });

    }

    public void Back()
    {
        WoodGameController.Instance.CloseWoodGame();
        OnExit();
    }

}
