/*
 * Holds the player's roster, inventory, party formation and currency for a run, in fixed arrays of
 * 10 characters, 14 items and 5 party slots. Three links tie these together. _partySlotsCharIndex
 * maps each party slot to a character-list index. Each character records its own party slot and
 * item slot, and each item records the character-list index that holds it. The move, swap, attach,
 * remove and rebuild methods rewrite both ends of each link they touch. A save constructor
 * rebuilds everything from PlayerSaveData, and currency changes post a UI-update notification.
 */
using System.Collections.Generic;
using UnityEngine;
using Yarn;
using Yarn.Unity;
using Tools;

public class PlayerInGameData : IPlayerPartyData, IPlayerDialogueData
{
    public const int MAXCHARACTERS = 10;
    public const int MAXITEMSLOTS = 14;
    public const int MAXPARTYSLOTS = 5;

    public int CharacterCount { get; private set; }

    public int MaxPartySlots => MAXPARTYSLOTS;
    public int MaxCharacters => MAXCHARACTERS;
    public bool HasCharacterSpace => CharacterCount < MAXCHARACTERS;

    public int PlayerItemCount { get; private set; }

    public int MaxItems => MAXITEMSLOTS;
    public bool HasItemSpace => PlayerItemCount < MAXITEMSLOTS;
    /// <summary>
    /// Counts party slots holding a character index, where -1 marks an empty slot; with characters
    /// in slots 1 and 2 only, the result is 2.
    /// </summary>
    public int CharactersInPartyCount
    {
        get
        {
            int count = 0;
            for (int pIndex = 0; pIndex < _partySlotsCharIndex.Length; pIndex++)
            {
                if (_partySlotsCharIndex[pIndex] != -1)
                { count++; }
            }
            return count;
        }
    }
    /// <summary>
    /// Members come back in party-slot order with empty slots skipped, so array indices are not
    /// party slots; with slots 1 and 3 filled, the result has two elements.
    /// </summary>
    public CharacterInGameData[] CharactersInParty
    {
        get
        {
            List<CharacterInGameData> char_in_party = new List<CharacterInGameData>();
            for (int pIndex = 0; pIndex < _partySlotsCharIndex.Length; pIndex++)
            {
                if (_partySlotsCharIndex[pIndex] != -1)
                { char_in_party.Add(_characterList[_partySlotsCharIndex[pIndex]]); }
            }
            return char_in_party.ToArray();
        }
    }

    public IMinimalCharacterInfo[] CharacterListData
    {
        get
        {
            // The internal array itself is returned through array covariance, not a copy, so it
            // has MAXCHARACTERS entries with null for empty slots.
            IMinimalCharacterInfo[] output = _characterList;
            return output;
        }
    }

    public IMinimalItemInfo[] ItemListData
    {
        get
        {
            IMinimalItemInfo[] output = _itemList;
            return output;
        }
    }

    public int PlayerCurrency
    {
        get { return _currency; }
    }

    /// <summary>
    /// Scans party slots from 0 upward and returns the first member flagged as main character. If
    /// none is flagged, it falls back to the member in the lowest-numbered filled slot, and it
    /// yields null for an empty party.
    /// </summary>
    public CharacterSO MainPartyCharacter
    {
        get
        {
            CharacterSO main_character = null;
            for (int i = 0; i < _partySlotsCharIndex.Length; i++)
            {
                if (_partySlotsCharIndex[i] >= 0)
                {
                    CharacterInGameData temp_character = _characterList[_partySlotsCharIndex[i]];
                    if (temp_character.IsMainCharacter)
                    {
                        return temp_character.Character;
                    }
                    else if (main_character == null)
                    {
                        main_character = temp_character.Character;
                    }
                }
            }
            return main_character;
        }
    }

    private int _currency;

    /// <summary>
    /// Indexed by party slot (0..MAXPARTYSLOTS-1); each entry is an index into _characterList, or
    /// -1 when the slot is empty.
    /// </summary>
    private int[] _partySlotsCharIndex;

    /// <summary>
    /// The slot index in these arrays is what other data refers to: party slots and item holder ids
    /// store it, so moving an entry means updating those references too.
    /// </summary>
    private CharacterInGameData[] _characterList;
    private ItemInGameData[] _itemList;

    public PlayerInGameData()
    {
        _currency = 0;
        _partySlotsCharIndex = Helpers.Populate(new int[MAXPARTYSLOTS], -1);
        _characterList = new CharacterInGameData[MAXCHARACTERS];
        _itemList = new ItemInGameData[MAXITEMSLOTS];

        CharacterCount = 0;
        PlayerItemCount = 0;
    }

    /// <summary>
    /// Items are loaded before characters because a character's saved item slot is attached through
    /// TryAttachItemToCharacter, which fails while that item slot is still empty.
    /// </summary>
    public PlayerInGameData(PlayerSaveData data)
    {
        _currency = data.currency;
        _partySlotsCharIndex = Helpers.Populate(new int[MAXPARTYSLOTS], -1);
        _characterList = new CharacterInGameData[MAXCHARACTERS];
        _itemList = new ItemInGameData[MAXITEMSLOTS];

        CharacterCount = 0;
        PlayerItemCount = 0;

        // Items keep their saved slot indices; empty path names are skipped, and entries beyond
        // MAXITEMSLOTS are ignored.
        int items_in_save_count = data.itemPathNameList.Length;
        for (int i = 0; i < _itemList.Length && i < items_in_save_count; i++)
        {
            if (data.itemPathNameList[i] != "")
            {
                TryAddExistingItem(i, data.itemPathNameList[i]);
            }
        }

        int characters_in_save_count = data.characterList.Length;
        for (int i = 0; i < _characterList.Length && i < characters_in_save_count; i++)
        {
            // Null save entries are skipped; a character whose asset cannot be found is dropped
            // inside TryAddExistingCharacter, leaving that slot null.
            if (data.characterList[i] != null && !data.characterList[i].Equals(null))
            {
                TryAddExistingCharacter(i, data.characterList[i]);               
            }
        }

        //this check is to try and catch characters that for some reason ended up not in a party when there is space for them
        if (CharactersInPartyCount <= 0)
        {
            // When the party is empty after loading, the first non-null character goes into the
            // centre slot (slot 2, since every slot is free). The method then returns, so only
            // that one character is seated.
            for (int i = 0; i < _characterList.Length; i++)
            {
                if (_characterList[i] != null && !_characterList[i].Equals(null))
                {
                    int party_slot_id = GetFirstEmptyPartySlotFromCenter();
                    if (party_slot_id >= 0)
                    {
                        _partySlotsCharIndex[party_slot_id] = i;
                        _characterList[i].SetPartySlot(party_slot_id);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds one saved character at its saved list index, then restores its party slot, item
    /// link and health in that order. If the character asset no longer resolves, nothing is added
    /// and CharacterCount is unchanged.
    /// </summary>
    private void TryAddExistingCharacter(int characterSlot, CharacterSaveData saveData)
    {
        CharacterSO char_so = LoadedAssetsHandler.GetCharacter(saveData.characterPathName);

        if (char_so == null || char_so.Equals(null))
        { return; }

        CharacterInGameData temp_data = new CharacterInGameData(char_so, characterSlot, saveData);
        _characterList[characterSlot] = temp_data;
        CharacterCount++;

        // Goes through SetCharacterPartySlot so the slot table and the character agree; an
        // out-of-range saved slot is clamped there, and an occupied slot is swapped rather than
        // overwritten.
        SetCharacterPartySlot(characterSlot, saveData.partySlot);
        if (saveData.itemSlot != -1)
        { TryAttachItemToCharacter(saveData.itemSlot, characterSlot); }
        temp_data.SetCurrentHealth(saveData.currentHealth);
    }

    /// <summary>
    /// Loads a wearable asset by path into the given slot; an unresolved path leaves the slot null
    /// and does not raise PlayerItemCount.
    /// </summary>
    private void TryAddExistingItem(int itemSlot, string itemPathName)
    {
        BaseWearableSO wearable_so = LoadedAssetsHandler.GetWearable(itemPathName);

        if (wearable_so == null || wearable_so.Equals(null))
        { return; }

        ItemInGameData temp_item = new ItemInGameData(wearable_so);
        _itemList[itemSlot] = temp_item;
        PlayerItemCount++;
    }

    /// <summary>
    /// Returns the character-list index stored in party slot id, or -1 for an empty or out-of-range
    /// slot.
    /// </summary>
    public int GetPartySlotID(int id)
    {
        if (id < 0 || id >= _partySlotsCharIndex.Length)
        { return -1; }

        return _partySlotsCharIndex[id];
    }

    public IMinimalItemInfo GetItem(int id)
    {
        if (id < 0 || id >= MAXITEMSLOTS)
        { return null; }

        return _itemList[id];
    }

    public IMinimalCharacterInfo GetCharacter(int id)
    {
        if (id < 0 || id >= MAXCHARACTERS)
        { return null; }

        return _characterList[id];
    }

    public IMinimalCharacterInfo GetCharacterFromPartySlot(int partyID)
    {
        // An out-of-range slot and an empty slot both produce -1, which GetCharacter turns into
        // null.
        return GetCharacter(GetPartySlotID(partyID));
    }

    /// <summary>
    /// Removes discarded characters by their current list index, then rebuilds the list in
    /// toMaintain order so that entry i becomes character slot i. The party table is rebuilt from
    /// scratch from each entry's PartySlotID, so any slot that no entry claims ends up empty.
    /// </summary>
    public void UpdateCharacterList(ExchangeCharacterData[] toThrow, ExchangeCharacterData[] toMaintain)
    {
        if (toThrow != null)
        {
            foreach (ExchangeCharacterData throw_char in toThrow)
            {
                if (throw_char != null && throw_char.PartyMemberID >= 0)
                { TryRemoveCharacter(throw_char.PartyMemberID); }
            }
        }

        // With no toMaintain array only the removals happen, and the list and party keep their
        // layout.
        if (toMaintain == null)
        { return; }

        _partySlotsCharIndex = Helpers.Populate(new int[MAXPARTYSLOTS], -1);
        CharacterInGameData[] updated_list = Helpers.Populate(new CharacterInGameData[_characterList.Length], null);
        for (int i = 0; i < toMaintain.Length; i++)
        {
            ExchangeCharacterData maintain_char = toMaintain[i];
            if (maintain_char != null)
            {
                CharacterInGameData temp_character;
                // A negative PartyMemberID marks a character not yet on the roster, so new data is
                // created and counted; otherwise the value is the character's old list index.
                if (maintain_char.PartyMemberID < 0)
                {
                    temp_character = new CharacterInGameData(maintain_char.Character, i, maintain_char.Rank, maintain_char.FirstAbility, maintain_char.SecondAbility, false);
                    temp_character.SetPartySlot(maintain_char.PartySlotID);
                    if (maintain_char.PartySlotID >= 0)
                    { _partySlotsCharIndex[maintain_char.PartySlotID] = i; }
                    CharacterCount++;
                }
                else
                {
                    // Reads from the old _characterList, which is replaced only after the loop, so
                    // old indices stay valid throughout.
                    temp_character = _characterList[maintain_char.PartyMemberID];
                    temp_character.SetCharacterSlot(i);
                    temp_character.SetPartySlot(maintain_char.PartySlotID);
                    if (maintain_char.PartySlotID >= 0)
                    { _partySlotsCharIndex[maintain_char.PartySlotID] = i; }

                    // Moves the held item's back-reference to the new index; a character going
                    // from slot 5 to slot 0 makes its item's holder 0.
                    if (temp_character.ItemSlot >= 0)
                    { _itemList[temp_character.ItemSlot]?.SetHeldID(i); }
                }
                updated_list[i] = temp_character;
            }
        }
        _characterList = updated_list;
    }
    /// <summary>
    /// Swaps two roster entries, whether null or not. Each character is told its new index before
    /// the swap, then the party table and each held item are pointed at the new positions. For
    /// example, swapping 0 and 3 when the character at 3 sits in party slot 2 leaves
    /// _partySlotsCharIndex[2] = 0.
    /// </summary>
    public bool SetCharacterSlot(int oldIndex, int newIndex)
    {
        if (oldIndex < 0 || oldIndex >= MAXCHARACTERS)
        { return false; }
        if (newIndex < 0 || newIndex >= MAXCHARACTERS)
        { return false; }

        _characterList[oldIndex]?.SetCharacterSlot(newIndex);
        _characterList[newIndex]?.SetCharacterSlot(oldIndex);

        CharacterInGameData temp_char_data = _characterList[oldIndex];
        _characterList[oldIndex] = _characterList[newIndex];
        _characterList[newIndex] = temp_char_data;

        int party_index;
        int item_index;
        if (_characterList[oldIndex] != null)
        {
            party_index = _characterList[oldIndex].PartySlot;
            if (party_index >= 0) //if from party, then update to the new index
            { _partySlotsCharIndex[party_index] = oldIndex; }

            item_index = _characterList[oldIndex].ItemSlot;
            if (item_index >= 0)
            { _itemList[item_index]?.SetHeldID(oldIndex); }
        }
        if (_characterList[newIndex] != null)
        {
            party_index = _characterList[newIndex].PartySlot;
            if (party_index >= 0) //if from party, then update to the new index
            { _partySlotsCharIndex[party_index] = newIndex; }

            item_index = _characterList[newIndex].ItemSlot;
            if (item_index >= 0)
            { _itemList[item_index]?.SetHeldID(newIndex); }
        }

        return true;
    }

    /// <summary>
    /// Moves a character into partySlot, or out of the party when partySlot is negative. Returns
    /// false on a bad index, an empty entry or a refused removal.
    /// </summary>
    public bool SetCharacterPartySlot(int characterIndex, int partySlot)
    {
        // Clamps to -1..4, so 7 becomes slot 4 and -5 becomes a removal.
        partySlot = Mathf.Clamp(partySlot, -1, MAXPARTYSLOTS-1);

        if (characterIndex < 0 || characterIndex >= MAXCHARACTERS)
        { return false; }
        CharacterInGameData char_data = _characterList[characterIndex];
        if (char_data == null || char_data.Equals(null))
        { return false; }

        // Refuses removal whenever the party has at most one member, so the last member cannot
        // leave this way; RemoveCharacterFromPartySlot has no such check.
        if (CharactersInPartyCount <= 1 && partySlot < 0)
        { return false; }

        // SetPartySlot returns the slot the character held before, or -1 if it was not in the
        // party.
        int previous_slot = char_data.SetPartySlot(partySlot);
        if (partySlot < 0)
        {
            if (previous_slot >= 0)
            { _partySlotsCharIndex[previous_slot] = -1; }
        }
        else
        {
            // An occupied target is swapped: the occupant takes the mover's old slot. For example,
            // A in slot 1 moving to slot 3, held by B, leaves B in 1 and A in 3. If the mover had
            // no slot, the occupant gets -1 and leaves the party.
            if (_partySlotsCharIndex[partySlot] >= 0)
            {
                int party_index = _partySlotsCharIndex[partySlot];
                // char_data is reused here for the occupant, so the mover's data is no longer
                // referenced below.
                char_data = _characterList[party_index];
                if (char_data != null && !char_data.Equals(null))
                { char_data.SetPartySlot(previous_slot); }
                if (previous_slot >= 0)
                { _partySlotsCharIndex[previous_slot] = party_index; }
            }
            else
            { 
                if (previous_slot >= 0)
                { _partySlotsCharIndex[previous_slot] = -1; }
            }
            // Written last, so the occupant handling above still reads the old entry.
            _partySlotsCharIndex[partySlot] = characterIndex;
        }
        return true;
    }

    /// <summary>
    /// Takes a character out of the party without any minimum-size check and clears its entry in
    /// the slot table.
    /// </summary>
    public void RemoveCharacterFromPartySlot(int characterIndex)
    {
        if (characterIndex < 0 || characterIndex >= MAXCHARACTERS)
        { return; }
        CharacterInGameData char_data = _characterList[characterIndex];
        if (char_data == null || char_data.Equals(null))
        { return; }

        int prev_slot = char_data.SetPartySlot(-1);
        if (prev_slot >= 0)
        { _partySlotsCharIndex[prev_slot] = -1; }
    }

    /// <summary>
    /// Uses the lowest empty character slot and, if a party slot is free, seats the character
    /// centre-first; with a full party the character joins the roster only.
    /// </summary>
    public void AddNewCharacter(CharacterSO character, int rank, int firstAbility, int secondAbility, bool isMain = false)
    {
        int character_slot = GetFirstEmptyCharacterSlot();

        CharacterInGameData temp_data = new CharacterInGameData(character, 
                                                                character_slot,
                                                                rank,
                                                                firstAbility,
                                                                secondAbility,
                                                                isMain);
        _characterList[character_slot] = temp_data;
        CharacterCount++;

        int new_party_slot = GetFirstEmptyPartySlotFromCenter();
        if (new_party_slot >= 0)
        { _partySlotsCharIndex[new_party_slot] = character_slot;
          temp_data.SetPartySlot(new_party_slot); }

    }

    /// <summary>
    /// Seats the first character flagged as main into the next free party slot, centre-first. Does
    /// nothing if there is no main character or no free slot.
    /// </summary>
    public void SetMainCharacterInParty()
    {
        CharacterInGameData mainCharacter = null;
        for (int i = 0; i < _characterList.Length; i++)
        {
            if (_characterList[i] != null && _characterList[i].IsMainCharacter)
            {  mainCharacter = _characterList[i]; break; }
        }
        if (mainCharacter == null)
        { return; }

        int new_party_slot = GetFirstEmptyPartySlotFromCenter();
        if (new_party_slot >= 0)
        { 
            _partySlotsCharIndex[new_party_slot] = mainCharacter.CharacterSlot;
            mainCharacter.SetPartySlot(new_party_slot); }

    }

    /// <summary>
    /// Removes the first roster entry whose Character equals character. It clears that entry's
    /// party slot and detaches its item before nulling it, and returns the removed data, or null if
    /// none matched.
    /// </summary>
    public CharacterInGameData TryRemoveCharacter(CharacterSO character)
    {
        for (int i = 0; i < _characterList.Length; i++)
        {
            if (_characterList[i] != null && _characterList[i].Character == character)
            {
                RemoveCharacterFromPartySlot(i);
                TryDettachItemFromCharacter(i);
                CharacterInGameData output = _characterList[i];
                _characterList[i] = null;
                CharacterCount--;
                return output;
            }
        }
        return null;
    }

    /// <summary>
    /// Same cleanup as the overload above, looked up by slot; an out-of-range or empty slot returns
    /// null and changes nothing.
    /// </summary>
    public CharacterInGameData TryRemoveCharacter(int characterSlot)
    {
        if (characterSlot < 0 || characterSlot >= MAXCHARACTERS)
        { return null; }

        CharacterInGameData char_to_remove = _characterList[characterSlot];
        if (char_to_remove == null)
        { return null; }

        RemoveCharacterFromPartySlot(characterSlot);
        TryDettachItemFromCharacter(characterSlot);
        _characterList[characterSlot] = null;
        CharacterCount--;
        return char_to_remove;
    }

    /// <summary>
    /// Mirrors UpdateCharacterList for items: discards by inventory index first, then rebuilds the
    /// list in toMaintain order so that entry i becomes item slot i.
    /// </summary>
    public void UpdateItemList(ExchangeItemData[] toThrow, ExchangeItemData[] toMaintain)
    {
        if (toThrow != null)
        {
            foreach (ExchangeItemData throw_item in toThrow)
            {
                if (throw_item != null && throw_item.InventoryID >= 0)
                { TryRemoveItem(throw_item.InventoryID); }
            }
        }

        if (toMaintain == null)
        { return; }

        ItemInGameData[] updated_list = Helpers.Populate(new ItemInGameData[_itemList.Length], null);
        for (int i = 0; i < toMaintain.Length; i++)
        {
            ExchangeItemData maintain_item = toMaintain[i];
            if (maintain_item != null)
            {
                ItemInGameData temp_item;
                // A negative InventoryID is a new item. Otherwise it is the old inventory index,
                // read before the list is replaced, and the holding character's item slot is moved
                // to i.
                if (maintain_item.InventoryID < 0)
                {
                    temp_item = new ItemInGameData(maintain_item.Item);
                    PlayerItemCount++;
                }
                else
                {
                    temp_item = _itemList[maintain_item.InventoryID];
                    if (temp_item.CharacterHeldID >= 0)
                    { _characterList[temp_item.CharacterHeldID]?.UpdateItemSlot(i); }
                }
                updated_list[i] = temp_item;
            }
        }
        _itemList = updated_list;
    }

    /// <summary>
    /// Detaches items from every character slot and returns true if any character had one; the call
    /// runs on each pass because it sits on the right of |=.
    /// </summary>
    public bool UnequipAllItems()
    {
        bool has_unequipped = false;
        for (int character_slot = 0; character_slot < _characterList.Length; character_slot++)
        {
            has_unequipped |= TryDettachItemFromCharacter(character_slot);
        }
        return has_unequipped;
    }

    /// <summary>
    /// Links an item and a character both ways, first freeing whatever each was linked to. For
    /// example, attaching item 4 (held by character 1) to character 2 (wearing item 6) clears
    /// character 1's item and marks item 6 as unheld.
    /// </summary>
    public bool TryAttachItemToCharacter(int itemSlot, int characterSlot)
    {
        if (characterSlot < 0 || characterSlot >= MAXCHARACTERS)
        { return false; }

        if (itemSlot < 0 || itemSlot >= MAXITEMSLOTS)
        { return false; }

        ItemInGameData item = _itemList[itemSlot];
        CharacterInGameData character = _characterList[characterSlot];
        if (item == null)
        { return false; }
        if (character == null)
        { return false; }

        // SetHeldID returns the previous holder, which is cleared here.
        int attached_slot = item.SetHeldID(characterSlot);
        if (attached_slot >= 0)
        { _characterList[attached_slot]?.SetAttachedItem(null, -1); }

        // SetAttachedItem returns the item slot the character held before.
        attached_slot = character.SetAttachedItem(item.Item, itemSlot);
        if (attached_slot >= 0)
        { _itemList[attached_slot]?.SetHeldID(-1); }

        return true;
    }

    /// <summary>
    /// Returns true only when the character actually had an item to release.
    /// </summary>
    public bool TryDettachItemFromCharacter(int characterSlot)
    {
        if (characterSlot < 0 || characterSlot >= MAXCHARACTERS)
        { return false; }

        CharacterInGameData character = _characterList[characterSlot];
        if (character == null)
        { return false; }

        int attached_slot = character.SetAttachedItem(null, -1);
        if (attached_slot >= 0)
        { _itemList[attached_slot]?.SetHeldID(-1); return true; }

        return false;
    }

    /// <summary>
    /// Swaps two inventory entries, whether null or not, then tells each holder its item's new slot
    /// so the character's item slot stays in step.
    /// </summary>
    public bool SetItemSlot(int oldIndex, int newIndex)
    {
        if (oldIndex < 0 || oldIndex >= MAXITEMSLOTS)
        { return false; }
        if (newIndex < 0 || newIndex >= MAXITEMSLOTS)
        { return false; }

        ItemInGameData temp_item_data = _itemList[oldIndex];
        _itemList[oldIndex] = _itemList[newIndex];
        _itemList[newIndex] = temp_item_data;

        int held_id;
        if (_itemList[oldIndex] != null)
        {
            held_id = _itemList[oldIndex].CharacterHeldID;
            if (held_id >= 0)
            { _characterList[held_id]?.UpdateItemSlot(oldIndex); }
        }
        if (_itemList[newIndex] != null)
        {
            held_id = _itemList[newIndex].CharacterHeldID;
            if (held_id >= 0)
            { _characterList[held_id]?.UpdateItemSlot(newIndex); }
        }

        return true;
    }
    public void AddNewItem(BaseWearableSO item)
    {
        // Places the item in the lowest empty inventory slot.
        ItemInGameData temp_data = new ItemInGameData(item);
        int item_slot = GetFirstEmptyItemSlot();
        _itemList[item_slot] = temp_data;
        PlayerItemCount++;
    }

    public ItemInGameData TryRemoveItem(int itemSlot)
    {
        ItemInGameData output = _itemList[itemSlot];
        if (output == null)
        { return null; }

        // Detaching first clears the holder's reference; an unheld item has holder -1, which
        // TryDettachItemFromCharacter rejects as out of range.
        TryDettachItemFromCharacter(output.CharacterHeldID);
        _itemList[itemSlot] = null;
        PlayerItemCount--;
        return output;
    }

    public void AddCurrency(int amount)
    {

        // Currency never drops below zero; a balance of 30 with amount -50 ends at 0.
        _currency = Mathf.Max(0, _currency + amount);
        CurrencyHasBeenUpdated();
    }

    public void RemoveCurrency(int amount)
    {
        // Floored at zero, so removing 50 from 30 leaves 0.
        _currency = Mathf.Max(0, _currency - amount);
        CurrencyHasBeenUpdated();
    }

    /// <summary>
    /// Dialogue command handler that parses the first argument as the amount; a non-numeric value
    /// leaves currency untouched and sends no notification.
    /// </summary>
    public void RemovePlayerCurrencyFromDialogue(string[] info)
    {
        int amount;
        if (int.TryParse(info[0], out amount))
        {
            _currency = Mathf.Max(0, _currency - amount);
            CurrencyHasBeenUpdated();
        }
    }

    /// <summary>
    /// Each currency change above ends here, so listening UI refreshes after every change.
    /// </summary>
    private void CurrencyHasBeenUpdated()
    {
        Tools.NtfUtils.notifications.PostNotification(Tools.Utils.updateCurrencyUI);
    }   

    public void RankUpCharacter(int characterSlot, int price)
    {
        // The price is charged only when RankUp reports success.
        if (_characterList[characterSlot].RankUp())
        { RemoveCurrency(price); }
    }

    private int GetFirstEmptyPartySlotFromCenter()
    {
        // Search order 2,1,3,0,4 fills the middle first and then alternates outward. With slots 2
        // and 1 taken the result is 3, and -1 means the party is full.
        int[] slot_order = new int[] { 2, 1, 3, 0, 4 }; //see reference to center
        for (int i = 0; i < slot_order.Length; i++)
        {
            if (_partySlotsCharIndex[slot_order[i]] == -1)
            { return slot_order[i]; }
        }
        return -1;
    }

    /// <summary>
    /// Returns the lowest null roster index, or -1 when all MAXCHARACTERS slots are filled.
    /// </summary>
    private int GetFirstEmptyCharacterSlot()
    {
        for (int i = 0; i < _characterList.Length; i++)
        {
            if (_characterList[i] == null)
            { return i; }
        }
        return -1;
    }

    /// <summary>
    /// Returns the lowest null inventory index, or -1 when all slots are filled.
    /// </summary>
    private int GetFirstEmptyItemSlot()
    {
        for (int i = 0; i < _itemList.Length; i++)
        {
            if (_itemList[i] == null)
            { return i; }
        }
        return -1;
    }

    /// <summary>
    /// Logs two lines: each party slot with the name of the character it points to, then each
    /// roster slot's name; empty slots print only their index.
    /// </summary>
    public void ShowData()
    {
        string debug_text = "Party ";
        for (int i = 0; i < _partySlotsCharIndex.Length; i++)
        {
            debug_text += $"{i}: ";
            if (_partySlotsCharIndex[i] != -1)
            {
                debug_text += _characterList[_partySlotsCharIndex[i]].Character.characterName;
            }
            debug_text += ", ";
        }
        Debug.Log(debug_text);

        debug_text = "Character slots ";
        for (int i = 0; i < _characterList.Length; i++)
        {
            debug_text += $"{i}: ";
            if (_characterList[i] != null)
            {
                debug_text += _characterList[i].Character.characterName;
            }
            debug_text += ", ";
        }
        Debug.Log(debug_text);
    }

    /// <summary>
    /// Always reports false.
    /// </summary>
    public bool CheckIfCorrupted()
    {
        return false;
    }

    /// <summary>
    /// Checks only seated party members, while IsCharacterNameInParty below checks the whole
    /// roster; both need an exact characterName match.
    /// </summary>
    public bool IsCharacterNameInActiveParty(string characterName)
    {
        for (int i = 0; i < _partySlotsCharIndex.Length; i++)
        {
            if (_partySlotsCharIndex[i] != -1)
            {
                if (_characterList[_partySlotsCharIndex[i]] != null && _characterList[_partySlotsCharIndex[i]].Character.characterName == characterName)
                { return true; }
            }
        }
        return false;
    }

    public bool IsCharacterNameInParty(string characterName)
    {
        for (int i = 0; i < _characterList.Length; i++)
        {
            if (_characterList[i] != null && _characterList[i].Character.characterName == characterName)
            { return true; }
        }
        return false;
    }

    public bool IsItemNameInInventory(string itemName)
    {
        for (int i = 0; i < _itemList.Length; i++)
        {
            // Compares the item asset's wearableName by exact, case-sensitive string equality.
            if (_itemList[i] != null && _itemList[i].Item.wearableName == itemName)
            { return true; }
        }
        return false;
    }
}
