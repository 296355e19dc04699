using UnityEngine;

/// <summary>
/// Class that handles the UI for the chosen active characters for a run
/// </summary>
public class ActivePartyUIHandler : MonoBehaviour
{
	#region Variables
	[Header("Title Layouts")] 
	[SerializeField]
	private GameObject _titleHolder;

	[Header("Character Layouts")] 
	[SerializeField]
	private InteractablePartyCharacterUILayout[] _characterUILayouts;
	#endregion

	/// <summary>
	/// Each layout's ID is its slot index, the same index later passed to GetPartySlotID.
	/// </summary>
	private void Awake()
	{
		// Initialize the id of the layout
		for(int i = 0; i < _characterUILayouts.Length; ++i)
		{
			_characterUILayouts[i].InitializeLayout(i, OWLayoutType.PartySlot);
		}
	}

	public void SetInformation(IPlayerPartyData data)
	{
		var characterList = data.CharacterListData;

		for(int i = 0; i < _characterUILayouts.Length; ++i)
		{
			int memberId = data.GetPartySlotID(i); // Get the id of the character in that party slot

			// Any value other than -1 indexes CharacterListData directly.
			if (memberId == -1) // This means there is no character in this slot, so it needs to be hidden
			{
				_characterUILayouts[i].HideInformation();
			}
			else
			{
				_characterUILayouts[i].SetInformation(characterList[memberId], true, false, false);
			}
		}
	}

	public void Show()
	{
		_titleHolder.SetActive(true);
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		_titleHolder.SetActive(false);
		gameObject.SetActive(false);
	}
}
