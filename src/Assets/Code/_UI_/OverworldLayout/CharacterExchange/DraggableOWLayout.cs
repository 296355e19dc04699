/*
 * Base class for slots that can be dragged and dropped onto each other; subclasses supply the
 * image and set HasDragInformation and ItemID. Drag begin, drag end and drops are turned into
 * notifications that DragPointerUIHandler and other observers act on.
 */
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class DraggableOWLayout : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IDropHandler
{
    public int UISlotID  { get; protected set; } = default;
    public int ItemID { get; protected set; } = default;

    public OWLayoutType LayoutType { get; protected set; } = default;

    public bool HasDragInformation { get; protected set; }

    public abstract Image SlotImage { get; }

    public void InitializeLayout(int id, OWLayoutType type)
    {
        UISlotID = id;
        LayoutType = type;
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null) return;

        var dragUILayout = eventData.pointerDrag.GetComponent<DraggableOWLayout>();
        if (dragUILayout == null) return;
        if (!dragUILayout.HasDragInformation) return;

        NtfUtils.notifications.PostNotification(Utils.handleDropNtf, this, dragUILayout);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (HasDragInformation)
            NtfUtils.notifications.PostNotification(Utils.startDraggingNtf, this);
    }

    /// <summary>
    /// Posted whether or not the drag carried information, so observers always receive an end.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        NtfUtils.notifications.PostNotification(Utils.endDraggingNtf, this);
    }

    /// <summary>
    /// The empty IDragHandler body is what lets the event system choose this object as
    /// eventData.pointerDrag, and begin, end and drop handling all depend on that.
    /// </summary>
    public void OnDrag(PointerEventData eventData) { }


    public void SetTransparency(bool transparent)
    {
        Color col = SlotImage.color;
        col.a = (transparent) ? 0.5f : 1f;
        SlotImage.color = col;
    }
}
