/*
 * Turns game events into unlocks by mapping them to UnlockableID entries. The events are zone
 * clears, boss kills, enemy and character deaths, boss-kill totals, party makeup and run time.
 * TryUnlockContentFromID looks each ID up in the database and applies its quest completion,
 * character or item unlock and achievement. Initialization has to run first, because it sets the
 * game data reference, initializes the database and achievements, and loads the "freshly acquired"
 * sets. Newly unlocked characters, items and hard mode are recorded as fresh and saved on each
 * change until the Reset methods clear them.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_UnlockableManager", menuName = "ScriptableObjects/Game/Unlocks Manager", order = 1)]
public class UnlockablesManager : ScriptableObject
{
    [SerializeField] private UnlockablesDatabase _unlockableDB;
    [SerializeField] private SteamAchievementsManagerData _steamAchievements;
    /// <summary>
    /// Assigned only in Initialization, and used by ProcessHotFixes and TryUnlockContentFromID.
    /// </summary>
    [ReadOnly] private InGameDataSO _game;

    public int CompletedAchievementsCount => _steamAchievements.CompletedAchievementsCount;

    /// <summary>
    /// These initial sets are replaced by the saved sets in Initialization.
    /// </summary>
    private HashSet<string> _freshlyAcquiredCharacters = new HashSet<string>();
    private HashSet<string> _freshlyAcquiredItems = new HashSet<string>();
    private bool _freshlyAcquiredHardMode;

    /// <summary>
    /// The live sets are returned by reference, so changes made by callers alter this state without
    /// saving it.
    /// </summary>
    public HashSet<string> FreshlyCharacters => _freshlyAcquiredCharacters;
    public HashSet<string> FreshlyItems => _freshlyAcquiredItems;
    public bool FreshlyHardMode => _freshlyAcquiredHardMode;

    public void Initialization(InGameDataSO game)
    {
        _game = game;

        _unlockableDB.InitializeData();
        _steamAchievements.AchievementInitialization();

        _freshlyAcquiredCharacters = SaveManager.LoadFreshCharactersSaveData();
        _freshlyAcquiredItems = SaveManager.LoadFreshItemsSaveData();
        _freshlyAcquiredHardMode = SaveManager.LoadFreshHardModeSaveData();

        // Runs after loading, so a save whose quest is already complete also receives the matching
        // achievement at startup.
        ProcessHotFixes();
    }

    public void ProcessHotFixes()
    {
        if (_game.DidCompleteQuest(QuestIDs.MordrakeQuest1)) _steamAchievements.TryUnlockAchievement(Achievement.ACH_NPC_Mordrake);
    }

    public void TryUnlockContentFromID(UnlockableID id)
    {
        // An ID with no database entry does nothing.
        UnlockableData data = _unlockableDB.GetUnlockableData(id);
        if (data == null) return;

        // Each flag is handled independently, so one entry can complete a quest, unlock a
        // character and an item, and grant an achievement.
        if (data.hasQuestCompletion) _game.CompleteQuest(data.questID);
        if (data.hasCharacterUnlock)
        {
            // A character counts as fresh only when TryUnlockCharacter reports a new unlock, so a
            // repeat unlock is not re-marked; the whole set is saved each time.
            if (_game.TryUnlockCharacter(data.character))
            {
                _freshlyAcquiredCharacters.Add(data.character);
                SaveManager.SaveFreshCharactersSaveData(_freshlyAcquiredCharacters);
            }
        }
        if (data.hasItemUnlock)
        {
            if (_game.TryUnlockItem(data.item))
            {
                _freshlyAcquiredItems.Add(data.item);
                SaveManager.SaveFreshItemsSaveData(_freshlyAcquiredItems);
            }
        }
        if (data.hasAchievementUnlock) _steamAchievements.TryUnlockAchievement(data.achievementID);
    }

    public void TryBeatZone(ZoneType zone, bool hasZoneCasualties, bool hardMode)
    {
        switch (zone)
        {
            case ZoneType.FarShore:
                TryUnlockContentFromID(UnlockableID.FarShore);
                // The base zone unlock always applies. The extra unlock needs both hard mode and
                // no casualties, so a hard-mode Garden clear with casualties grants only Garden.
                if (!hasZoneCasualties && hardMode) TryUnlockContentFromID(UnlockableID.FarShoreNoCasualtiesHard);
                break;

            case ZoneType.Orpheum:
                TryUnlockContentFromID(UnlockableID.Orpheum);
                if (!hasZoneCasualties && hardMode) TryUnlockContentFromID(UnlockableID.OrpheumNoCasualtiesHard);
                break;

            case ZoneType.Garden:
                TryUnlockContentFromID(UnlockableID.Garden);
                if (!hasZoneCasualties && hardMode) TryUnlockContentFromID(UnlockableID.GardenNoCasualtiesHard);
                break;

            default: break;
        }

    }

    public void TryBeatBoss(BossType boss)
    {
        switch (boss)
        {
            case BossType.Roids: TryUnlockContentFromID(UnlockableID.Roids); break;
            case BossType.Hickory: TryUnlockContentFromID(UnlockableID.Hickory); break;
            case BossType.TriggerFingers: TryUnlockContentFromID(UnlockableID.TriggerFingers); break;
            case BossType.Mobius: TryUnlockContentFromID(UnlockableID.Mobius); break;
            case BossType.Charcarrion: TryUnlockContentFromID(UnlockableID.Charcarrion); break;
            case BossType.TheOuroboros: TryUnlockContentFromID(UnlockableID.TheOuroboros); break;
            case BossType.Smoothskin: TryUnlockContentFromID(UnlockableID.Smoothskin); break;
            case BossType.PitifulCorpse: TryUnlockContentFromID(UnlockableID.PitifulCorpse); break;
            case BossType.OsmanSinnoks: TryUnlockContentFromID(UnlockableID.OsmanSinnoks); break;
            case BossType.Heaven: TryUnlockContentFromID(UnlockableID.Heaven); break;
            default: break;
        }
    }

    /// <summary>
    /// Only Heaven and OsmanSinnoks have entity-specific unlocks; the database maps the entity to
    /// an ID, and other bosses are ignored here.
    /// </summary>
    public void TryBeatBossWith(BossType boss, EntityIDs entity)
    {
        if (boss == BossType.Heaven)
        {
            if (_unlockableDB.TryGetHeavenUnlockableID(entity, out UnlockableID id))
            {
                TryUnlockContentFromID(id);
            }
        }
        else if (boss == BossType.OsmanSinnoks)
        {
            if (_unlockableDB.TryGetOsmanUnlockableID(entity, out UnlockableID id))
            {
                TryUnlockContentFromID(id);
            }
        }
    }

    public void CheckEnemyUnlockables(string enemyName, DeathType deathType)
    {
        // The database decides from the enemy name and death type combined whether an unlock
        // exists.
        if (_unlockableDB.TryGetEnemyUnlockableID(enemyName, deathType, out UnlockableID id))
        {
            TryUnlockContentFromID(id);
        }
    }

    public void CheckCharacterDeathUnlockables(DeathType deathType)
    {
        if (_unlockableDB.TryGetCharacterUnlockableID(deathType, out UnlockableID id))
        {
            TryUnlockContentFromID(id);
        }
    }

    public void TryUnlockAllBossChecks(IGameCheckData game)
    {
        // Skips the scan entirely once every boss achievement is already complete.
        if (_steamAchievements.CheckAllBossAchievementCompletion()) return;

        string[] bossNames = _unlockableDB.BossEntities;

        int bossCount = 0;
        int slappedCount = 0;

        //Get if player meets boss achievements
        for (int i = 0; i < bossNames.Length; i ++)
        {
            // Null data means that boss has no kill record.
            EnemyKilledSaveData data = game.GetEnemyKilledData(bossNames[i]);
            if (data != null)
            {
                bossCount++;
                if (data.slapped) slappedCount++;
            }
        }

        // With five bosses all killed and two slapped, this grants BossSlap and AllBosses but not
        // AllBossesSlap. If the boss list is empty, both equality checks hold.
        if (slappedCount > 0) TryUnlockContentFromID(UnlockableID.BossSlap);
        if (bossCount == bossNames.Length) TryUnlockContentFromID(UnlockableID.AllBosses);
        if (slappedCount == bossNames.Length) TryUnlockContentFromID(UnlockableID.AllBossesSlap);
    }

    public void TryUnlockNoNowakHardEnding(CharacterInGameData[] charactersInParty)
    {
        // A party member blocks the unlock when its Character object name equals the database's
        // Nowak name. An empty party qualifies, and only party makeup is checked here.
        string nowakName = _unlockableDB.NowakEntity;
        bool canGetAchievement = true;

        for (int i = 0; i < charactersInParty.Length; i ++)
        {
            if (charactersInParty[i].Character.name == nowakName)
            {
                canGetAchievement = false;
                break;
            }
        }

        if (canGetAchievement)
            TryUnlockContentFromID(UnlockableID.NoNowakHardEnd);
    }

    public void TryUnlockSpeedrunUnlock(float time)
    {
        // Strictly less than, so a time equal to SpeedrunTime does not qualify.
        if (time < _unlockableDB.SpeedrunTime) TryUnlockContentFromID(UnlockableID.BasicSpeedrun);
    }

    public void TryUnlockHardMode()
    {
        // Hard mode is marked fresh and saved only when SaveManager reports that this call
        // unlocked it.
        if (SaveManager.TryUnlockHardMode())
        {
            _freshlyAcquiredHardMode = true;
            SaveManager.SaveFreshHardModeSaveData(_freshlyAcquiredHardMode);
        }
    }

    /// <summary>
    /// Each Reset method clears the in-memory state and saves the cleared value immediately.
    /// </summary>
    public void ResetFreshHardMode()
    {
        _freshlyAcquiredHardMode = false;
        SaveManager.SaveFreshHardModeSaveData(_freshlyAcquiredHardMode);
    }

    public void ResetFreshCharacters()
    {
        _freshlyAcquiredCharacters.Clear();
        SaveManager.SaveFreshCharactersSaveData(_freshlyAcquiredCharacters);
    }

    public void ResetFreshItems()
    {
        _freshlyAcquiredItems.Clear();
        SaveManager.SaveFreshItemsSaveData(_freshlyAcquiredItems);
    }
}
