/// <summary>
/// A wearable offered in a shop and whether it is still for sale, which defaults to true.
/// </summary>
public class ShopItemData
{
    public BaseWearableSO item;
    public bool inShop;

    public ShopItemData(BaseWearableSO newItem)
    {
        item = newItem;
        this.inShop = true;
    }

    public ShopItemData(BaseWearableSO newItem, bool isInShop)
    {
        item = newItem;
        this.inShop = isInShop;
    }
}
