/*
 * Loads game assets by name from Unity Resources folders, building each path from PathUtils
 * constants. Most lookups go through a Get method that checks a static dictionary first and calls
 * its private Load counterpart only on a miss. The result is stored under the same key, so each
 * name is loaded once until ClearLoadedAssets runs. Zone databases, environment prefabs and map
 * room selectors skip the cache and are loaded on every call. The dictionaries are static, so
 * cached entries outlive scene changes.
 */
using System.Collections.Generic;
using UnityEngine;
using Tools;

public static class LoadedAssetsHandler
{
    // prefab related
    private static readonly Dictionary<string, BaseRoomHandler> LoadedRoomPrefabs = new Dictionary<string, BaseRoomHandler>();

    // SO related, characters data
    private static readonly Dictionary<string, CharacterSO> LoadedCharacters = new Dictionary<string, CharacterSO>();

    // SO related, encounter data
    private static readonly Dictionary<string, BasicEncounterSO> LoadedBasicEncounters = new Dictionary<string, BasicEncounterSO>();
    private static readonly Dictionary<string, ConditionEncounterSO> LoadedConditionEncounters = new Dictionary<string, ConditionEncounterSO>();
    private static readonly Dictionary<string, FreeFoolEncounterSO> LoadedFreeFoolEncounters = new Dictionary<string, FreeFoolEncounterSO>();
    
    // SO related, enemy data
    private static readonly Dictionary<string, EnemySO> LoadedEnemies = new Dictionary<string, EnemySO>();
    private static readonly Dictionary<string, BaseBundleGeneratorSO> LoadedEnemyBundles = new Dictionary<string, BaseBundleGeneratorSO>();
    private static readonly Dictionary<string, EnemyEncounterSelectorSO> LoadedEESs = new Dictionary<string, EnemyEncounterSelectorSO>(); // EES = EnemyEncounterSelectors

    //SO related, wearables (equipment, traits and assists)
    private static readonly Dictionary<string, BaseWearableSO> LoadedWearables = new Dictionary<string, BaseWearableSO>();

    // SO related, Dialogues
    private static readonly Dictionary<string, SpeakerData> LoadedSpeakers = new Dictionary<string, SpeakerData>();
    private static readonly Dictionary<string, DialogueSO> LoadedDialogues = new Dictionary<string, DialogueSO>();

    /// <summary>
    /// Empties the cached entries so later Get calls for those names go back to Resources.Load;
    /// objects already handed to callers stay referenced by them.
    /// </summary>
    public static void ClearLoadedAssets()
    {
        LoadedRoomPrefabs.Clear();
        
        LoadedCharacters.Clear();
        
        LoadedBasicEncounters.Clear();
        LoadedConditionEncounters.Clear();
        
        LoadedEnemies.Clear();
        LoadedEnemyBundles.Clear();
        LoadedEESs.Clear();

        LoadedWearables.Clear();

        LoadedSpeakers.Clear();
        LoadedDialogues.Clear();
    }
    
    /// <summary>
    /// Loaded fresh on each call. The `as` cast gives null when nothing is at the path or the asset
    /// is not a ZoneDataBaseSO.
    /// </summary>
    public static ZoneDataBaseSO GetZoneDB(string zoneDBName)
    {
        return Resources.Load(PathUtils.zoneDBsResPath + "/" + zoneDBName) as ZoneDataBaseSO;
    }

    public static OverworldEnvironmentTransitionHandler TryGetOverworldEnvironmentPrefab(string owEnvPrefabName)
    {
        // Resources.Load returns the prefab asset, not a scene instance, so the component returned
        // belongs to the prefab and the caller still has to instantiate it.
        var prefabObj = Resources.Load(PathUtils.overworldEnvironmentsResPath + "/" + owEnvPrefabName) as GameObject;

        // Null when the prefab is missing, because `as` yields a true null that ?. can test, or
        // when the prefab has no such component.
        return prefabObj?.GetComponent<OverworldEnvironmentTransitionHandler>();
    }
    
    public static CombatEnvironmentHandler TryGetCombatEnvironmentPrefab(string combatEnvPrefabName)
    {
        var prefabObj = Resources.Load(PathUtils.combatEnvironmentsResPath + "/" + combatEnvPrefabName) as GameObject;

        return prefabObj?.GetComponent<CombatEnvironmentHandler>();
    }

    #region Room Related

    /// <summary>
    /// Picks the resource folder from the card kind, so the four enemy kinds share one folder and
    /// Quest, EventFreeFool and Flavour share the encounter folder. A CardType not listed leaves
    /// loadPath empty, so only the name is used.
    /// </summary>
    public static BaseRoomHandler GetRoomPrefab(CardType cardType, string roomPrefabName)
    {
        string loadPath = "";
        switch (cardType)
        {
            case CardType.Boss:
            case CardType.EnemyEasy:
            case CardType.EnemyMedium:
            case CardType.EnemyHard:
                loadPath = PathUtils.enemyRoomsResPath;
                break;
            case CardType.EventShop:
                loadPath = PathUtils.shopRoomsResPath;
                break;
            case CardType.EventFools:
                loadPath = PathUtils.foolsRoomsResPath;
                break;
            case CardType.EventPrize:
                loadPath = PathUtils.prizeRoomsResPath;
                break;
            case CardType.EventMoneyChest:
                loadPath = PathUtils.moneyChestRoomsResPath;
                break;
            case CardType.Quest:
            case CardType.EventFreeFool:
            case CardType.Flavour:
                loadPath = PathUtils.encounterRoomsResPath;
                break;
        }

        // The name is appended directly with no "/" inserted, unlike most other loaders in this
        // class.
        loadPath += roomPrefabName;

        // The key is folder plus name. An EnemyEasy and a Boss card asking for the same name share
        // one cached prefab, while the same name under the shop folder is a separate entry.
        if(!LoadedRoomPrefabs.TryGetValue(loadPath, out BaseRoomHandler roomPref))
        {
            roomPref = LoadRoomPrefab(loadPath);
            LoadedRoomPrefabs.Add(loadPath, roomPref);
        }

        return roomPref;
    }
    private static BaseRoomHandler LoadRoomPrefab(string roomPrefabFullName)
    {
        // roomsResPath is prepended only here, so it is left out of the cache key.
        var prefabObj = Resources.Load(PathUtils.roomsResPath + roomPrefabFullName) as GameObject;
        
        return prefabObj?.GetComponent<BaseRoomHandler>();
    }

    #endregion

    #region Map Room Selector Data

    /// <summary>
    /// No cache: each call reaches Resources.Load again.
    /// </summary>
    public static MapRoomSelectorSO TryGetMapRoomSelector(string mapRoomSelectorName)
    {
        return Resources.Load(PathUtils.mapRoomSelectorsResPath + "/" + mapRoomSelectorName) as MapRoomSelectorSO;
    }

    #endregion

    #region Character Data

    /// <summary>
    /// A missing asset is cached as null, so later calls for that name return null without trying
    /// Resources again until the cache is cleared. A null name makes TryGetValue throw
    /// ArgumentNullException. The other Get methods below follow the same steps.
    /// </summary>
    public static CharacterSO GetCharacter(string characterName)
    {
        if(!LoadedCharacters.TryGetValue(characterName, out CharacterSO so))
        {
            so = LoadCharacter(characterName);
            LoadedCharacters.Add(characterName, so);
        }

        return so;
    }
    private static CharacterSO LoadCharacter(string characterName)
    {
        return Resources.Load(PathUtils.charactersResPath + "/" + characterName) as CharacterSO;
    }

    #endregion

    #region Basic Encounter Data

    public static BasicEncounterSO GetBasicEncounter(string basicEncounterName)
    {
        if (!LoadedBasicEncounters.TryGetValue(basicEncounterName, out BasicEncounterSO so))
        {
            so = LoadBasicEncounter(basicEncounterName);
            LoadedBasicEncounters.Add(basicEncounterName, so);
        }

        return so;
    }
    private static BasicEncounterSO LoadBasicEncounter(string basicName)
    {
        // The path joins the shared encounter folder, the kind's subfolder and the name, with no
        // separators added here.
        return Resources.Load(PathUtils.EncounterResPath + PathUtils.BasicEncounterResPath + basicName) as BasicEncounterSO;
    }

    #endregion

    #region Condition Encounter Data

    public static ConditionEncounterSO GetConditionEncounter(string conditionEncounterName)
    {
        if (!LoadedConditionEncounters.TryGetValue(conditionEncounterName, out ConditionEncounterSO so))
        {
            so = LoadConditionEncounter(conditionEncounterName);
            LoadedConditionEncounters.Add(conditionEncounterName, so);
        }

        return so;
    }
    private static ConditionEncounterSO LoadConditionEncounter(string conditionName)
    {
        return Resources.Load(PathUtils.EncounterResPath + PathUtils.ConditionEncounterResPath + conditionName) as ConditionEncounterSO;
    }

    #endregion

    #region FreeFool Encounter Data

    public static FreeFoolEncounterSO GetFreeFoolEncounter(string freeFoolEncounterName)
    {
        if (!LoadedFreeFoolEncounters.TryGetValue(freeFoolEncounterName, out FreeFoolEncounterSO so))
        {
            so = LoadFreeFoolEncounter(freeFoolEncounterName);
            LoadedFreeFoolEncounters.Add(freeFoolEncounterName, so);
        }

        return so;
    }
    private static FreeFoolEncounterSO LoadFreeFoolEncounter(string freeFoolName)
    {
        return Resources.Load(PathUtils.EncounterResPath + PathUtils.FreeFoolEncounterResPath + freeFoolName) as FreeFoolEncounterSO;
    }

    #endregion

    #region Enemy Data

    public static EnemySO GetEnemy(string enemyName)
    {
        if (!LoadedEnemies.TryGetValue(enemyName, out EnemySO so))
        {
            so = LoadEnemy(enemyName);
            LoadedEnemies.Add(enemyName, so);
        }

        return so;
    }
    private static EnemySO LoadEnemy(string enemyName)
    {
        return Resources.Load(PathUtils.enemiesResPath + "/" + enemyName) as EnemySO;
    }

    public static BaseBundleGeneratorSO GetEnemyBundle(string enemyBundleName)
    {
        if (!LoadedEnemyBundles.TryGetValue(enemyBundleName, out BaseBundleGeneratorSO so))
        {
            so = LoadEnemyBundle(enemyBundleName);
            LoadedEnemyBundles.Add(enemyBundleName, so);
        }

        return so;
    }
    private static BaseBundleGeneratorSO LoadEnemyBundle(string enemyBundleName)
    {
        return Resources.Load(PathUtils.enemyBundlesResPath + "/" + enemyBundleName) as BaseBundleGeneratorSO;
    }

    public static EnemyEncounterSelectorSO GetEnemyEncounterSelector(string eesName)
    {
        if (!LoadedEESs.TryGetValue(eesName, out EnemyEncounterSelectorSO so))
        {
            so = LoadEnemyEncounterSelector(eesName);
            LoadedEESs.Add(eesName, so);
        }

        return so;
    }
    private static EnemyEncounterSelectorSO LoadEnemyEncounterSelector(string eesName)
    {
        // Uses a literal folder name instead of a PathUtils constant.
        return Resources.Load("EnemyEncounterSelectors/" + eesName) as EnemyEncounterSelectorSO;
    }

    #endregion

    #region Wearable Data

    public static BaseWearableSO GetWearable(string wearableName)
    {
        if (!LoadedWearables.TryGetValue(wearableName, out BaseWearableSO so))
        {
            so = LoadWearable(wearableName);
            LoadedWearables.Add(wearableName, so);
        }

        return so;
    }
    private static BaseWearableSO LoadWearable(string wearableName)
    {
        return Resources.Load(PathUtils.wearablesResPath + "/" + wearableName) as BaseWearableSO;
    }

    #endregion

    #region Dialogue Data

    /// <summary>
    /// Speakers are cached apart from dialogues, so a speaker and a dialogue can share a name
    /// without clashing.
    /// </summary>
    public static SpeakerData GetSpeakerData(string speakerName)
    {
        if (!LoadedSpeakers.TryGetValue(speakerName, out SpeakerData so))
        {
            so = LoadSpeakerData(speakerName);
            LoadedSpeakers.Add(speakerName, so);
        }

        return so;
    }
    private static SpeakerData LoadSpeakerData(string speakerName)
    {
        // As with the room and encounter loaders, the name is appended without a "/".
        return Resources.Load(PathUtils.speakerDataResPath + speakerName) as SpeakerData;
    }

    public static DialogueSO GetDialogueData(string dialogueName)
    {
        if (!LoadedDialogues.TryGetValue(dialogueName, out DialogueSO so))
        {
            so = LoadDialogueData(dialogueName);
            LoadedDialogues.Add(dialogueName, so);
        }

        return so;
    }
    private static DialogueSO LoadDialogueData(string dialogueName)
    {
        return Resources.Load(PathUtils.dialoguesResPath + "/" + dialogueName) as DialogueSO;
    }

    #endregion
}
