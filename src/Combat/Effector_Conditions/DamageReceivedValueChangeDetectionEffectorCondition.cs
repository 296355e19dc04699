/*
 * Passes only when the event argument is a DamageReceivedValueChangeException and, if
 * _onlyDirectDamage is set, only when that damage is flagged as direct.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DamageReceivedValueChangeDetection_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/DamageReceivedValueChange Detection", order = 1)]
public class DamageReceivedValueChangeDetectionEffectorCondition : EffectorConditionSO
{
    [Header("Damage Data")]
    [SerializeField] private bool _onlyDirectDamage = false;

    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        var valueChange = args as DamageReceivedValueChangeException;
        if (valueChange == null || valueChange.Equals(null))
            return false;

        // With _onlyDirectDamage left off, indirect damage events pass as well.
        if (_onlyDirectDamage && !valueChange.directDamage)
            return false;

        return true;
    }
}
