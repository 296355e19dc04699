/*
 * Heals each targeted unit by entryVariable plus a value stored on the caster under _valueName,
 * summing what Heal reports.
 */
using UnityEngine;

/// <summary>
/// Heal by a stored value within the unit.
/// </summary>
[CreateAssetMenu(fileName = "Heal_ByStoredValue_new_Effect", menuName = "ScriptableObjects/Data/Effects/Heal By Stored Value", order = 1)]
public class HealByStoredValueEffect : EffectSO
{
    [SerializeField] private UnitStoredValueNames _valueName = UnitStoredValueNames.TearsA;
    [SerializeField] private bool _directHeal = true;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        // Read once from the caster, not per target, so every target is offered the same amount.
        int healAmount = entryVariable + caster.GetStoredValue(_valueName);

        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                exitAmount += targets[i].Unit.Heal(healAmount, HealType.Heal, _directHeal);
            }
        }

        return exitAmount > 0;
    }
}
