/*
 * Deals one damage value, computed once, to every occupied target. The value is the entry plus
 * _overflowMultiplier times the current overflow mana amount.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Damage_ByOverflow_new_Effect", menuName = "ScriptableObjects/Data/Effects/Damage By Overflow", order = 1)]
public class DamageByOverflowEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        // Example: entry 2, multiplier 1 and 3 overflow mana give 5, which the caster's
        // WillApplyDamage may still change per target.
        int damageValue = entryVariable + (_overflowMultiplier * stats.overflowMana.OverflowManaAmount);
        foreach (var targetSlot in targets)
        {
            if (targetSlot.HasUnit)
            {
                // Slot targeting yields the offset between targeted slot and the unit's slot,
                // otherwise -1.
                int slotBonus = areTargetSlots ? targetSlot.SlotID - targetSlot.Unit.SlotID : -1;
                int damage = caster.WillApplyDamage(damageValue, targetSlot.Unit);
                exitAmount += targetSlot.Unit.Damage(damage, caster, DeathType.Basic, slotBonus, true, true, false, DamageType.None);
            }
        }
        if (exitAmount > 0)
        {
            // DidApplyDamage runs once with the total, only when damage landed.
            caster.DidApplyDamage(exitAmount);
        }
        return exitAmount > 0;
    }
    [SerializeField] private int _overflowMultiplier = 1;
}
