/*
 * Restores the swap use of every occupied target and counts the units whose RestoreSwapUse
 * returned true. Empty slots are skipped, and the effect succeeds only if at least one unit
 * counted.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RestoreSwapUse_Effect", menuName = "ScriptableObjects/Data/Effects/Restore Swap Use", order = 1)]
public class RestoreSwapUseEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit && targets[i].Unit.RestoreSwapUse())
            {
                exitAmount += 1;
            }
        }

        return exitAmount > 0;
    }
}
