/*
 * Tries a direct kill on each targeted unit and counts how many DirectDeath calls reported
 * success.
 */
using UnityEngine;

/// <summary>
/// Kills the target.
/// </summary>
[CreateAssetMenu(fileName = "DirectDeath_Effect", menuName = "ScriptableObjects/Data/Effects/DirectDeath_Effect", order = 1)]
public class DirectDeathEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        for (int i = 0; i < targets.Length; i++)
        {
            // Each success adds one, so exitAmount counts units, not damage.
            if (targets[i].HasUnit && targets[i].Unit.DirectDeath(caster))
            {
                exitAmount++;
            }
        }

        return exitAmount > 0;
    }
}
