/*
 * Gives an enemy caster entryVariable extra turns on the combat timeline and reports that count as
 * exitAmount. A character caster or a count of zero or less does nothing and returns false.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_AddCasterTurnToTimeline_Effect", menuName = "ScriptableObjects/Data/Effects/Add Caster Turn To Timeline", order = 1)]
public class AddCasterTurnToTimelineEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        if (caster.IsUnitCharacter || entryVariable <= 0) return false;

        EnemyCombat casterUnit = stats.TryGetEnemyOnField(caster.ID);
        stats.timeline.TryAddNewExtraEnemyTurns(casterUnit, entryVariable);
        exitAmount = entryVariable;

        return true;
    }
}
