/// <summary>
/// Money chest state: a prize amount plus open and visited flags. Those flags are restored through
/// the three-argument constructor and otherwise only turned on by OpenTreasure and VisitTreasure.
/// </summary>
public class MoneyChestContentData
{
    public int money;

    private bool _isOpen;
    public bool IsOpen { get { return _isOpen; } }

    private bool _hasBeenVisited;
    public bool HasBeenVisited { get { return _hasBeenVisited; } }

    public MoneyChestContentData(int prize)
    {
        money = prize;
    }

    public MoneyChestContentData(int prize, bool open, bool visited)
    {
        money = prize;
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
