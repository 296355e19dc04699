/*
 * Drop zone that takes any dragged slot with drag information, whatever its type, and posts
 * handleExtraDropNtf with itself as sender and the dragged layout as the argument.
 */
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;

public class ExtraDropHandler : MonoBehaviour, IDropHandler
{
    [Header("Drop type")]
    public OWLayoutType dropType = default;

    public void OnDrop(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null) return;

        var dragUILayout = eventData.pointerDrag.GetComponent<DraggableOWLayout>();
        if (dragUILayout == null) return;
        if (!dragUILayout.HasDragInformation) return;

        NtfUtils.notifications.PostNotification(Utils.handleExtraDropNtf, this, dragUILayout);
    }
}
