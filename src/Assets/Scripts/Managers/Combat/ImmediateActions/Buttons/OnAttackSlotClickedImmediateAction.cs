/*
 * Asks the combat UI to select the attack button at the stored slot ID, passing true with it, as
 * an immediate action.
 */
using UnityEngine;

public class OnAttackSlotClickedImmediateAction : IImmediateAction
{
    private int _attackSlotID;

    public OnAttackSlotClickedImmediateAction(int attackSlotID)
    {
        _attackSlotID = attackSlotID;
    }

    public void Execute(CombatStats stats)
    {
        stats.combatUI.TrySelectAttackButtonAction(_attackSlotID, true);
    }
}
