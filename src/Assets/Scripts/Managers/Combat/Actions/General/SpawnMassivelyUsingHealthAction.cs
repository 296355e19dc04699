/*
 * Turns a caster's current health into spawned enemies. It picks enemies at random from the given
 * list and places each one in free enemy slots, queuing a SpawnEnemyAction sub-action for each
 * enemy that fits. It stops once the spawned enemies' total health reaches the caster's health.
 * The caster then dies if that total covers its health, or otherwise loses exactly that much.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnMassivelyUsingHealthAction : CombatAction
{
    private IUnit _caster;
    private List<EnemySO> _possibleEnemies;
    private bool _givesExperience;

    public SpawnMassivelyUsingHealthAction(IUnit caster, List<EnemySO> possibleEnemies, bool givesExperience)
    {
        _caster = caster;
        _possibleEnemies = possibleEnemies;
        _givesExperience = givesExperience;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        if (_caster == null || _caster.Equals(null))
        {
            yield break;
        }

        if (_possibleEnemies == null || _possibleEnemies.Count <= 0)
        {
            yield break;
        }

        int health = _caster.CurrentHealth;
        int spawnedHealth = 0;
        
        CombatSlot[] slotArray = stats.combatSlots.EnemySlots;
        // slotStatus is a local copy of slot occupancy. The spawns are only queued, so the real
        // slots still look empty here, and each placement must be marked locally to keep later
        // picks from overlapping.
        bool[] slotStatus = new bool[slotArray.Length];
        List<int> slotIndices = new List<int>();
        for(int i = 0; i < slotArray.Length; i++)
        {
            slotStatus[i] = slotArray[i].HasUnit;

            if(!slotStatus[i])
            {
                slotIndices.Add(i);
            }
        }

        while (slotIndices.Count > 0 && _possibleEnemies.Count > 0)
        {
            int enemyIndex = Random.Range(0, _possibleEnemies.Count);
            EnemySO enemy = _possibleEnemies[enemyIndex];
            // Removing the picked entry changes the caller's list, and it also ends the loop once
            // the list is empty, even when some enemies find no room.
            _possibleEnemies.RemoveAt(enemyIndex);

            int enemySize = enemy.size;
            int availableSlot;
            if (enemySize == 1)
            {
                enemyIndex = Random.Range(0, slotIndices.Count);
                availableSlot = slotIndices[enemyIndex];
            }
            else
            {
                availableSlot = GetSlotForBigSize(slotStatus, enemySize);
            }

            if(availableSlot != -1)
            {
                for(int i = 0; i < enemySize; i++)
                {
                    slotIndices.Remove(availableSlot + i);
                    slotStatus[availableSlot + i] = true;
                }
                spawnedHealth += enemy.health;

                CombatManager.Instance.AddSubAction(new SpawnEnemyAction(enemy, availableSlot, _givesExperience, false, SpawnType.Basic));
                if(spawnedHealth >= health)
                {
                    break;
                }
            }
        }

        // Example: with 10 health, enemies worth 4 and 3 total 7, so health is set to 3; a third
        // worth 5 would bring the total to 12 and the caster dies. If nothing spawned, the caster
        // is untouched.
        if (spawnedHealth > 0)
        {
            if (spawnedHealth >= health)
            {
                _caster.DirectDeath(null);
            }
            else
            {
                _caster.SetHealthTo(health - spawnedHealth);
            }
        }

        yield break;
    }

    /// <summary>
    /// Scans from the last slot backwards, counting consecutive free slots, and returns the index
    /// where the run first reaches size, which is the lowest slot of that run. Example: free,
    /// taken, free, free with size 2 returns 2, covering slots 2 and 3.
    /// </summary>
    private int GetSlotForBigSize(bool[] slots, int size)
    {
        int succesiveFree = 0;
        for(int i = slots.Length - 1; i >= 0; i--)
        {
            if (slots[i])
            {
                succesiveFree = 0;
            }
            else
            {
                succesiveFree++;
                if(succesiveFree == size)
                {
                    return i;
                }
            }
        }
        return -1;
    }
}
