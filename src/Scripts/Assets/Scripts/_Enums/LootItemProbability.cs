/*
 * Inspector entry that pairs a wearable name with a probability on a 0 to 100 slider.
 */
using UnityEngine;

[System.Serializable]
public struct LootItemProbability
{
    [WearableRef] public string itemName;
    [Range(0, 100)] public int probability;
}
