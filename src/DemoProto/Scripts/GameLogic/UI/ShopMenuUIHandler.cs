/*
 * Runs the shop menu. SetInformation fills the item slots from the chosen shop and the player's
 * money and item space. TryBuyItem asks for confirmation through a posted dialog notification and
 * waits for the answer in a coroutine. A single ShopDataNtf holds the open shop and the chosen
 * slot and is what the buy notification sends. Initialize must run before the other methods, and
 * SetInformation before TryBuyItem or TryShowItem, because they index _shops with the stored shop
 * ID.
 */
using System.Collections;
using Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopMenuUIHandler : MonoBehaviour
{
    [Header("Shop Layouts")]
    [SerializeField] private ShopItemUILayout[] _shopItemUILayouts;
    [SerializeField] private ExtraInformationUIHandler _extraInfoHandler;

    [Header("Character Data")]
    [SerializeField] private PriceUILayout _playerCurrency;
    [SerializeField] private TMP_Text _maxItemsText;

    [Header("Sounds")]
    [SerializeField, FMODUnity.EventRef] private string _selectItem = "";

    private ShopContentData[] _shops;
    private IPlayerPartyData _playerData;
    private ShopDataNtf _shopData;

    public void Initialize(ShopContentData[] shops, IPlayerPartyData playerData)
    {
        _shops = shops;
        _playerData = playerData;
        _shopData = new ShopDataNtf(-1, -1);
    }

    public void ShowMenu()
    {
        gameObject.SetActive(true);
    }

    public void SetInformation(int shopID)
    {
        _shopData.shopID = shopID;
        _playerCurrency.SetInformation(_playerData.PlayerCurrency);
        bool hasSpace = _playerData.HasItemSpace;

        _maxItemsText.text = $"{_playerData.PlayerItemCount}/{_playerData.MaxItems}";
        _maxItemsText.color = hasSpace ? Color.white : Color.red;
        
        ShopItemData[] itemsInfo = _shops[shopID].shopItems;

        // Layouts beyond ShopContentData.MAXITEMS are always hidden, whatever the layout count.
        int itemSlots = ShopContentData.MAXITEMS;
        for (int i = 0; i < _shopItemUILayouts.Length; i++)
        {
            if (i < itemSlots && itemsInfo[i] != null && !itemsInfo[i].Equals(null) && itemsInfo[i].inShop)
            {
                // A price of 120 with 100 coins gives a red, disabled slot. With 150 coins and no
                // free item space the slot is white but disabled.
                bool hasMoney = itemsInfo[i].item.shopPrice <= _playerData.PlayerCurrency;
                _shopItemUILayouts[i].SetInformation(itemsInfo[i].item, (hasSpace && hasMoney), hasMoney);
                continue;
            }
                _shopItemUILayouts[i].HideInformation();
        }
    }

    public void HideMenu()
    {
        gameObject.SetActive(false);
    }

    public void TryBuyItem(int slotID)
    {
        _shopData.shopSlot = slotID;
        ShopItemData[] itemsInfo = _shops[_shopData.shopID].shopItems;
        // The dialog fills in the result field of the reference it receives. An Abort result right
        // after posting skips both the sound and the wait.
        ConfirmDialogReference dialogReference = new ConfirmDialogReference($"Do you want to buy {itemsInfo[slotID].item.wearableName}?", "Yes", "No", itemsInfo[slotID].item.wearableImage, "");
        NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

        if (dialogReference.result != DialogResult.Abort)
        {
            FMODUnity.RuntimeManager.PlayOneShot(_selectItem, new Vector3(0, 0, 0));
            StartCoroutine(BuyItemOnConfirmation(dialogReference));
        }
    }

    /// <summary>
    /// Polls the dialog result once per frame until it leaves None. Only Confirm posts the purchase
    /// and redraws the shop; any other answer ends without effect.
    /// </summary>
    private IEnumerator BuyItemOnConfirmation(ConfirmDialogReference dialogReference)
    {
        while (dialogReference.result == DialogResult.None)
        {
            yield return null;
        }

        if (dialogReference.result == DialogResult.Confirm)
        {
            //Comprando
            NtfUtils.notifications.PostNotification(Utils.buyShopItemNtf, null, _shopData);
            SetInformation(_shopData.shopID);
        }
    }

    /// <summary>
    /// Hover handler: shows details only for a slot that holds an item still in the shop.
    /// </summary>
    public void TryShowItem(int slotID)
    {
        ShopItemData itemData = _shops[_shopData.shopID].shopItems[slotID];

        if (itemData == null || !itemData.inShop)
        {
            return;
        }
        
        BaseWearableSO item = itemData.item;

        _extraInfoHandler.SetItemInformation(item);
    }

    public void TryHideItem()
    {
        _extraInfoHandler.HideInformation();
        
    }
}
