/*
 * Shows one shop slot in either a filled or an empty state by toggling three holder objects,
 * tinting the slot by affordability and setting the button. SetInformation and HideInformation
 * flip the same holders in opposite directions, so the last call decides which state is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopItemUILayout : MonoBehaviour
{
    [Header("Data Holder")]
    [SerializeField] private GameObject _noDataHolder;
    [SerializeField] private GameObject _itemImageHolder;
    [SerializeField] private GameObject _itemNameHolder;

    [Header("Item Layout")]
    [SerializeField] private ItemUILayout _itemUILayout;

    [Header("Item Name")]
    [SerializeField] private TMP_Text _name;

    [Header("Price")]
    [SerializeField] private PriceUILayout _priceLayout;

    [Header("Button")]
    [SerializeField] private Button _itemButton;
    
    [Header("Item Zone Layout")]
    [SerializeField] private Image _itemZoneImage;
    [SerializeField] private Color _canBuyColor = Color.white;
    [SerializeField] private Color _cannotBuyColor = Color.red;

    /// <summary>
    /// The shop passes money alone as canBuy, and money plus free space as interactable, so a full
    /// inventory shows a white affordable slot with a disabled button.
    /// </summary>
    public void SetInformation(BaseWearableSO item, bool interactable, bool canBuy)
    {
        _itemZoneImage.color = (canBuy) ? _canBuyColor : _cannotBuyColor; 

        _itemButton.interactable = interactable;
        _priceLayout.SetInformation(item.shopPrice, canBuy);
        _itemUILayout.SetInformation(item.wearableImage);
        _name.text = item.wearableName;
        _noDataHolder.SetActive(false);
        _itemImageHolder.SetActive(true);
        _itemNameHolder.SetActive(true);
    }

    public void HideInformation()
    {
        _itemZoneImage.color = _canBuyColor; 

        _itemButton.interactable = false;
        _priceLayout.HideInformation();
        _itemImageHolder.SetActive(false);
        _itemNameHolder.SetActive(false);
        _noDataHolder.SetActive(true);
    }
}
