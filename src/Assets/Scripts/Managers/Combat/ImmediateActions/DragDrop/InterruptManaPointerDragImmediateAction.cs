/*
 * Asks the combat UI to interrupt any mana drag in progress.
 */
using UnityEngine;

public class InterruptManaPointerDragImmediateAction : IImmediateAction
{
    public void Execute(CombatStats stats)
    {
        stats.combatUI.TryInterruptManaPointerDrag();
    }
}
