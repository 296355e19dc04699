/*
 * Sets each living occupied target's health to a random value and counts the units whose
 * SetHealthTo call returned true.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RandomizeHealth_Effect", menuName = "ScriptableObjects/Data/Effects/Randomize Health", order = 1)]
public class RandomizeHealthEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        foreach (var target in targets)
        {
            if (target.HasUnit && target.Unit.IsAlive)
            {
                // Integer Random.Range excludes the upper bound, so with maximum health 10 the
                // result is 1 through 9.
                int randomHealth = UnityEngine.Random.Range(1, target.Unit.MaximumHealth);

                if (target.Unit.SetHealthTo(randomHealth))
                {
                    exitAmount += 1;
                }
            }
        }

        return exitAmount > 0;
    }
}
