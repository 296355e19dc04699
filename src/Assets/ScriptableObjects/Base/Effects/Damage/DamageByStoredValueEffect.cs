/*
 * Damages each occupied target by the entry adjusted by a value stored on the caster under
 * _valueName. Damage is direct or indirect depending on _indirect.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Damage_ByStoredValue_new_def1_Effect", menuName = "ScriptableObjects/Data/Effects/Damage By Stored Value", order = 1)]
public class DamageByStoredValueEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        int storysValue = caster.GetStoredValue(_valueName);
        if (!_increaseDamage)
        {
            // With _increaseDamage false the stored value is subtracted rather than added.
            storysValue = -storysValue;
        }
        // Clamped at zero before any modifiers: entry 2 minus a stored 5 gives 0, not -3. For
        // direct hits the caster's WillApplyDamage can still change the clamped value.
        int targetDamage = Mathf.Max(entryVariable + storysValue, 0);
        foreach (var targetSlot in targets)
        {
            if (targetSlot.HasUnit)
            {
                int slotBonus = areTargetSlots ? targetSlot.SlotID - targetSlot.Unit.SlotID : -1;
                // Indirect hits pass no source and skip both caster damage hooks.
                if (_indirect)
                {
                    exitAmount += targetSlot.Unit.Damage(targetDamage, null, _deathType, slotBonus, false, false, true, DamageType.None);
                }
                else
                {
                    int currentDamage = caster.WillApplyDamage(targetDamage, targetSlot.Unit);
                    exitAmount += targetSlot.Unit.Damage(currentDamage, caster, _deathType, slotBonus, true, true, false, DamageType.None);
                }
            }
        }
        // The caster is told the combined total once, and only after direct damage that landed.
        if (!_indirect && exitAmount > 0)
        {
            caster.DidApplyDamage(exitAmount);
        }
        return exitAmount > 0;
    }
    [SerializeField] private DeathType _deathType = DeathType.Basic;
    [SerializeField] private UnitStoredValueNames _valueName = UnitStoredValueNames.PunchA;
    [SerializeField] private bool _increaseDamage = true;
    [SerializeField] private bool _indirect;
}
