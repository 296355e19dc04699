/*
 * Passes at random with a triggerPercentage percent chance; the default of 100 always passes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Percentage_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/ByPercentage", order = 1)]
public class PercentageEffectorCondition : EffectorConditionSO
{
    private const int _maxPercentage = 100;

    [Range(1, _maxPercentage)] public int triggerPercentage = _maxPercentage;

    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        // The integer roll runs 0 to 99, so a setting of 1 passes only on a roll of 0.
        var randomValue = Random.Range(0, _maxPercentage);
        return randomValue < triggerPercentage;
    }
}
