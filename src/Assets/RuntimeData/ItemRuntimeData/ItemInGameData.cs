
/// <summary>
/// Wraps one wearable item and records the ID of the character holding it. The ID is -1 until
/// SetHeldID assigns one, and SetHeldID returns the previous ID.
/// </summary>
public class ItemInGameData : IMinimalItemInfo
{
    public BaseWearableSO Item { get;}
    public int CharacterHeldID {  get; private set; } = -1;

    public ItemInGameData(BaseWearableSO item)
    {
        Item = item;
    }


    public int SetHeldID(int id)
    {
        int oldID = CharacterHeldID;
        CharacterHeldID = id;
        return oldID;
    }
}
