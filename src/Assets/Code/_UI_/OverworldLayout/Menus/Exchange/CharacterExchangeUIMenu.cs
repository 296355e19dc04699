/*
 * Party-exchange menu that fills the member and outsider lists, shows the character and extra
 * information panels and finishes the exchange through a confirm dialog. TryCompleteExchange posts
 * a dialog request. Unless the request comes back as Abort, a coroutine polls its result each
 * frame and posts exchangeCharacters only on Confirm.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using Tools;
using UnityEngine;
using UnityEngine.UI;

public class CharacterExchangeUIMenu : MonoBehaviour
{
    [Header("Handlers")]
    [SerializeField] private ExchangeMembersUIHandler _membersHandler = default;
    [SerializeField] private OutsidersListUIHandler _outsidersHandler = default;
    [SerializeField] private Button _completeButton = default;
    [SerializeField] private PartyCharacterInformationUIHandler _charInfoHandler = default;
    [SerializeField] private ExtraInformationUIHandler _extraInfoHandler = default;

    public bool IsCharacterExMenuActive => gameObject.activeInHierarchy;

    [Header("Sounds")]
    [SerializeField][EventRef] private string _completePressedEvent = "";
    [SerializeField][EventRef] private string _miscSelection = "";

    public void SetInformation(ExchangeCharacterData[] members, ExchangeCharacterData[] outsiders)
    {
        // Complete becomes interactable only when at least one non-null member has a party slot id
        // of 0 or more. For example, members null, slot -1 and slot 2 enable it at the third
        // entry, while all null or all negative leave it off.
        bool enableComplete = false;
        bool member = false;

        foreach(var memData in members)
        {
            if (memData == null) continue;

            member = true;

            if (memData.PartySlotID >= 0)
            {
                enableComplete = true;
                break;
            }
        }

        _completeButton.interactable = enableComplete && member;

        _membersHandler.SetInformation(members);
        _outsidersHandler.SetInformation(outsiders);
    }

    public void ShowMenu()
    {
        // Clears any character panel left over from the last visit before the menu appears.
        _charInfoHandler.HideInformation();
        gameObject.SetActive(true);
    }

    public void HideMenu()
    {
        gameObject.SetActive(false);
    }

    public void TryCompleteExchange()
    {
        RuntimeManager.PlayOneShot(_completePressedEvent);

        ConfirmDialogReference dialogReference = new ConfirmDialogReference("Are you sure you want to finish reorganizing your party?", "Yes", "No", null);

        //Post dialog
        NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

        // Abort is only visible here if the dialog handler ran during the post and found a dialog
        // already open; in that case no coroutine is started.
        if (dialogReference.result != DialogResult.Abort)
        {
            StartCoroutine(ExchangeOnConfirmation(dialogReference));
        }
    }

    /// <summary>
    /// Waits while the result is None. A coroutine stops when its GameObject is deactivated, so
    /// hiding the menu before an answer ends the wait without posting anything. Cancel simply ends
    /// the wait.
    /// </summary>
    private IEnumerator ExchangeOnConfirmation(ConfirmDialogReference dialogReference)
    {
        while (dialogReference.result == DialogResult.None)
        {
            yield return null;
        }

        if (dialogReference.result == DialogResult.Confirm)
        {
            NtfUtils.notifications.PostNotification(Utils.exchangeCharacters);
        }
    }

    public void ShowCharacterInformation(ExchangeCharacterData character)
    {
        RuntimeManager.PlayOneShot(_miscSelection);

        _charInfoHandler.SetInformation(character);
    }

    public void HideCharacterInformation()
    {
        RuntimeManager.PlayOneShot(_miscSelection);

        _charInfoHandler.HideInformation();
    }

    public void ShowItemExtraInfo(BaseWearableSO item) => _extraInfoHandler.SetItemInformation(item);
    public void ShowPassiveExtraInfo(BasePassiveAbilitySO passive) => _extraInfoHandler.SetPassiveInformation(passive, true);
    public void ShowAbilityExtraInfo(AbilitySO attack, ManaColorSO[] cost) => _extraInfoHandler.SetAttackInformation(attack, cost);
    public void HideExtraInfo() => _extraInfoHandler.HideInformation();
}
