/*
 * Shows the information for the enemy with the stored ID, playing the combat slot selection sound.
 */
using UnityEngine;

public class OnEnemyClickedImmediateAction : IImmediateAction
{
    private int _id;
    public OnEnemyClickedImmediateAction(int id)
    {
        _id = id;
    }

    public void Execute(CombatStats stats)
    {
        stats.combatUI.TryShowEnemyIDInformation(_id, stats.audioController.slotSelectCombat);
    }
}
