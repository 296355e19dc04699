/*
 * Rolls each lootable item independently and returns the names that pass; a probability of 30
 * succeeds when Random.Range(0, 100) gives 0 to 29, so 0 never drops and 100 or more always does.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemyLoot
{
    [Header("Experience probabilities")]
    [SerializeField]
    private LootItemProbability[] _lootableItems;

    public List<string> CalculateLootedItems() {
        List<string> lootItems = new List<string>();
        if (_lootableItems == null) { return lootItems; }
        foreach (var lootableItem in _lootableItems) {
            if(Random.Range(0,100) < lootableItem.probability) {
                lootItems.Add(lootableItem.itemName);
            }
        }

        return lootItems;
    }
}
