/*
 * Read-only party view: currency, character and item lists exposed through minimal-info
 * interfaces, lookups by id or by party slot, and counts beside their maximums.
 */
using DG.Tweening;

public interface IPlayerPartyData
{
    int PlayerCurrency { get; }

    IMinimalCharacterInfo[] CharacterListData { get; }
    IMinimalItemInfo[] ItemListData { get; }

    int GetPartySlotID(int id);
    IMinimalItemInfo GetItem(int id);
    IMinimalCharacterInfo GetCharacter(int id);
    /// <summary>
    /// Indexed by party slot, whereas GetCharacter takes an id.
    /// </summary>
    IMinimalCharacterInfo GetCharacterFromPartySlot(int partyID);

    bool HasCharacterSpace { get; }
    int MaxPartySlots { get; }
    int MaxCharacters { get; }

    int CharactersInPartyCount { get; }
    int CharacterCount { get; }

    bool HasItemSpace { get; }
    int MaxItems { get; }
    int PlayerItemCount { get; }
}
