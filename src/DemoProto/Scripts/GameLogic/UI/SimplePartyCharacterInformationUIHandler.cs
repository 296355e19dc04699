/*
 * Shows a party member's portrait panel and ability icons for either its current or its next rank.
 * SetInformation chooses the rank index and passes the character's chosen abilities to
 * SetAbilityInformation, which fills the ability layouts from that rank's ranked data.
 * HideInformation hides the portrait and the ability holder but leaves this object active.
 */
using UnityEngine;

public class SimplePartyCharacterInformationUIHandler : MonoBehaviour
{
    [Header("Character Layout")]
    [SerializeField] private PartyCharacterUILayout _characterUILayout;

    [Header("Ability Layout List")]
    [SerializeField] private GameObject _abilityHolder;
    [SerializeField] private AbilityUILayout[] _abilityUILayouts;

    public void SetInformation(IMinimalCharacterInfo character, bool useNextRank = false)
    {

        _characterUILayout.SetInformation(character, true, false, useNextRank);

        // NextRank or Rank is used directly as an index into rankedData, so the caller must not
        // ask for the next rank of a character that has none.
        int rankIndex = (useNextRank) ? character.NextRank : character.Rank;
        
        SetAbilityInformation(character.Character, rankIndex, character.FirstAbility, character.SecondAbility);

        gameObject.SetActive(true);
    }

    
    private void SetAbilityInformation(CharacterSO character, int rank, int firstAbility, int secondAbility)
    {
        _abilityHolder.SetActive(true);

        if (character.HasRankedData)
        {
            CharacterAbility[] characterAbilities = character.rankedData[rank].rankAbilities;

            // When all abilities are used, each rank ability is listed in order up to the number
            // of layouts, and the layout index doubles as the ability ID.
            if (character.usesAllAbilities)
            {
                int abilityLength = characterAbilities.Length;
                for (int i = 0; i < _abilityUILayouts.Length; i++)
                {
                    if (i < abilityLength)
                    {
                        //Aqui están TODOS
                        _abilityUILayouts[i].SetInformation(i, characterAbilities[i].ability.abilitySprite, characterAbilities[i].ability.abilityName);
                        continue;
                    }
                    _abilityUILayouts[i].HideInformation();
                }
                return;
            }

            // Otherwise only two abilities show. Layout 0 gets firstAbility and layout 1 gets
            // secondAbility, each passing its index into the rank's list as its ID, and all later
            // layouts are hidden.
            for (int i = 0; i < _abilityUILayouts.Length; i++)
            {
                if (i == 0)
                {
                    //Aqui está SOLO la primera
                    _abilityUILayouts[i].SetInformation(firstAbility, characterAbilities[firstAbility].ability.abilitySprite, characterAbilities[firstAbility].ability.abilityName);
                    continue;
                }
                if (i == 1)
                {
                    //Aqui está SOLO la segunda
                    _abilityUILayouts[i].SetInformation(secondAbility, characterAbilities[secondAbility].ability.abilitySprite, characterAbilities[secondAbility].ability.abilityName);
                    continue;
                }
                _abilityUILayouts[i].HideInformation();
            }
            return;
        }

        // Characters without ranked data show no abilities, though the holder stays active.
        foreach (AbilityUILayout ability in _abilityUILayouts)
        {
            ability.HideInformation();
        }
    }


    public void HideInformation()
    {
        _characterUILayout.HideInformation();
        _abilityHolder.SetActive(false);
    }
}
