/*
 * Drives the rank-up menu, which lists party members with whether each can afford its next rank
 * and is allowed to reach it. It also shows current and next rank details for the chosen slot.
 * Initialize must run first, because every other method reads the party data and zone cap it
 * stores. Selecting a slot records it in a shared RankUpDataNtf that also holds the price.
 * RankUpCharacter posts that object as a notification and then rebuilds both the list and the
 * detail panel from the party data.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RankUpMenuUIHandler : MonoBehaviour
{
    [Header("Player")]
    [SerializeField] private RankUpCharacterUILayout[] _simpleCharUILayouts;
    [SerializeField] private PriceUILayout _playerPriceLayout;

    [Header("Rank")]
    [SerializeField] private Button _rankUpButton;
    [SerializeField] private TMP_Text _lowRankText;
    [SerializeField] private TMP_Text _highRankText;
    [SerializeField] private PriceUILayout _rankPriceLayout;
    [SerializeField] private SimplePartyCharacterInformationUIHandler _lowRankInfoHandler;
    [SerializeField] private SimplePartyCharacterInformationUIHandler _highRankInfoHandler;

    [Header("Extra Info")]
    [SerializeField] private ExtraInformationUIHandler _lowRankExtraInfoHandler;
    [SerializeField] private ExtraInformationUIHandler _highRankExtraInfoHandler;

    [Header("Arrow Info")]
    [SerializeField] private Image _upperArrow;

    private IPlayerPartyData _playerPartyData;
    /// <summary>
    /// Carries the selected slot and the shown price to the rank-up notification; RankUpCharacter
    /// and TryShowInfoAbilityExtra also read its slot back.
    /// </summary>
    private RankUpDataNtf _rankUpData;
    /// <summary>
    /// Highest rank a character may reach in this zone. A next rank above it counts as unaffordable
    /// and keeps the button disabled.
    /// </summary>
    private int _maxZoneRank;

    [Header("Sounds")]
    [SerializeField, FMODUnity.EventRef] private string _slotSelectEvent = "";

    public void Initialize(IPlayerPartyData playerPartyData, int maxZoneRank)
    {
        // Fresh notification object. SelectPartySlot must set a real slot before RankUpCharacter
        // or TryShowInfoAbilityExtra read it.
        _rankUpData = new RankUpDataNtf(0, -1);
        _playerPartyData = playerPartyData;
        _maxZoneRank = maxZoneRank;
    }

    public void ShowMenu()
    {
        gameObject.SetActive(true);
    }

    public void HideMenu()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes the slot list and resets the detail panel to its empty state, so afterwards the
    /// panel shows no selection.
    /// </summary>
    public void SetInformation()
    {
        IMinimalCharacterInfo[] data = _playerPartyData.CharacterListData;
        int playerMoney = _playerPartyData.PlayerCurrency;

        _playerPriceLayout.SetInformation(playerMoney);

        // Only indices present in both the party data and the layout array are filled; any extra
        // layouts keep what they showed before.
        for (int i = 0; i < data.Length && i < _simpleCharUILayouts.Length; i++)
        {
            // The Equals(null) test also catches destroyed Unity objects whose reference is not
            // null.
            if (data[i] == null || data[i].Equals(null))
            {
                _simpleCharUILayouts[i].HideInformation();
                continue;
            }

            bool hasEnoughMoney = false;
            if (data[i].HasNextRank)
            {
                // The next rank is Rank + 1 and -1 means no price exists. For example, Rank 2 with
                // a price of 300 for rank 3 and 250 coins gives false, as does a zone cap of 2.
                int price = CharacterRankUtils.GetRankPrice(data[i].Rank + 1);
                hasEnoughMoney = price != -1 && price <= playerMoney && data[i].Rank + 1 <= _maxZoneRank;
            }

            _simpleCharUILayouts[i].SetInformation(data[i], hasEnoughMoney);
        }

        _lowRankText.text = "-";
        _highRankText.text = "-";
        _lowRankInfoHandler.HideInformation();
        _highRankInfoHandler.HideInformation();
        _lowRankExtraInfoHandler.HideInformation();
        _highRankExtraInfoHandler.HideInformation();
        _upperArrow.enabled = false;
    }

    /// <summary>
    /// Fills the detail panel for one slot: the left side shows the current rank, the right side
    /// the next rank, plus the price and the button state.
    /// </summary>
    private void SetCharacterInformation(int slotID)
    {
        IMinimalCharacterInfo character = _playerPartyData.CharacterListData[slotID];
        int playerMoney = _playerPartyData.PlayerCurrency;

        // Disabled up front so every early return and the no-price branch leave the button off.
        _rankUpButton.interactable = false;

        if (character == null || character.Equals(null))
        {
            _lowRankText.text = "-";
            _highRankText.text = "-";
            _lowRankInfoHandler.HideInformation();
            _highRankInfoHandler.HideInformation();
            _rankPriceLayout.HideInformation();
            _upperArrow.enabled = false;
            return;
        }
        
        bool canRankUp = character.HasNextRank;
        bool maxArea = character.Rank == _maxZoneRank;
        // The shown rank is one above the stored Rank, so Rank 2 reads "3". With no next rank it
        // reads Max, which wins over Area Max when Rank equals the zone cap.
        string lowRankText = (character.Rank + 1).ToString();
        if (!canRankUp) {
            lowRankText = "Max";
        } else if (maxArea) {
            lowRankText = "Area Max";
        }
        _lowRankText.text = lowRankText;
        _lowRankInfoHandler.SetInformation(character, false);

        _highRankInfoHandler.SetInformation(character, true);
        _upperArrow.enabled = true;

        if (canRankUp)
        {
            // nextMax is true while the next rank is still below MaxRank. For example, Rank 3 and
            // MaxRank 5 give 4 < 5, so the right side reads "5" unless 4 equals the zone cap.
            bool nextMax = character.Rank+1 < character.MaxRank;
            maxArea = character.Rank+1 == _maxZoneRank;
            string highRankText = (character.Rank + 2).ToString();
            if (!nextMax)
            {
                highRankText = "Max";
            } else if (maxArea) {
                highRankText = "Area Max";
            }
            _highRankText.text = highRankText;

            int price = CharacterRankUtils.GetRankPrice(character.Rank+1);
            if (price != -1)
            {
                // Kept in the shared notification so RankUpCharacter sends the price that was
                // displayed.
                _rankUpData.price = price;
                _rankPriceLayout.SetInformation(price);
                // Same rule as the list: the price must be affordable and the next rank must be
                // within the zone cap.
                _rankUpButton.interactable = price <= playerMoney && character.Rank + 1 <= _maxZoneRank;
            }
            else
            {
                _rankPriceLayout.HideInformation();
            }
        }
        else
        {
            _highRankText.text = "-";
            _rankPriceLayout.HideInformation();
            _highRankInfoHandler.HideInformation();
            _upperArrow.enabled = false;
        }
    }

    /// <summary>
    /// Slot button handler: plays the select sound, remembers the slot and redraws the detail panel
    /// for it.
    /// </summary>
    public void SelectPartySlot(int slotID)
    {
        FMODUnity.RuntimeManager.PlayOneShot(_slotSelectEvent, new Vector3(0,0,0));
        _rankUpData.characterSlot = slotID;
        SetCharacterInformation(slotID);
    }

    public void RankUpCharacter()
    {
        // Both views are redrawn afterwards from the party data, so they reflect whatever state
        // the notification's listeners leave.
        NtfUtils.notifications.PostNotification(Utils.rankUpNtf, null, _rankUpData);
        SetInformation();
        SetCharacterInformation(_rankUpData.characterSlot);
    }

    /// <summary>
    /// Shows the current and next-rank versions of one ability for the selected character. Without
    /// ranked data, or when an ability is null, that side keeps what it showed.
    /// </summary>
    public void TryShowInfoAbilityExtra(int abilitySlotID)
    {
        int slot = _rankUpData.characterSlot;
        IMinimalCharacterInfo charData = _playerPartyData.CharacterListData[slot];
        
        if (charData == null || charData.Equals(null))
        {
            return;
        }
        CharacterSO character = charData.Character;

        AbilitySO ability = null;
        ManaColorSO[] cost = null;
        AbilitySO nextAbility = null;
        ManaColorSO[] nextCost = null;
        if (character.HasRankedData)
        {
            CharacterAbility[] rankAbilities = character.rankedData[charData.Rank].rankAbilities;

            int abilityID = abilitySlotID;
            if (!character.usesAllAbilities)
            {
                // If the character does not use all abilities, slot 0 maps to its FirstAbility
                // index and any other slot to SecondAbility; otherwise the slot number is the
                // ability index.
                abilityID = (abilitySlotID == 0) ? charData.FirstAbility : charData.SecondAbility;
            }
            
            ability = rankAbilities[abilityID].ability;
            cost = rankAbilities[abilityID].cost;

            if (charData.HasNextRank)
            {
                // Rank and NextRank both index rankedData directly, so each must be a valid index
                // into it.
                CharacterAbility[] nextRankAbilities = character.rankedData[charData.NextRank].rankAbilities;
                nextAbility = nextRankAbilities[abilityID].ability;
                nextCost = nextRankAbilities[abilityID].cost;
            }
        }
        
        if (ability != null)
        {
            _lowRankExtraInfoHandler.SetAttackInformation(ability, cost);
        }

        if (nextAbility != null)
        {
            _highRankExtraInfoHandler.SetAttackInformation(nextAbility, nextCost);
        }
    }

    public void TryHideExtraInformation()
    {
        _lowRankExtraInfoHandler.HideInformation();
        _highRankExtraInfoHandler.HideInformation();
    }
}
