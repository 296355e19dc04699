/*
 * Damages every targeted unit. entryVariable is multiplied by multiplier when the chosen status
 * effect is present, on the target or, with checkCasterSE, on the caster. The result then goes
 * through WillApplyDamage, and the total dealt goes to DidApplyDamage.
 */
using UnityEngine;

/// <summary>
/// Damages all targets, and if they had a status effect, the damage is multiplied by a defined amount.
/// </summary>
[CreateAssetMenu(fileName = "DamageWithStatusEffectMultiplier_Effect", menuName = "ScriptableObjects/Data/Effects/DamageWithStatusEffectMultiplier_Effect", order = 1)]
public class DamageWithStatusEffectMultiplierEffect : EffectSO
{
    public StatusEffectType statusEffectType;
    /// <summary>
    /// When true, the caster's status decides the multiplier for every target alike.
    /// </summary>
    public bool checkCasterSE;
    public int multiplier; //careful with large numbers

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        int localMultiplier = 1;

        foreach (var target in targets)
        {
            if (target.HasUnit)
            {
                int slotID = areTargetSlots ? target.SlotID - target.Unit.SlotID : -1;
                if (checkCasterSE)
                {
                    // Set again for each target, falling back to 1 when the status is absent, so
                    // one target's multiplier never carries over to the next.
                    localMultiplier = caster.ContainsStatusEffect(statusEffectType) ? multiplier : 1;
                }
                else
                {
                    localMultiplier = target.Unit.ContainsStatusEffect(statusEffectType) ? multiplier : 1;
                }

                // Example: entryVariable 3, multiplier 2 and the status present give 6 before the
                // caster's own modifiers.
                int newVariable = entryVariable * localMultiplier;

                newVariable = caster.WillApplyDamage(newVariable, target.Unit);
                exitAmount += target.Unit.Damage(newVariable, caster, DeathType.Basic, slotID);
            }
        }

        if (exitAmount > 0)
        {
            caster.DidApplyDamage(exitAmount);
        }

        return exitAmount > 0;
    }
}
