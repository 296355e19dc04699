/*
 * Stores an attack slot ID; its Execute makes no change to the combat stats.
 */
using UnityEngine;

public class OnAttackSlotClickedAction : IImmediateAction
{
    private int _attackSlotID;

    public OnAttackSlotClickedAction(int attackSlotID)
    {
        _attackSlotID = attackSlotID;
    }

    public void Execute(CombatStats stats)
    {
    }
}
