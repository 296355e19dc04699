/*
 * Queues one enemy spawn sub-action on the combat manager for each point of the entry value,
 * passing slot -1 and false for the fourth argument.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnEnemyAnywhere_Effect", menuName = "ScriptableObjects/Data/Effects/SpawnEnemyAnywhere_Effect", order = 1)]
public class SpawnEnemyAnywhereEffect : EffectSO
{
    [SerializeField] private SpawnType _spawnType = SpawnType.Basic;
    public EnemySO enemy;
    public bool givesExperience;
    
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        for (int i = 0; i < entryVariable; i++)
        {
            CombatManager.Instance.AddSubAction(new SpawnEnemyAction(enemy, -1, givesExperience, false, _spawnType));
        }
        
        // Spawns are only queued here, so the exit echoes the request: an entry of 3 gives 3, and
        // a negative entry queues nothing yet still exits negative.
        exitAmount = entryVariable;

        return true;
    }
}
