/// <summary>
/// A character offered as a fool, with its rank, two ability values and an in-shop flag. The
/// shorter constructor puts it in the shop, and the longer one takes that flag explicitly.
/// </summary>
public class FoolData
{
    public CharacterSO character;
    public int rank;
    public int firstAbility;
    public int secondAbility;

    public bool inShop;

    public FoolData(CharacterSO newCharacter, int newRank, int firstAb, int secondAb)
    {
        character = newCharacter;
        rank = newRank;
        firstAbility = firstAb;
        secondAbility = secondAb;
        inShop = true;
    }
    public FoolData(CharacterSO newCharacter, int newRank, int firstAb, int secondAb, bool isInShop)
    {
        character = newCharacter;
        rank = newRank;
        firstAbility = firstAb;
        secondAbility = secondAb;
        inShop = isInShop;
    }
}
