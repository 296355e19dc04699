/*
 * Heals each targeted unit by entryVariable and sums what Heal reports. The amount is optionally
 * multiplied by PreviousExitValue, then optionally converted for each target through
 * CalculatePercentualAmount.
 */
using UnityEngine;

/// <summary>
/// Heals the targets, optionally as a percentage or multiplied by the previous exit value.
/// </summary>
[CreateAssetMenu(fileName = "Heal_Effect", menuName = "ScriptableObjects/Data/Effects/Heal", order = 1)]
public class HealEffect : EffectSO
{
    [SerializeField] private bool _directHeal = true;
    [SerializeField] private bool _onlyIfHasHealthOver0;

    public bool usePreviousExitValue;
    public bool entryAsPercentage;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        // Done before the loop, so a previous value of 5 turns an entry of 2 into 10 for every
        // target.
        if(usePreviousExitValue)
        {
            entryVariable *= PreviousExitValue;
        }

        exitAmount = 0;
        int calculatedAmount;
        foreach(var target in targets)
        {
            if(target.HasUnit)
            {
                // With this flag set, units at 0 health or below are passed over.
                if(_onlyIfHasHealthOver0 && target.Unit.CurrentHealth <= 0)
                {
                    continue;
                }

                calculatedAmount = entryVariable;
                if(entryAsPercentage)
                {
                    // Applied to the already multiplied value, for each unit separately, so
                    // targets may receive different amounts.
                    calculatedAmount = target.Unit.CalculatePercentualAmount(calculatedAmount);
                }

                exitAmount += target.Unit.Heal(calculatedAmount, HealType.Heal, _directHeal);
            }
        }

        return exitAmount > 0;
    }
}
