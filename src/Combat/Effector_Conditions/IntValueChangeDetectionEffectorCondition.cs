/*
 * Passes for any event argument that is an IntValueChangeException and fails for anything else,
 * including null; the effector is not consulted.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IntValueChangeDetection_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/IntValueChange Detection", order = 1)]
public class IntValueChangeDetectionEffectorCondition : EffectorConditionSO
{
    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        var valueChange = args as IntValueChangeException;
        if (valueChange == null || valueChange.Equals(null))
            return false;

        return true;
    }
}
