/*
 * Base for zone assets: it holds zone settings exposed read-only and leaves deck and boss-bundle
 * generation to subclasses. It resolves the overworld environment prefab through
 * LoadedAssetsHandler and bundle loot through _zoneLootCalculator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class ZoneDataBaseSO : ScriptableObject
{
    [Header("Base")]
    [SerializeField] protected ZoneType _zoneName;
    [OverworldEnvironmentRef] [SerializeField] protected string _baseOWEnvironment = "";
    [CombatEnvironmentRef] [SerializeField] protected string _baseCombatEnvironment = "";

    [Header("Ambience and Music")]
    [FMODUnity.EventRef] [SerializeField] protected string _overworldMusicEvent = "";
    [SerializeField] protected AmbienceType _restAmbience;
    [SerializeField] protected AmbienceType _transitionAmbience = AmbienceType.Z1T;
    [SerializeField] protected AmbienceType _combatAmbience = AmbienceType.Z1T;

    [Header("Rank Data")]
    [SerializeField] protected int _maxLevelUpRank = 1;
    [SerializeField] protected int _encounterLevelRank = 0;

    [Header("Loot Data")]
    [SerializeField] protected ZoneLootExperience _zoneLootCalculator;

    /// <summary>
    /// Subclasses yield between cards, so the caller drives generation by stepping the returned
    /// enumerator until it ends; the piles are set on the zone data at the end.
    /// </summary>
    public abstract IEnumerator GenerateZoneDeck(RunDataSO run, RunZoneData zoneData, IGameCheckData gameDB, ItemPoolDataBaseSO poolDB);
    public abstract EnemyCombatBundle TryGenerateBossBundle(BossType boss);

    public ZoneType ZoneName => _zoneName;
    public string CombatEnvironment => _baseCombatEnvironment;
    public string OverworldMusicEvent => _overworldMusicEvent;
    public AmbienceType RestAmbience => _restAmbience;
    public AmbienceType TransitionAmbience => _transitionAmbience;
    public AmbienceType CombatAmbience => _combatAmbience;
    public int MaxLevelUpRank => _maxLevelUpRank;
    public int EncounterLevelRank => _encounterLevelRank;

    /// <summary>
    /// Falls back to the default overworld environment path when the lookup for the configured path
    /// returns null; the fallback lookup can itself return null.
    /// </summary>
    public OverworldEnvironmentTransitionHandler GetOverworldEnvironmentPrefab()
    {
        var data = LoadedAssetsHandler.TryGetOverworldEnvironmentPrefab(_baseOWEnvironment);
        if (data == null)
            return GetDefaultOverworldEnvironmentPrefab();

        return data;
    }

    private OverworldEnvironmentTransitionHandler GetDefaultOverworldEnvironmentPrefab()
    {
        return LoadedAssetsHandler.TryGetOverworldEnvironmentPrefab(Tools.DefaultDataPaths.overworldEnvironment);
    }

    /// <summary>
    /// Loot for a bundle depends only on its difficulty, as computed by the zone's loot calculator.
    /// </summary>
    public int CalculateBundleLoot(BundleDifficulty difficulty)
    {
        return _zoneLootCalculator.GetExperienceFromDifficulty(difficulty);
    }
}
