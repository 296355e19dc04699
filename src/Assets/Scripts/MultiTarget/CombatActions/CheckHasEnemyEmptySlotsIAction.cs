/*
 * Copies whether the combat slots have an empty enemy slot into the shared BooleanReference.
 */
using UnityEngine;

public class CheckHasEnemyEmptySlotsIAction : IImmediateAction
{
    BooleanReference _result;

    public CheckHasEnemyEmptySlotsIAction(BooleanReference result)
    {
        _result = result;
    }

    public void Execute(CombatStats stats)
    {
        _result.value = stats.combatSlots.HasEnemyEmptySlots;
    }
}
