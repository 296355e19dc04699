// Keeps the game's achievements and their offline unlocked state (saved through SaveManager); no Steam client.
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_SteamAchievementsManager", menuName = "ScriptableObjects/Game/Steam Achievements Manager", order = 1)]
public class SteamAchievementsManagerData : ScriptableObject
{
    [Header("Achievements")]
    [SerializeField] private Achievement_t[] _achievements = new Achievement_t[0];

    /// <summary>
    /// Built on first use from _achievements. GetAchievementData also adds placeholder entries for
    /// IDs the list lacks.
    /// </summary>
    private Dictionary<Achievement, Achievement_t> _achievementsData;
    /// <summary>
    /// Unlocked achievement IDs as ints, loaded from and saved to SaveManager. Counts and checks
    /// read this set; m_offlinebAchieved only mirrors it.
    /// </summary>
    private HashSet<int> _unlockedAchievements;

    #region Initialization
    public void AchievementInitialization()
    {
        _achievementsData = new Dictionary<Achievement, Achievement_t>();
        _unlockedAchievements = SaveManager.LoadAchievementsSaveData();

        if (_achievements != null)
        {
            foreach (Achievement_t ach in _achievements)
            {
                // Null entries are skipped. For a repeated ID, the first entry wins and later ones
                // are ignored.
                if (ach == null || _achievementsData.ContainsKey(ach.m_eAchievementID)) continue;
                _achievementsData.Add(ach.m_eAchievementID, ach);
            }
        }

        // Runs after deduplication, so a skipped duplicate entry never gets its flag set.
        foreach (Achievement_t ach in _achievementsData.Values)
        {
            ach.m_offlinebAchieved = _unlockedAchievements.Contains((int)ach.m_eAchievementID);
        }
    }

    private void TryInitialize()
    {
        // Every public member calls this first, so any of them may be the call that initializes
        // the data.
        if (_achievementsData == null) AchievementInitialization();
    }
    #endregion

    #region Achievement Data
    public int CompletedAchievementsCount
    {
        get
        {
            TryInitialize();
            // Counts saved IDs, including IDs with no entry in _achievements.
            return _unlockedAchievements.Count;
        }
    }

    public Achievement_t GetAchievementData(Achievement achievementID)
    {
        TryInitialize();
        if (!_achievementsData.TryGetValue(achievementID, out Achievement_t data))
        {
            // An unknown ID gets an entry named after its enum value. The entry is cached, so
            // later calls return this same object.
            data = new Achievement_t(achievementID);
            data.m_offlinebAchieved = _unlockedAchievements.Contains((int)achievementID);
            _achievementsData.Add(achievementID, data);
        }

        return data;
    }

    public bool IsAchievementOfflineUnlocked(Achievement achievementID)
    {
        TryInitialize();
        return _unlockedAchievements.Contains((int)achievementID);
    }

    /// <summary>
    /// True if every boss achievement (all bosses, a slapped boss and all slapped bosses) is already unlocked.
    /// </summary>
    public bool CheckAllBossAchievementCompletion()
    {
        // The checks stop at the first one that is not unlocked.
        return IsAchievementOfflineUnlocked(Achievement.ACH_Boss_All_Main)
            && IsAchievementOfflineUnlocked(Achievement.ACH_Misc_SlapBossKill)
            && IsAchievementOfflineUnlocked(Achievement.ACH_Misc_SlapBossKillAll);
    }
    #endregion

    #region Unlocking
    public bool TryUnlockAchievement(Achievement achievementID)
    {
        TryInitialize();
        // HashSet.Add returns false for an ID already in the set. A repeat unlock therefore
        // returns false, and nothing is logged or saved.
        if (!_unlockedAchievements.Add((int)achievementID)) return false;

        GetAchievementData(achievementID).m_offlinebAchieved = true;
        Debug.Log($"Achievement unlocked: {achievementID}");

        // The whole set is written again on each new unlock.
        SaveManager.SaveAchievementsSaveData(_unlockedAchievements);
        return true;
    }
    #endregion
}
