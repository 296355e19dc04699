/*
 * Hands out random shop and treasure items from two lists of item codes. InitializePool copies
 * each list into a working list. Each TryGet call draws random codes and removes them whether or
 * not they qualify, until one loads, is not in the run's set and is unlocked if it starts locked.
 * The chosen item's name is added to the caller's set, which carries state between calls.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_ItemPoolDB", menuName = "ScriptableObjects/OverworldBG/Pool Database", order = 1)]
public class ItemPoolDataBaseSO : ScriptableObject
{
    [Header("Item Data")]
    [SerializeField, ReadOnlyAttribute]
    private string[] _ShopPool;
    [SerializeField, ReadOnlyAttribute]
    private string[] _TreasurePool;

    /// <summary>
    /// Working copies used up by the TryGet methods. They are null until InitializePool runs, and
    /// both methods return null until then.
    /// </summary>
    private List<string> _uncheckedTreasureItems;
    private List<string> _uncheckedShopItems;

    public string[] ShopPool
    {
        get { return _ShopPool; }
    }

    public string[] TreasurePool
    {
        get { return _TreasurePool; }
    }

    public bool HasUncheckedShopItems
    {
        get { return _uncheckedShopItems != null && _uncheckedShopItems.Count > 0; }
    }

    public void InitializePool()
    {
        _uncheckedTreasureItems = new List<string>(TreasurePool);
        _uncheckedShopItems = new List<string>(ShopPool);
    }

    public BaseWearableSO TryGetShopItem(HashSet<string> shopItemsInRun, IGameCheckData gameDB)
    {
        if (_uncheckedShopItems == null || _uncheckedShopItems.Count <= 0)
        {
            return null;
        }

        BaseWearableSO item = null;
        while (_uncheckedShopItems.Count > 0)
        {
            // Rejected codes are removed as well, so a skipped locked item is not drawn again
            // until InitializePool runs again.
            int index = Random.Range(0, _uncheckedShopItems.Count);
            string itemCode = _uncheckedShopItems[index];
            _uncheckedShopItems.RemoveAt(index);

            BaseWearableSO newItem = LoadedAssetsHandler.GetWearable(itemCode);
            if (newItem == null || newItem.Equals(null) || shopItemsInRun.Contains(itemCode))
            {
                continue;
            }

            if (newItem.startsLocked && !gameDB.IsItemUnlocked(itemCode))
            {
                continue;
            }

            item = newItem;
            break;
        }

        if (item != null && !item.Equals(null))
        {
            shopItemsInRun.Add(item.name);
        }

        return item;
    }

    /// <summary>
    /// Same draw as TryGetShopItem, using the treasure list and the prizes set.
    /// </summary>
    public BaseWearableSO TryGetPrizeItem(HashSet<string> prizesInRun, IGameCheckData gameDB)
    {
        if (_uncheckedTreasureItems == null || _uncheckedTreasureItems.Count <= 0)
        {
            return null;
        }

        BaseWearableSO item = null;
        while (_uncheckedTreasureItems.Count > 0)
        {
            int index = Random.Range(0, _uncheckedTreasureItems.Count);
            string itemCode = _uncheckedTreasureItems[index];
            _uncheckedTreasureItems.RemoveAt(index);

            BaseWearableSO newItem = LoadedAssetsHandler.GetWearable(itemCode);
            if (newItem == null || newItem.Equals(null) || prizesInRun.Contains(itemCode))
            {
                continue;
            }

            if (newItem.startsLocked && !gameDB.IsItemUnlocked(itemCode))
            {
                continue;
            }

            item = newItem;
            break;
        }

        if (item != null && !item.Equals(null))
        {
            prizesInRun.Add(item.name);
        }
        return item;
    }
}
