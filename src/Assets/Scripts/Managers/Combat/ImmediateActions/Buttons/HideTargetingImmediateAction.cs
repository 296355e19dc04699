/*
 * Hides the combat UI's targeting display as an immediate action.
 */
using UnityEngine;

public class HideTargetingImmediateAction : IImmediateAction
{
    public void Execute(CombatStats stats)
    {
        stats.combatUI.HideTargeting();
    }
}
