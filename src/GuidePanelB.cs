/*
 * Drives a two-step overlay tutorial for buying and slots. PlayGuideBAnim saves game data and
 * shows the first object group on GuideAnimB1. QuickBuyBtnClick performs the guided purchase,
 * switches to the second group and lifts the first two slots onto the overlay. EndGuide puts the
 * slots back, stores IsGuide, hides the panel and opens the sign-in panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 首次进入游戏的引导界面及游戏内部引导
/// </summary>
public class GuidePanelB : MonoBehaviour
{
    public Animation anim;
    //优先购买的对象
    public GameObject[] anim1Objs;
    //点击箭头指向Stop的对象
    public GameObject[] anim2Objs;
    /// <summary>
    /// Slots moved onto the overlay; EndGuide walks this list to return them.
    /// </summary>
    public List<Slot> guideSlots = new List<Slot>();

    public void PlayGuideBAnim()
    {
        GameData.Instance.SaveData();
        gameObject.SetActive(true);
        for (int j = 0; j < anim2Objs.Length; j++)
        {
            anim2Objs[j].SetActive(false);
        }
        for (int i = 0; i < anim1Objs.Length; i++)
        {
            anim1Objs[i].SetActive(true);
        }
        anim.Play("GuideAnimB1");
    }

    public void QuickBuyBtnClick()
    {
        (UIManager.Instance.GetPanel(PanelType.MainPanel) as MainPanel).GuideBuy();

        for (int i = 0; i < anim1Objs.Length; i++)
        {
            anim1Objs[i].SetActive(false);
        }
        for (int j = 0; j < anim2Objs.Length; j++)
        {
            anim2Objs[j].SetActive(true);
        }
        // Needs SlotPanel.slotList to hold at least two entries.
        guideSlots.Add(SlotPanel.Instance.slotList[0]);
        guideSlots.Add(SlotPanel.Instance.slotList[1]);

        for (int i = 0; i < guideSlots.Count; i++)
        {
            // worldPositionStays true keeps each slot where it was on screen while parenting it
            // under the panel's first child, so it shows on the tutorial layer.
            guideSlots[i].transform.SetParent(transform.GetChild(0), true);
        }
        anim.Play("GuideAnimB2");
    }
    public void EndGuide()
    {
        for (int i = 0; i < guideSlots.Count; i++)
        {
            // Returns each slot to SlotPanel's own transform, again keeping world position.
            guideSlots[i].transform.SetParent(SlotPanel.Instance.transform, true);
        }
        PlayerPrefs.SetInt("IsGuide", CarGameController.Instance.isGuide);
        PlayerPrefs.Save();
        gameObject.SetActive(false);
        MrAdManager.Instance.qiandaoScript.ActiveQianDaoPanel();
    }
}
