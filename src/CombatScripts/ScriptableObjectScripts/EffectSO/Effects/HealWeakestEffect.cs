/*
 * Heals by entryVariable every living, damaged targeted unit that shares the lowest current
 * health. One pass finds them, clearing the list whenever a lower value appears.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Heals the weakest target from a list of targets.
/// </summary>
[CreateAssetMenu(fileName = "HealWeakest_Effect", menuName = "ScriptableObjects/Data/Effects/Heal Weakest", order = 1)]
public class HealWeakestEffect : EffectSO
{
    [SerializeField] private bool _directHeal = true;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        List<TargetSlotInfo> lowestTargets = new List<TargetSlotInfo>();

        //find lower currentHealth
        int cachedHealth = -1;
        foreach (var target in targets)
        {
            // Units at full health are skipped, so if all targets are full, nothing is healed and
            // the effect fails.
            if(target.HasUnit && target.Unit.IsAlive && target.Unit.CurrentHealth != target.Unit.MaximumHealth)
            {
                if (cachedHealth < 0)
                {
                    lowestTargets.Add(target);
                    cachedHealth = target.Unit.CurrentHealth;
                }
                else if (target.Unit.CurrentHealth < cachedHealth)
                {
                    //cleanup, and add
                    lowestTargets.Clear();
                    lowestTargets.Add(target);
                    cachedHealth = target.Unit.CurrentHealth;
                }
                else if(target.Unit.CurrentHealth == cachedHealth)
                {
                    lowestTargets.Add(target);
                }
            }
        }

        // Example: healths 3/10, 3/8, 5/5 and 6/9 heal both units at 3; the full 5/5 never counts
        // as lowest.
        foreach(var target in lowestTargets)
        {
            exitAmount += target.Unit.Heal(entryVariable, HealType.Heal, _directHeal);
        }

        return exitAmount > 0;
    }
}
