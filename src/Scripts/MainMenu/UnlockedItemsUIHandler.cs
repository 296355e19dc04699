using FMODUnity;
using UnityEngine;

/// <summary>
/// Callback called when the icons of each item has been hovered
/// Centralizes all the callbacks of each Unlock Panel List.
/// </summary>
public class UnlockedItemsUIHandler : MonoBehaviour, IUnlockCalls, IMenuControlable
{
    [Header("Data")]
    [SerializeField] private UnlockInformationDatabase _unlockInfoDB;

    [Header("References")]
    [SerializeField] private UnlockListUIPanel _shopList;
    [SerializeField] private UnlockListUIPanel _treasureList;
    [SerializeField] private ExtraInformationUIHandler _extraPanel;

    [Header("Sounds")]
    [EventRef]
    [SerializeField] private string _openCloseEvent = "";

    /// <summary>
    /// Populates the information of all items
    /// </summary>
    public void PopulateInformation()
    {
        ItemUnlockInfo[] shopItems = _unlockInfoDB.ShopItems;
        ItemUnlockInfo[] treasureItems = _unlockInfoDB.TreasureItems;

        // List IDs 0 and 1 must match the values OnIconEnter checks.
        _shopList.TryInitializeUnlockableItem(0, this, shopItems);
        _treasureList.TryInitializeUnlockableItem(1, this, treasureItems);
    }

    /// <summary>
    /// Event called when the icon has been hovered in the UI
    /// </summary>
    /// <param name="listID">List ID</param>
    /// <param name="id">ID of the icon in the list</param>
    public void OnIconEnter(int listID, int id)
    {
        ItemUnlockInfo[] itemInfo = null;
        // Any list ID other than 0 or 1 leaves itemInfo null and the hover is ignored.
        if (listID == 0) itemInfo = _unlockInfoDB.ShopItems;
        else if (listID == 1) itemInfo = _unlockInfoDB.TreasureItems;

        if(itemInfo == null) return;
        if (id < 0 || id >= itemInfo.Length) return;

        ItemUnlockInfo item = itemInfo[id];
        // Unlocked items show their own details. Locked ones show the achievement that unlocks
        // them with its locked sprite.
        if (item.IsItemUnlocked)
        {
            _extraPanel.SetItemInformation(item.LoadedItem);
            return;
        }

        Achievement_t achInfo = _unlockInfoDB.GetAchievementInfo(item.achievementID);
        _extraPanel.SetAchievementInformation(achInfo, _unlockInfoDB.GetLockedAchievementSprite(item.achievementID));
    }

    /// <summary>
    /// Event called when the icon has been left in the UI
    /// </summary>
    public void OnIconExit()
    {
        _extraPanel.HideInformation();
    }

    /// <summary>
    /// Opens the unlock menu the player is using
    /// </summary>
    public void OpenUnlockMenu()
    {
        RuntimeManager.PlayOneShot(_openCloseEvent);
        gameObject.SetActive(true);
        SetMenuControl(true);
    }

    /// <summary>
    /// Event when the player closes the menu
    /// </summary>
    public void OnClosePressed()
    {
        RuntimeManager.PlayOneShot(_openCloseEvent);
        gameObject.SetActive(false);
        SetMenuControl(false);
    }

    /// <summary>
    /// Sets the current state of the controlled menu
    /// </summary>
    public void SetMenuControl(bool enabled)
    {
        if (enabled)
        {
            Tools.MiscUtils.menuController?.AddOpenedMenu(this);
        }
        else
        {
            Tools.MiscUtils.menuController?.RemoveOpenedMenu(this);
        }
    }

    /// <summary>
    /// Handles the event when the player requests to close the top most menu in the stack
    /// </summary>
    /// <param name="close">If the menu closing is requested</param>
    public void OnEscapePressed(bool close = true)
    {
        // The close flag is ignored. Escape only ever closes this menu and never opens it.
        if(gameObject.activeInHierarchy)
            OnClosePressed();
    }
}
