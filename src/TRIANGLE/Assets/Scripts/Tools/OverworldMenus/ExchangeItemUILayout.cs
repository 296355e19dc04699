/*
 * Draggable slot that shows an item in the exchange or loot menu, with an optional small image of
 * the character it is attached to. Hovering a filled slot posts a show notification named after
 * the layout type, with the slot ID as argument. Leaving always posts the ExItemHide notification.
 * SetInformation and HideInformation toggle HasDragInformation, which also decides whether hover
 * posts anything.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Tools;

public class ExchangeItemUILayout : DraggableOWLayout, IExtraInfoTriggerable, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Item Image")]
    [SerializeField] private Image _image;
    [SerializeField] private GameObject _emptyItemImage;
    [SerializeField] private GameObject _attachHolder;
    [SerializeField] private Image _attachImage;

    public override Image SlotImage { get { return _image; } }
    /// <summary>
    /// Loot slots map to ExLootItem and exchange item slots to ExInventoryItem; other layout types
    /// give None.
    /// </summary>
    public OverworldExtraInfoType ShowExtraInfoType 
    { 
        get 
        { 
            if (LayoutType == OWLayoutType.LootSlot)
                return OverworldExtraInfoType.ExLootItem;

            if (LayoutType == OWLayoutType.ExchangeItemSlot)
                return OverworldExtraInfoType.ExInventoryItem;

            return OverworldExtraInfoType.None;
        } 
    }
    public OverworldHideExtraInfoType HideExtraInfoType { get { return OverworldHideExtraInfoType.ExItemHide; } }

    // ------------------------------ IMPLEMENTATION ------------------------------ 
    // MOUSE
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Empty slots post nothing on enter, though exit still posts the hide notification.
        if (!HasDragInformation)
            return;

        IntegerReference itemID = new IntegerReference(UISlotID);
        NtfUtils.notifications.PostNotification(ShowExtraInfoType.ToString(), this, itemID);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        NtfUtils.notifications.PostNotification(HideExtraInfoType.ToString(), this);
    }

    // VISUAL
    public void SetInformation(ExchangeItemData data)
    {
        HasDragInformation = true;

        _image.sprite = data.Item.wearableImage;
        _attachImage.sprite = data.AttachedCharacterSprite;
        // The attach badge shows only when the data supplies a character sprite.
        _attachHolder.SetActive(_attachImage.sprite != null);
        _image.gameObject.SetActive(true);
        _emptyItemImage.SetActive(false);
    }
    
    public void HideInformation()
    {
        HasDragInformation = false;

        _emptyItemImage.SetActive(true);
        _image.gameObject.SetActive(false);
        _attachHolder.SetActive(false);
    }

    public void EnableLayout()
    {
        gameObject.SetActive(true);
    }

    public void DisableLayout()
    {
        gameObject.SetActive(false);
        // Drag state is cleared only for filled slots, with SetTransparency(false) called first.
        if (HasDragInformation)
        {
            SetTransparency(false);
            HasDragInformation = false;
        }
    }
}
