/*
 * Runs the party menu: a tab showing either the active party slots or the item list, the full
 * roster with its count, the player's currency and a detail panel for a chosen character.
 * Initialize must supply the party data before anything else, since every handler reads through
 * it. _currentMemberID remembers which character the detail panel shows, so SetInformation can
 * rebuild that panel and the extra-information handlers, subscribed by InitializeNotifications
 * under enum names, know whose item, passive or ability to describe.
 */
using System;
using FMODUnity;
using Tools;
using UnityEngine;

/// <summary>
/// Class that handles the UI for the main party menu button in OW. It has 2 tabs for the Active Party and the respective Item List
/// Shows all the characters the player has in a list
/// </summary>
public class PartyMenuUIHandler : MonoBehaviour
{
	#region Variables

	#region Audio
	[Header("Audio")] [SerializeField, EventRef]
	private string _tabSelectedEvent = "";

	[SerializeField, EventRef]
	private string _miscSelection = "";
	#endregion

	[Header("Handlers")] [SerializeField]
	private ActivePartyUIHandler _activePartyHandler;

	[SerializeField]
	private PartyMembersUIHandler _partyMembersHandler;

	[SerializeField]
	private ItemListUIHandler _itemsHandler;

	[SerializeField]
	private PriceUILayout _playerPrice;

	[SerializeField]
	private PartyCharacterInformationUIHandler _charInfoHandler;

	[SerializeField]
	private ExtraInformationUIHandler _extraInfoHandler;

	/// <summary>
	/// -1 means no character is shown; ShowCharacterInformation sets it and
	/// HideCharacterInformation resets it.
	/// </summary>
	private int _currentMemberID = -1;

	private IPlayerPartyData _playerPartyData;

	public bool IsPartyMenuActive => gameObject.activeInHierarchy;
	#endregion

	public void Initialize(IPlayerPartyData playerPartyData)
	{
		_playerPartyData = playerPartyData;
	}

	public void InitializeNotifications()
    {
		// Observers are keyed by the enum's ToString name, so a notification has to be posted
		// under that same name to reach them.
		NtfUtils.notifications.AddObserver(TryShowInventoryItemExtra, OverworldExtraInfoType.PartyInventoryItem.ToString());
		NtfUtils.notifications.AddObserver(TryShowInfoItemExtra, OverworldExtraInfoType.PartyInfoItem.ToString());
		NtfUtils.notifications.AddObserver(TryShowInfoPassiveExtra, OverworldExtraInfoType.PartyInfoPassive.ToString());
		NtfUtils.notifications.AddObserver(TryShowInfoAbilityExtra, OverworldExtraInfoType.PartyInfoAbility.ToString());
		NtfUtils.notifications.AddObserver(TryHideExtraInformation, OverworldHideExtraInfoType.PartyHide.ToString());
	}

	/// <summary>
	/// Sub-handlers are refreshed first, then the detail panel is rebuilt only if a character is
	/// selected.
	/// </summary>
	public void SetInformation()
	{
		_activePartyHandler.SetInformation(_playerPartyData);
		_partyMembersHandler.SetInformation(_playerPartyData.CharacterListData, _playerPartyData.HasCharacterSpace, _playerPartyData.CharacterCount, _playerPartyData.MaxCharacters);
		_itemsHandler.SetInformation(_playerPartyData.ItemListData, _playerPartyData.CharacterListData);
		_playerPrice.SetInformation(_playerPartyData.PlayerCurrency);
		TryUpdateCharacterInformation();
	}

	/// <summary>
	/// Changing tabs always closes the detail panel, so a selection never carries over to the other
	/// tab.
	/// </summary>
	public void ShowMenu(bool showParty)
	{
		if(showParty)
		{
			_itemsHandler.Hide();
			_activePartyHandler.Show();
		}
		else
		{
			_activePartyHandler.Hide();
			_itemsHandler.Show();
		}

		HideCharacterInformation();

		gameObject.SetActive(true);
	}

	public void HideMenu()
	{
		gameObject.SetActive(false);
	}

	#region Button Functions
	public void UnequipAllItems()
	{
		// The unequipping itself is left to the notification's listeners; the menu is refreshed
		// right after posting, so it shows their changes only if they are applied by then.
		NtfUtils.notifications.PostNotification(Utils.unequipAllItemsNtf, this);

		SetInformation();
	}

	public void TryShowMemberInformation(int memberID)
	{
		RuntimeManager.PlayOneShot(_miscSelection);


		var member = _playerPartyData.GetCharacter(memberID);
		// The Equals(null) check also catches a destroyed Unity object behind the interface, which
		// is not a null reference but compares equal to null.
		if (member != null && !member.Equals(null))
			ShowCharacterInformation(member, memberID);
		else
			HideCharacterInformation();
	}

	public void TryShowPartySlotInformation(int partyID)
	{
		RuntimeManager.PlayOneShot(_miscSelection);


		// Party slots hold roster IDs, so the slot is mapped to its member ID first, and that
		// member ID is what gets stored for later refreshes.
		int memberID = _playerPartyData.GetPartySlotID(partyID);
		var member = _playerPartyData.GetCharacter(memberID);
		if (member != null && !member.Equals(null))
			ShowCharacterInformation(member, memberID);
		else
			HideCharacterInformation();
	}

	private void ShowCharacterInformation(IMinimalCharacterInfo character, int memberID)
	{
		_charInfoHandler.SetInformation(character);

		_currentMemberID = memberID;
	}

	private void HideCharacterInformation()
	{
		_charInfoHandler.HideInformation();

		_currentMemberID = -1;
	}

	// Just to not always need to update it
	private void TryUpdateCharacterInformation()
	{
		// With nothing selected it returns, so a refresh never reopens a panel the player closed.
		if (_currentMemberID == -1)
			return;

		var member = _playerPartyData.GetCharacter(_currentMemberID);
		if (member != null && !member.Equals(null))
			ShowCharacterInformation(member, _currentMemberID);
		else
			HideCharacterInformation();
	}
	#endregion

	#region Extra Information
	// Item
	// Extra information
	public void TryShowInventoryItemExtra(object sender, object args)
	{
		// args must be an IntegerReference holding the inventory slot index, which is the id the
		// item layouts get in ItemListUIHandler; any other args are ignored.
		var index = (args as IntegerReference);
		if (index == null)
			return;


		var invItem = this._playerPartyData.ItemListData[index.value];
		if (invItem == null || invItem.Equals(null))
			return;

		_extraInfoHandler.SetItemInformation(invItem.Item);
	}

	public void TryShowInfoItemExtra(object sender, object args)
	{
		// The character comes from the current selection, not from args, and nothing is shown
		// unless that character wears an item.
		var member = _playerPartyData.GetCharacter(_currentMemberID);
		if (member == null || member.Equals(null))
			return;


		if(member.HasWearable)
		{
			_extraInfoHandler.SetItemInformation(member.AttachedItem);
		}

	}

	// Passives
	public void TryShowInfoPassiveExtra(object sender, object args)
	{
		var member = _playerPartyData.GetCharacter(_currentMemberID);
		if (member == null || member.Equals(null))
			return;

		var index = (args as IntegerReference);
		if (index == null)
			return;

		// Passive slots are filled in order, so the slot index is also the index into
		// passiveAbilities.
		var passive = member.Character.passiveAbilities[index.value];

		_extraInfoHandler.SetPassiveInformation(passive, true);
	}

	// Abilities
	public void TryShowInfoAbilityExtra(object sender, object args)
	{
		var member = _playerPartyData.GetCharacter(_currentMemberID);
		if (member == null || member.Equals(null))
			return;

		var index = (args as IntegerReference);
		if (index == null)
			return;


		var c = member.Character;
		AbilitySO ability = null;
		ManaColorSO[] costs = null;

		if (c.HasRankedData)
		{
			// Looked up in the rank's ability list with the index the ability layout reported,
			// which is the ability's index rather than its slot; without ranked data the ability
			// stays null and nothing is shown.
			var abilities = c.rankedData[member.Rank].rankAbilities;
			ability = abilities[index.value].ability;
			costs = abilities[index.value].cost;
		}

		if (ability != null)
		{
			_extraInfoHandler.SetAttackInformation(ability, costs);
		}
	}

	/// <summary>
	/// Hides the extra panel whatever the sender or args.
	/// </summary>
	public void TryHideExtraInformation(object sender, object args) => _extraInfoHandler.HideInformation();
	#endregion

	public void OnTabButtonSelected(bool showParty)
    {
        RuntimeManager.PlayOneShot(_tabSelectedEvent);

		// ShowMenu also closes the detail panel, so picking a tab clears the current selection.
		ShowMenu(showParty);
	}
}
