/*
 * Fills a detail panel for one character, taken either from the player's party or from exchange
 * data: portrait layout, worn item, the ability slots for the character's rank and the passive
 * slots. Both SetInformation overloads follow the same steps, share SetAbilityInformation for the
 * abilities, and activate the panel only once every slot is filled. Slots with no matching data
 * are hidden, and HideInformation simply deactivates the whole panel.
 */
using UnityEngine;

/// <summary>
/// Class that handles the information UI for a characte incliundg items, abilities and passives
/// It is used inside the PartyMenuUIHandler below.
/// </summary>
public class PartyCharacterInformationUIHandler : MonoBehaviour
{
	#region Variables
	[Header("Character Layout")] [SerializeField]
	private PartyCharacterUILayout _characterUILayout;

	[Header("Item Layout")] [SerializeField]
	private ItemUILayout _itemUILayout;

	[Header("Ability Layout List")] [SerializeField]
	private AbilityUILayout[] _abilityUILayouts;

	[Header("Passive Layout List")] [SerializeField]
	private PassiveUILayout[] _passiveUILayouts;
	#endregion

	public void SetInformation(IMinimalCharacterInfo character)
	{
		// Character
		_characterUILayout.SetInformation(character, true, false, false);

		// Item
		if(character.HasWearable)
		{
			// Only the item's image is shown; a character without a wearable gets the item slot
			// hidden instead.
			_itemUILayout.SetInformation(character.AttachedItem.wearableImage);
		}
		else
		{
			_itemUILayout.HideInformation();
		}

		SetAbilityInformation(character.Character, character.Rank, character.FirstAbility, character.SecondAbility);

		// Passives
		var characterPassives = character.Character.passiveAbilities;
		int passivesNumber = characterPassives.Length;

		// Slot i shows passive i when it exists: with 2 passives and 4 slots, slots 0–1 are filled
		// and 2–3 hidden; passives past the last slot are not shown.
		for(int i = 0; i < _passiveUILayouts.Length; ++i)
		{
			if (i < passivesNumber)
			{
				_passiveUILayouts[i].SetInformation(i, characterPassives[i].passiveIcon, characterPassives[i].passiveAbilityName);
				continue;
			}

			_passiveUILayouts[i].HideInformation();
		}

		// Activated last, after every layout has its data.
		gameObject.SetActive(true);
	}

	public void SetInformation(ExchangeCharacterData character)
	{
		// Character
		_characterUILayout.SetInformation(character, true, false);

		// Item
		if (character.HasItem)
		{
			_itemUILayout.SetInformation(character.AttachedItem.wearableImage);
		}
		else
		{
			_itemUILayout.HideInformation();
		}

		SetAbilityInformation(character.Character, character.Rank, character.FirstAbility, character.SecondAbility);

		// Passives
		var characterPassives = character.Character.passiveAbilities;
		int passivesNumber = characterPassives.Length;

		for (int i = 0; i < _passiveUILayouts.Length; ++i)
		{
			if (i < passivesNumber)
			{
				_passiveUILayouts[i].SetInformation(i, characterPassives[i].passiveIcon, characterPassives[i].passiveAbilityName);
				continue;
			}

			_passiveUILayouts[i].HideInformation();
		}

		gameObject.SetActive(true);
	}

	/// <summary>
	/// Abilities come from rankedData at the given rank, so rank has to be a valid index there. A
	/// character with usesAllAbilities lists every ability of that rank in slot order; otherwise
	/// only slots 0 and 1 are filled, from the firstAbility and secondAbility indexes, and the rest
	/// are hidden. Without ranked data every ability slot is hidden.
	/// </summary>
	private void SetAbilityInformation(CharacterSO character, int rank, int firstAbility, int secondAbility)
	{
		// Abilities
		if (character.HasRankedData)
		{
			var characterRankAbilities = character.rankedData[rank].rankAbilities;

			if (character.usesAllAbilities)
			{
				int abilityCount = characterRankAbilities.Length;

				for (int i = 0; i < _abilityUILayouts.Length; ++i)
				{
					if (i < abilityCount)
					{
						// Here the slot number and the ability index are the same.
						_abilityUILayouts[i].SetInformation(i, characterRankAbilities[i].ability.abilitySprite, characterRankAbilities[i].ability.abilityName);
						continue;
					}

					_abilityUILayouts[i].HideInformation();
				}
			}
			else
			{
				for(int i = 0; i < _abilityUILayouts.Length; ++i)
				{
					// The index given to the layout is the ability's position in rankAbilities,
					// not the slot number, so slot 0 showing ability 3 reports 3.
					if (i == 0)
						_abilityUILayouts[i].SetInformation(firstAbility, characterRankAbilities[firstAbility].ability.abilitySprite, characterRankAbilities[firstAbility].ability.abilityName);
					else if (i == 1)
						_abilityUILayouts[i].SetInformation(secondAbility, characterRankAbilities[secondAbility].ability.abilitySprite, characterRankAbilities[secondAbility].ability.abilityName);
					else
						_abilityUILayouts[i].HideInformation();
				}
			}
		}
		else
		{
			foreach (var abilityLayout in _abilityUILayouts)
			{
				abilityLayout.HideInformation();
			}
		}
	}

	public void HideInformation()
	{
		gameObject.SetActive(false);
	}
}
