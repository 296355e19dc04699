/*
 * Unlock state for one item, keyed by name. TrySetDataIfAvailable loads the wearable and marks it
 * unlocked when it does not start locked or when its name is in the given set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemUnlockInfo
{
    public BaseWearableSO LoadedItem { get; private set; }
    public bool IsItemUnlocked { get; private set; }

    public Sprite lockedSprite;

    public Achievement achievementID;

    [ReadOnly]
    public string itemName = "";

    public ItemUnlockInfo(string itemName)
    {
        this.itemName = itemName;
    }

    public void TrySetDataIfAvailable(HashSet<string> unlockedItems)
    {
        LoadedItem = LoadedAssetsHandler.GetWearable(itemName);
        // When no wearable loads, IsItemUnlocked keeps whatever value an earlier call left.
        if (LoadedItem == null || LoadedItem.Equals(null))
            return;
        IsItemUnlocked = !LoadedItem.startsLocked || unlockedItems.Contains(itemName);
    }
}
