/*
 * Inspector entry that names an enemy and gives an enemy slot index.
 */
using UnityEngine;

[System.Serializable]
public struct SpecificEnemyInfo
{
    [EnemyRef] public string enemyName;
    public int enemySlot;
}
