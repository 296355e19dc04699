/*
 * Ends a drag in the combat UI by releasing the dragged item through the handler for its layout
 * type. It acts only while a pointer drag is active.
 */
using UnityEngine;

public class DraggableEndDragImmediateAction : IImmediateAction
{
    private DraggableCombatLayout _dragItem;

    public DraggableEndDragImmediateAction(DraggableCombatLayout dragItem)
    {
        _dragItem = dragItem;
    }

    public void Execute(CombatStats stats)
    {
        if (!stats.combatUI.IsPointerDragging)
        {
            return;
        }

        switch (_dragItem.LayoutType)
        {
            default:
                break;
            case DraggableCombatLayoutType.MainSlot:
                stats.combatUI.TryReleaseManaBarSlot(_dragItem, ManaBarType.Main);
                break;
            case DraggableCombatLayoutType.YellowSlot:
                stats.combatUI.TryReleaseManaBarSlot(_dragItem, ManaBarType.Yellow);
                break;
            case DraggableCombatLayoutType.CostSlot:
                stats.combatUI.TryReleaseManaCostSlot(_dragItem);
                break;
            case DraggableCombatLayoutType.CharacterSlot:
                ProcessCharacterSwap(stats);
                break;
        }
    }

    /// <summary>
    /// For a character, swap mode is cancelled before the UI releases the slot, so a swap that no
    /// drop completed is closed here.
    /// </summary>
    private void ProcessCharacterSwap(CombatStats stats)
    {
        stats.combatSlots.TryCancelSwapMode();
        stats.combatUI.TryReleaseCharacterSlot(_dragItem);
    }
}
