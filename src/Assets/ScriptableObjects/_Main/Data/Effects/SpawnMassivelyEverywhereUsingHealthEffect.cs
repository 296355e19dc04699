/*
 * Hands the caster and a copy of the enemy pool to a queued SpawnMassivelyUsingHealthAction, which
 * does the actual spawning later. The exit amount stays 0 even on success.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnMassively_UsingHealth_new_Effect", menuName = "ScriptableObjects/Data/Effects/Spawn Massively Everywhere Using Health", order = 1)]
public class SpawnMassivelyEverywhereUsingHealthEffect : EffectSO
{
    [SerializeField] private EnemySO[] _possibleEnemies;
    [SerializeField] private bool _givesExperience;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        // An empty pool fails immediately without queuing anything.
        if (_possibleEnemies.Length == 0)
        {
            return false;
        }
        
        // A new list is built, so the action gets its own list rather than the serialized array.
        List<EnemySO> possibleEnemies = new List<EnemySO>(_possibleEnemies);

        CombatManager.Instance.AddSubAction(new SpawnMassivelyUsingHealthAction(caster, possibleEnemies, _givesExperience));

        return true;
    }
}
