/*
 * Damages every targeted unit by entryVariable, except that a target whose slot holds the Shield
 * slot status takes a zero-amount hit instead.
 */
using UnityEngine;

/// <summary>
/// Deals damage to targets as long as they don't have shield, otherwise deals no damage at all.
/// </summary>
[CreateAssetMenu(fileName = "Damage_ShieldBlocked_Effect", menuName = "ScriptableObjects/Data/Effects/Damage (Shield Blocked)", order = 1)]
public class DamageShieldBlockedEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        foreach(var target in targets)
        {
            if (target.HasUnit)
            {
                int slotID = areTargetSlots ? target.SlotID - target.Unit.SlotID : -1;
                // The shield check looks at the target slot and side, not the unit. A shielded
                // target still goes through WillApplyDamage and Damage, with 0.
                int amount = stats.combatSlots.SlotContainsSlotStatusEffect(target.SlotID, target.IsTargetCharacterSlot, SlotStatusEffectType.Shield) ? 0 : entryVariable;
                amount = caster.WillApplyDamage(amount, target.Unit);
                exitAmount += target.Unit.Damage(amount, caster, DeathType.Basic, slotID);
            }
        }

        if (exitAmount > 0)
        {
            caster.DidApplyDamage(exitAmount);
        }
        return exitAmount > 0;
    }
}
