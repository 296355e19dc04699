/*
 * Draggable inventory slot cell that posts notifications when the pointer enters or leaves it.
 * SetInformation fills the cell with an item and an optional holder image and turns on drag data;
 * HideInformation turns drag data off and shows the empty placeholder. The hover notification
 * types are fixed in code here, not set in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InteractableItemUILayout : DraggableOWLayout, IExtraInfoTriggerable
{
    [Header("Item Image")]
    [SerializeField] private Image _image;
    [SerializeField] private GameObject _emptyItemImage;
    [SerializeField] private GameObject _attachHolder;
    [SerializeField] private Image _attachImage;

    public override Image SlotImage => _image;
    public OverworldExtraInfoType ShowExtraInfoType => OverworldExtraInfoType.PartyInventoryItem;
    public OverworldHideExtraInfoType HideExtraInfoType => OverworldHideExtraInfoType.PartyHide;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Empty slots post nothing on enter, but exit always posts the hide notification.
        if (!HasDragInformation) return;

        // The payload is the slot index last given to SetInformation.
        IntegerReference itemID = new IntegerReference(ItemID);
        Tools.NtfUtils.notifications.PostNotification(ShowExtraInfoType.ToString(), this, itemID);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Tools.NtfUtils.notifications.PostNotification(HideExtraInfoType.ToString(), this);
    }

    public void SetInformation(int itemSlot, Sprite itemImage, Sprite attachImage)
    {
        ItemID = itemSlot;
        HasDragInformation = true;

        _image.sprite = itemImage;
        _attachImage.sprite = attachImage;
        // The attach badge shows only when a holder sprite is given; in the exchange menu that
        // sprite is null when no character holds the item.
        _attachHolder.SetActive(attachImage != null);

        _image.gameObject.SetActive(true);
        _emptyItemImage.SetActive(false);
    }

    public void HideInformation()
    {
        HasDragInformation = false;

        _image.gameObject.SetActive(false);
        _emptyItemImage.SetActive(true);
        _attachHolder.SetActive(false);
    }
}
