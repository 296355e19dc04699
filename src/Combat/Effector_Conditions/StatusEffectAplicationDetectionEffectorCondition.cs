/*
 * Passes when the event argument is a StatusEffectApplication that, depending on
 * _detectByPositiveness, either matches the configured positiveness or has a type listed in
 * _statusEffectChecks.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StatusEffectAplicationDetection_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/StatusEffectAplicationDetection", order = 1)]
public class StatusEffectAplicationDetectionEffectorCondition : EffectorConditionSO
{
    [SerializeField] private bool _detectByPositiveness;
    [SerializeField] private bool _positiveCheck;
    [SerializeField] private StatusEffectType[] _statusEffectChecks;

    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        var statusEffectApplication = args as StatusEffectApplication;
        if (statusEffectApplication == null || statusEffectApplication.Equals(null))
            return false;

        // In positiveness mode the type list is ignored entirely.
        if (_detectByPositiveness)
            return _positiveCheck == statusEffectApplication.isStatusPositive;

        // The first matching type returns true; an empty list fails every application.
        foreach (var statusEffect in _statusEffectChecks)
        {
            if (statusEffect == statusEffectApplication.statusEffectType)
                return true;
        }

        return false;
    }
}
