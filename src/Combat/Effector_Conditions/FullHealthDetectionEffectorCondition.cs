/*
 * Compares the effector's current health with its maximum and passes on full health, or on
 * anything below full when checkFullHealth is false.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HasFullHealth_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/Full Health Detection", order = 1)]
public class FullHealthDetectionEffectorCondition : EffectorConditionSO
{
    public bool checkFullHealth = true;

    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        // The >= means health above the maximum also counts as full.
        var hasFullHealth = effector.CurrentHealth >= effector.MaximumHealth;
        if(!checkFullHealth)
            return !hasFullHealth;
        return hasFullHealth;
    }
}
