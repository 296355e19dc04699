/*
 * Lowers each occupied target's maximum health to its current health, so a wounded unit loses its
 * missing health from the cap. exitAmount sums the health removed this way.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "MaxHealth_CurrentEqualize_Effect", menuName = "ScriptableObjects/Data/Effects/Max Health Current Equalize", order = 1)]
public class ChangeMaxHealthByCurrentHealthEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                int diffence = targets[i].Unit.MaximumHealth - targets[i].Unit.CurrentHealth;
                // Units at full health (difference 0) are skipped. Example: 7 of 10 health
                // requests a max of 7 and adds 3 to exitAmount, but only if MaximizeHealth reports
                // success.
                if (diffence > 0)
                {
                    int newMax = targets[i].Unit.CurrentHealth;
                    if (targets[i].Unit.MaximizeHealth(newMax))
                    {
                        exitAmount += diffence;
                    }
                }
            }
        }
        return exitAmount > 0;
    }
}
