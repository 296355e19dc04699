/*
 * Rolls a chance that rises with the event's IntegerReference value; any other argument fails
 * without rolling.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PercentageByIntegerReference_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/Percentage by IntegerReference", order = 1)]
public class PercentageByIntegerReferenceEffectorCondition : EffectorConditionSO
{
    private const int _maxPercentage = 100;

    [SerializeField, Range(1, _maxPercentage)] private int _baseTriggerPercentage = 5;
    [SerializeField, Range(1, _maxPercentage)] private int _increaseTriggerPercentageByInteger = 10;

    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        IntegerReference integer = args as IntegerReference;
        if(integer == null || integer.Equals(null))
            return false;

        // With the defaults, a value of 2 gives 5 + 10*2 = 25; a value of 10 or more reaches 100
        // and always passes.
        var calculatedPercentage = _baseTriggerPercentage + _increaseTriggerPercentageByInteger*integer.value;
        // The integer Random.Range excludes its upper bound, so the roll runs 0 to 99 and a
        // percentage of 25 passes on 25 of the 100 rolls.
        var randomValue = Random.Range(0, _maxPercentage);
        return randomValue < calculatedPercentage;
    }
}
