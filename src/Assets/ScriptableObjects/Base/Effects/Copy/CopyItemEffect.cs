/*
 * Copies onto the caster a random item held by one of the other targeted units. Exactly one
 * candidate is picked, and exitAmount is 1 only when the caster accepts it.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "CopyItem_Effect", menuName = "ScriptableObjects/Data/Effects/Copy Item", order = 1)]
public class CopyItemEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        List<BaseWearableSO> items = new List<BaseWearableSO>();
        foreach (var targetInfo in targets)
        {
            // The caster is excluded by ID even when targeted, and only units holding a usable
            // item count as candidates.
            if (targetInfo.HasUnit && targetInfo.Unit.HasUsableItem && targetInfo.Unit.ID != caster.ID)
            {
                var item = targetInfo.Unit.HeldItem;
                // Items are filtered by asset name against _ignoredItems, so any wearable whose
                // name is listed is skipped.
                if (!_ignoredItems.Contains(item.name))
                {
                    items.Add(item);
                }
            }
        }
        // No candidates returns false before any random draw.
        if (items.Count <= 0)
        {
            return false;
        }
        var randomRange = UnityEngine.Random.Range(0, items.Count);
        var randomItem = items[randomRange];
        bool success = caster.TrySetUpNewItem(randomItem);
        if (success)
        {
            exitAmount = 1;
        }
        return success;
    }
    [WearableRef][SerializeField] private List<string> _ignoredItems;
}
