/*
 * Read-only character cell that can be filled from either IMinimalCharacterInfo or
 * ExchangeCharacterData. Both overloads set the same portrait, name, health, item and party number
 * parts. HideInformation hides them all, with no placeholder image and no drag state, unlike the
 * interactable cell.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PartyCharacterUILayout : MonoBehaviour
{
    [Header("Character Image")]
    [SerializeField] private Image _image;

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
    
    /// <summary>
    /// Same display logic as the interactable party cell, but it stores no drag ID and has no main
    /// character mark.
    /// </summary>
    public void SetInformation(IMinimalCharacterInfo data, bool showName, bool showPartyIcon, bool useNextRank = false)
    {
        _image.sprite = data.Character.characterSprite;
        _image.gameObject.SetActive(true);

        _name.text = data.Character.characterName;
        _nameHolder.SetActive(showName);

        int currentHealth = useNextRank ? data.NextRankCurrentHealth : data.CurrentHealth;
        int maxHealth = useNextRank ? data.NextRankMaxHealth : data.MaxHealth;
        _healthBar.SetInformation(data.HealthColor, currentHealth, maxHealth);

        bool hasItem = data.HasWearable;
        if (hasItem)
        {
            _itemImage.sprite = data.AttachedItem.wearableImage;
        }
        _itemHolder.SetActive(hasItem);

        _partyNumber.text = (data.PartySlot + 1).ToString();
        _inPartyHolder.SetActive(showPartyIcon && data.IsInParty);
    }

    /// <summary>
    /// The exchange overload has no next-rank option, and it clears the item sprite to null when no
    /// item is held; PartySlotID -1 would show as "0".
    /// </summary>
    public void SetInformation(ExchangeCharacterData data, bool showName, bool showPartyIcon)
    {
        _image.sprite = data.Character.characterSprite;
        _image.gameObject.SetActive(true);

        _name.text = data.Character.characterName;
        _nameHolder.SetActive(showName);

        int currentHealth = data.CurrentHealth;
        int maxHealth = data.MaxHealth;
        _healthBar.SetInformation(data.HealthColor, currentHealth, maxHealth);

        _itemImage.sprite = data.HasItem ? data.AttachedItem.wearableImage : null;
        _itemHolder.SetActive(data.HasItem);

        _partyNumber.text = (data.PartySlotID + 1).ToString();
        _inPartyHolder.SetActive(showPartyIcon && data.IsInParty);
    }

    public void HideInformation()
    {
        _image.gameObject.SetActive(false);
        _nameHolder.SetActive(false);
        _healthBar.HideInformation();
        _itemHolder.SetActive(false);
        _inPartyHolder.SetActive(false);
    }
}
