/*
 * Gives Divine Protection of amount entryVariable to the living targets with the highest current
 * health, or the lowest when _applyWeakest is set, ties included. Selection and application are
 * separate passes: the first builds chosenTargets, and the second applies a new instance to each
 * and counts acceptances in exitAmount.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(
    fileName = "ApplyDivineProtectionByHealth_new_Effect",
    menuName = "ScriptableObjects/Data/Effects/Apply Divine Protection By Health", order = 1)]
public class ApplyDivineProtectionByHealthEffect : EffectSO
{
    /// <summary>
    /// False picks the healthiest units; true picks the most wounded.
    /// </summary>
    [SerializeField] private bool _applyWeakest = false;

    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        // A non-positive amount applies nothing and reports failure before any target is examined.
        if (entryVariable <= 0)
            return false;

        DivineProtection_StatusEffect se = null;
        stats.statusEffectDataBase.TryGetValue(StatusEffectType.DivineProtection, out StatusEffectInfoSO info);

        List<TargetSlotInfo> chosenTargets = new List<TargetSlotInfo>();
        // Sentinel value, so the first living unit always enters the group. Example with
        // _applyWeakest true and healths 6, 9, 2, 2: 6 seeds the group, 9 is ignored, the first 2
        // replaces the group and the second 2 joins it.
        int defhealth = -1;

        foreach (var target in targets)
        {
            if (target.HasUnit && target.Unit.IsAlive)
            {
                if (defhealth < 0)
                {
                    chosenTargets.Add(target);
                    defhealth = target.Unit.CurrentHealth;
                    continue;
                }
                if (!_applyWeakest && target.Unit.CurrentHealth > defhealth)
                {
                    chosenTargets.Clear();
                    chosenTargets.Add(target);
                    defhealth = target.Unit.CurrentHealth;
                    continue;
                }

                if (_applyWeakest && target.Unit.CurrentHealth < defhealth)
                {
                    chosenTargets.Clear();
                    chosenTargets.Add(target);
                    defhealth = target.Unit.CurrentHealth;
                    continue;

                }

                if (target.Unit.CurrentHealth == defhealth)
                {
                    chosenTargets.Add(target);
                    continue;
                }
            }
        }

        foreach (var target in chosenTargets)
        {
            se = new DivineProtection_StatusEffect(entryVariable, 0);
            se.SetEffectInformation(info);
            // exitAmount rises by one per accepting unit, not by entryVariable.
            if (target.Unit.ApplyStatusEffect(se, entryVariable))
                exitAmount += 1;
        }


        return (exitAmount > 0);
    }
}
