using System.Collections;

/// <summary>
/// At the end of the timeline, it ends the enemy slots' turn, tries the enemy forbidden-fruit
/// trigger, and posts the timeline-end notification, all without waiting.
/// </summary>
public class TimelineEndReachedAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        stats.combatSlots.EnemySlotTurnEnd();
        stats.TryTriggerEnemyForbiddenFruit();
        CombatManager.Instance.PostNotification(TriggerCalls.TimelineEndReached.ToString(), null);

        yield break;
    }
}
