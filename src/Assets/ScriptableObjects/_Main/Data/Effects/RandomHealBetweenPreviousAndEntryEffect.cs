/*
 * Heals each occupied target by its own random roll between PreviousExitValue and entryVariable
 * inclusive, summing the healing each Heal call returns into the exit amount.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RandomHealBetweenPreviousAndEntry_Effect", menuName = "ScriptableObjects/Data/Effects/RandomHealBetweenPreviousAndEntry_Effect", order = 1)]
public class RandomHealBetweenPreviousAndEntryEffect : EffectSO
{
    [SerializeField] private bool _directHeal = true;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                // The upper bound is entryVariable + 1 because integer Random.Range excludes it;
                // previous 0 and entry 2 yields 0, 1 or 2.
                int currAmount = Random.Range(PreviousExitValue, entryVariable + 1);
                exitAmount += targets[i].Unit.Heal(currAmount, HealType.Heal, _directHeal);
            }
        }

        return exitAmount > 0;
    }
}
