using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class that handles the UI for the list (slots) of character the player has.
/// </summary>
public class PartyMembersUIHandler : MonoBehaviour
{
	#region Variables
	[Header("Max Characters Layout")] [SerializeField]
	private TMP_Text _maxCharactersText;

	[Header("Character Layouts")] [SerializeField]
	private InteractablePartyCharacterUILayout[] _characterUILayouts;
	#endregion

	private void Awake()
	{
		// Initialize the id of the layout
		for (int i = 0; i < _characterUILayouts.Length; ++i)
		{
			// Each layout's ID is its index in the character list, the index later passed to
			// GetCharacter.
			_characterUILayouts[i].InitializeLayout(i, OWLayoutType.PartyMemberSlot);
		}
	}

	public void SetInformation(IMinimalCharacterInfo[] characterList, bool hasCharacterSpace, int characterCount, int maxCharacters)
	{
		// Set character space
		_maxCharactersText.text = $"{characterCount}/{maxCharacters}";
		// For example "5/5" shows in red when hasCharacterSpace is false.
		_maxCharactersText.color = (hasCharacterSpace ? Color.white : Color.red);

		// Set character data
		for (int i = 0; i < characterList.Length && i < _characterUILayouts.Length; ++i)
		{
			if (characterList[i] == null || characterList[i].Equals(null))
			{
				_characterUILayouts[i].HideInformation();
			}
			else
			{
                _characterUILayouts[i].SetInformation(characterList[i], false, true, false);
			}
		}
	}
}
