/*
 * Asks the timeline to generate a new timeline and completes without waiting.
 */
using System.Collections;

public class GenerateNewTimelineAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        stats.timeline.GenerateNewTimeline();
        yield break;
    }
}
