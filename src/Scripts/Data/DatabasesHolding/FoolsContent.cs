/// <summary>
/// Set of fools on offer. BuyFool marks one as out of the shop and returns it, or returns null for
/// an out-of-range index.
/// </summary>
public class FoolsContentData
{
    public const int MAXFOOLS = 3;

    public FoolData[] fools;

    public FoolsContentData(FoolData[] newFools)
    {
        fools = newFools;
    }

    public FoolData BuyFool(int id)
    {
        if (id < 0 || id >= fools.Length)
        {
            return null;
        }

        fools[id].inShop = false;
        return fools[id];
    }
}
