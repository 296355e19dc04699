/*
 * Queues one enemy spawn sub-action per target, placing each at that target's slot ID shifted by
 * the entry value, and reports the target count as the exit amount.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnEnemyInSlotFromEntry_Effect", menuName = "ScriptableObjects/Data/Effects/SpawnEnemyInSlotFromEntry_Effect", order = 1)]
public class SpawnEnemyInSlotFromEntryEffect : EffectSO
{
    [SerializeField] private SpawnType _spawnType = SpawnType.Basic;
    public EnemySO enemy;
    public bool givesExperience;
    public bool trySpawnAnywhereIfFail;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        int spawnSlot;
        
        // Walks the targets from last to first, so the sub-actions are added in reverse target
        // order.
        for (int i = targets.Length - 1; i >= 0; i--)
        {
            // Entry 1 with target slot 2 gives slot 3, and entry 0 spawns at the target's own
            // slot.
            spawnSlot = entryVariable + targets[i].SlotID;
            CombatManager.Instance.AddSubAction(new SpawnEnemyAction(enemy, spawnSlot, givesExperience, trySpawnAnywhereIfFail, _spawnType));
        }

        // Counts queued spawns, not successful ones, so empty targets give 0.
        exitAmount = targets.Length;
        
        return true;
    }
}
