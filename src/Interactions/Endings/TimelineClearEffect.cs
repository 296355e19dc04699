/*
 * An effect that asks the combat timeline to try clearing itself. It always reports success with
 * an exit amount of zero, whatever the clear attempt does.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_TimelineClear_Effect", menuName = "ScriptableObjects/Data/Effects/Timeline Clear", order = 1)]
public class TimelineClearEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount) 
    {
        exitAmount = 0;

        stats.timeline.TryClearTimeline();

        return true;
    }
}
