/*
 * Holds item unlock entries for the shop and treasure pools, per-category achievement lists and
 * locked-achievement sprites. PrepareItems must be called with the set of unlocked item names
 * before the entries' LoadedItem and IsItemUnlocked mean anything. Achievement details come from
 * the Steam achievements data asset, and GetAchievementList picks the list for a category.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_UnlockInfoDB", menuName = "ScriptableObjects/Game/Unlock Info DB", order = 1)]
public class UnlockInformationDatabase : ScriptableObject
{
    [Header("Checks")]
    [SerializeField]
    private SteamAchievementsManagerData _steamAchievements;

    [Header("ITEM DATA")]
    [SerializeField]
    private ItemUnlockInfo[] _shopItems;
    public ItemUnlockInfo[] ShopItems => _shopItems;

    [SerializeField]
    private ItemUnlockInfo[] _treasureItems;
    public ItemUnlockInfo[] TreasureItems => _treasureItems;

    /// <summary>
    /// Every shop and treasure entry is refreshed against the same set of unlocked names. Entries
    /// whose wearable fails to load keep their previous state.
    /// </summary>
    public void PrepareItems(HashSet<string> unlockedItems)
    {
        foreach (ItemUnlockInfo info in _shopItems)
        {
            info.TrySetDataIfAvailable(unlockedItems);
        }

        foreach (ItemUnlockInfo info in _treasureItems)
        {
            info.TrySetDataIfAvailable(unlockedItems);
        }
    }


    [Header("ACHIEVEMENT DATA")]
    [SerializeField]
    private Achievement[] _brutalOrchestra;
    [SerializeField]
    private Achievement[] _narrative;
    [SerializeField]
    private Achievement[] _partyMembers;
    [SerializeField]
    private Achievement[] _bosses;
    [SerializeField]
    private Achievement[] _theWitness;
    [SerializeField]
    private Achievement[] _theDivine;
    [SerializeField]
    private Achievement[] _strangers;
    [SerializeField]
    private Achievement[] _areas;
    [SerializeField]
    private Achievement[] _comedies;
    [SerializeField]
    private Achievement[] _tragedies;

    /// <summary>
    /// Each AchievementUnlockType maps to its own serialized array, returned directly rather than
    /// copied.
    /// </summary>
    public Achievement[] GetAchievementList(AchievementUnlockType type)
    {
        switch (type)
        {
            case AchievementUnlockType.BrutalOrchestra:
                return _brutalOrchestra;
            case AchievementUnlockType.Narrative:
                return _narrative;
            case AchievementUnlockType.PartyMembers:
                return _partyMembers;
            case AchievementUnlockType.Bosses:
                return _bosses;
            case AchievementUnlockType.TheWitness:
                return _theWitness;
            case AchievementUnlockType.TheDivine:
                return _theDivine;
            case AchievementUnlockType.Strangers:
                return _strangers;
            case AchievementUnlockType.Areas:
                return _areas;
            case AchievementUnlockType.Comedies:
                return _comedies;
            case AchievementUnlockType.Tragedies:
                return _tragedies;
        }
        // Any type without a case above yields null, not an empty array.
        return null;
    }

    [Header("Achievement Lock Sprite")]
    [SerializeField]
    private Sprite _lockedAchievementSprite;
    public Sprite LockedAchSprite => _lockedAchievementSprite;

    [SerializeField]
    private Sprite _locked100PercentAchievementSprite;
    public Sprite Locked100AchSprite => _locked100PercentAchievementSprite;

    /// <summary>
    /// Delegates to the Steam achievements data asset for this achievement's details.
    /// </summary>
    public Achievement_t GetAchievementInfo(Achievement achID)
    {
        return _steamAchievements.GetAchievementData(achID);
    }

    /// <summary>
    /// The 100 percent achievement has its own locked sprite, and every other achievement shares
    /// the general one.
    /// </summary>
    public Sprite GetLockedAchievementSprite(Achievement ach)
    {
        return ach == Achievement.ACH_100Percent
            ? _locked100PercentAchievementSprite 
            : _lockedAchievementSprite;
    }
}
