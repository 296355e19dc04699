/*
 * Changes the caster's maximum health by entryVariable once for every target slot that holds a
 * unit. Empty slots add nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ChangeCasterMaxHealthForEachTarget_Effect", menuName = "ScriptableObjects/Data/Effects/ChangeCasterMaxHealthForEachTarget", order = 1)]
public class ChangeCasterMaxHealthForEachTargetEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        int aliveUnits = 0;
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                aliveUnits++;
            }
        }
        // Example: three occupied slots and entry 2 give exitAmount 6 and a new maximum of the
        // caster's max plus 6. MaximizeHealth runs even for a zero or negative total, but the
        // result is true only when the total is positive.
        exitAmount = aliveUnits * entryVariable;
        int max = caster.MaximumHealth + exitAmount;
        caster.MaximizeHealth(max);
        return exitAmount > 0;
    }
}
