/*
 * Raises or lowers each occupied target's maximum health by an amount, with _increase choosing the
 * direction. exitAmount sums the amount for every target whose MaximizeHealth call succeeded.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ChangeMaxHealth_Effect", menuName = "ScriptableObjects/Data/Effects/Change Max Health", order = 1)]
public class ChangeMaxHealthEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                int diff = entryVariable;
                if (_entryAsPercentage)
                {
                    // With _entryAsPercentage, each target converts the entry through its own
                    // CalculatePercentualAmount, so different targets can receive different
                    // amounts.
                    diff = targets[i].Unit.CalculatePercentualAmount(diff);
                }
                // Example: max 10, amount 3 and _increase false request a max of 7, yet exitAmount
                // still adds a positive 3.
                int max = targets[i].Unit.MaximumHealth + (_increase ? diff : -diff);
                if (targets[i].Unit.MaximizeHealth(max))
                {
                    exitAmount += diff;
                }
            }
        }
        return exitAmount > 0;
    }

    [SerializeField] private bool _increase = true;
    [SerializeField] private bool _entryAsPercentage;
}
