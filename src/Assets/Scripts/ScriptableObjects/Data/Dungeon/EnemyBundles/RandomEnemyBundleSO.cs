/*
 * Generates a combat bundle from one randomly chosen group of enemy names and places those enemies
 * in random order across the five-slot grid. GetEnemyBundle starts at a random group and, on
 * failure, tries each later group and then each earlier one, so every group gets one try before it
 * returns null. TryGenerateBundle loads the enemies, stops at the first one that no longer fits,
 * and shuffles them with one empty marker per free slot to assign slots.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_EnemyBundle", menuName = "ScriptableObjects/Data/EnemyBundles/From Random Group", order = 1)]
public class RandomEnemyBundleSO : BaseBundleGeneratorSO
{
    [Header("Enemy Bundles")]
    [SerializeField] private RandomEnemyGroup[] _enemyBundles;

    public override EnemyCombatBundle GetEnemyBundle(BundleDifficulty bundleDifficulty, string roomPrefabName)
    {
        if (_enemyBundles == null || _enemyBundles.Length == 0)
        {
            Debug.LogError("EnemyBundles is empty");
            return null;
        }

        EnemyCombatBundle combatBundle;
        int index = UnityEngine.Random.Range(0, _enemyBundles.Length);
        // A custom room prefab set on this asset overrides the one the caller passes in.
        string roomPrefab = _usesCustomRoomPrefab ? _customRoomPrefab : roomPrefabName;
        if (TryGenerateBundle(index, bundleDifficulty, roomPrefab, out combatBundle))
        {
            return combatBundle;
        }

        for (int i = index + 1; i < _enemyBundles.Length; i++)
        {
            if (TryGenerateBundle(i, bundleDifficulty, roomPrefab, out combatBundle))
            {
                return combatBundle;
            }
        }

        for (int i = 0; i < index; i++)
        {
            if (TryGenerateBundle(i, bundleDifficulty, roomPrefab, out combatBundle))
            {
                return combatBundle;
            }
        }

        Debug.LogError("No good bundle found.");
        return null;
    }

    private bool TryGenerateBundle(int index, BundleDifficulty bundleDifficulty, string roomPrefabName, out EnemyCombatBundle combatBundle)
    {
        combatBundle = null;
        RandomEnemyGroup group = _enemyBundles[index];
        if (group == null || group.EnemyNames == null || group.EnemyNames.Length == 0)
        {
            return false;
        }

        List<EnemySO> enemies = new List<EnemySO>();
        EnemySO enemy;
        int attackGrid = SLOTCOUNT;
        int validEnemies = 0;
        foreach (string enemyName in group.EnemyNames)
        {
            enemy = LoadedAssetsHandler.GetEnemy(enemyName);
            if (enemy == null)
            {
                Debug.LogError(enemyName + " is not on Resources folder");
            }
            else
            {
                // Stops at the first enemy that doesn't fit the space left, so later enemies in
                // the list are skipped even if they are smaller.
                if (enemy.size > attackGrid)
                {
                    break;
                }

                enemies.Add(enemy);
                attackGrid -= enemy.size;
                validEnemies++;
            }
        }

        if (validEnemies == 0)
        {
            return false;
        }

        // Each free slot becomes a null entry, so the shuffle below spreads gaps between the
        // enemies.
        if (attackGrid > 0)
        {
            for (int i = 0; i < attackGrid; i++)
            {
                enemies.Add(null);
            }
        }

        EnemyBundleData[] bundleList = new EnemyBundleData[validEnemies];
        int bundleIndex = 0;
        int combatSlot = 0;
        // Draws entries in random order. A null moves on one slot, and an enemy takes the current
        // slot and moves on by its size. For example, sizes 2 and 1 leave two nulls, and drawing
        // null, size 2, null, size 1 puts them at slots 1 and 4.
        while (enemies.Count > 0)
        {
            int enemyIndex = Random.Range(0, enemies.Count);
            enemy = enemies[enemyIndex];
            enemies.RemoveAt(enemyIndex);
            if (enemy == null)
            {
                combatSlot++;
            }
            else
            {
                bundleList[bundleIndex] = new EnemyBundleData(enemy, combatSlot);
                bundleIndex++;
                combatSlot += enemy.size;
            }
        }

        string specialEnvt = _usesSpecialEnvironment ? _specialCombatEnvironment : "";
        string dialogueEventReference = _usesDialogueEvent ? _preCombatDialogueEventReference : "";
        combatBundle = new EnemyCombatBundle(bundleList, dialogueEventReference, _musicEventReference, _roarReference, _bossType, bundleDifficulty, specialEnvt, roomPrefabName, _bundleSignType);
        return true;
    }
}

[System.Serializable]
public class RandomEnemyGroup
{
    [EnemyRef]
    [SerializeField] private string[] _enemyNames;

    public string[] EnemyNames => _enemyNames; 
}
