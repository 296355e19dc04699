/*
 * Counts into exitAmount the occupied target slots whose unit has manually swapped this turn.
 * Returns true when that count is above zero; empty slots are ignored and no targets gives false.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Check_ManuallySwapped_Effect", menuName = "ScriptableObjects/Data/Effects/Check Manually Swapped", order = 1)]
public class CheckManuallySwappedEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        foreach (var targetSlot in targets)
        {
            if (targetSlot.HasUnit && targetSlot.Unit.HasManuallySwappedThisTurn)
            {
                exitAmount += 1;
            }
        }
        return exitAmount > 0;
    }
}
