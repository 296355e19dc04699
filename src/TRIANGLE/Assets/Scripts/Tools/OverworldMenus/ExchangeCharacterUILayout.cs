/*
 * Draggable slot that shows a character in the exchange menu: portrait, health, held item, party
 * number and main mark. SetInformation fills the slot and sets HasDragInformation. HideInformation
 * swaps in the empty-slot image and clears that flag. DisableLayout hides the object and clears
 * any drag state. A click posts a notification named after the slot's layout type, carrying the
 * slot ID.
 */
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ExchangeCharacterUILayout : DraggableOWLayout, IPointerClickHandler
{
    [Header("Character Image")]
    [SerializeField] private Image _image;
    [SerializeField] private GameObject _noCharImage;

    [Header("Character Health")]
    [SerializeField] private HealthBarLayout _healthBar;

    [Header("Character Held Item")]
    [SerializeField] private GameObject _itemHolder;
    [SerializeField] private Image _itemImage;

    [Header("Character In Party")]
    [SerializeField] private GameObject _inPartyHolder;
    [SerializeField] private TMP_Text _partyNumber;

    [Header("MainCharacter")]
    [SerializeField] private GameObject _mainMarkHolder;

    public override Image SlotImage { get { return _image; } }
    /// <summary>
    /// Outsider slots map to ExOutsiderInfo and exchange member slots to ExMemberInfo; any other
    /// layout type gives None.
    /// </summary>
    public OverworldExtraInfoType ShowCharacterInfoType
    {
        get
        {
            if (LayoutType == OWLayoutType.OutsiderSlot)
                return OverworldExtraInfoType.ExOutsiderInfo;

            if (LayoutType == OWLayoutType.ExchangeMemberSlot)
                return OverworldExtraInfoType.ExMemberInfo;

            return OverworldExtraInfoType.None;
        }
    }

    // ------------------------------ IMPLEMENTATION ------------------------------ \\
    // MOUSE
    public void OnPointerClick(PointerEventData eventData)
    {
        // Posted on every click, filled or empty, unlike the item slot, which checks
        // HasDragInformation before posting on hover.
        IntegerReference characterID = new IntegerReference(UISlotID);
        NtfUtils.notifications.PostNotification(ShowCharacterInfoType.ToString(), this, characterID);
    }

    // VISUAL
    public void SetInformation(ExchangeCharacterData data)
    {
        HasDragInformation = true;

        _image.sprite = data.Character.characterSprite;
        _image.gameObject.SetActive(true);
        _noCharImage.SetActive(false);

        _healthBar.SetInformation(data.HealthColor, data.CurrentHealth, data.MaxHealth);

        // The sprite is set to null when there is no item, so the hidden holder keeps no image
        // from a previous character.
        _itemImage.sprite = data.HasItem ? data.AttachedItem.wearableImage : null;
        _itemHolder.SetActive(data.HasItem);

        // PartySlotID is zero-based, so slot 0 is shown as 1.
        _partyNumber.text = $"{data.PartySlotID + 1}";
        _inPartyHolder.SetActive(data.IsInParty);

        _mainMarkHolder.SetActive(data.IsMain);
    }

    public void HideInformation()
    {
        HasDragInformation = false;

        _image.gameObject.SetActive(false);
        _noCharImage.SetActive(true);
        _healthBar.HideInformation();
        _itemHolder.SetActive(false);
        _inPartyHolder.SetActive(false);
        _mainMarkHolder.SetActive(false);
    }

    public void EnableLayout()
    {
        gameObject.SetActive(true);
    }
    
    public void DisableLayout()
    {
        gameObject.SetActive(false);
        // Only filled slots carry drag state, so only they get SetTransparency(false) and have the
        // flag cleared.
        if (HasDragInformation)
        {
            SetTransparency(false);
            HasDragInformation = false;
        }
    }
}
