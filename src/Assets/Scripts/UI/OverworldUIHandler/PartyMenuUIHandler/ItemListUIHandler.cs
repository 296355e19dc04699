using System;
using UnityEngine;

/// <summary>
/// Class that handles the UI for the list of items the player has.
/// </summary>
public class ItemListUIHandler : MonoBehaviour
{
	#region Variables
	[Header("Title Layouts")]
    [SerializeField]
	private GameObject _titleHolder;

    [Header("Item Layout List")]
    [SerializeField]
	private InteractableItemUILayout[] _itemUILayouts;
	#endregion

	private void Awake()
	{
		// Initialize the id of the layout
		for (int i = 0; i < _itemUILayouts.Length; ++i)
		{
			// Each layout's ID is its list index, which is also the item's position in
			// ItemListData.
			_itemUILayouts[i].InitializeLayout(i, OWLayoutType.ItemSlot);
		}
	}

	public void SetInformation(IMinimalItemInfo[] data, IMinimalCharacterInfo[] characterList)
	{
		// Stops at the shorter of the two arrays. Layouts past data.Length are not touched by this
		// call.
		for (int i = 0; i < data.Length && i < _itemUILayouts.Length; ++i)
		{
			// The Equals check also treats a destroyed Unity object as an empty slot.
			if (data[i] == null || data[i].Equals(null))
			{
				_itemUILayouts[i].HideInformation();
			}
			else
			{
				// Item is always discovered in player info list
				var itemImage = data[i].Item.wearableImage;
				// If character equipped, use its image, else nothing
				var characterImage = (data[i].CharacterHeldID == -1 ? null : characterList[data[i].CharacterHeldID].Character.characterSprite);
                _itemUILayouts[i].SetInformation(i, itemImage, characterImage);   // Item ID == List Index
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
