/*
 * Picks one enemy at random from the configured array and queues its spawn at the slot chosen in
 * the inspector, passing the fallback flag through to the spawn action.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnRandomEnemyInSpecificSlot_new_Effect", menuName = "ScriptableObjects/Data/Effects/Spawn Random Enemy In Specific Slot", order = 1)]
public class SpawnRandomEnemyInSpecificSlotEffect : EffectSO
{
    [SerializeField] private SpawnType _spawnType = SpawnType.Basic;
    [SerializeField] private EnemySO[] _enemies;
    [Range(0,4)]
    public int spawnSlot = 2;
    public bool givesExperience;
    public bool trySpawnAnywhereIfFail;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        // A null or empty array gives exit 0 and failure, and nothing is queued.
        if (_enemies == null || _enemies.Length == 0)
        {
            exitAmount = 0;
            return false;
        }
        // Integer Random.Range excludes the length, so every index from 0 to Length - 1 is
        // possible.
        var randomIndex = Random.Range(0, _enemies.Length);
        CombatManager.Instance.AddSubAction(new SpawnEnemyAction(_enemies[randomIndex], spawnSlot, givesExperience, trySpawnAnywhereIfFail, _spawnType));

        // Always 1 once the spawn is queued, whatever its later outcome.
        exitAmount = 1;
        
        return true;
    }
}
