using FMODUnity;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;

///<summary>
/// Class that handles all of the different menus included in the main overworld UI.
/// The menus are:
/// - Party showing the current squad and items
/// - Fools list
/// - Shop
/// - Rank up
///</summary>
public class OverworldMainUIHandler : MonoBehaviour, IPointerClickHandler, IMenuControlable
{
	#region Audio
	[Header("Audio")] [SerializeField, EventRef]
	private string _openMenuEvent = "";

	[SerializeField, EventRef]
	private string _closeMenuEvent = "";

	[SerializeField, EventRef]
	private string _openFoolsMenuEvent = "";

	[SerializeField, EventRef]
	private string _openShopMenuEvent = "";
	#endregion

	#region Menus
	[Header("Menus")] [SerializeField]
	private PartyMenuUIHandler _partyMenu;

	[SerializeField]
	private FoolsMenuUIHandler _foolsMenu;

	[SerializeField]
	private ShopMenuUIHandler _shopMenu;

	[SerializeField]
	private RankUpMenuUIHandler _rankUpMenu;


	private OverworldMainUIType _currentOpenMenu;

	/// <summary>
	/// Kept so TryUpdateUI refreshes the fools or shop menu with the same ID it was opened with.
	/// Menus opened through the int overload always get 0.
	/// </summary>
	private int _currentOpenPossibleID;

	private bool IsMenuOpen => gameObject.activeInHierarchy;
	#endregion

	public void InitializeMenuData(RunZoneData zoneData, IPlayerPartyData playerData, int maxZoneRank)
	{
		_partyMenu.Initialize(playerData);
		_foolsMenu.Initialize(zoneData.FoolsDataArray, playerData);
		_shopMenu.Initialize(zoneData.ShopDataArray, playerData);
		_rankUpMenu.Initialize(playerData, maxZoneRank);
	}

	public void InitializeNotifications()
	{
		_partyMenu.InitializeNotifications();
		_foolsMenu.InitializeNotifications();
	}

	// Tried updating UIs while closed, but they are always active, so just trying to update while open
	public void TryUpdateUI()
	{
		// While this object is inactive in the hierarchy, no sub-menu is refreshed.
		if (!IsMenuOpen)
			return;

		switch (_currentOpenMenu) // Only update UI if that UI is open
		{
			// An unmatched menu type leaves every sub-menu as it is.
			default:
				return;
			case OverworldMainUIType.PartyCharacter:
				_partyMenu.SetInformation();
				break;
			case OverworldMainUIType.PartyItem:
				_partyMenu.SetInformation();
				break;
			case OverworldMainUIType.Fools:
				_foolsMenu.SetInformation(_currentOpenPossibleID);
				break;
			case OverworldMainUIType.Shop:
				_shopMenu.SetInformation(_currentOpenPossibleID);
				break;
			case OverworldMainUIType.RankUp:
				_rankUpMenu.SetInformation();
				break;
		}
	}

	/// <summary>
	/// Workaround to be able to have the UI accessible in button event.
	/// </summary>
	/// <param name="i"></param>
	public void OpenMenu(int i)
	{ 
		// The int is cast to the enum without a range check, and possibleID stays 0.
		OpenMenu((OverworldMainUIType)i);
	}

	public void OpenMenu(OverworldMainUIType UIMenu, int possibleID = 0)
	{ 
		// The party and rank-up menus use the generic open sound. Only the fools and shop menus
		// replace it.
		string eventToTrigger = _openMenuEvent;

		// Stored before the switch so later TryUpdateUI calls target this menu and ID.
		_currentOpenMenu = UIMenu;
		_currentOpenPossibleID = possibleID;

		switch (UIMenu) // Have to do it like this because of the overloading of functions
		{
			case OverworldMainUIType.PartyCharacter:
				_partyMenu.SetInformation();
				_partyMenu.ShowMenu(true);
				break;
			case OverworldMainUIType.PartyItem:
				_partyMenu.SetInformation();
				_partyMenu.ShowMenu(false);
				break;
			case OverworldMainUIType.Fools:
				eventToTrigger = _openFoolsMenuEvent;
				_foolsMenu.SetInformation(possibleID);
				_foolsMenu.ShowMenu();
				break;
			case OverworldMainUIType.Shop:
				eventToTrigger = _openShopMenuEvent;
				_shopMenu.SetInformation(possibleID);
				_shopMenu.ShowMenu();
				break;
			case OverworldMainUIType.RankUp:
				_rankUpMenu.SetInformation();
				_rankUpMenu.ShowMenu();
				break;
		}

		// Plays even when UIMenu matched no case, using the generic event.
		RuntimeManager.PlayOneShot(eventToTrigger);

		gameObject.SetActive(true);
		// The null-conditional call skips registration when no menu controller exists.
		SetMenuControl(true);
	}

	public void CloseMenu()
	{
		RuntimeManager.PlayOneShot(_closeMenuEvent);

		// Must run before the SetActive(false) below. The party check reads activeInHierarchy,
		// which turns false once this parent is deactivated.
		if(_partyMenu.IsPartyMenuActive || _foolsMenu.IsMenuActive)
		{
			NtfUtils.notifications.PostNotification(Utils.updateCharacterVisuals);
		}

		gameObject.SetActive(false);
		// Every sub-menu is hidden whether or not it was open, so the next OpenMenu shows only the
		// one it selects.
		_partyMenu.HideMenu();
		_foolsMenu.HideMenu();
		_shopMenu.HideMenu();
		_rankUpMenu.HideMenu();

		SetMenuControl(false);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (eventData.button == PointerEventData.InputButton.Right)
			CloseMenu();
	}

	public void SetMenuControl(bool enabled)
	{
		if (enabled)
			MiscUtils.menuController?.AddOpenedMenu(this);
		else
			MiscUtils.menuController?.RemoveOpenedMenu(this);
	}
    /// <summary>
    /// The close argument is not used. The menu closes only when it is active in the hierarchy.
    /// </summary>
    public void OnEscapePressed(bool close = true)
    {
        if (this.gameObject.activeInHierarchy)
		{
			CloseMenu();
		}
    }
}
