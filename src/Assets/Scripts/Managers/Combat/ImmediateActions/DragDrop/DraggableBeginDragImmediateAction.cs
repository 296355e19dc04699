/*
 * Starts a drag in the combat UI, choosing the handler from the dragged item's layout type. Mana
 * bar slots are grabbed with their bar type, cost slots go through the cost handler, and character
 * slots start a swap. Other layout types are ignored.
 */
using UnityEngine;

public class DraggableBeginDragImmediateAction : IImmediateAction
{
    private DraggableCombatLayout _dragItem;

    public DraggableBeginDragImmediateAction(DraggableCombatLayout dragItem)
    {
        _dragItem = dragItem;
    }

    public void Execute(CombatStats stats)
    {
        switch (_dragItem.LayoutType)
        {
            default:
                break;
            case DraggableCombatLayoutType.MainSlot:
                stats.combatUI.TryGrabManaBarSlot(_dragItem, ManaBarType.Main, stats.audioController.manaPickUp);
                break;
            case DraggableCombatLayoutType.YellowSlot:
                stats.combatUI.TryGrabManaBarSlot(_dragItem, ManaBarType.Yellow, stats.audioController.manaPickUp);
                break;
            case DraggableCombatLayoutType.CostSlot:
                stats.combatUI.TryGrabManaCostSlot(_dragItem, stats.audioController.manaPickUp);
                break;
            case DraggableCombatLayoutType.CharacterSlot:
                ProcessCharacterSwap(stats);
                break;
        }
    }

    /// <summary>
    /// Any active swap mode is cancelled first; then a swap is tried from the dragged character's
    /// slot, and only after that does the UI grab it.
    /// </summary>
    private void ProcessCharacterSwap(CombatStats stats)
    {
        stats.combatSlots.TryCancelSwapMode();
        stats.combatSlots.TrySwapCharacter(_dragItem.SlotID);
        stats.combatUI.TryGrabCharacterSlot(_dragItem);
    }
}
