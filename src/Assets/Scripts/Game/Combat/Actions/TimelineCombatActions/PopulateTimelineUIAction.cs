/*
 * Hands the enemy turn info to the combat UI to fill the timeline, and waits until that routine
 * finishes.
 */
using System.Collections;
using Tools;

public class PopulateTimelineUIAction : CombatAction
{
    private TurnUIInfo[] _enemyTurns;

    public PopulateTimelineUIAction(TurnUIInfo[] enemyTurns)
    {
        _enemyTurns = enemyTurns;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.PopulateTimeline(_enemyTurns);
    }
}
