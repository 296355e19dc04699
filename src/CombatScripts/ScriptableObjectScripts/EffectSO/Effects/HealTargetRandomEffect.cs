/*
 * Heals one targeted unit, chosen with equal odds among the targets that have a unit. The amount
 * may first be multiplied by PreviousExitValue, then converted through the chosen unit's
 * CalculatePercentualAmount.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Heals a random target from a list of targets.
/// </summary>
[CreateAssetMenu(fileName = "HealTargetRandom_new_Effect", menuName = "ScriptableObjects/Data/Effects/Heal Target Random", order = 1)]
public class HealTargetRandomEffect : EffectSO
{
    [SerializeField] private bool _directHeal = true;
    [SerializeField] private bool _usePreviousExitValue;
    [SerializeField] private bool _entryAsPercentage;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        if (_usePreviousExitValue)
        {
            entryVariable *= PreviousExitValue;
        }

        exitAmount = 0;

        // Only HasUnit is checked. If no target has a unit, the effect returns false with
        // exitAmount 0.
        List<TargetSlotInfo> aliveTargets = new List<TargetSlotInfo>();
        foreach (var target in targets)
        {
            if (target.HasUnit)
            {
                aliveTargets.Add(target);
            }
        }

        if (aliveTargets.Count <= 0)
        {
            return false;
        }

        // The integer overload excludes the upper bound, which keeps the index inside the list.
        int randomTargetIndex = Random.Range(0, aliveTargets.Count);
        var randomTarget = aliveTargets[randomTargetIndex];

        int amount = entryVariable;
        if(_entryAsPercentage)
        {
            amount = randomTarget.Unit.CalculatePercentualAmount(amount);
        }

        exitAmount = randomTarget.Unit.Heal(amount, HealType.Heal, _directHeal);

        return exitAmount > 0;
    }
}
