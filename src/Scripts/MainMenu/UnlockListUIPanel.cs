using UnityEngine;

/// <summary>
/// UI for a list of unlocks
/// Has their own list IDs so the UI can give call back for each their information.
/// This object populates the icons for each items and achievements
/// </summary>
public class UnlockListUIPanel : MonoBehaviour
{
    [SerializeField] private UnlockIconUILayout[] _icons;

    /// <summary>
    /// Set once. Later calls are ignored, so unlock changes made after the first population won't
    /// update this panel.
    /// </summary>
    private bool _initialized;

    /// <summary>
    /// Tries to initialize the information of each item
    /// </summary>
    /// <param name="listID">List ID</param>
    /// <param name="calls">Callbacks by the UI</param>
    /// <param name="itemInfo">Information of each item icon</param>
    public void TryInitializeUnlockableItem(int listID, IUnlockCalls calls, ItemUnlockInfo[] itemInfo)
    {
        if(_initialized) return;

        // Stops at the shorter array. Extra icons are never set up, and extra entries are dropped.
        for (int i = 0; i < _icons.Length && i < itemInfo.Length; ++i) 
        {
            // Unlocked items show their wearable image; locked ones show the entry's locked
            // sprite.
            Sprite loaded = itemInfo[i].IsItemUnlocked ? itemInfo[i].LoadedItem.wearableImage : itemInfo[i].lockedSprite;
            // The loop index becomes the icon ID reported back on hover.
            _icons[i].SetInformation(calls, listID, i, loaded);
        }

        _initialized = true;
    }

    /// <summary>
    /// Tries to initialize the information of each achievement
    /// </summary>
    /// <param name="listID">List ID</param>
    /// <param name="calls">Callbacks by the UI</param>
    /// <param name="achInfo">Information of each achievement</param>
    public void TryInitializeUnlockableAchievements(int listID, IUnlockCalls calls, Sprite[] achInfo)
    {
        if (_initialized) return;

        for (int i = 0; i < _icons.Length && i < achInfo.Length; ++i)
        {
            _icons[i].SetInformation(calls, listID, i, achInfo[i]);
        }

        _initialized = true;
    }
}
