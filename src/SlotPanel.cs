using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using static CarGameController;

/// <summary>
/// The board of slots: creates cars, sums their output, keeps the board in the save and plays the
/// board's effects.
/// </summary>
public class SlotPanel : MonoBehaviour
{
    private static SlotPanel _instance;
    public static SlotPanel Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SlotPanel>();
            }
            return _instance;
        }
    }

    //槽位(不含垃圾桶)
    public List<Slot> slotList = new List<Slot>();
    //盲盒图片 (类型1~4, 类型5用第4张)
    public Sprite[] slotBoxSprites;
    //合成特效
    public GameObject effObj;
    //开盒特效
    public ParticleSystem boxPs;
    //垃圾桶
    public Transform trash;
    public ParticleSystem trashPs;

    private void Awake()
    {
        _instance = this;
        if (slotList.Count == 0)
        {
            foreach (Slot slot in GetComponentsInChildren<Slot>(true))
            {
                if (!slot.isTrash)
                {
                    slotList.Add(slot);
                }
            }
        }
    }

    /// <summary>
    /// Puts the saved cars back into their slots; a new player gets one level 1 car.
    /// </summary>
    public void LoadCars()
    {
        List<int> cars = GameData.Instance.slotCars ?? new List<int> { 1 };
        for (int i = 0; i < cars.Count && i < slotList.Count; i++)
        {
            // Boxes are closed at start (Slot.Start may not have run yet).
            slotList[i].Box.gameObject.SetActive(false);
            if (cars[i] > 0)
            {
                slotList[i].CreateCarItem(SlotManager.Instance.GetCarItemById(cars[i]));
            }
        }
        EventDispatcher.DispatchEvent<decimal>("event_outputspeed", UpdateOutputSpeed());
    }

    //每个槽位的车等级, 0为空
    public List<int> GetCarIds()
    {
        List<int> ids = new List<int>();
        foreach (Slot slot in slotList)
        {
            ids.Add(slot.carItemUI != null ? slot.carItemUI.item.ID : 0);
        }
        return ids;
    }

    /// <summary>
    /// The first empty slot takes the car; false when the board is full.
    /// </summary>
    public bool CreateCarItemByID(int id, bool playEff = false)
    {
        foreach (Slot slot in slotList)
        {
            if (slot.isEmpty())
            {
                slot.CreateCarItem(SlotManager.Instance.GetCarItemById(id));
                if (playEff)
                {
                    playEffect(slot.transform.position);
                }
                EventDispatcher.DispatchEvent<decimal>("event_outputspeed", UpdateOutputSpeed());
                return true;
            }
        }
        TipManager.ins.ShowText("车位已满");
        return false;
    }

    /// <summary>
    /// The purchase guide's car goes into the second slot, next to the starting car.
    /// </summary>
    public bool CreateCarItemGuide(int id)
    {
        if (!slotList[1].isEmpty())
        {
            return CreateCarItemByID(id);
        }
        slotList[1].CreateCarItem(SlotManager.Instance.GetCarItemById(id));
        EventDispatcher.DispatchEvent<decimal>("event_outputspeed", UpdateOutputSpeed());
        return true;
    }

    //所有车每秒产出之和
    public decimal UpdateOutputSpeed()
    {
        decimal speed = 0;
        foreach (Slot slot in slotList)
        {
            if (slot.carItemUI != null)
            {
                speed += slot.carItemUI.item.OutputGold_second;
            }
        }
        return speed;
    }

    //拖拽时高亮同等级的车
    public void FindSelectSameSlot(Slot pickSlot, CarItem item)
    {
        foreach (Slot slot in slotList)
        {
            if (slot != pickSlot && slot.GetItemId() == item.ID)
            {
                slot.PlaySelectAnim();
            }
        }
    }

    public void StopAnimSelectSameSlot()
    {
        foreach (Slot slot in slotList)
        {
            slot.StopSelectAnim();
        }
    }

    public void DisplayTrashImg()
    {
        trash.DOScale(1.2f, 0.2f);
    }

    public void RevertTrashImg()
    {
        trash.DOScale(1f, 0.2f);
    }

    //合成动画, 0.4秒后隐藏
    public void PlaySpriteAnim(Vector3 pos, CarItem item)
    {
        effObj.transform.position = pos;
        effObj.SetActive(true);
        TimerManager.AddDelayTimer("SlotPanelEff", 0.4f, (args) => { effObj.SetActive(false); });
    }

    public void PlayTrashPs()
    {
        trashPs.Play();
    }

    public void playEffect(Vector3 pos)
    {
        boxPs.transform.position = pos;
        boxPs.Play();
    }
}
