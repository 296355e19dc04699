/*
 * Decides liveness either from current health being above zero or from the effector's own IsAlive
 * flag, as chosen by checkByCurrentHealth; the event argument is unused.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IsAlive_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/IsAlive", order = 1)]
public class IsAliveEffectorCondition : EffectorConditionSO
{
    [SerializeField] private bool checkByCurrentHealth;

    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        return checkByCurrentHealth
            ? effector.CurrentHealth > 0
            : effector.IsAlive;
    }
}
