/// <summary>
/// Treasure chest holding one wearable prize, with open and visited flags. The flags start false
/// unless passed to the constructor, and afterwards only OpenTreasure and VisitTreasure change
/// them, setting them to true.
/// </summary>
public class PrizeContentData
{
    public BaseWearableSO prize;

    private bool _isOpen;
    public bool IsOpen { get { return _isOpen; } }

    private bool _hasBeenVisited;
    public bool HasBeenVisited { get { return _hasBeenVisited; } }

    public PrizeContentData(BaseWearableSO item)
    {
        prize = item;
    }

    public PrizeContentData(BaseWearableSO item, bool open, bool visited)
    {
        prize = item;
        _isOpen = open;
        _hasBeenVisited = visited;
    }

    public void OpenTreasure()
    {
        _isOpen = true;
    }

    public void VisitTreasure()
    {
        _hasBeenVisited = true;
    }
}
