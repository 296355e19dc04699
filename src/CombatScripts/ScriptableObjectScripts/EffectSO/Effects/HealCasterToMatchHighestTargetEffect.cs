using UnityEngine;

/// <summary>
/// Heal the caster to match the highest unit in targets. No effect if the caster is equal or higher than all the targets.
/// </summary>
[CreateAssetMenu(fileName = "HealCasterToMatch_Effect", menuName = "ScriptableObjects/Data/Effects/Heal Caster To Match Target", order = 1)]
public class HealCasterToMatchHighestTargetEffect : EffectSO
{
    [SerializeField] private bool _directHeal = true;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        int casterHealth = caster.CurrentHealth;
        // Starts at the caster's health, so only a target strictly above it changes the result.
        int bestHealth = casterHealth;
        foreach (var target in targets)
        {
            if(target.HasUnit && bestHealth < target.Unit.CurrentHealth)
            {
                bestHealth = target.Unit.CurrentHealth;
            }
        }

        // Example: caster 4, targets 6 and 9 heal the caster by 5.
        int difference = bestHealth - casterHealth;
        if(difference > 0)
        {
            exitAmount = caster.Heal(difference, HealType.Heal, _directHeal);
        }

        return exitAmount > 0;
    }
}
