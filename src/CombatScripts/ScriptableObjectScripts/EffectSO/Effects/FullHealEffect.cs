/*
 * Heals each targeted unit by exactly its missing health and sums what Heal reports.
 */
using UnityEngine;

/// <summary>
/// Fully heals the targets, disregarding gained amount.
/// </summary>
[CreateAssetMenu(fileName = "FullHeal_Effect", menuName = "ScriptableObjects/Data/Effects/FullHeal", order = 1)]
public class FullHealEffect : EffectSO
{
    [SerializeField] private bool _directHeal = true;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        int maxHeal;
        foreach (var target in targets)
        {
            if (target.HasUnit)
            {
                // Missing health is clamped at 0: maximum 20 and current 13 ask for 7, and a unit
                // above its maximum asks for 0.
                maxHeal = Mathf.Max(0, target.Unit.MaximumHealth - target.Unit.CurrentHealth);
                exitAmount += target.Unit.Heal(maxHeal, HealType.Heal, _directHeal);
            }
        }

        return exitAmount > 0;
    }
}
