/*
 * Moves the combat UI's timeline pointer to the given turn in a plain call, then completes without
 * waiting.
 */
using System.Collections;

public class UpdateTimelinePointerUIAction : CombatAction
{
    private int _currentTimelineTurn;

    public UpdateTimelinePointerUIAction(int currentTimelineTurn)
    {
        _currentTimelineTurn = currentTimelineTurn;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        stats.combatUI.UpdateTimelinePointer(_currentTimelineTurn);
        yield break;
    }
}
