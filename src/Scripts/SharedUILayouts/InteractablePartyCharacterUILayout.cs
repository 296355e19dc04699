/*
 * Draggable party slot cell that shows a character's portrait, name, health, held item, party
 * number and main character mark. SetInformation stores the character's slot as the drag ItemID
 * and turns on drag data. HideInformation turns drag data off, hides every part and shows the
 * no-character placeholder.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InteractablePartyCharacterUILayout : DraggableOWLayout
{
    [Header("Character Image")]
    [SerializeField] private Image _image;
    [SerializeField] private GameObject _noCharImage;

    [Header("Character Name")]
    [SerializeField] private GameObject _nameHolder;
    [SerializeField] private TMP_Text _name;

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

    public override Image SlotImage => _image;

    public void SetInformation(IMinimalCharacterInfo data, bool showName, bool showPartyIcon, bool useNextRank = false)
    {
        // The drag ID is the character's own slot number, not the cell's position.
        ItemID = data.CharacterSlot;
        HasDragInformation = true;

        _image.sprite = data.Character.characterSprite;
        _image.gameObject.SetActive(true);
        _noCharImage.SetActive(false);
        _name.text = data.Character.characterName;
        _nameHolder.SetActive(showName);

        // useNextRank shows the health values the character would have at its next rank instead of
        // its current ones.
        int currentHealth = useNextRank ? data.NextRankCurrentHealth : data.CurrentHealth;
        int maxHealth = useNextRank ? data.NextRankMaxHealth : data.MaxHealth;
        _healthBar.SetInformation(data.HealthColor, currentHealth, maxHealth);

        bool hasItem = data.HasWearable;
        if (hasItem)
        {
            // The sprite is only replaced when an item is held; otherwise the holder is hidden, so
            // an old sprite is never seen.
            _itemImage.sprite = data.AttachedItem.wearableImage;
        }
        _itemHolder.SetActive(hasItem);

        // PartySlot is zero-based, so slot 0 shows "1"; the text is set even when the icon stays
        // hidden.
        _partyNumber.text = (data.PartySlot + 1).ToString();
        _inPartyHolder.SetActive(showPartyIcon && data.IsInParty);

        _mainMarkHolder.SetActive(data.IsMainCharacter);
    }

    public void HideInformation()
    {
        HasDragInformation = false;

        _image.gameObject.SetActive(false);
        _noCharImage.SetActive(true);
        _nameHolder.SetActive(false);
        _healthBar.HideInformation();
        _itemHolder.SetActive(false);
        _inPartyHolder.SetActive(false);
        _mainMarkHolder.SetActive(false);
    }
}
