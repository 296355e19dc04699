/*
 * Strips all status effects from every occupied target and sums the counts that
 * TryRemoveAllStatusEffects returns. The exit amount therefore reflects the removals reported, not
 * the number of units.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RemoveAllStatusEffects_Effect", menuName = "ScriptableObjects/Data/Effects/RemoveAllStatusEffects_Effect", order = 1)]
public class RemoveAllStatusEffectsEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                exitAmount += targets[i].Unit.TryRemoveAllStatusEffects();
            }
        }

        return exitAmount > 0;
    }
}
