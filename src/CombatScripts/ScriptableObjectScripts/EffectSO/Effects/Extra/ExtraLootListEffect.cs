/*
 * Rolls entryVariable times against a weighted table of nothing, a shop item, a treasure and each
 * entry of _lootableItems, adding each non-empty result to the end-of-combat loot. The weights are
 * summed into one range. Each roll walks that range in this fixed order, subtracting each weight
 * until the roll falls inside one. exitAmount counts the rolls that gave anything.
 */
using System;
using UnityEngine;

/// <summary>
/// Gives extra loot at the end of the match, rolling if its nothing, shop, treasure, or from a list.
/// </summary>
[CreateAssetMenu(fileName = "ExtraLootList_new_Effect", menuName = "ScriptableObjects/Data/Effects/Extra Loot List", order = 1)]
public class ExtraLootListEffect : EffectSO
{
    [Range(0, 100)]
    [SerializeField] private int _nothingPercentage = 40;
    [Range(0, 100)]
    [SerializeField] private int _shopPercentage = 1;
    [Range(0, 100)]
    [SerializeField] private int _treasurePercentage = 1;
    [SerializeField] private LootItemProbability[] _lootableItems;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        if (entryVariable <= 0)
        {
            return false;
        }

        // The total can exceed 100; each outcome's chance is its weight divided by this total.
        int maxPercentage = 0;
        maxPercentage += _nothingPercentage;
        maxPercentage += _shopPercentage;
        maxPercentage += _treasurePercentage;

        foreach (var item in _lootableItems)
        {
            maxPercentage += item.probability;
        }

        for(int i=0; i< entryVariable; i++)
        {
            int rand = UnityEngine.Random.Range(0, maxPercentage);
            // Example: weights 40, 1, 1 and items of 10 and 20 give a total of 72. Rolls 0 to 39
            // give nothing, 40 a shop item, 41 a treasure, 42 to 51 the first item and 52 to 71
            // the second.
            if(rand >= _nothingPercentage) //if not nothing
            {
                rand -= _nothingPercentage;
                if (rand < _shopPercentage)
                {
                    stats.AddShopItemLoot(1);
                    exitAmount++;
                }
                else
                {
                    rand -= _shopPercentage;
                    if (rand < _treasurePercentage)
                    {
                        stats.AddTreasureLoot(1);
                        exitAmount++;
                    }
                    else
                    {
                        rand -= _treasurePercentage;
                        foreach (var item in _lootableItems)
                        {
                            if(rand < item.probability)
                            {
                                stats.AddExtraLootAddition(item.itemName);
                                exitAmount++;
                                break;
                            }
                            else
                            {
                                rand -= item.probability;
                            }
                        }
                    }
                }
            }
        }

        return exitAmount > 0;
    }
}
