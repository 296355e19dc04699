/*
 * Compares the effector's maximum health to healthThreshold with strict inequalities, so a maximum
 * exactly equal to the threshold fails in both the under mode and the over mode.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MaxHealthThreshold_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/MaxHealth Threshold", order = 1)]
public class MaxHealthThresholdEffectorCondition : EffectorConditionSO
{
    [Min(1)]
    public int healthThreshold = 1;
    public bool healthUnderThreshold = true;

    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        var maximumHealth = effector.MaximumHealth;
        if(!healthUnderThreshold)
            return maximumHealth > healthThreshold;
        return maximumHealth < healthThreshold;
    }
}
