/*
 * Acts as a drop target for the car preview: dropping a dragged car here sends that car to
 * CarGameController's preview and ends the drag. The car itself stays in its source slot, because
 * DropDownItem only clears SlotManager's pick state and hides the floating copy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PreviewSolt : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler, IDragHandler, IDropHandler, IEndDragHandler
{

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (SlotManager.Instance.IsPickedItem)
        {
            ItemUI pickItemUI = SlotManager.Instance.PickItemUI;
            CarGameController.Instance.UpdataCarPreView(pickItemUI.item, true);
            SlotManager.Instance.DropDownItem();
                 
        }
        SlotPanel.Instance.StopAnimSelectSameSlot();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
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
    }

}
