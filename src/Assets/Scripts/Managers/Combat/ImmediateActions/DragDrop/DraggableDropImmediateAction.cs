/*
 * Completes a drag-and-drop in the combat UI by switching on the drop target's layout type, then
 * on the dragged item's type. Mana moves from the yellow bar to the main bar, cost slots connect
 * to or detach from mana bar slots, and character drops finish a swap. The model is changed first,
 * and the UI follows only when that change succeeded.
 */
using UnityEngine;

public class DraggableDropImmediateAction : IImmediateAction
{
    private DraggableCombatLayout _dragItem;
    private DraggableCombatLayout _dropItem;

    public DraggableDropImmediateAction(DraggableCombatLayout dragItem, DraggableCombatLayout dropItem)
    {
        _dragItem = dragItem;
        _dropItem = dropItem;
    }

    public void Execute(CombatStats stats)
    {
        // Both ends must exist and a pointer drag must be active; otherwise the drop does nothing.
        if(_dragItem == null || _dropItem == null)
        {
            return;
        }

        if (!stats.combatUI.IsPointerDragging)
        {
            return;
        }

        switch (_dropItem.LayoutType)
        {
            default:
                break;
            case DraggableCombatLayoutType.MainSlot:
                HandleMainSlotDrop(stats);
                break;
            case DraggableCombatLayoutType.YellowSlot:
                HandleYellowSlotDrop(stats);
                break;
            case DraggableCombatLayoutType.CostSlot:
                HandleCostSlotDrop(stats);
                break;
            case DraggableCombatLayoutType.CharacterSlot:
                HandleCharacterSlotDrop(stats);
                break;
            // An empty character slot is handled exactly like an occupied one.
            case DraggableCombatLayoutType.EmptyCharacterSlot:
                HandleCharacterSlotDrop(stats);
                break;
        }
    }

    private void HandleMainSlotDrop(CombatStats stats)
    {
        switch (_dragItem.LayoutType)
        {
            default:
                break;
            case DraggableCombatLayoutType.MainSlot:
                // The UI swap runs only when the main bar accepted the swap, which keeps the
                // display in step with the bar.
                if (stats.MainManaBar.TrySwapDragDropSlots(_dragItem.SlotID, _dropItem.SlotID))
                {
                    stats.combatUI.DirectSwapManaFromManaBar(ManaBarType.Main, _dragItem.SlotID, _dropItem.SlotID, true);
                }
                break;
            case DraggableCombatLayoutType.YellowSlot:
                // A transfer from yellow to main needs room on the main bar. The mana is taken
                // from the yellow slot and offered to the drop slot, and if that slot refuses it,
                // to DirectAddMana. mainSlotID tracks where it landed, so if slot 2 refuses and
                // DirectAddMana returns 4, the UI transfer targets 4.
                if (!stats.MainManaBar.IsManaBarFull)
                {
                    bool shouldTransfer = false;
                    int mainSlotID = _dropItem.SlotID;
                    ManaColorSO manaValue = stats.YellowManaBar.DirectConsumeMana(_dragItem.SlotID);
                    if(manaValue != null && !manaValue.Equals(null))
                    {
                        shouldTransfer = stats.MainManaBar.DirectAddManaToSlot(mainSlotID, manaValue);
                        if (!shouldTransfer)
                        {
                            mainSlotID = stats.MainManaBar.DirectAddMana(manaValue);
                            shouldTransfer = mainSlotID != -1;
                        }
                    }
                    
                    if (shouldTransfer)
                    {
                        stats.combatUI.DirectTransferFromYellowToManaBar(_dragItem.SlotID, mainSlotID, true);
                    }
                }
                break;
            case DraggableCombatLayoutType.CostSlot:
                // Dropping a cost slot onto a main bar slot detaches the cost slot, playing the
                // mana consumed sound.
                stats.combatUI.TryDisconnectCostSlot(_dragItem, stats.audioController.manaConsumedSound);
                break;
        }
    }

    private void HandleYellowSlotDrop(CombatStats stats)
    {
        switch (_dragItem.LayoutType)
        {
            default:
                break;
            case DraggableCombatLayoutType.CostSlot:
                stats.combatUI.TryDisconnectCostSlot(_dragItem, stats.audioController.manaConsumedSound);
                break;
        }
    }

    /// <summary>
    /// Dropping a mana bar slot on a cost slot connects the two, with the bar type passed along;
    /// dropping a cost slot on another cost slot swaps their connections.
    /// </summary>
    private void HandleCostSlotDrop(CombatStats stats)
    {
        switch (_dragItem.LayoutType)
        {
            default:
                break;
            case DraggableCombatLayoutType.MainSlot:
                stats.combatUI.TryConnectCostToManaBarSlot(_dragItem, _dropItem, ManaBarType.Main, stats.audioController.manaDropSound);
                break;
            case DraggableCombatLayoutType.YellowSlot:
                stats.combatUI.TryConnectCostToManaBarSlot(_dragItem, _dropItem, ManaBarType.Yellow, stats.audioController.manaDropSound);
                break;
            case DraggableCombatLayoutType.CostSlot:
                stats.combatUI.TrySwapCostConnections(_dragItem, _dropItem, stats.audioController.manaDropSound);
                break;
        }
    }

    /// <summary>
    /// Only a dragged character acts here, and only while swap mode is on; the drop slot becomes
    /// the swap target.
    /// </summary>
    private void HandleCharacterSlotDrop(CombatStats stats)
    {
        if(_dragItem.LayoutType != DraggableCombatLayoutType.CharacterSlot)
        {
            return;
        }

        if (stats.combatSlots.InSwapMode)
        {
            stats.combatSlots.TrySwapCharacter(_dropItem.SlotID);
        }
    }
}
