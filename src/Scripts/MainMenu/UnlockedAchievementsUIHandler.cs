using FMODUnity;
using UnityEngine;

/// <summary>
/// UI that controls the visuals of all achievements
/// </summary>
public class UnlockedAchievementsUIHandler : MonoBehaviour, IUnlockCalls, IMenuControlable
{
    [Header("Data")]
    [SerializeField] private UnlockInformationDatabase _unlockInfoDB;

    [Header("References")]
    [SerializeField] private UnlockListUIPanel _brutalOrchestra;
    [SerializeField] private UnlockListUIPanel _narrative;
    [SerializeField] private UnlockListUIPanel _partyMembers;
    [SerializeField] private UnlockListUIPanel _bosses;
    [SerializeField] private UnlockListUIPanel _theWitness;
    [SerializeField] private UnlockListUIPanel _theDivine;
    [SerializeField] private UnlockListUIPanel _strangers;
    [SerializeField] private UnlockListUIPanel _areas;
    [SerializeField] private UnlockListUIPanel _comedies;
    [SerializeField] private UnlockListUIPanel _tragedies;

    [SerializeField] private ExtraInformationUIHandler _extraPanel;
    [SerializeField] private AchievementExtraInfoUIHandler _achExtraPanel;

    [Header("Sounds")]
    [EventRef]
    [SerializeField] private string _openCloseEvent = "";

    /// <summary>
    /// Populates the information of all achievements/unlocks
    /// </summary>
    public void PopulateInformation(IGameCheckData game)
    {
        _achExtraPanel.PopulateInformation(game);
        Sprite lockedSprite = _unlockInfoDB.LockedAchSprite;
        // Only this list uses the separate Locked100 sprite; all other lists share
        // LockedAchSprite.
        PopulateList(_brutalOrchestra, AchievementUnlockType.BrutalOrchestra, _unlockInfoDB.Locked100AchSprite);
        PopulateList(_narrative, AchievementUnlockType.Narrative, lockedSprite);
        PopulateList(_partyMembers, AchievementUnlockType.PartyMembers, lockedSprite);
        PopulateList(_bosses, AchievementUnlockType.Bosses, lockedSprite);
        PopulateList(_theWitness, AchievementUnlockType.TheWitness, lockedSprite);
        PopulateList(_theDivine, AchievementUnlockType.TheDivine, lockedSprite);
        PopulateList(_strangers, AchievementUnlockType.Strangers, lockedSprite);
        PopulateList(_areas, AchievementUnlockType.Areas, lockedSprite);
        PopulateList(_comedies, AchievementUnlockType.Comedies, lockedSprite);
        PopulateList(_tragedies, AchievementUnlockType.Tragedies, lockedSprite);
    }

    /// <summary>
    /// Populates an achievement list
    /// </summary>
    /// <param name="list">List to use</param>
    /// <param name="listType">List Type</param>
    /// <param name="lockSprite">Default locked achievement information</param>
    private void PopulateList(UnlockListUIPanel list, AchievementUnlockType listType, Sprite lockSprite)
    {
        Achievement[] achievements = _unlockInfoDB.GetAchievementList(listType);
        // A missing list leaves the panel uninitialized, so a later populate can still fill it.
        if(achievements == null) return;

        Sprite[] spriteInformation = new Sprite[achievements.Length];
        for (int i = 0; i < achievements.Length; ++i)
        {
            Achievement_t info = _unlockInfoDB.GetAchievementInfo(achievements[i]);
            // Unlock state comes from m_offlinebAchieved alone.
            spriteInformation[i] = info.m_offlinebAchieved ? info.m_unlockedSprite : lockSprite;
        }

        // The enum value doubles as the list ID. OnIconEnter casts it back to look up the same
        // list.
        list.TryInitializeUnlockableAchievements((int)listType, this, spriteInformation);
    }

    /// <summary>
    /// Event called when the icon has been hovered in the UI
    /// </summary>
    /// <param name="listID">List ID</param>
    /// <param name="id">ID of the icon in the list</param>
    public void OnIconEnter(int listID, int id)
    {
        AchievementUnlockType type = (AchievementUnlockType)listID;
        Achievement[] achievements = _unlockInfoDB.GetAchievementList(type);
        if(achievements == null) return;

        // Icon IDs with no matching achievement are ignored and leave both panels as they were.
        if(id < 0 || id >= achievements.Length) return;

        Achievement_t info = _unlockInfoDB.GetAchievementInfo(achievements[id]);
        // Locked achievements use the per-achievement sprite from GetLockedAchievementSprite,
        // which can differ from the icon's list-wide locked sprite.
        Sprite spriteToUse = info.m_offlinebAchieved ? info.m_unlockedSprite : _unlockInfoDB.GetLockedAchievementSprite(achievements[id]);
        _extraPanel.SetAchievementInformation(info, spriteToUse);
        // Also asks the extra menu to open for the achievement's extra info type.
        _achExtraPanel.TryOpenAchievementExtraMenu(info.m_extraInfoType);
    }

    /// <summary>
    /// Event called when the icon has been left in the UI
    /// </summary>
    public void OnIconExit()
    {
        _extraPanel.HideInformation();
        _achExtraPanel.HideInformation();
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
        if (gameObject.activeInHierarchy)
            OnClosePressed();
    }
}
