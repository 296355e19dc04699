/*
 * Shows one purchasable fool in the fools shop: character card, abilities, passives, price and a
 * buy button. SetInformation tints the zone by whether the player can afford the fool, fills each
 * child layout and swaps the empty placeholder for the content. HideInformation does the reverse
 * and disables the button. Ability and passive layouts receive IDs of foolID * 10 plus an index.
 * FoolsMenuUIHandler splits these back with / 10 and % 10 when a hover notification arrives.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FoolUILayout : MonoBehaviour
{
    [Header("Data Holder")]
    [SerializeField] private GameObject _noDataHolder;
    [SerializeField] private GameObject _characterHolder;
    [SerializeField] private GameObject _infoHolder;

    [Header("Fool Zone Layout")]
    [SerializeField] private Image _foolZoneImage;
    [SerializeField] private Color _canBuyColor = Color.white;
    [SerializeField] private Color _cannotBuyColor = Color.red;

    [Header("Character Layout")]
    [SerializeField] private CharacterUILayout _characterUILayout;

    [Header("Ability Layout List")]
    [SerializeField] private AbilityUILayout[] _abilityUILayouts;

    [Header("Passive Layout List")]
    [SerializeField] private PassiveUILayout[] _passiveUILayouts;

    [Header("Price")]
    [SerializeField] private PriceUILayout _priceLayout;

    [Header("Button")]
    [SerializeField] private Button _foolButton;

    public void SetInformation(int foolID, FoolData fool, int price, bool interactable, bool canBuy)
    {
        // canBuy only tints the zone and the price; whether the button works is the separate
        // interactable flag.
        _foolZoneImage.color = canBuy ? _canBuyColor : _cannotBuyColor;
        _foolButton.interactable = interactable;
        _priceLayout.SetInformation(price, canBuy);
        _characterUILayout.SetInformation(fool.character, fool.rank);
        // Example: fool slot 2 gives a base of 20, so its entries get IDs 20, 21 and so on.
        // Indexes must stay below 10 for the split to decode them correctly.
        SetAbilityInformation(foolID * 10, fool.character, fool.rank, fool.firstAbility, fool.secondAbility);

        BasePassiveAbilitySO[] passiveList = fool.character.passiveAbilities;
        int passiveCount = passiveList.Length;
        // Layouts past the character's passive count are hidden, and passives beyond the number of
        // layouts are not shown.
        for (int i = 0; i < _passiveUILayouts.Length; i++)
        {
            if (i < passiveCount)
            {
                _passiveUILayouts[i].SetInformation(foolID * 10 + i, passiveList[i].passiveIcon, passiveList[i].passiveAbilityName);
            }
            else
            {
                _passiveUILayouts[i].HideInformation();
            }
        }

        _noDataHolder.SetActive(false);
        _characterHolder.SetActive(true);
        _infoHolder.SetActive(true);
    }

    private void SetAbilityInformation(int foolIDModified, CharacterSO character, int rank, int firstAbility, int secondAbility)
    {
        // Characters without ranked data show no abilities at all.
        if (character.HasRankedData)
        {
            CharacterAbility[] rankAbilities = character.rankedData[rank].rankAbilities;
            // Lists every ability of the rank in order, up to the number of layouts.
            if (character.usesAllAbilities)
            {
                int rankAbilityCount = rankAbilities.Length;
                for (int i = 0; i < _abilityUILayouts.Length; i++)
                {
                    if (i < rankAbilityCount)
                    {
                        _abilityUILayouts[i].SetInformation(foolIDModified + i, rankAbilities[i].ability.abilitySprite, rankAbilities[i].ability.abilityName);
                    }
                    else
                    {
                        _abilityUILayouts[i].HideInformation();
                    }
                }
            }
            else
            {
                // Shows only the two chosen abilities, in the first two layouts. The ID offset is
                // the ability's index in rankAbilities, not the layout index, so the hover lookup
                // finds the right entry. For example, firstAbility 3 on fool 1 gives ID 13.
                for (int i = 0; i < _abilityUILayouts.Length; i++)
                {
                    if (i == 0)
                    {
                        _abilityUILayouts[i].SetInformation(foolIDModified + firstAbility, rankAbilities[firstAbility].ability.abilitySprite, rankAbilities[firstAbility].ability.abilityName);
                    }
                    else if (i == 1)
                    {
                        _abilityUILayouts[i].SetInformation(foolIDModified + secondAbility, rankAbilities[secondAbility].ability.abilitySprite, rankAbilities[secondAbility].ability.abilityName);
                    }
                    else
                    {
                        _abilityUILayouts[i].HideInformation();
                    }
                }
            }
        }
        else
        {
            foreach (AbilityUILayout layout in _abilityUILayouts)
            {
                layout.HideInformation();
            }
        }
    }

    public void HideInformation()
    {
        // Resets to the affordable color, so an empty slot is never left tinted.
        _foolZoneImage.color = _canBuyColor;
        _foolButton.interactable = false;
        _priceLayout.HideInformation();
        _characterHolder.SetActive(false);
        _infoHolder.SetActive(false);
        _noDataHolder.SetActive(true);
    }
}
