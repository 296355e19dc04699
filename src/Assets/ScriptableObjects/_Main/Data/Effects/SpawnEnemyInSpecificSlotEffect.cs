/*
 * Queues a single spawn of the configured enemy at a fixed slot chosen in the inspector, ignoring
 * targets and entryVariable.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnEnemyInSpecificSlot_Effect", menuName = "ScriptableObjects/Data/Effects/Spawn Enemy In Specific Slot", order = 1)]
public class SpawnEnemyInSpecificSlotEffect : EffectSO
{
    [SerializeField] private SpawnType _spawnType = SpawnType.Basic;
    public EnemySO enemy;
    /// <summary>
    /// The inspector limits the slot to 0 through 4.
    /// </summary>
    [Range(0,4)]
    public int spawnSlot = 2;
    public bool givesExperience;
    public bool trySpawnAnywhereIfFail;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        CombatManager.Instance.AddSubAction(new SpawnEnemyAction(enemy, spawnSlot, givesExperience, trySpawnAnywhereIfFail, _spawnType));

        // Always 1 and always success, because the spawn only runs later as a sub-action.
        exitAmount = 1;
        
        return true;
    }
}
