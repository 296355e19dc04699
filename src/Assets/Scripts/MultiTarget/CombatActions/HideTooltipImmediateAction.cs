/*
 * Hides the combat UI tooltip without going through the action queue.
 */
using UnityEngine;

public class HideTooltipImmediateAction : IImmediateAction
{
    public void Execute(CombatStats stats)
    {
        stats.combatUI.HideTooltip();
    }
}
