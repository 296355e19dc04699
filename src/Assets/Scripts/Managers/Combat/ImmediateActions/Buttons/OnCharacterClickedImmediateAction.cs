/*
 * Shows the information for the character with the stored ID, playing the combat slot selection
 * sound.
 */
using UnityEngine;

public class OnCharacterClickedImmediateAction : IImmediateAction
{
    private int _id;

    public OnCharacterClickedImmediateAction(int id)
    {
        _id = id;
    }

    public void Execute(CombatStats stats)
    {
        stats.combatUI.TryShowCharacterIDInformation(_id, stats.audioController.slotSelectCombat);
    }
}
