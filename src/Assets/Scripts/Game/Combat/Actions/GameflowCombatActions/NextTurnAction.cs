/*
 * Tells the timeline the turn has finished, then waits a single frame.
 */
using System.Collections;

public class NextTurnAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        stats.timeline.TurnFinished();
        yield return null;
    }
}
