// Decides when a boxed enemy comes back to the field: the calls on which it tries to unbox,
// and whether it may unbox then (how many enemies may still be alive on the field).
using UnityEngine;

[CreateAssetMenu(fileName = "new_UnboxEnemyHandler", menuName = "ScriptableObjects/Data/Unbox Enemy Handler", order = 1)]
public class UnboxEnemyHandlerSO : ScriptableObject
{
    [Header("Unbox Triggers")]
    [SerializeField] private TriggerCalls[] _unboxTriggers = new TriggerCalls[] { TriggerCalls.TimelineEndReached };

    [Header("Unbox Conditions")]
    //Unbox only when at most this many enemies are alive on the field, -1 for any amount
    [SerializeField] private int _maximumEnemiesOnField = -1;

    public TriggerCalls[] UnboxTriggers
    {
        get { return _unboxTriggers ?? new TriggerCalls[0]; }
    }

    public bool CanBeUnboxed(CombatStats stats)
    {
        if (_maximumEnemiesOnField < 0)
            return true;

        int enemiesAlive = 0;
        foreach (EnemyCombat enemy in stats.EnemiesOnField.Values)
        {
            if (enemy.IsAlive)
                enemiesAlive++;
        }

        return enemiesAlive <= _maximumEnemiesOnField;
    }
}
