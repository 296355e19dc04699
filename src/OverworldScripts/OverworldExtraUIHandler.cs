/*
 * Drives two overworld exchange menus: one moves items between the party inventory and a loot
 * pile, the other moves characters between party slots and a list of outsiders. Each Open method
 * builds working copies from the IPlayerPartyData given to InitializeMenuData, which must come
 * first, and passes them to a menu view. Inventory and party copies are arrays the size of the
 * party data, while loot and outsider copies are lists. The swap and move methods change only
 * these copies and their entries, and the TryUpdate methods push the copies back to the views.
 * Observers added by InitializeNotifications index into the same copies to show detail panels, and
 * _currentInfoCharacter carries the last shown character to the item, passive and ability hovers.
 */
using System.Collections.Generic;
using UnityEngine;
using Tools;

public class OverworldExtraUIHandler : MonoBehaviour
{
    [Header("Menus")]
    [SerializeField] private ItemExchangeUIMenu _itemExMenu;
    [SerializeField] private CharacterExchangeUIMenu _characterExMenu;
    [SerializeField] private BaseWearableSO[] _testItemList;
    [SerializeField] private CharacterSO[] _testCharList;
    [SerializeField] private int[] _testCharRankList;

    [Header("Audio")]
    [FMODUnity.EventRef]
    [SerializeField] private string _openMenuEvent = "";
    [FMODUnity.EventRef]
    [SerializeField] private string _closeMenuEvent = "";

    private IPlayerPartyData _playerPartyData;
    /// <summary>
    /// Set by the member and outsider info observers, and null when the requested slot was empty;
    /// the item, passive and ability observers read from it and do nothing while it is null.
    /// </summary>
    private ExchangeCharacterData _currentInfoCharacter;

    /// <summary>
    /// Loot and outsiders are lists because entries are appended and removed; inventory and party
    /// stay arrays so slot indexes keep their meaning, and an empty slot is a null element.
    /// </summary>
    public List<ExchangeItemData> CurrentLootList { get; private set; }
    public ExchangeItemData[] CurrentInventoryList { get; private set; }
    public List<ExchangeCharacterData> CurrentOutsidersList { get; private set; }
    public ExchangeCharacterData[] CurrentPartyMembersList { get; private set; }
    /// <summary>
    /// The menu counts as open while this object is active in the hierarchy; the Open methods
    /// activate it and CloseMenu deactivates it.
    /// </summary>
    private bool IsMenuOpen => gameObject.activeInHierarchy;

    #region External Functions

    public void TestItemMenu()
    {
        OpenItemExchangeMenu(_testItemList);
    }

    public void TestCharMenu()
    {
        // Outsider i gets rank _testCharRankList[i], so the rank array has to be at least as long
        // as the character array.
        OpenCharacterExchangeMenu(_testCharList, _testCharRankList);
    }

    /// <summary>
    /// Either slot may be null, so this also moves an item into an empty slot; the view is not
    /// refreshed here.
    /// </summary>
    public bool SwapInventoryItems(int id1, int id2)
    {
        if (id1 < 0 || id1 > CurrentInventoryList.Length) return false;
        if (id2 < 0 || id2 > CurrentInventoryList.Length) return false;

        ExchangeItemData data1 = CurrentInventoryList[id1];
        ExchangeItemData data2 = CurrentInventoryList[id2];

        CurrentInventoryList[id1] = data2;
        CurrentInventoryList[id2] = data1;

        return true;
    }

    /// <summary>
    /// Exchanges a loot entry with an inventory slot: with loot [A, B] and slot 2 holding C, moving
    /// loot 0 to slot 2 gives loot [C, B] and slot 2 = A. If the slot was empty, the null left in
    /// the loot list is removed, so [A, B] becomes [B].
    /// </summary>
    public bool MoveLootToInventory(int lootID, int invID)
    {
        if (lootID < 0 || lootID > CurrentLootList.Count) return false;
        if (invID < 0 || invID > CurrentInventoryList.Length) return false;

        ExchangeItemData lootData = CurrentLootList[lootID];
        ExchangeItemData invData = CurrentInventoryList[invID];

        CurrentLootList[lootID] = invData;
        CurrentInventoryList[invID] = lootData;
        if (invData == null)
            CurrentLootList.RemoveAt(lootID);

        return true;
    }

    /// <summary>
    /// Appends the slot's item to the end of the loot list and empties the slot; an already empty
    /// slot returns false and changes nothing.
    /// </summary>
    public bool MoveInventoryToLoot(int invID)
    {
        if (invID < 0 || invID > CurrentInventoryList.Length) return false;

        ExchangeItemData invData = CurrentInventoryList[invID];
        if (invData != null)
        {
            CurrentLootList.Add(invData);
            CurrentInventoryList[invID] = null;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike the outsider moves, this swap has no main character check, so the main character can
    /// change slots within the party.
    /// </summary>
    public bool SwapCharacterMembers(int id1, int id2)
    {
        if (id1 < 0 || id1 > CurrentPartyMembersList.Length) return false;
        if (id2 < 0 || id2 > CurrentPartyMembersList.Length) return false;

        ExchangeCharacterData data1 = CurrentPartyMembersList[id1];
        ExchangeCharacterData data2 = CurrentPartyMembersList[id2];

        CurrentPartyMembersList[id1] = data2;
        CurrentPartyMembersList[id2] = data1;

        return true;
    }

    /// <summary>
    /// Puts an outsider into a party slot and sends the previous member, if any, to that outsider's
    /// position in the list; returns false without changes when the slot holds the main character.
    /// </summary>
    public bool TryMoveOutsiderToMembers(int outID, int memID)
    {
        if (outID < 0 || outID > CurrentOutsidersList.Count) return false;
        if (memID < 0 || memID > CurrentPartyMembersList.Length) return false;
        
        ExchangeCharacterData outData = CurrentOutsidersList[outID];
        ExchangeCharacterData memData = CurrentPartyMembersList[memID];

        if (memData != null && memData.IsMain)
        {
            return false;
        }

        CurrentOutsidersList[outID] = memData;
        CurrentPartyMembersList[memID] = outData;
            
        // A real member replaced by an outsider that is not already in the party hands its party
        // slot number to the outsider and is marked -1.
        if (memData != null && outData != null && !outData.IsInParty)
        {
            outData.PartySlotID = memData.PartySlotID;
            memData.PartySlotID = -1;
        }
        // An empty party slot leaves a null in the outsiders list, so that entry is dropped to
        // keep the list free of empty entries.
        if (memData == null)
            CurrentOutsidersList.RemoveAt(outID);
        return true;
    }

    /// <summary>
    /// Moves a non-main member to the end of the outsiders list and leaves its slot null; an empty
    /// slot or the main character returns false.
    /// </summary>
    public bool TryMoveMemberToOutsiders(int memID)
    {
        if (memID < 0 || memID > CurrentPartyMembersList.Length) return false;

        ExchangeCharacterData memData = CurrentPartyMembersList[memID];
        if (memData != null)
        {
            if (memData.IsMain)
            {
                return false;
            }
            else
            {
                CurrentOutsidersList.Add(memData);
                CurrentPartyMembersList[memID] = null;
                return true;
            }
        }
        return false;
    }

    #endregion

    #region Initialization Functions

    /// <summary>
    /// Both Open methods read _playerPartyData without a null check, so this has to run before
    /// either of them.
    /// </summary>
    public void InitializeMenuData(IPlayerPartyData playerData)
    {
        _playerPartyData = playerData;
    }

    /// <summary>
    /// Every observer is keyed by an enum value's ToString, so posters must post under exactly the
    /// same names to reach these handlers.
    /// </summary>
    public void InitializeNotifications()
    {
        NtfUtils.notifications.AddObserver(TryShowInventoryItemExtra, OverworldExtraInfoType.ExInventoryItem.ToString());
        NtfUtils.notifications.AddObserver(TryShowLootItemExtra, OverworldExtraInfoType.ExLootItem.ToString());
        NtfUtils.notifications.AddObserver(TryHideItemExtraInformation, OverworldHideExtraInfoType.ExItemHide.ToString());

        NtfUtils.notifications.AddObserver(TryShowInfoItemExtra, OverworldExtraInfoType.ExInfoItem.ToString());
        NtfUtils.notifications.AddObserver(TryShowInfoPassiveExtra, OverworldExtraInfoType.ExInfoPassive.ToString());
        NtfUtils.notifications.AddObserver(TryShowInfoAbilityExtra, OverworldExtraInfoType.ExInfoAbility.ToString());
        NtfUtils.notifications.AddObserver(TryHideCharacterExtraInformation, OverworldHideExtraInfoType.ExCharacterHide.ToString());

        NtfUtils.notifications.AddObserver(TryShowMemberInformation, OverworldExtraInfoType.ExMemberInfo.ToString());
        NtfUtils.notifications.AddObserver(TryShowOutsiderInformation, OverworldExtraInfoType.ExOutsiderInfo.ToString());
    }

    #endregion

    public void OpenItemExchangeMenu(BaseWearableSO[] currentLoot)
    {
        FMODUnity.RuntimeManager.PlayOneShot(_openMenuEvent);
        #region Item Preparation
        IMinimalItemInfo[] itemData = _playerPartyData.ItemListData;
        IMinimalCharacterInfo[] characterData = _playerPartyData.CharacterListData;
        CurrentInventoryList = new ExchangeItemData[itemData.Length];
        for (int i = 0; i < CurrentInventoryList.Length; i++)
        {
            // The Equals(null) test also treats entries whose Equals reports null, such as
            // destroyed Unity objects, as empty slots.
            if (itemData[i] == null || itemData[i].Equals(null))
            {
                CurrentInventoryList[i] = null;
            }
            else
            {
                // CharacterHeldID -1 means no character holds the item; any other value indexes
                // the party character list, so an ID of 2 shows characterData[2]'s sprite on the
                // item.
                Sprite characterImage = itemData[i].CharacterHeldID == -1 ? null : characterData[itemData[i].CharacterHeldID].Character.characterSprite;
                // The loop index is stored so each entry keeps the inventory slot it came from
                // even after it moves.
                CurrentInventoryList[i] = new ExchangeItemData(itemData[i].Item, characterImage, i);
            }
        }

        CurrentLootList = new List<ExchangeItemData>();
        for (int i = 0; i < currentLoot.Length; i++)
        {
            CurrentLootList.Add(new ExchangeItemData(currentLoot[i]));
        }
        // The view receives an array copy of the loot list, so later list changes only appear
        // after TryUpdateItemMenuUI.
        _itemExMenu.SetInformation(CurrentInventoryList, CurrentLootList.ToArray());
        _itemExMenu.ShowMenu();
        #endregion

        // Activation comes last; from here IsMenuOpen is true and the TryUpdate methods start
        // pushing data.
        gameObject.SetActive(true);
    }

    public void OpenCharacterExchangeMenu(CharacterSO[] currentOutsiders, int[] outsidersRank)
    {
        FMODUnity.RuntimeManager.PlayOneShot(_openMenuEvent);
        #region Character Preparation
        IMinimalCharacterInfo[] characterData = _playerPartyData.CharacterListData;
        CurrentPartyMembersList = new ExchangeCharacterData[characterData.Length];
        for (int i = 0; i < CurrentPartyMembersList.Length; i++)
        {
            if (characterData[i] == null || characterData[i].Equals(null))
            {
                CurrentPartyMembersList[i] = null;
            }
            else
            {
                CurrentPartyMembersList[i] = new ExchangeCharacterData(characterData[i], i);       
            }
        }

        CurrentOutsidersList = new List<ExchangeCharacterData>();
        for (int i = 0; i < currentOutsiders.Length; i++)
        {
            // outsidersRank runs parallel to currentOutsiders, so a shorter rank array throws
            // here.
            CurrentOutsidersList.Add(new ExchangeCharacterData(currentOutsiders[i], outsidersRank[i]));
        }

        _characterExMenu.SetInformation(CurrentPartyMembersList, CurrentOutsidersList.ToArray());
        _characterExMenu.ShowMenu();
        #endregion

        gameObject.SetActive(true);
    }

    public void CloseMenu()
    {
        FMODUnity.RuntimeManager.PlayOneShot(_closeMenuEvent);

        // The character visuals update is posted only when the character menu was the one showing,
        // before both menus are hidden.
        if (_characterExMenu.IsCharacterExMenuActive)
        {
            NtfUtils.notifications.PostNotification(Utils.updateCharacterVisuals);
        }

        gameObject.SetActive(false);
        _itemExMenu.HideMenu();
        _characterExMenu.HideMenu();
    }

    #region Update UI Functions
    public void TryUpdateItemMenuUI()
    {
        // While closed, the working copies are left alone and the views are not updated.
        if (!IsMenuOpen) return;

        _itemExMenu.SetInformation(CurrentInventoryList, CurrentLootList.ToArray());
    }

    public void TryUpdateCharacterMenuUI()
    {
        if (!IsMenuOpen) return;

        _characterExMenu.SetInformation(CurrentPartyMembersList, CurrentOutsidersList.ToArray());
    }

    /// <summary>
    /// The args index selects a party slot; args of any other type are ignored, and an empty slot
    /// hides the panel and leaves _currentInfoCharacter null.
    /// </summary>
    public void TryShowMemberInformation(object sender, object args)
    {
        if(!(args is IntegerReference memID)) return;

        _currentInfoCharacter = CurrentPartyMembersList[memID.value];
        if (_currentInfoCharacter != null)
        {
            _characterExMenu.ShowCharacterInformation(_currentInfoCharacter);
        }
        else
        {
            _characterExMenu.HideCharacterInformation();
        }
    }
    
    public void TryShowOutsiderInformation(object sender, object args)
    {
        if (!(args is IntegerReference outID)) return;

        _currentInfoCharacter = CurrentOutsidersList[outID.value];
        if (_currentInfoCharacter != null)
        {
            _characterExMenu.ShowCharacterInformation(_currentInfoCharacter);
        }
        else
        {
            _characterExMenu.HideCharacterInformation();
        }
    }

    /// <summary>
    /// The args index selects an inventory slot, and that entry's item is shown in the item menu's
    /// extra panel.
    /// </summary>
    public void TryShowInventoryItemExtra(object sender, object args)
    {
        if (!(args is IntegerReference invData)) return;

        ExchangeItemData itemData = CurrentInventoryList[invData.value];
        _itemExMenu.ShowExtraInfo(itemData.Item);
    }

    public void TryShowLootItemExtra(object sender, object args)
    {
        if (!(args is IntegerReference lootData)) return;

        ExchangeItemData itemData = CurrentLootList[lootData.value];
        _itemExMenu.ShowExtraInfo(itemData.Item);
    }

    public void TryHideItemExtraInformation(object sender, object args)
    {
        _itemExMenu.HideExtraInfo();
    }

    /// <summary>
    /// Shows the held item only when a character's info is showing and that character holds an
    /// item.
    /// </summary>
    public void TryShowInfoItemExtra(object sender, object args)
    {
        if (_currentInfoCharacter == null) return;

        if (_currentInfoCharacter.HasItem)
        {
            _characterExMenu.ShowItemExtraInfo(_currentInfoCharacter.AttachedItem);
        }
    }

    public void TryShowInfoPassiveExtra(object sender, object args)
    {
        if (_currentInfoCharacter == null) return;
        if (!(args is IntegerReference ablID)) return;

        // The args index selects an entry from the shown character's passive abilities.
        BasePassiveAbilitySO passive = _currentInfoCharacter.Character.passiveAbilities[ablID.value];
        _characterExMenu.ShowPassiveExtraInfo(passive);
    }

    public void TryShowInfoAbilityExtra(object sender, object args)
    {
        if (_currentInfoCharacter == null) return;
        if (!(args is IntegerReference ablID)) return;

        CharacterSO character = _currentInfoCharacter.Character;
        AbilitySO ability = null;
        ManaColorSO[] cost = null;

        // Abilities and their costs come from rankedData at the shown character's rank; a
        // character without ranked data leaves ability null, so nothing is shown.
        if (character.HasRankedData)
        {
            CharacterAbility[] abilities = (_currentInfoCharacter.Character.rankedData[_currentInfoCharacter.Rank]).rankAbilities;
            ability = abilities[ablID.value].ability;
            cost = abilities[ablID.value].cost;
        }

        if (ability != null)
        {
            _characterExMenu.ShowAbilityExtraInfo(ability, cost);
        }
    }

    public void TryHideCharacterExtraInformation(object sender, object args)
    {
        _characterExMenu.HideExtraInfo();
    }
    #endregion
}
