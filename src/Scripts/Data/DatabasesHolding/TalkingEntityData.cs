/// <summary>
/// Dialogue text for an entity, with gone and visited flags. The flags start false unless passed
/// in, and afterwards they can only be turned on, through EntityLeaves and VisitEntity.
/// </summary>
public class TalkingEntityContentData
{
    public string dialogue;

    private bool _isGone;
    public bool IsGone { get { return _isGone; } }

    private bool _hasBeenVisited;
    public bool HasBeenVisited { get { return _hasBeenVisited; } }

    public TalkingEntityContentData(string entityDialogue)
    {
        dialogue = entityDialogue;
    }

    public TalkingEntityContentData(string entityDialogue, bool isGone, bool visited)
    {
        dialogue = entityDialogue;
        _isGone = isGone;
        _hasBeenVisited = visited;
    }

    public void EntityLeaves()
    {
        _isGone = true;
    }

    public void VisitEntity()
    {
        _hasBeenVisited = true;
    }
}
