/*
 * Adds entryVariable end-of-combat loot items, as treasure or as shop items depending on
 * _isTreasure.
 */
using UnityEngine;

/// <summary>
/// Gives extra loot at the end of the match.
/// </summary>
[CreateAssetMenu(fileName = "ExtraLoot_new_Effect", menuName = "ScriptableObjects/Data/Effects/Extra Loot", order = 1)]
public class ExtraLootEffect : EffectSO
{
    [SerializeField] private bool _isTreasure;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        // Reports the requested count rather than a result from stats; zero or less reports
        // failure.
        exitAmount = entryVariable;
        if (_isTreasure)
        {
            stats.AddTreasureLoot(entryVariable);
        }
        else
        {
            stats.AddShopItemLoot(entryVariable);
        }

        return exitAmount > 0;
    }
}
