/*
 * Handles leaving a timeline slot. It returns at once when the timeline is confused, the turn is
 * hidden from the timeline, or the turn is the player's. Otherwise it reads the turn's caster and
 * looks that enemy up on the field. _timelineID must index into Round.
 */
using UnityEngine;

public class OnTimelineSlotDeselectedAction : IImmediateAction
{
    private int _timelineID;

    public OnTimelineSlotDeselectedAction(int timelineID)
    {
        _timelineID = timelineID;
    }

    public void Execute(CombatStats stats)
    {
        if (stats.timeline.IsConfused || !stats.timeline.Round[_timelineID].turnUnit.CanTurnShowInTimeline || stats.timeline.Round[_timelineID].isPlayer)
        {
            return;
        }

        int casterSlotID = stats.timeline.Round[_timelineID].turnUnit.SlotID;

        int casterID = stats.timeline.Round[_timelineID].turnUnit.ID;
        EnemyCombat enemy = stats.TryGetEnemyOnField(casterID);
        if (enemy == null)
        {
            Debug.Log("This should not be happening");
        }
    }
}
