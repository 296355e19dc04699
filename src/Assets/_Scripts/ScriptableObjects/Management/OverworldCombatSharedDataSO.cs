/*
 * Shared asset that carries state across the scene change between overworld and combat: party
 * data, the enemy bundle, environment and ambience choices, currency and, on return, the combat
 * results. The two run flags are set together by SetUpRunDataForCombat and cleared together by
 * ResetRunDataFromCombat. Outside code can't change them any other way. PostCombatResults gathers
 * currency changes, loot, consumed items and death records. DeadCharacterData and DeadEnemyData
 * are immutable records of who died, how, and whether the death gives experience.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "new_OW_Combat_SharedData", menuName = "ScriptableObjects/Game/Overworld and Combat Shared Data", order = 1)]
public class OverworldCombatSharedDataSO : ScriptableObject
{
    public CharacterInGameData[] CharactersData { get; set; } //Used for the transition between OW and Combat and Back
    public PostCombatResults CombatResults { get; set; }
    public CharacterInGameDataSO[] templateData;

    public bool IsGameARun { get; private set; }
    public bool ShouldCombatSaveRunData { get; private set; }
    public EnemyCombatBundle enemyBundle;
    public PlayerCombatDataSO playerData;
    public AmbienceType combatAmbienceType;
    public string combatEnvironmentPrefabName;

    public string owSceneName = "OW_Scene";
    public int playerCurrency; //For Battle Room and Death Room

    /// <summary>
    /// IsGameARun becomes true whatever the argument is, and only the saving flag follows the
    /// argument.
    /// </summary>
    public void SetUpRunDataForCombat(bool shouldSaveRunInCombat)
    {
        IsGameARun = true;
        ShouldCombatSaveRunData = shouldSaveRunInCombat;
    }

    public void ResetRunDataFromCombat()
    {
        IsGameARun = false;
        ShouldCombatSaveRunData = false;
    }
}

public class PostCombatResults
{
    public int ExtraCurrency { get; set; } //Extra Currency gotten through Happy Coins
    public int LostCurrency { get; set; } //Lost Currency gotten through Unhappy Smiles
    /// <summary>
    /// Starts at 1, the neutral value for a multiplier, until something in combat changes it.
    /// </summary>
    public int CurrencyMultiplier { get; set; } = 1; //Buff to Currency earned by battle

    public int extraTreasureLoot;
    public int extraShopLoot;

    public System.Collections.Generic.List<DeadCharacterData> deadCharactersData = new System.Collections.Generic.List<DeadCharacterData>();
    public System.Collections.Generic.List<DeadEnemyData> deadEnemiesData = new System.Collections.Generic.List<DeadEnemyData>();
    public System.Collections.Generic.List<int> consumedItems = new System.Collections.Generic.List<int>();

    /// <summary>
    /// Starts true for each new results object and stays so unless combat sets it false.
    /// </summary>
    public bool flawlessCombat = true;

    public System.Collections.Generic.List<string> extraLootItems = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> owItemsChange = new System.Collections.Generic.List<string>();
}

/// <summary>
/// All fields are readonly and set once in the constructor, so a record can't be changed after it
/// is built.
/// </summary>
public readonly struct DeadCharacterData
{
    public readonly CharacterSO character;
    public readonly bool givesExp;
    public readonly int characterDataSlot;
    public readonly string characterName;
    public readonly DeathType deathType;

    public DeadCharacterData(CharacterSO chara, bool givesExperience, int dataSlot, string name, DeathType death)
    {
        character = chara;
        givesExp = givesExperience;
        characterDataSlot = dataSlot;
        characterName = name;
        deathType = death;
    }
}

public readonly struct DeadEnemyData
{
    public readonly EnemySO enemy;
    public readonly bool givesExp;
    public readonly DeathType deathType;

    public DeadEnemyData(EnemySO enem, bool givesExperience, DeathType death)
    {
        enemy = enem;
        givesExp = givesExperience;
        deathType = death;
    }
}
