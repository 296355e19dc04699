/*
 * Pairs a wearable item with the sprite of the character holding it and its inventory index, and
 * the one-argument constructor gives it neither, using -1.
 */
using UnityEngine;

public class ExchangeItemData
{
    public BaseWearableSO Item { get; }
    public Sprite AttachedCharacterSprite { get; }
    public int InventoryID { get; }

    public ExchangeItemData(BaseWearableSO item, Sprite attach, int inventoryID)
    {
        Item = item;
        AttachedCharacterSprite = attach;
        InventoryID = inventoryID;
    }

    public ExchangeItemData(BaseWearableSO item)
    {
        Item = item;
        AttachedCharacterSprite = null;
        InventoryID = -1;
    }
}
