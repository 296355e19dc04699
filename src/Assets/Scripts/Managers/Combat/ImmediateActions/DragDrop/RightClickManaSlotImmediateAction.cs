/*
 * Handles a right click on a mana slot by its layout type. Main and yellow bar slots go to the bar
 * handler with the mana drop sound, cost slots go to the cost handler with the mana consumed
 * sound, and other types are ignored.
 */
using UnityEngine;

public class RightClickManaSlotImmediateAction : IImmediateAction
{
    private int _slotID;
    private DraggableCombatLayoutType _layoutType;

    public RightClickManaSlotImmediateAction(int slotID, DraggableCombatLayoutType layoutType)
    {
        _slotID = slotID;
        _layoutType = layoutType;
    }

    public void Execute(CombatStats stats)
    {
        switch (_layoutType)
        {
            default:
                break;
            case DraggableCombatLayoutType.MainSlot:
                stats.combatUI.TryRightClickManaBarSlot(_slotID, ManaBarType.Main, stats.audioController.manaDropSound);
                break;
            case DraggableCombatLayoutType.YellowSlot:
                stats.combatUI.TryRightClickManaBarSlot(_slotID, ManaBarType.Yellow, stats.audioController.manaDropSound);
                break;
            case DraggableCombatLayoutType.CostSlot:
                stats.combatUI.TryRightClickManaCostSlot(_slotID, stats.audioController.manaConsumedSound);
                break;
        }
    }
}
