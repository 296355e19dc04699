/*
 * Asks each occupied target's unit to try a random ability and counts the units whose attempt
 * returned true. Empty slots are skipped, and the effect succeeds only if at least one unit acted.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PerformRandomAbility_Effect", menuName = "ScriptableObjects/Data/Effects/Perform Random Ability", order = 1)]
public class PerformRandomAbilityEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        
        exitAmount = 0;
        foreach (var info in targets)
        {
            if (info.HasUnit && info.Unit.TryPerformRandomAbility())
            {
                exitAmount += 1;
            }
        }

        return exitAmount > 0;
    }
}
