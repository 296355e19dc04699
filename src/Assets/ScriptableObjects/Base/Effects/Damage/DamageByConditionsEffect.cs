/*
 * Deals entryVariable damage to each occupied target, raised by every configured condition that
 * target meets. The caster's damage modifiers then apply per target, and exitAmount is the total
 * damage dealt.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Damage_ByCondition_New_Effect", menuName = "ScriptableObjects/Data/Effects/Damage By Conditions", order = 1)]
public class DamageByConditionsEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        foreach (var targetSlot in targets)
        {
            if (targetSlot.HasUnit)
            {
                int damageValue = entryVariable;
                // Conditions stack. A useHealth entry adds its value when the caster's current
                // health is below the target's; otherwise an entry adds when the target has
                // statusEffectCheck. Example: entry 3 with a met +1 health condition and a met +2
                // status condition gives 6 before WillApplyDamage.
                foreach (var damageAddition in _damageAdditions)
                {
                    if (damageAddition.useHealth)
                    {
                        if (caster.CurrentHealth < targetSlot.Unit.CurrentHealth)
                        {
                            damageValue += damageAddition.damageValue;
                        }
                    }
                    else if (targetSlot.Unit.ContainsStatusEffect(damageAddition.statusEffectCheck))
                    {
                        damageValue += damageAddition.damageValue;
                    }
                }
                // When targeting slots, slotBonus is the offset from the unit's own slot to the
                // targeted slot; otherwise it is -1.
                int slotBonus = areTargetSlots ? targetSlot.SlotID - targetSlot.Unit.SlotID : -1;
                damageValue = caster.WillApplyDamage(damageValue, targetSlot.Unit);
                exitAmount += targetSlot.Unit.Damage(damageValue, caster, DeathType.Basic, slotBonus, true, true, false, DamageType.None);
            }
        }
        if (exitAmount > 0)
        {
            // The caster's DidApplyDamage hook runs once with the total, and only when some damage
            // landed.
            caster.DidApplyDamage(exitAmount);
        }
        return exitAmount > 0;
    }

    [SerializeField] private DamageConditions[] _damageAdditions;
}


/// <summary>
/// One bonus rule for DamageByConditionsEffect. With useHealth set, statusEffectCheck is never
/// read.
/// </summary>
[Serializable]
public class DamageConditions
{
    public bool useHealth;
    public StatusEffectType statusEffectCheck;
    public int damageValue = 1;
}
