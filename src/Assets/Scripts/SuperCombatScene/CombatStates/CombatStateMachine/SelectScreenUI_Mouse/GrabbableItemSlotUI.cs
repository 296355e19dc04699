/*
 * Stores a mana bar and slot index pair for a UI slot. Its pointer and drag handlers are empty. As
 * an IDepthUISelector it returns null for both the inner and the outer selectable, so submit and
 * cancel navigation stay where they are on it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GrabbableItemSlotUI : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IDepthUISelector
{
    private int _manaBarID;
    private int _slotID;

    public void Initialization(int manaBarID, int slotID)
    {
        _manaBarID = manaBarID;
        _slotID = slotID;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public Selectable InnerSelectable
    {
        get => null;
    }
    public Selectable OuterSelectable
    {
        get => null;
    }
}
