/*
 * Damages each targeted unit whose current health is strictly above the caster's. Each hit is
 * passed through the caster's WillApplyDamage, and the summed damage goes to DidApplyDamage once
 * at the end.
 */
using UnityEngine;

/// <summary>
/// Deals damage to targets that have health higher than caster.
/// </summary>
[CreateAssetMenu(fileName = "Damage_HigherHealth_Effect", menuName = "ScriptableObjects/Data/Effects/Damage If Higher Health", order = 1)]
public class DamageIfHigherHealthEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        foreach (var target in targets)
        {
            // Equal health does not qualify: a caster at 8 skips a target at 8 but hits one at 9.
            if (target.HasUnit && target.Unit.CurrentHealth > caster.CurrentHealth)
            {
                // With slot targeting, this is the offset of the hit slot from the unit's own
                // SlotID; otherwise it is -1.
                int slotID = areTargetSlots ? target.SlotID - target.Unit.SlotID : -1;
                int multipliedDamage = caster.WillApplyDamage(entryVariable, target.Unit);
                exitAmount += target.Unit.Damage(multipliedDamage, caster, DeathType.Basic, slotID);
            }
        }

        if (exitAmount > 0)
        {
            caster.DidApplyDamage(exitAmount);
        }

        return exitAmount > 0;
    }
}
