/*
 * Deals entryVariable damage to each occupied target, either directly from the caster or
 * indirectly with no source. exitAmount totals the damage dealt, and success needs it above zero.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "new_Damage_Effect", menuName = "ScriptableObjects/Data/Effects/DamageEffect", order = 1)]
public class DamageEffect : EffectSO
{
    [SerializeField] private DeathType _deathType = DeathType.Basic;
    [SerializeField] private bool _usePreviousExitValue;
    [SerializeField] private bool _ignoreShield;
    [SerializeField] private bool _indirect;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        // With _usePreviousExitValue the entry multiplies PreviousExitValue, so entry 3 and a
        // previous exit of 4 deal 12.
        if (_usePreviousExitValue)
        {
            entryVariable *= PreviousExitValue;
        }
        exitAmount = 0;
        foreach (var targetSlot in targets)
        {
            if (targetSlot.HasUnit)
            {
                int slotBonus = areTargetSlots ? targetSlot.SlotID - targetSlot.Unit.SlotID : -1;
                int damageValue = entryVariable;
                // Indirect damage skips the caster's damage modifiers and hooks and always passes
                // true where direct damage passes _ignoreShield.
                if (_indirect)
                {
                    exitAmount += targetSlot.Unit.Damage(damageValue, null, _deathType, slotBonus, false, false, true, DamageType.None);

                }
                else
                {
                    damageValue = caster.WillApplyDamage(damageValue, targetSlot.Unit);
                    exitAmount += targetSlot.Unit.Damage(damageValue, caster, _deathType, slotBonus, true, true, _ignoreShield, DamageType.None);
                }
            }
        }
        // DidApplyDamage receives the total once, only after direct damage that landed.
        if (!_indirect && exitAmount > 0)
        {
            caster.DidApplyDamage(exitAmount);
        }
        return exitAmount > 0;
    }
}
