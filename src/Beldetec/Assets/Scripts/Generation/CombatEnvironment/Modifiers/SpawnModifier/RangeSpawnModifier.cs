/*
 * Picks a point with each axis drawn separately between the minimum and maximum corners. The int
 * Range overload excludes the max, so min (0,0,0) and max (3,1,0) give x from 0 to 2, y 0 and z 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Range_SpawnM", menuName = "ScriptableObjects/Generation/CombatEnvironment/Modifiers/RangeSpawn", order = 1)]
public class RangeSpawnModifier : BaseSpawnModifier
{
    public Vector3Int minimumSpawnPoint;
    public Vector3Int maximumSpawnPoint;

    public override Vector3 GetLocalSpawnPoint()
    {
        Vector3 spawnPoint = new Vector3();

        spawnPoint.x = UnityEngine.Random.Range(minimumSpawnPoint.x, maximumSpawnPoint.x);
        spawnPoint.y = UnityEngine.Random.Range(minimumSpawnPoint.y, maximumSpawnPoint.y);
        spawnPoint.z = UnityEngine.Random.Range(minimumSpawnPoint.z, maximumSpawnPoint.z);

        return spawnPoint;
    }
}
