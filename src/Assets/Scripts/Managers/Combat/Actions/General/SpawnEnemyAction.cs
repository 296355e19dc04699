/*
 * Spawns an enemy when the action runs, using the same slot search as the character spawn but with
 * the enemy's size, so a multi-slot enemy needs room for every slot it covers. The slot comes from
 * the preferred index, or is random when the index is negative. It is also random when the
 * preferred index does not fit and _trySpawnAnyways is set. With no fit, nothing is added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnEnemyAction : CombatAction
{
    private int _preferredSlot;
    private EnemySO _enemy;
    private bool _givesExperience;
    private bool _trySpawnAnyways;
    private SpawnType _spawnType;

    public SpawnEnemyAction(EnemySO enemy, int preferredSlot, bool givesExperience, bool trySpawnAnyways, SpawnType spawnType)
    {
        _preferredSlot = preferredSlot;
        _givesExperience = givesExperience;
        _enemy = enemy;
        _trySpawnAnyways = trySpawnAnyways;
        _spawnType = spawnType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        int validSlot = -1;
        if(_preferredSlot >= 0)
        {
            validSlot = stats.combatSlots.GetEnemyFitSlot(_preferredSlot, _enemy.size);
            if(validSlot == -1 && _trySpawnAnyways)
            {
                validSlot = GetRandomSlot(stats);
            }
        }
        else
        {
            validSlot = GetRandomSlot(stats);
        }

        if (validSlot != -1)
        {
            stats.AddNewEnemy(_enemy, validSlot, _givesExperience, _spawnType);
        }

        yield return null;
    }

    /// <summary>
    /// Tries every enemy slot index once in random order and returns the first value
    /// GetEnemyFitSlot gives other than -1. It returns -1 if the enemy fits nowhere.
    /// </summary>
    private int GetRandomSlot(CombatStats stats)
    {
        int validSlot = -1;
        List<int> slotList = new List<int>();
        for (int i = 0; i < stats.combatSlots.EnemySlots.Length; i++)
        {
            slotList.Add(i);
        }

        while(slotList.Count > 0)
        {
            int randomIndex = Random.Range(0, slotList.Count);
            int randomSlot = slotList[randomIndex];
            slotList.RemoveAt(randomIndex);

            validSlot = stats.combatSlots.GetEnemyFitSlot(randomSlot, _enemy.size);
            if(validSlot != -1)
            {
                break;
            }
        }

        return validSlot;
    }
}
