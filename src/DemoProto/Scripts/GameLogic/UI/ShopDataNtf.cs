// The shop/fools buying notification's data: which shop (or fools stand) and which of its slots is bought.
public class ShopDataNtf
{
    public int shopID;
    public int shopSlot;

    public ShopDataNtf(int shopID, int shopSlot)
    {
        this.shopID = shopID;
        this.shopSlot = shopSlot;
    }
}
