/*
 * Item-exchange menu that passes the inventory and loot to their list handlers and ends the
 * exchange through a confirm dialog. TryCompleteExchange posts the request. Unless it is rejected
 * as Abort, ExchangeOnConfirmation polls it each frame and posts exchangeItems only when the
 * answer is Confirm.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using Tools;
using UnityEngine;

public class ItemExchangeUIMenu : MonoBehaviour
{
    [Header("Handlers")]
    [SerializeField] private ExchangeItemListUIHandler _itemsHandler = default;
    [SerializeField] private LootListUIHandler _lootHandler = default;
    [SerializeField] private ExtraInformationUIHandler _extraInfoHandler = default;

    [Header("Sounds")]
    [SerializeField][EventRef] private string _completePressedEvent = "";

    public void SetInformation(ExchangeItemData[] currentInventory, ExchangeItemData[] currentLoot)
    {
        _itemsHandler.SetInformation(currentInventory);
        _lootHandler.SetInformation(currentLoot);
    }

    public void ShowMenu()
    {
        gameObject.SetActive(true);
    }

    public void HideMenu()
    {
        gameObject.SetActive(false);
    }

    public void TryCompleteExchange()
    {
        RuntimeManager.PlayOneShot(_completePressedEvent);

        ConfirmDialogReference dialogReference = new ConfirmDialogReference("Are you sure you want to finish reorganizing your items?", "Yes", "No", null);

        //Post dialog
        NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

        // Abort means an already open dialog refused the request, so there is no answer to wait
        // for.
        if (dialogReference.result != DialogResult.Abort)
        {
            StartCoroutine(ExchangeOnConfirmation(dialogReference));
        }
    }

    /// <summary>
    /// Returns without effect on Cancel; deactivating the menu while the dialog is pending stops
    /// this coroutine, so no exchange is posted.
    /// </summary>
    private IEnumerator ExchangeOnConfirmation(ConfirmDialogReference dialogReference)
    {
        while (dialogReference.result == DialogResult.None)
        {
            yield return null;
        }

        if (dialogReference.result == DialogResult.Confirm)
        {
            NtfUtils.notifications.PostNotification(Utils.exchangeItems);
        }
    }

    public void ShowExtraInfo(BaseWearableSO item) => _extraInfoHandler.SetItemInformation(item);
    public void HideExtraInfo() => _extraInfoHandler.HideInformation();
}
