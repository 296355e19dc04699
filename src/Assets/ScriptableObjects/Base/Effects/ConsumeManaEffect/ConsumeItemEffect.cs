/*
 * Asks each occupied target's unit to consume its wearable and counts the successes in exitAmount.
 * Returns true when at least one target consumed its item; empty slots are skipped.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ConsumeItem_Effect", menuName = "ScriptableObjects/Data/Effects/Consume Item", order = 1)]
public class ConsumeItemEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        foreach (var targetSlot in targets)
        {
            if (targetSlot.HasUnit && targetSlot.Unit.TryConsumeWearable())
            {
                exitAmount += 1;
            }
        }
        return exitAmount > 0;
    }
}
