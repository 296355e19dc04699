/*
 * Counts into exitAmount the occupied target slots whose unit's current health exactly equals its
 * maximum health. Returns true when at least one matches; empty slots and an empty array give 0
 * and false.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Check_HasMaxHealth_Effect", menuName = "ScriptableObjects/Data/Effects/Check Has Max Health", order = 1)]
public class CheckHasMaxHealthEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        foreach (var targetSlot in targets)
        {
            if (targetSlot.HasUnit && targetSlot.Unit.CurrentHealth == targetSlot.Unit.MaximumHealth)
            {
                exitAmount += 1;
            }
        }
        return exitAmount > 0;
    }
}
