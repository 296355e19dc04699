/// <summary>
/// Holds a read-only snapshot of one character for the party exchange screen, built either from an
/// existing character's minimal info or from a character asset at a given rank. Only PartySlotID
/// can change after construction, and IsInParty follows from it.
/// </summary>
public class ExchangeCharacterData
{
    public CharacterSO Character { get; }
    public bool IsMain { get; }
    public int CurrentHealth { get; }
    public int MaxHealth { get; }
    public ManaColorSO HealthColor { get; }
    public int Rank { get; }
    public int FirstAbility { get; }
    public int SecondAbility { get; }
    public bool HasItem { get; }
    public BaseWearableSO AttachedItem { get; }
    public int PartySlotID { get; set; }
    /// <summary>
    /// A negative slot means the character is not in the party, and the asset-built constructor
    /// sets -1, so those characters start outside it.
    /// </summary>
    public bool IsInParty => PartySlotID >= 0;
    public int PartyMemberID { get; }

    public ExchangeCharacterData(IMinimalCharacterInfo character, int partyMemberID)
    {
        Character = character.Character;
        IsMain = character.IsMainCharacter;
        Rank = character.Rank;
        FirstAbility = character.FirstAbility;
        SecondAbility = character.SecondAbility;
        MaxHealth = character.MaxHealth;
        HealthColor = character.HealthColor;
        CurrentHealth = character.CurrentHealth;
        HasItem = character.HasWearable;
        AttachedItem = HasItem ? character.AttachedItem : null;
        PartySlotID = character.PartySlot;
        PartyMemberID = partyMemberID;
    }

    /// <summary>
    /// Builds a fresh, non-main character at full health for its rank, with no item and -1 for both
    /// slot and member IDs.
    /// </summary>
    public ExchangeCharacterData(CharacterSO character, int rank, int firstAbility = 0, int secondAbility = 1)
    {
        Character = character;
        IsMain = false;
        Rank = rank;
        FirstAbility = firstAbility;
        SecondAbility = secondAbility;
        MaxHealth = Character.GetMaxHealth(Rank);
        HealthColor = Character.healthColor;
        CurrentHealth = MaxHealth;
        HasItem = false;
        AttachedItem = null;
        PartySlotID = -1;
        PartyMemberID = -1;
    }
}
