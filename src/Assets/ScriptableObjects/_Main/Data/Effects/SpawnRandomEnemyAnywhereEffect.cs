/*
 * For each count in entryVariable, picks one enemy uniformly from the configured array and queues
 * its spawn with slot -1 and no fallback.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnRandomEnemyAnywhere_NEW_NoExp_Effect", menuName = "ScriptableObjects/Data/Effects/Spawn Random Enemy Anywhere", order = 1)]
public class SpawnRandomEnemyAnywhereEffect : EffectSO
{
    [SerializeField] private SpawnType _spawnType = SpawnType.Basic;
    [SerializeField] private EnemySO[] _enemies;
    [SerializeField] private bool _givesExperience;
    
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        // A null or empty array fails with exit 0 before anything is queued.
        if (_enemies == null || _enemies.Length == 0)
        {
            exitAmount = 0;
            return false;
        }
        for (int i = 0; i < entryVariable; i++)
        {
            // Rolled once per spawn, so an entry of 3 can queue the same enemy more than once.
            var randomIndex = Random.Range(0, _enemies.Length);
            CombatManager.Instance.AddSubAction(new SpawnEnemyAction(_enemies[randomIndex], -1, _givesExperience, false, _spawnType));
        }

        // The requested count, not the number that spawn successfully.
        exitAmount = entryVariable;
        
        return true;
    }
}
