/*
 * Plays the slot selection sound, then looks up the clicked enemy slot and, if it holds a unit,
 * that enemy. _slotID must be a valid index into EnemySlots, or the array access throws.
 */
using UnityEngine;

public class OnEnemySlotSelectedAction : IImmediateAction
{
    private int _slotID;
    
    public OnEnemySlotSelectedAction(int slotID)
    {
        _slotID = slotID;
    }

    public void Execute(CombatStats stats)
    {
        stats.audioController.PlayOneshotSound(stats.audioController.slotSelectCombat);
        CombatSlot clickedSlot = stats.combatSlots.EnemySlots[_slotID];
        if (clickedSlot.HasUnit)
        {
            stats.TryGetEnemyOnField(clickedSlot.Unit.ID);
        }
    }
}
