/*
 * Flags combat end on the stats and returns at once. Because it must be solved, it counts toward
 * the manager's required root total.
 */
using System.Collections;

public class CombatEndAction : CombatAction
{
    public override bool RequiresToBeSolved
    {
        get { return true; }
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        stats.CombatEndTriggered();
        yield break;
    }
}
