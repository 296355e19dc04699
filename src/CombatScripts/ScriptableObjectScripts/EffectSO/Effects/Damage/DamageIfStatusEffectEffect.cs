/*
 * Damages only the targeted units that carry the status effect held in _statusEffectCheck. Each
 * hit is scaled by the caster's WillApplyDamage, and the total dealt goes to DidApplyDamage once,
 * only when it is above zero.
 */
using UnityEngine;

/// <summary>
/// Deals damage to targets that have a certain status effect.
/// </summary>
[CreateAssetMenu(fileName = "Damage_new_SE_Effect", menuName = "ScriptableObjects/Data/Effects/Damage If Status Effect", order = 1)]
public class DamageIfStatusEffectEffect : EffectSO
{
    /// <summary>
    /// Checked on the unit itself, not on its slot; it defaults to Cursed.
    /// </summary>
    [SerializeField] private StatusEffectType _statusEffectCheck = StatusEffectType.Cursed;
    
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        foreach (var target in targets)
        {
            if (target.HasUnit && target.Unit.ContainsStatusEffect(_statusEffectCheck))
            {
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
