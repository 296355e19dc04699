/*
 * Shared asset that holds the current game save, the run, the pre-combat data, tutorial data,
 * unlockables, options and item pools, and applies a finished combat's results to them.
 * DataInitialization sets the game and initialises unlockables against it, and PrepareGameRun sets
 * up a run and resets the item pool. PostCombatProcess reads CombatResults from the shared combat
 * data and records deaths and kills in game-wide and run stats. It also removes consumed items and
 * dead non-main characters from the run, resolves loot, pays currency and returns a summary for
 * display. SimplePostCombatProcess does the run-side work but skips the game-wide stats,
 * unlockables and boss checks. PostCombatGameOver records only character deaths.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GameInformationHolder",menuName = "ScriptableObjects/Game/InformationHolder", order = 1)]
public class GameInformationHolder : ScriptableObject
{
    [SerializeField] private RunDataSO _run;
    [SerializeField] private InGameDataSO _game;
    [SerializeField] private bool _experiencedBadEnding;
    
    [SerializeField] private OverworldCombatSharedDataSO _preCombatData;

    [SerializeField] private MainTutorialDataSO _mainTutorialData;
    [SerializeField] private TutorialBaseDataSO _extraTutorialData;
    [SerializeField] private OverworldTutorialHandler _owTutorialData;
    [SerializeField] private UnlockablesManager _unlockableManager;
    [SerializeField] private OptionsDataManager _optionsData;
    [SerializeField] private ItemPoolDataBaseSO _itemPoolDB;

    [SerializeField][ZoneDataBaseRef]
    private string _tutorialDB = "";
    [SerializeField][ZoneDataBaseRef]
    private string[] _runZoneDBs;
    [SerializeField][ZoneDataBaseRef]
    private string _goodEasyEndingDB = "";
    [SerializeField][ZoneDataBaseRef]
    private string[] _runHardZoneDBs;

    /// <summary>
    /// Hard mode applies only when it is both active and unlocked.
    /// </summary>
    public bool HardMode => _optionsData.HardModeActive && _optionsData.HardModeUnlocked;
    public RunDataSO Run => _run;
    public InGameDataSO Game => _game;
    public bool ExperiencedBadEnding => _experiencedBadEnding;
    
    public OverworldCombatSharedDataSO CombatData => _preCombatData;
    public MainTutorialDataSO MainTutorialData => _mainTutorialData;
    public TutorialBaseDataSO ExtraTutorialData => _extraTutorialData;
    public OptionsDataManager OptionsData => _optionsData;
    public ItemPoolDataBaseSO ItemPoolDB => _itemPoolDB;
    public string[] RunZoneDBs => _runZoneDBs;
    public string[] RunHardZoneDBs => _runHardZoneDBs;

    public bool HasMainTutorialData => (_mainTutorialData != null) && (!_mainTutorialData.Equals(null));
    public bool UsesExtraTutorialData => (_extraTutorialData != null) && (!_extraTutorialData.Equals(null));
    public bool HasRunData => (_run != null) && (!_run.Equals(null));
    public bool HasGameData => (_game != null) && (!_game.Equals(null));
    public bool IsATutorialRun { get; private set; } = false;
    public OverworldTutorialHandler OWTutorialHandler => _owTutorialData;
    public UnlockablesManager UnlockableManager => _unlockableManager;

    /// <summary>
    /// Unlike the other Has checks, this one tests only for a null reference.
    /// </summary>
    public bool HasOWTutorialData => _owTutorialData != null;
    public bool HasSeenIntro { get; set; }

    public void DataInitialization(InGameDataSO game, bool experienceBadEasyEnding)
    {
        _game = game;
        _experiencedBadEnding = experienceBadEasyEnding;
        // Unlockables are initialised against the game passed here, so this needs to run before
        // anything queries them.
        _unlockableManager.Initialization(_game);
    }

    /// <summary>
    /// Every tutorial reference is overwritten, so calling this without tutorial arguments clears
    /// any earlier ones to null.
    /// </summary>
    public void PrepareGameRun(RunDataSO run, OverworldTutorialHandler owTutorialData = null, MainTutorialDataSO mainTutorial = null,
        TutorialBaseDataSO extraTutorial = null, bool tutorialRun = false)
    {
        IsATutorialRun = tutorialRun;
        _run = run;
        _mainTutorialData = mainTutorial;
        _extraTutorialData = extraTutorial;
        _owTutorialData = owTutorialData;

       // The item pool is reset for each new run.
       _itemPoolDB.InitializePool();
    }

    public string[] GetZoneDBs()
    {
        if (HardMode)
        {
            return _runHardZoneDBs;
        }
        else
        {
            return _runZoneDBs;
        }
    }
    public string[] GetTutorialZone()
    {
        // A single zone database is wrapped in an array so callers can treat it like a zone list.
        return new string[] { _tutorialDB };
    }
    public string[] GetGoodEasyEndingZone()
    {
        return new string[] { _goodEasyEndingDB };
    }

    /// <summary>
    /// Only deaths and death unlockables are recorded here. The run's party, items and currency are
    /// left unchanged.
    /// </summary>
    public void PostCombatGameOver()
    {
        foreach (DeadCharacterData data in _preCombatData.CombatResults.deadCharactersData)
        {
            _game.KillCharacter(data.character.name, 1);
            _unlockableManager.CheckCharacterDeathUnlockables(data.deathType);
        }
    }

    public CombatResultsInformation PostCombatProcess()
    {
        ZoneDataBaseSO currentZone = _run.CurrentZoneDB;
        PostCombatResults results = _preCombatData.CombatResults;

        // Combats won and flawless combats are counted before any other results are processed.
        _game.UpdateCombatsWon();
        if (results.flawlessCombat)
        {
            _run.inGameData.UpdateFlawlessCombat();
        }

        // consumedItems holds indices into CharactersData. The item is removed by that character's
        // ItemSlot only while the character still has a wearable.
        foreach (int characterSlots in results.consumedItems)
        {
            CharacterInGameData character = _preCombatData.CharactersData[characterSlots];

            if (character.HasWearable)
            {
                _run.playerData.TryRemoveItem(character.ItemSlot);
            }
        }

        List<CombatLootData> casualtiesInfo = new List<CombatLootData>();
        int rankMultiplierExp = 0;
        int numberOfCharacterDeads = 0;

        foreach (var deadCharacterInfo in results.deadCharactersData)
        {
            _game.KillCharacter(deadCharacterInfo.character.name, 1);
            _unlockableManager.CheckCharacterDeathUnlockables(deadCharacterInfo.deathType);
            numberOfCharacterDeads++;

            // A negative data slot means the dead character has no run entry. It still counts as a
            // casualty, but nothing is removed from the run.
            if (deadCharacterInfo.characterDataSlot >= 0)
            {
                CharacterInGameData deadCharacter = _preCombatData.CharactersData[deadCharacterInfo.characterDataSlot];

                // A main character is left at 1 health instead of being removed. The continue also
                // keeps it out of casualtiesInfo.
                if (deadCharacter.IsMainCharacter)
                {
                    deadCharacter.SetCurrentHealth(1);
                    continue;
                }

                CharacterInGameData removedCharacter = _run.TryRemoveCharacter(deadCharacterInfo.character);

                if (!deadCharacterInfo.givesExp)
                {
                    continue;
                }
                // Each removed character that gives experience adds currency based on its rank.
                // Dead characters that give no experience are also left out of casualtiesInfo.
                rankMultiplierExp = Tools.CharacterRankUtils.AddExpRecoveryPercentage(rankMultiplierExp, removedCharacter.Rank);
            }

            casualtiesInfo.Add(new CombatLootData(deadCharacterInfo));
        }
        // This count includes main characters, even though they are not removed from the run.
        _run.inGameData.IncreaseCharacterKillCount(numberOfCharacterDeads);

        int deadCharacters = results.deadCharactersData.Count;
        int maxKilled = _run.inGameData.GetIntData(Tools.DataUtils.singleCombatPartyKilledVar);
        // Keeps the run's highest number of characters lost in a single combat: with 2 stored and
        // 3 dead this combat, the value becomes 3.
        if(deadCharacters > maxKilled)
        {
            _run.inGameData.SetIntData(Tools.DataUtils.singleCombatPartyKilledVar, deadCharacters);
        }

        if (deadCharacters > 0)
        {
            // Casualties are flagged both for the current zone, keyed by zone name, and for the
            // whole run.
            _run.inGameData.SetBoolData(currentZone.ZoneName + Tools.DataUtils.hasCasualtiesVar, true);
            _run.inGameData.SetBoolData(Tools.DataUtils.hasCasualtiesVar, true);
        } 
        
        // For a boss bundle, a boss win is attempted whenever this method runs.
        if(_preCombatData.enemyBundle.BossType != BossType.None )
        {
            _unlockableManager.TryBeatBoss(_preCombatData.enemyBundle.BossType);
        }

        foreach (DeadEnemyData deadEnemyData in results.deadEnemiesData)
        {
            casualtiesInfo.Add(new CombatLootData(deadEnemyData.enemy));
            // Every dead enemy appears in casualties, but only enemies that give experience are
            // counted in game stats and checked for unlockables.
            if (deadEnemyData.givesExp)
            {
                _game.KillEnemy(deadEnemyData.enemy.name, 1,deadEnemyData.deathType);
                _unlockableManager.CheckEnemyUnlockables(deadEnemyData.enemy.name, deadEnemyData.deathType);
            }
        }
        _unlockableManager.TryUnlockAllBossChecks(_game);

        // Addresses that do not resolve to a wearable are dropped before the unvisited items are
        // changed.
        List<string> iconsChanges = new List<string>(results.owItemsChange);
        List<BaseWearableSO> owItemsChange = new List<BaseWearableSO>();
        foreach (string itemAddress in iconsChanges)
        {
            BaseWearableSO item = LoadedAssetsHandler.GetWearable(itemAddress);
            if (item != null && !item.Equals(null))
            {
                owItemsChange.Add(item);
            }
        }
        _run.ChangeUnvisitedItemContent(owItemsChange);

        List<string> extraItems = new List<string>(results.extraLootItems);
        List<CombatLootData> lootedItemsInfo = new List<CombatLootData>();
        List<BaseWearableSO> lootedItems = new List<BaseWearableSO>();

        foreach (string itemAddress in extraItems)
        {
            BaseWearableSO lootedItem = LoadedAssetsHandler.GetWearable(itemAddress);
            if (lootedItem != null && !lootedItem.Equals(null)) 
            {
                lootedItems.Add(lootedItem);
                lootedItemsInfo.Add(new CombatLootData(lootedItem));
            }
        }

        // Draws up to extraTreasureLoot prize items and stops at the first failed draw, so fewer
        // items may be returned.
        for (int lootEx = 0; lootEx < results.extraTreasureLoot; lootEx++)
        {
            BaseWearableSO lootedItem = _itemPoolDB.TryGetPrizeItem(_run.PrizesInRun, _game);
            if (lootedItem == null || lootedItem.Equals(null))
            {
                break;
            }
            lootedItems.Add(lootedItem);
            lootedItemsInfo.Add(new CombatLootData(lootedItem));
        }

        // The shop loot draws follow the same rule, stopping at the first failed draw.
        for (int lootEx = 0; lootEx < results.extraShopLoot; lootEx++)
        {
            BaseWearableSO lootedItem = _itemPoolDB.TryGetShopItem(_run.ShopItemsInRun, _game);
            if (lootedItem == null || lootedItem.Equals(null))
            {
                break;
            }
            lootedItems.Add(lootedItem);
            lootedItemsInfo.Add(new CombatLootData(lootedItem));
        }


        int lostCurrency = results.LostCurrency;
        int gainedCurrency = _run.CurrentZoneDB.CalculateBundleLoot(_preCombatData.enemyBundle.Difficulty)
            + rankMultiplierExp + results.ExtraCurrency;
        gainedCurrency -= lostCurrency;
        // Losses are subtracted before the multiplier. With bundle loot 10, rank experience 4,
        // extra 2, lost 3 and a multiplier of 2, the gain is (16 - 3) * 2 = 26. If losses exceed
        // the sum, the gain is negative and is passed to AddCurrency as is.
        gainedCurrency *= results.CurrencyMultiplier;
        // The balance is read before AddCurrency, so the summary reports the amount held before
        // the gain.
        int currency = _run.playerData.PlayerCurrency;
        _run.playerData.AddCurrency(gainedCurrency);

        CombatResultsInformation combatResults = new CombatResultsInformation()
        {
            casualtiesInfo = casualtiesInfo,
            lootedItems = lootedItems,
            lootedItemsInfo = lootedItemsInfo,
            playerCurrency = currency,
            gainedCurrency = gainedCurrency
        };

        return combatResults;
    }

    /// <summary>
    /// Unlike PostCombatProcess, this does not count the combat as won or flawless. It also does
    /// not record character or enemy deaths in the game data and skips unlockable and boss checks.
    /// Every dead enemy is still listed as a casualty.
    /// </summary>
    public CombatResultsInformation SimplePostCombatProcess()
    {
        ZoneDataBaseSO currentZone = _run.CurrentZoneDB;
        PostCombatResults results = _preCombatData.CombatResults;
 
        foreach (int characterSlots in results.consumedItems)
        {
            CharacterInGameData character = _preCombatData.CharactersData[characterSlots];

            if (character.HasWearable)
            {
                _run.playerData.TryRemoveItem(character.ItemSlot);
            }
        }

        List<CombatLootData> casualtiesInfo = new List<CombatLootData>();
        int rankMultiplierExp = 0;
        int numberOfCharacterDeads = 0;

        foreach (var deadCharacterInfo in results.deadCharactersData)
        {
            numberOfCharacterDeads++;

            if (deadCharacterInfo.characterDataSlot >= 0)
            {
                CharacterInGameData deadCharacter = _preCombatData.CharactersData[deadCharacterInfo.characterDataSlot];

                if (deadCharacter.IsMainCharacter)
                {
                    deadCharacter.SetCurrentHealth(1);
                    continue;
                }

                CharacterInGameData removedCharacter = _run.TryRemoveCharacter(deadCharacterInfo.character);

                if (!deadCharacterInfo.givesExp)
                {
                    continue;
                }
                // The same rank-based currency recovery applies to removed characters that give
                // experience.
                rankMultiplierExp = Tools.CharacterRankUtils.AddExpRecoveryPercentage(rankMultiplierExp, removedCharacter.Rank);
            }

            casualtiesInfo.Add(new CombatLootData(deadCharacterInfo));
        }
        _run.inGameData.IncreaseCharacterKillCount(numberOfCharacterDeads);

        int deadCharacters = results.deadCharactersData.Count;
        int maxKilled = _run.inGameData.GetIntData(Tools.DataUtils.singleCombatPartyKilledVar);
        if (deadCharacters > maxKilled)
        {
            _run.inGameData.SetIntData(Tools.DataUtils.singleCombatPartyKilledVar, deadCharacters);
        }

        if (deadCharacters > 0)
        {
            _run.inGameData.SetBoolData(currentZone.ZoneName + Tools.DataUtils.hasCasualtiesVar, true);
            _run.inGameData.SetBoolData(Tools.DataUtils.hasCasualtiesVar, true);
        }

        foreach (DeadEnemyData deadEnemyData in results.deadEnemiesData)
        {
            casualtiesInfo.Add(new CombatLootData(deadEnemyData.enemy));
        }

        List<string> iconsChanges = new List<string>(results.owItemsChange);
        List<BaseWearableSO> owItemsChange = new List<BaseWearableSO>();
        foreach (string itemAddress in iconsChanges)
        {
            BaseWearableSO item = LoadedAssetsHandler.GetWearable(itemAddress);
            if (item != null && !item.Equals(null))
            {
                owItemsChange.Add(item);
            }
        }
        _run.ChangeUnvisitedItemContent(owItemsChange);

        List<string> extraItems = new List<string>(results.extraLootItems);
        List<CombatLootData> lootedItemsInfo = new List<CombatLootData>();
        List<BaseWearableSO> lootedItems = new List<BaseWearableSO>();

        foreach (string itemAddress in extraItems)
        {
            BaseWearableSO lootedItem = LoadedAssetsHandler.GetWearable(itemAddress);
            if (lootedItem != null && !lootedItem.Equals(null))
            {
                lootedItems.Add(lootedItem);
                lootedItemsInfo.Add(new CombatLootData(lootedItem));
            }
        }

        for (int lootEx = 0; lootEx < results.extraTreasureLoot; lootEx++)
        {
            BaseWearableSO lootedItem = _itemPoolDB.TryGetPrizeItem(_run.PrizesInRun, _game);
            if (lootedItem == null || lootedItem.Equals(null))
            {
                break;
            }
            lootedItems.Add(lootedItem);
            lootedItemsInfo.Add(new CombatLootData(lootedItem));
        }

        for (int lootEx = 0; lootEx < results.extraShopLoot; lootEx++)
        {
            BaseWearableSO lootedItem = _itemPoolDB.TryGetShopItem(_run.ShopItemsInRun, _game);
            if (lootedItem == null || lootedItem.Equals(null))
            {
                break;
            }
            lootedItems.Add(lootedItem);
            lootedItemsInfo.Add(new CombatLootData(lootedItem));
        }


        int lostCurrency = results.LostCurrency;
        int gainedCurrency = _run.CurrentZoneDB.CalculateBundleLoot(_preCombatData.enemyBundle.Difficulty)
            + rankMultiplierExp + results.ExtraCurrency;
        gainedCurrency *= results.CurrencyMultiplier;
        // Here the multiplier is applied before losses are subtracted. With the same numbers as
        // above, the gain is 16 * 2 - 3 = 29 instead of 26.
        gainedCurrency -= lostCurrency;
        int currency = _run.playerData.PlayerCurrency;
        _run.playerData.AddCurrency(gainedCurrency);

        CombatResultsInformation combatResults = new CombatResultsInformation()
        {
            casualtiesInfo = casualtiesInfo,
            lootedItems = lootedItems,
            lootedItemsInfo = lootedItemsInfo,
            playerCurrency = currency,
            gainedCurrency = gainedCurrency
        };

        return combatResults;
    }

    /// <summary>
    /// Clears the flag in memory and saves false through SaveManager.
    /// </summary>
    public void DisableBadEndingExperience()
    {
        _experiencedBadEnding = false;

        SaveManager.SaveBadEasyEndingExperience(false);
    }
}

/// <summary>
/// Summary returned by the post-combat methods. playerCurrency is the balance before gainedCurrency
/// was added.
/// </summary>
public class CombatResultsInformation
{
    public List<CombatLootData> casualtiesInfo;
    public List<CombatLootData> lootedItemsInfo;
    public List<BaseWearableSO> lootedItems;
    
    public int gainedCurrency;
    public int playerCurrency;
}
