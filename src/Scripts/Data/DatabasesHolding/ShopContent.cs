/// <summary>
/// Shop contents plus a visited flag. BuyItem marks the chosen item as out of the shop and returns
/// it, or returns null for an index outside the array. The bought entry stays in the array.
/// </summary>
public class ShopContentData
{
    public const int MAXITEMS = 6;

    public ShopItemData[] shopItems;

    private bool _hasBeenVisited;
    public bool HasBeenVisited
    {
        get { return _hasBeenVisited; }
    }

    public ShopContentData(ShopItemData[] items)
    {
        shopItems = items;
    }

    public ShopContentData(ShopItemData[] items, bool visited)
    {
        shopItems = items;
        _hasBeenVisited = visited;
    }

    public ShopItemData BuyItem(int id)
    {
        if (id < 0 || id >= shopItems.Length)
        {
            return null;
        }

        shopItems[id].inShop = false;
        return shopItems[id];
    }

    public void VisitShop()
    {
        _hasBeenVisited = true;
    }
}
