/*
 * Generates a combat bundle from one group of enemies with fixed slots, searching the groups the
 * same way as the random-group generator: a random start, then a wrap-around. TryGenerateBundle
 * loads each named enemy and drops it if it would leave the five-slot grid or overlap an enemy
 * already placed. The rest keep their set slots, in list order. A group succeeds when at least one
 * enemy is placed.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_EnemyBundle", menuName = "ScriptableObjects/Data/EnemyBundles/Random from Specific", order = 1)]
public class SpecificEnemyBundleSO : BaseBundleGeneratorSO
{
    [Header("Enemy Bundles")]
    [SerializeField] private SpecificEnemyGroup[] _enemyBundles;

    public override EnemyCombatBundle GetEnemyBundle(BundleDifficulty bundleDifficulty, string roomPrefabName)
    {
        if (_enemyBundles == null || _enemyBundles.Length == 0)
        {
            Debug.LogError("EnemyBundles is empty");
            return null;
        }

        EnemyCombatBundle combatBundle;
        int index = UnityEngine.Random.Range(0, _enemyBundles.Length);
        // A custom room prefab on this asset overrides the one the caller passes in.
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
        SpecificEnemyGroup group = _enemyBundles[index];
        if (group == null || group.EnemyGroup == null || group.EnemyGroup.Length == 0)
        {
            return false;
        }

        List<EnemyBundleData> enemies = new List<EnemyBundleData>();
        // Grid cell values are -1 for free, an index into enemies for an enemy's first cell, and
        // -2 for the other cells a larger enemy covers.
        int[] grid = Helpers.Populate(new int[SLOTCOUNT], -1);
        EnemySO enemy;
        int enemySlot;
        int enemySlotSize;
        foreach (SpecificEnemyInfo enemyInfo in group.EnemyGroup)
        {
            enemy = LoadedAssetsHandler.GetEnemy(enemyInfo.enemyName);
            enemySlot = enemyInfo.enemySlot;
            // A missing enemy is logged and skipped, and the group can still succeed with the
            // others.
            if (enemy == null)
            {
                Debug.LogError(enemyInfo.enemyName + " is not on Resources folder");
            }
            else
            {
                enemySlotSize = enemy.size;
                // Rejects spans off the grid. For example, a size 2 enemy at slot 4 would end at
                // slot 5, past the last index 4, so it is skipped.
                if (enemySlot < 0 || enemySlot + enemySlotSize - 1 >= SLOTCOUNT)
                {
                    continue;
                }

                // Any filled cell in the span rejects the enemy, so earlier entries in the group
                // win overlaps.
                bool slotIsOccupied = false;
                for (int i = 0; i < enemySlotSize; i++)
                {
                    if (grid[enemySlot + i] != -1)
                    {
                        slotIsOccupied = true;
                        break;
                    }
                }

                if (!slotIsOccupied)
                {
                    grid[enemySlot] = enemies.Count;
                    for (int i = enemySlot + 1; i < enemySlot + enemySlotSize; i++)
                    {
                        grid[i] = -2;
                    }

                    enemies.Add(new EnemyBundleData(enemy, enemySlot));
                }
            }
        }

        // Returning false lets GetEnemyBundle move on to the next group.
        if (enemies.Count == 0)
        {
            return false;
        }

        string specialEnvt = _usesSpecialEnvironment ? _specialCombatEnvironment : "";
        string dialogueEventReference = _usesDialogueEvent ? _preCombatDialogueEventReference : "";
        combatBundle = new EnemyCombatBundle(enemies.ToArray(), dialogueEventReference, _musicEventReference, _roarReference, _bossType, bundleDifficulty, specialEnvt, roomPrefabName, _bundleSignType);
        return true;
    }
}

[System.Serializable]
public class SpecificEnemyGroup
{
    [SerializeField] private SpecificEnemyInfo[] _enemyGroup;

    public SpecificEnemyInfo[] EnemyGroup => _enemyGroup; 
}
