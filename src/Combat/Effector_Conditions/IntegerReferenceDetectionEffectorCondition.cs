/*
 * Passes whenever the event argument is an IntegerReference, whatever its value, and fails for
 * null or any other type; the effector is ignored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IntegerReferenceDetection_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/IntegerReferenceDetection", order = 1)]
public class IntegerReferenceDetectionEffectorCondition : EffectorConditionSO
{
    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        var integer = args as IntegerReference;
        if (integer == null || integer.Equals(null))
            return false;

        return true;
    }
}
