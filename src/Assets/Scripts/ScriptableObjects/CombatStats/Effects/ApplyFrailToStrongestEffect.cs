/*
 * Applies Frail of amount entryVariable to the living target with the highest current health and
 * to every target tied with it. The whole selection finishes before the Frail lookup and
 * application. exitAmount adds entryVariable for each accepting unit rather than counting units.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(
    fileName = "ApplyFrailToStrongest_Effect",
    menuName = "ScriptableObjects/Data/Effects/Apply Frail To Strongest", order = 1)]
public class ApplyFrailToStrongestEffect : EffectSO
{
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        // A non-positive amount fails before any selection.
        if (entryVariable <= 0)
            return false;

        List<TargetSlotInfo> chosenTargets = new List<TargetSlotInfo>();
        // -1 lets the first living unit seed the group. Example with healths 4, 10, 10, 6: 4 seeds
        // the group, the first 10 replaces it, the second 10 joins and 6 is skipped. With an
        // amount of 2, two accepting units give exitAmount 4.
        int lasthealth = -1;
        foreach (var target in targets)
        {
            if (target.HasUnit && target.Unit.IsAlive)
            {
                if(lasthealth < 0)
                {
                    chosenTargets.Add(target);
                    lasthealth = target.Unit.CurrentHealth;
                    continue;
                }

                if(target.Unit.CurrentHealth > lasthealth)
                {
                    chosenTargets.Clear();
                    chosenTargets.Add(target);
                    lasthealth = target.Unit.CurrentHealth;
                    continue;
                }

                if(target.Unit.CurrentHealth == lasthealth)
                {
                    chosenTargets.Add(target);
                    continue;
                }

            }
        }

        Frail_StatusEffect se = null;
        stats.statusEffectDataBase.TryGetValue(StatusEffectType.Frail, out StatusEffectInfoSO info);
        foreach (var target in chosenTargets)
        {
            se = new Frail_StatusEffect(entryVariable, 0);
            se.SetEffectInformation(info);
            if (target.Unit.ApplyStatusEffect(se, entryVariable))
                exitAmount += entryVariable;
        }


        return (exitAmount > 0);
    }
}
