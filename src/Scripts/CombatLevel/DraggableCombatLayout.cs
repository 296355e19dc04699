/*
 * Base for combat UI slots that can be dragged and dropped. Subclasses set a slot ID and layout
 * type, and left-button begin-drag, end-drag and drop events become immediate actions handed to
 * the CombatManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class DraggableCombatLayout : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IDropHandler
{
    public abstract Image SlotImage { get; }
    public int SlotID { get; protected set; }
    public DraggableCombatLayoutType LayoutType { get; protected set; }

    protected void InitializeLayout(int slotID, DraggableCombatLayoutType type)
    {
        SlotID = slotID;
        LayoutType = type;
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left) { return; }
        // The dropped object is the one being dragged, and drops from objects without this
        // component are ignored.
        if (eventData.pointerDrag == null) { return; }
        var dragComponent = eventData.pointerDrag.GetComponent<DraggableCombatLayout>();
        if (dragComponent == null) { return; }
        CombatManager.Instance.ProcessImmediateAction(new DraggableDropImmediateAction(dragComponent, this));
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left) { return; }
        CombatManager.Instance.ProcessImmediateAction(new DraggableBeginDragImmediateAction(this));
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left) { return; }
        CombatManager.Instance.ProcessImmediateAction(new DraggableEndDragImmediateAction(this));
    }

    /// <summary>
    /// Unity's event system picks the drag target by its IDragHandler, so this empty method is
    /// needed for begin and end drag events to reach this object.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }
}
