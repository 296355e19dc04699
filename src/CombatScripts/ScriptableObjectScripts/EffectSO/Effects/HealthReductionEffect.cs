/*
 * Asks each targeted unit to reduce its current health to entryVariable and sums the values
 * ReduceHealthTo returns.
 */
using UnityEngine;

/// <summary>
/// Reduces the target's current health to the desired amount.
/// </summary>
[CreateAssetMenu(fileName = "HealthReduction_Effect", menuName = "ScriptableObjects/Data/Effects/Health Reduction", order = 1)]
public class HealthReductionEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        foreach (var target in targets)
        {
            if (target.HasUnit)
            {
                // Each target adds whatever ReduceHealthTo returns, and success needs the sum to
                // be positive.
                exitAmount += target.Unit.ReduceHealthTo(entryVariable);
            }
        }

        return exitAmount > 0;
    }
}
