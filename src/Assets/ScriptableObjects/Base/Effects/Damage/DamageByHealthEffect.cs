/*
 * Damages only the occupied, living targets with the highest current health, or the lowest when
 * _damageWeakest is set. Every target tied at that health is hit. exitAmount totals the damage
 * dealt.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "DamageByHealth_new_Effect", menuName = "ScriptableObjects/Data/Effects/Damage By Health", order = 1)]
public class DamageByHealthEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        // With _usePreviousExitValue the entry multiplies PreviousExitValue; entry 2 and a
        // previous exit of 5 deal 10.
        if (_usePreviousExitValue)
        {
            entryVariable *= PreviousExitValue;
        }
        exitAmount = 0;
        List<TargetSlotInfo> damagedTargets = new List<TargetSlotInfo>();
        // -1 marks that no reference health is set yet, so the first living unit always becomes
        // the initial candidate.
        int refHealth = -1;
        foreach (var targetSlot in targets)
        {
            if (targetSlot.HasUnit && targetSlot.Unit.IsAlive)
            {
                if (refHealth < 0)
                {
                    damagedTargets.Add(targetSlot);
                    refHealth = targetSlot.Unit.CurrentHealth;
                }
                else if (!_damageWeakest && targetSlot.Unit.CurrentHealth > refHealth)
                {
                    // A strictly better unit replaces all earlier candidates, and a worse one is
                    // ignored. Example: health 5, 8, 8 without _damageWeakest leaves both 8s.
                    damagedTargets.Clear();
                    damagedTargets.Add(targetSlot);
                    refHealth = targetSlot.Unit.CurrentHealth;
                }
                else if (_damageWeakest && targetSlot.Unit.CurrentHealth < refHealth)
                {
                    damagedTargets.Clear();
                    damagedTargets.Add(targetSlot);
                    refHealth = targetSlot.Unit.CurrentHealth;
                }
                else if (targetSlot.Unit.CurrentHealth == refHealth)
                {
                    damagedTargets.Add(targetSlot);
                }
            }
        }
        foreach (var damagedTarget in damagedTargets)
        {
            int slotBonus = areTargetSlots ? damagedTarget.SlotID - damagedTarget.Unit.SlotID : -1;
            int damageValue = entryVariable;
            // Indirect damage passes no source, skips the caster's WillApplyDamage and
            // DidApplyDamage hooks, and always passes true where direct damage passes
            // _ignoreShield.
            if (_indirect)
            {
                exitAmount += damagedTarget.Unit.Damage(damageValue, null, _deathType, slotBonus, false, false, true, DamageType.None);
            }
            else
            {
                damageValue = caster.WillApplyDamage(damageValue, damagedTarget.Unit);
                exitAmount += damagedTarget.Unit.Damage(damageValue, caster, _deathType, slotBonus, true, true, _ignoreShield, DamageType.None);
            }
        }
        // The caster's hook gets the combined total from all hit targets, once.
        if (!_indirect && exitAmount > 0)
        {
            caster.DidApplyDamage(exitAmount);
        }
        return exitAmount > 0;
    }
    [SerializeField] private DeathType _deathType = DeathType.Basic;
    [SerializeField] private bool _damageWeakest;
    [SerializeField] private bool _usePreviousExitValue;
    [SerializeField] private bool _ignoreShield;
    [SerializeField] private bool _indirect;
}
