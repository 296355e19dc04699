/*
 * Passes enemy turn info for newly added timeline slots to the combat UI and waits until it
 * finishes.
 */
using System.Collections;
using Tools;

public class AddedSlotsTimelineUIAction : CombatAction
{
    private TurnUIInfo[] _enemyTurns;

    public AddedSlotsTimelineUIAction(TurnUIInfo[] enemyTurns)
    {
        _enemyTurns = enemyTurns;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.AddTimelineSlots(_enemyTurns);
    }
}
