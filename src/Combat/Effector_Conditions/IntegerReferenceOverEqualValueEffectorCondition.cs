/*
 * Passes when the event argument is an IntegerReference whose value is at least compareValue, so
 * with the default of 1 a value of 1 passes and 0 fails.
 */
using UnityEngine;
using UnityEngine.Rendering;

[CreateAssetMenu(fileName = "IntegerReferenceOverEqual_Value_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/IntegerReferenceOverEqualValue", order = 1)]
public class IntegerReferenceOverEqualValueEffectorCondition : EffectorConditionSO
{
    [Header("IntegerReferenceOverEqualValue Data")]
    [SerializeField] private int compareValue = 1;

    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        var integer = args as IntegerReference;
        if (integer == null || integer.Equals(null))
            return false;

        return integer.value >= compareValue;
    }
}
