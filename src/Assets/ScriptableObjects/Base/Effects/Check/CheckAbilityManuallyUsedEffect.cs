/*
 * Counts into exitAmount the occupied target slots whose unit has manually used an ability this
 * turn. Returns true when that count is above zero; empty slots or an empty targets array give 0
 * and false.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Check_AbilityManuallyUsed_Effect", menuName = "ScriptableObjects/Data/Effects/Check AbilityManuallyUsed", order = 1)]
public class CheckAbilityManuallyUsedEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        foreach (var targetSlot in targets)
        {
            if (targetSlot.HasUnit && targetSlot.Unit.HasManuallyUsedAbilityThisTurn)
            {
                exitAmount += 1;
            }
        }
        return exitAmount > 0;
    }
}
