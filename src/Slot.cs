/*
 * Runs one cell of the car merge grid, which holds at most one car ItemUI or a mystery box.
 * Dragging a car asks SlotManager to record it as picked and float a copy of it. When the pointer
 * is released over another slot, that slot's OnDrop moves, merges, swaps or sells the car, and
 * then clears SlotManager's pick state. A merge destroys the dragged car at once and upgrades the
 * target after a 0.4 second tween, guarded by isCombining. Boxes slide in, then open into a car on
 * a click or when a delayed timer fires.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static CarGameController;

public class Slot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler, IDragHandler, IDropHandler, IEndDragHandler
{
    //containner
    public GameObject carItemPrefab;

    //选中槽位物体
    public ItemUI carItemUI;
    //选中图片
    public Image slotSelectImg;
    public Image slotSelectImgA;
    //是否拖拽
    public bool isDrag;
    //是否删除
    public bool isTrash;

    private Tweener selectImgTweener;
    private Tweener selectImgTweenerA;

    //盲盒
    public Button Box;
    public Image boxImg;
    public Transform boxStart;
    public Transform boxEnd;

    /// <summary>
    /// True from the start of a merge into this slot until its delayed upgrade completes. While it
    /// is set, this slot's car cannot be dragged, swapped onto or merged into again.
    /// </summary>
    private bool isCombining;

    private static int time;
    private void Awake()
    {
    }
    // Start is called before the first frame update

    void Start()
    {
        // The highlight fades are built once, kept alive with SetAutoKill(false) and paused, so
        // PlaySelectAnim can restart the same tweens any number of times.
        selectImgTweener = slotSelectImg.DOFade(1,0.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        selectImgTweenerA = slotSelectImgA.DOFade(1, 0.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        selectImgTweener.SetAutoKill(false);
        selectImgTweenerA.SetAutoKill(false);
        selectImgTweener.Pause();
        selectImgTweenerA.Pause();
      
        if (Box != null)
        {
            // The box starts hidden, and isEmpty needs it hidden before a car can be created in
            // this slot.
            Box.gameObject.SetActive(false);
        }
 
    }

    private int currentBoxType=1;
    public void AddBox(int boxType=1)
    {
        currentBoxType =boxType ;
        // Types 1 to 4 use sprite index type minus 1. Above 4 the index is type minus 2, so type 5
        // shares index 3 with type 4.
        if (boxType > 4)
        {
            boxImg.sprite = SlotPanel.Instance.slotBoxSprites[boxType - 2];
        }
        else
        {
            boxImg.sprite = SlotPanel.Instance.slotBoxSprites[boxType - 1];
        }
        Box.transform.position = boxStart.position;
        // The Animator is off during the 0.2 second slide and is turned back on once the box sits
        // at boxEnd.
        Box.GetComponent<Animator>().enabled = false;
        Box.gameObject.SetActive(true);
        Box.transform.DOMove(boxEnd.transform.position, 0.2f).OnComplete(() =>
        {
            Box.transform.position = boxEnd.transform.position;
            Box.GetComponent<Animator>().enabled = true;

            //防止宝箱出来了但是没打开
            if (boxType != 5)
            {
                // The timer name holds this object's instance ID, so ClickBox can cancel each
                // slot's auto-open on its own.
                TimerManager.AddDelayTimer("DelayOpen" + gameObject.GetInstanceID(), 10, (args) =>
                {
                    ClickBox();
                });
            }
        });
    }

    public void ClickBox()
    {
        // Cancelling first keeps a manual click and the delayed timer from both opening the same
        // box.
        TimerManager.Destroy("DelayOpen" + gameObject.GetInstanceID());
        // The box must be hidden before CreateCarItem runs, because isEmpty treats a slot with a
        // visible box as occupied.
        Box.gameObject.SetActive(false);
        CarItem randCarItem = null;
        if (currentBoxType !=5)
        {
            // Types 1 and 3 take the free car ID from BuyCarManager; any other type except 5 takes
            // the ad car ID.
            if (currentBoxType==1 || currentBoxType==3)
            {
                randCarItem = SlotManager.Instance.GetCarItemById(BuyCarManager.Instance.GetFreeCarID());
            }
            else
            {
                randCarItem = SlotManager.Instance.GetCarItemById(BuyCarManager.Instance.GetADCarID());
            }
            CreateCarItem(randCarItem);
        }
        else
        {
            UIManager.Instance.GetPanel(PanelType.SuperAirPanel).OnEnter();
        }
        SlotPanel.Instance.playEffect(transform.position);
        SoundControl.Instance.PlaySoundUI("Merge");
    }

    public bool isEmpty()
    {
        // A slot with no Box reference never counts as empty, so cars are never created in it or
        // moved into it.
        if (carItemUI == null && Box != null && Box.gameObject.activeInHierarchy == false)
        {
            return true;
        }
        return false;
    }
    public bool IsDisplayBox()
    {
        if (Box != null && Box.gameObject.activeInHierarchy == true)
        {
            return true;
        }
        return false;
    }

    public int GetItemId()
    {
        if (carItemUI != null)
        {
            return carItemUI.item.ID;
        }
        return -1;
    }

    /// <summary>
    /// 根据Item创建一个CarItem
    /// </summary>
    public void CreateCarItem(CarItem item)
    {
        if (isEmpty())
        {
            // The prefab is parented with worldPositionStays false and placed 20 units above the
            // slot's centre, the same offset that moves and ResetPosItemUI use.
            GameObject itemObj = Instantiate(carItemPrefab);
            itemObj.transform.SetParent(this.transform,false);
            itemObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 20, 0);
            itemObj.GetComponent<ItemUI>().SetItem(item);
            carItemUI = itemObj.GetComponent<ItemUI>();
        }
        else
        {
            Debug.Log("位置已被占用，创建失败");
        }
    }



    public void OnDrag(PointerEventData eventData)
    {

        // A car still merging stays in its slot until the delayed upgrade has landed on it.
        if (carItemUI != null && isCombining == false)
        {
            // OnDrag fires on every drag frame; isDrag makes the pickup run only once per drag,
            // until OnEndDrag clears it.
            if (isDrag == false)
            {
                //拿起
                isDrag = true;
                SlotManager.Instance.PickUpItem(carItemUI, this);
                SlotPanel.Instance.FindSelectSameSlot(this, carItemUI.item);
                // The slot's own car is shown at half alpha while the floating copy follows the
                // pointer; OnPointerUp restores it.
                carItemUI.PickedState();
                SlotPanel.Instance.DisplayTrashImg();
            }
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        // Runs on the slot under the pointer at release, with SlotManager.pickSlot as the source
        // slot.
        if (SlotManager.Instance.IsPickedItem)
        {
            if (carItemUI == null)
            {
                if (isTrash == false)
                {
                    // A move needs this slot to be free of both a car and a box; otherwise the
                    // dragged car stays where it was.
                    if (isEmpty())
                    {
                        Debug.Log("移动");
                        //移动位置（终点为空在进行拖动）
                        carItemUI = SlotManager.Instance.PickItemUI;
                        carItemUI.transform.SetParent(this.transform);
                        carItemUI.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 20, 0);
                        // The source slot still refers to the same ItemUI that this slot has just
                        // taken over, so its reference is cleared here.
                        SlotManager.Instance.pickSlot.carItemUI = null;
                    }
                }
                else
                {
                    //删除
                    GameData.Instance.OutputCoin(SlotManager.Instance.pickSlot.carItemUI.item.Sell_Gold);
                    EventDispatcher.DispatchEvent<double>("event_updatecoin", GameData.Instance.coinNum);
                    // The car is destroyed only after its Sell_Gold has been credited. The source
                    // slot is then cleared and the output speed is broadcast again without it.
                    Destroy(SlotManager.Instance.pickSlot.carItemUI.gameObject);
                    SlotManager.Instance.pickSlot.carItemUI = null;
                    SlotPanel.Instance.PlayTrashPs();
                    EventDispatcher.DispatchEvent<decimal>("event_outputspeed", SlotPanel.Instance.UpdateOutputSpeed());
                    SoundControl.Instance.PlaySoundUI("BuyCar");
                }
            }
            else if (carItemUI.item.ID == SlotManager.Instance.PickItemUI.item.ID)
            {
                //合成
                Debug.Log("合成");
                // Merging needs a level below MaxLevel, a different ItemUI from the dragged one,
                // and no merge already running here. The ItemUI check matters because dropping a
                // car back on its own slot also matches the ID.
                if (carItemUI.item.ID < GameData.Instance.MaxLevel && this.carItemUI != SlotManager.Instance.PickItemUI && isCombining == false)
                {
                    isCombining = true;
                    (UIManager.Instance.GetPanel(PanelType.MainPanel) as MainPanel).startBtn.interactable = false;
                    SlotPanel.Instance.PlaySpriteAnim(carItemUI.transform.position,carItemUI.item);
                    EventDispatcher.DispatchEvent<int>("event_getexp", carItemUI.item.Merge_Exp);
                    // The mission event gets the resulting level when it is above 2; for example,
                    // merging two level-2 cars sends 3.
                    if (carItemUI.item.ID + 1 > 2) //2级车,解锁挑战模式
                    {
                        EventDispatcher.DispatchEvent<int>("event_updatemission", carItemUI.item.ID + 1);
                    }
                    EventDispatcher.DispatchEvent<int>("event_updatemission", 1); //合并
                    int value = 0;
                    // The tween on a throwaway int serves only as a 0.4 second delay, so the merge
                    // animation plays before the car changes.
                    DOTween.To(() => value , x => value  = x, 1, 0.4f).OnComplete(() =>
                    {
                        // getUpgradeNum returns 1, so two level-3 cars become one level-4 car.
                        carItemUI.SetItem(SlotManager.Instance.GetCarItemById(carItemUI.item.ID + getUpgradeNum(carItemUI.item.ID)));
                        EventDispatcher.DispatchEvent<decimal>("event_outputspeed", SlotPanel.Instance.UpdateOutputSpeed());
                        // Only a level higher than any reached before updates the preview, unlocks
                        // the car, raises maxCarLevel and opens the new car panel.
                        if (carItemUI.item.ID > GameData.Instance.maxCarLevel)
                        {
                            CarGameController.Instance.UpdataCarPreView(carItemUI.item, false);
                            if (UIManager.Instance.IsGetPanel(PanelType.SelectCarPanel))
                            {
                                (UIManager.Instance.GetPanel(PanelType.SelectCarPanel) as SelectCarPanel).UnlockCar(carItemUI.item.ID);
                            }
                            GameData.Instance.maxCarLevel = carItemUI.item.ID;
                            RedPointManager.Instance.SyncPointState(RedPointManager.PointType.freeShop);

                            UIManager.Instance.GetPanel(PanelType.NewCarPanel).OnEnter();
                            (UIManager.Instance.GetPanel(PanelType.NewCarPanel) as NewCarPanel).SetNewCar(SlotManager.Instance.GetCarItemById(carItemUI.item.ID));
                        }
                        //保存数据
                        GameData.Instance.SaveData();
                        (UIManager.Instance.GetPanel(PanelType.MainPanel) as MainPanel).startBtn.interactable = true;
                        isCombining = false;
                    });


                    if (CarGameController.Instance.GuidePanelB.gameObject.activeSelf == true)
                    {
                        CarGameController.Instance.GuidePanelB.EndGuide();
                    }
                    // The dragged car is destroyed right away rather than in the delayed callback,
                    // so only the target slot's car remains during the delay.
                    SlotManager.Instance.pickSlot.DestroyCarItemUI();
                    SoundControl.Instance.PlaySoundUI("Merge");
                }
                else
                {
                    // The tip is skipped when the car was dropped back onto itself.
                    if (carItemUI != SlotManager.Instance.PickItemUI)
                    {
                        TipManager.ins.ShowText("无法合成更高等级萌宠");
                    }
                    Debug.Log("已是最高级车辆，无法合成更高等级萌宠");
                }
            }
            else if (isTrash == false && isCombining == false)
            {
                //交换
                Debug.Log("交换位置");
                // Swaps the two ItemUI references, then reparents both so each car sits at its new
                // slot's offset.
                ItemUI temp = carItemUI;
                Slot tempslot = SlotManager.Instance.pickSlot;
                carItemUI = tempslot.carItemUI;
                tempslot.carItemUI = temp;
                tempslot.ResetPosItemUI();
                ResetPosItemUI();

                if (CarGameController.Instance.GuidePanelB.gameObject.activeSelf == true)
                {
                    CarGameController.Instance.GuidePanelB.EndGuide();
                }
            }
            else if (isTrash == true)
            {
                //删除
                Debug.Log("销毁");
                // Reached when this trash slot already holds a car of a different level; the sale
                // works on the dragged car just as in the empty-trash branch.
                GameData.Instance.OutputCoin(SlotManager.Instance.pickSlot.carItemUI.item.Sell_Gold);
                EventDispatcher.DispatchEvent<double>("event_updatecoin", GameData.Instance.coinNum);
                Destroy(SlotManager.Instance.pickSlot.carItemUI.gameObject);
                SlotManager.Instance.pickSlot.carItemUI = null;
                SlotPanel.Instance.PlayTrashPs();
                EventDispatcher.DispatchEvent<decimal>("event_outputspeed", SlotPanel.Instance.UpdateOutputSpeed());
                SoundControl.Instance.PlaySoundUI("BuyCar");
            }

            // The pick state is cleared after every outcome, including a refused move or merge,
            // and this also hides the floating copy.
            SlotManager.Instance.DropDownItem();

        }
        SlotPanel.Instance.StopAnimSelectSameSlot();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Undoes PickedState and restores the trash image after a press on an occupied slot.
        if (carItemUI != null)
        {
            carItemUI.RevertPickState();
            SlotPanel.Instance.RevertTrashImg();
        }
    }


    public void ResetPosItemUI()
    {
        if (carItemUI != null)
        {
            carItemUI.transform.SetParent(this.transform,false);
            carItemUI.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 20, 0);
        }
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;
        // Unity's event system sends OnDrop to the target before OnEndDrag to the source, so after
        // a drop on a slot the pick state is already cleared. Otherwise it is cleared here, and
        // the car stays in its source slot.
        if (SlotManager.Instance.IsPickedItem)
        {
            SlotManager.Instance.DropDownItem();
        }
        SlotPanel.Instance.StopAnimSelectSameSlot();
  
    }

    public void DestroyCarItemUI()
    {
        Debug.Log("开始销毁："+gameObject.name);
        Debug.Log("开始销毁："+(!isEmpty()).ToString());
        if (!isEmpty())
        {
            Debug.Log("开始销毁：---");
            // DestroyImmediate removes the object within this call rather than at the end of the
            // frame.
            DestroyImmediate(carItemUI.gameObject);
            carItemUI = null;
        }
    }


    public void PlaySelectAnim()
    {
        // Restart(true, -1) replays each looping fade from its start and keeps its delay.
        selectImgTweener.Restart(true, -1);
        selectImgTweenerA.Restart(true, -1);
    }

    public void StopSelectAnim()
    {
        selectImgTweener.Pause();
        selectImgTweenerA.Pause();
        // Pausing alone would leave the fade at whatever alpha it had reached, so both images are
        // made fully transparent.
        slotSelectImg.color = new Color(1, 1, 1, 0f);
        slotSelectImgA.color = new Color(1, 1, 1, 0f);
    }


    #region 概率获取
    /// <summary>
    /// 获取是几倍合成
    /// </summary>
    /// <returns></returns>
    public int getUpgradeNum(int currentID)
    {
        // Every merge therefore raises the level by exactly one.
        return 1;

    }

    private void GaiLv()
    {

    }
    #endregion

}
