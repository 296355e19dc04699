/*
 * Shows the information of the enemy behind the given timeline slot, as resolved by the combat UI,
 * with the slot selection sound.
 */
using UnityEngine;

public class OnTimelineSlotClickedImmediateAction : IImmediateAction
{
    private int _timelineSlotID;

    public OnTimelineSlotClickedImmediateAction(int timelineSlotID)
    {
        _timelineSlotID = timelineSlotID;
    }

    public void Execute(CombatStats stats)
    {
        stats.combatUI.TryShowEnemyIDInformationFromTimeline(_timelineSlotID, stats.audioController.slotSelectCombat);
    }
}
