/*
 * Drop zone that accepts a dragged slot only when the slot carries drag information and its layout
 * type equals ditchType; it then posts ditchDraggableNtf with the dragged layout as the argument
 * and no sender.
 */
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;

public class DitchDraggableHandler : MonoBehaviour, IDropHandler
{
    [Header("Ditch type")]
    public OWLayoutType ditchType = default;

    public void OnDrop(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null) return;

        var dragUILayout = eventData.pointerDrag.GetComponent<DraggableOWLayout>();
        if (dragUILayout == null) return;
        if (!dragUILayout.HasDragInformation) return;

        if (ditchType != dragUILayout.LayoutType) return;

        NtfUtils.notifications.PostNotification(Utils.ditchDraggableNtf, null, dragUILayout);
    }
}
