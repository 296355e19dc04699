/*
 * Forwards a fill-all press to the combat UI's cost bar handler.
 */
using UnityEngine;

public class FillAllPressedImmediateAction : IImmediateAction
{
    public void Execute(CombatStats stats)
    {
        stats.combatUI.TryFillAllCostBarButtonAction();
    }
}
