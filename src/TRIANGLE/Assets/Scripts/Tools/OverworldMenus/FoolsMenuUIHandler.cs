/*
 * Runs the fools shop menu: lists the fools of one shop, handles buying through a confirm dialog
 * and answers hover notifications by filling the shared details panel. Initialize must come first
 * to store the shop contents and party data, and InitializeNotifications registers the hover
 * handlers. SetInformation records the shop index in _foolsData. TryBuyFool and both info handlers
 * read that index, so SetInformation must have run before them. A purchase adds the slot to
 * _foolsData, waits for the dialog result in a coroutine, posts the buy notification and redraws
 * the list.
 */
using FMODUnity;
using TMPro;
using Tools;
using UnityEngine;

public class FoolsMenuUIHandler : MonoBehaviour
{
    [Header("Fool Layouts")]
    [SerializeField] private FoolUILayout[] _foolUILayouts;
    [SerializeField] private ExtraInformationUIHandler _extraInfoHandler;

    [Header("Character Data")]
    [SerializeField] private PriceUILayout _playerCurrency;
    [SerializeField] private TMP_Text _maxCharactersText;

    [Header("Sounds")]
    [EventRef, SerializeField] private string _selectFool = "";
    [EventRef, SerializeField] private string _unselectFool = "";

    private FoolsContentData[] _fools;
    private IPlayerPartyData _playerData;

    /// <summary>
    /// Shop index and slot sent with the buy notification. Both start at -1 until SetInformation
    /// and TryBuyFool set them.
    /// </summary>
    private ShopDataNtf _foolsData;

    public bool IsMenuActive => gameObject.activeInHierarchy;

    // ------------------------------ IMPLEMENTATION ------------------------------ 

    #region Initialization
    public void Initialize(FoolsContentData[] fools, IPlayerPartyData playerData)
    {
        _fools = fools;
        _playerData = playerData;

        _foolsData = new ShopDataNtf(-1, -1);
    }

    public void InitializeNotifications()
    {
        // Observers are keyed by enum names as strings, the same form the slot layouts post with
        // ToString.
        NtfUtils.notifications.AddObserver(TryShowInfoPassiveExtra, OverworldExtraInfoType.FoolsInfoPassive.ToString());
        NtfUtils.notifications.AddObserver(TryShowInfoAbilityExtra, OverworldExtraInfoType.FoolsInfoAbility.ToString());
        NtfUtils.notifications.AddObserver(TryHideExtraInformation, OverworldHideExtraInfoType.FoolsHide.ToString());
    }
    #endregion

    public void ShowMenu()
    {
        gameObject.SetActive(true);
    }

    #region Settings
    public void SetInformation(int foolsID)
    {
        _foolsData.shopID = foolsID;

        _playerCurrency.SetInformation(_playerData.PlayerCurrency);

        bool hasCharacterSpace = _playerData.HasCharacterSpace;

        _maxCharactersText.text = $"{_playerData.CharacterCount}/{_playerData.MaxCharacters}";
        // Red when the party has no free space.
        _maxCharactersText.color = hasCharacterSpace ? Color.white : Color.red;

        FoolData[] foolChoices = _fools[foolsID].fools;
        // Only the first MAXFOOLS layouts can show a fool; any extra layouts are hidden.
        int foolsCount = FoolsContentData.MAXFOOLS;

        for (int i = 0; i < _foolUILayouts.Length; i++)
        {
            // A slot shows a fool only if its entry exists and its inShop flag is set; otherwise
            // it gets the empty layout.
            if (i < foolsCount && foolChoices[i] != null && !foolChoices[i].Equals(null) && foolChoices[i].inShop)
            {
                int currentPrice = FoolsPricesUtils.GetPriceByRank(foolChoices[i].rank);
                bool hasCurrencySpace = currentPrice <= _playerData.PlayerCurrency;
                // The button needs both party space and enough currency, while the tint depends on
                // currency alone. Example: price 5 with 3 currency gives the red tint and a
                // disabled button. With 10 currency but a full party, the tint is the affordable
                // color but the button stays disabled.
                _foolUILayouts[i].SetInformation(i, foolChoices[i], currentPrice, hasCharacterSpace && hasCurrencySpace, hasCurrencySpace);
            }
            else
            {
                _foolUILayouts[i].HideInformation();
            }
        }
    }

    public void HideMenu()
    {
        gameObject.SetActive(false);
    }
    #endregion

    #region Buy
    public void TryBuyFool(int slotID)
    {
        _foolsData.shopSlot = slotID;

        FoolData[] foolChoices = _fools[_foolsData.shopID].fools;
        
        ConfirmDialogReference dialogReference = new ConfirmDialogReference(
            $"Do you want to buy {foolChoices[slotID].character.characterName}?",
            "Yes", "No", foolChoices[slotID].character.characterSprite, "");
        NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

        // If the result is Abort right after posting, no sound plays and no wait is started; any
        // other value goes on to the wait.
        if (dialogReference.result != DialogResult.Abort)
        {
            RuntimeManager.PlayOneShot(_selectFool);
            StartCoroutine(BuyFoolsOnConfirmation(dialogReference));
        }
    }

    private System.Collections.IEnumerator BuyFoolsOnConfirmation(ConfirmDialogReference dialogReference)
    {
        // Polls once per frame until the dialog sets a result.
        while (dialogReference.result == DialogResult.None)
            yield return null;

        if (dialogReference.result == DialogResult.Confirm)
        {
            NtfUtils.notifications.PostNotification(Utils.buyFoolNtf, null, _foolsData);
            // Redraws with fresh currency and party counts after the buy notification is posted.
            SetInformation(_foolsData.shopID);
        }
        else
            RuntimeManager.PlayOneShot(_unselectFool);
    }
    #endregion

    #region Info Extra
    //-------------NOTIFICATIONS
    public void TryShowInfoPassiveExtra(object sender, object args)
    {
        FoolData[] foolChoices = _fools[_foolsData.shopID].fools;

        IntegerReference passiveArgs = args as IntegerReference;
        if (passiveArgs == null)
            return;

        // Reverses the ID scheme of FoolUILayout: 23 gives fool 2 and passive 3.
        int foolChoice = passiveArgs.value / 10;
        int passiveChoice = passiveArgs.value % 10;

        BasePassiveAbilitySO passive = foolChoices[foolChoice].character.passiveAbilities[passiveChoice];
        _extraInfoHandler.SetPassiveInformation(passive, true);
    }

    public void TryShowInfoAbilityExtra(object sender, object args)
    {
        FoolData[] foolChoices = _fools[_foolsData.shopID].fools;

        IntegerReference abilityArgs = args as IntegerReference;
        if (abilityArgs == null)
            return;

        int foolChoice = abilityArgs.value / 10;
        int abilityChoice = abilityArgs.value % 10;

        CharacterSO character = foolChoices[foolChoice].character;

        AbilitySO ability = null;
        ManaColorSO[] cost = null;

        // Without ranked data, ability stays null and no panel is shown.
        if (character.HasRankedData)
        {
            var rankData = character.rankedData[foolChoices[foolChoice].rank];
            ability = rankData.rankAbilities[abilityChoice].ability;
            cost = rankData.rankAbilities[abilityChoice].cost;
        }

        if (ability != null)
        {
            _extraInfoHandler.SetAttackInformation(ability, cost);
        }
    }

    public void TryHideExtraInformation(object sender, object args)
    {
        // Starts the panel's delayed close, which a show notification arriving soon after can
        // cancel.
        _extraInfoHandler.HideInformation();
    }
    #endregion
}
