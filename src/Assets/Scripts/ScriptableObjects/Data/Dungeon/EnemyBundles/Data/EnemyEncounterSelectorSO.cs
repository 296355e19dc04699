/*
 * Picks an enemy encounter by weighted random choice over named bundle generators, then asks the
 * chosen one for a bundle at this selector's difficulty and default room prefab. If no generator
 * is found or it returns null, a copy of the default bundle is returned. GetSpecificBossBundle
 * instead returns a bundle from the first generator whose boss type matches.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "new_EES", menuName = "ScriptableObjects/Data/EnemyEncounterSelector", order = 1)]
public class EnemyEncounterSelectorSO : ScriptableObject
{
    [Header("Bundles Difficulty")]
    [SerializeField] private BundleDifficulty _bundleDifficulty;

    [Header("Bundles List")]
    [SerializeField] EnemyEncounter[] _enemyEncounters;

    [Header("RoomPrefab")]
    [EnemyRoomPrefabsRef]
    [SerializeField] private string _defaultRoomPrefab = "";

    [Header("Default Bundle")]
    [SerializeField] private EnemyCombatBundle _defaultCombatBundle;

    public EnemyCombatBundle GetEnemyBundle()
    {
        int maxPriority = 0;
        for (int i = 0; i < _enemyEncounters.Length; i++)
        {
            maxPriority += _enemyEncounters[i].Priority;
        }
        // Integer Random.Range excludes the maximum, so priorities 3 and 1 give rolls 0 to 2 for
        // the first encounter and 3 for the second. If every priority is zero, nothing matches and
        // the default bundle is used.
        int priorityCheck = UnityEngine.Random.Range(0, maxPriority);

        int priorityCounter = 0;
        BaseBundleGeneratorSO enemyGenerator = null;
        for (int i = 0; i < _enemyEncounters.Length; i++)
        {
            EnemyEncounter encounter = _enemyEncounters[i];
            priorityCounter += encounter.Priority;
            if (priorityCheck < priorityCounter)
            {
                enemyGenerator = LoadedAssetsHandler.GetEnemyBundle(encounter.BundleName);
                break;
            }
        }

        EnemyCombatBundle bundle = null;
        if (enemyGenerator != null)
        {
            bundle = enemyGenerator.GetEnemyBundle(_bundleDifficulty, _defaultRoomPrefab);
        }

        if (bundle == null)
        {
            // Copied so the stored default bundle stays undefeated and its entries unchanged.
            bundle = new EnemyCombatBundle(_defaultCombatBundle);
        }

        return bundle;
    }

    public EnemyCombatBundle GetSpecificBossBundle(BossType boss)
    {
        foreach (EnemyEncounter encounter in _enemyEncounters)
        { 
            BaseBundleGeneratorSO enemyBundle = LoadedAssetsHandler.GetEnemyBundle(encounter.BundleName);
            if (enemyBundle != null && enemyBundle != default && boss == enemyBundle.BundleBossType)
            {
                return enemyBundle.GetEnemyBundle(_bundleDifficulty, _defaultRoomPrefab);
            }
        }

        return null;
    }
}

[System.Serializable]
public class EnemyEncounter
{
    [EnemyBundleRef]
    [SerializeField] private string _bundleName = "";

    [SerializeField] private int _priority;

    public string BundleName => _bundleName;
    public int Priority => _priority;
}
