/*
 * Applies Cursed to the living targets whose current health is the highest, or the lowest when
 * _applyWeakest is set, along with every target tied at that value. A first pass picks the group
 * and a second pass gives each chosen unit its own new Cursed instance. exitAmount counts the
 * units whose ApplyStatusEffect call returned true, and the method returns whether any did.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(
    fileName = "ApplyCursedByHealth_new_Effect",
    menuName = "ScriptableObjects/Data/Effects/Apply Cursed By Health", order = 1)]
public class ApplyCursedByHealthEffect : EffectSO
{
    /// <summary>
    /// When false the highest-health units are chosen; when true, the lowest.
    /// </summary>
    [SerializeField] private bool _applyWeakest = false;
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        Cursed_StatusEffect se = null;
        stats.statusEffectDataBase.TryGetValue(StatusEffectType.Cursed, out StatusEffectInfoSO info);

        List<TargetSlotInfo> chosenTargets = new List<TargetSlotInfo>();
        // -1 means no living unit has been seen yet, so the first living target always seeds the
        // group. Example with healths 5, 8, 8, 3 and _applyWeakest false: 5 seeds the group, the
        // first 8 replaces it, the second 8 joins as a tie and 3 is skipped, leaving both 8s.
        int defhealth = -1;

        foreach (var target in targets)
        {
            if (target.HasUnit && target.Unit.IsAlive)
            {
                if(defhealth < 0)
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

                if(_applyWeakest && target.Unit.CurrentHealth < defhealth)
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
            // A fresh instance is created for each unit, so no two units share one effect object.
            se = new Cursed_StatusEffect(0);
            se.SetEffectInformation(info);
            if (target.Unit.ApplyStatusEffect(se, 0))
                exitAmount += 1;
        }

        return (exitAmount > 0);
    }
}
