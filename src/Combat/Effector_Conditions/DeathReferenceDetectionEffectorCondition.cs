/*
 * Passes when the event argument is a DeathReference; if _useWithering is set, the death's
 * withering flag must also equal _witheringDeath.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DeathReference_new_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/Death Reference", order = 1)]
public class DeathReferenceDetectionEffectorCondition : EffectorConditionSO
{
    [Header("Death Reference Data")]
    [SerializeField] private bool _useWithering = false;
    /// <summary>
    /// Read only when _useWithering is true: true then requires a withering death, false requires a
    /// non-withering one.
    /// </summary>
    [SerializeField] private bool _witheringDeath = false;

    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        var deathChanged = args as DeathReference;
        if (deathChanged == null || deathChanged.Equals(null))
            return false;

        if (_useWithering && deathChanged.witheringDeath != _witheringDeath)
            return false;

        return true;
    }
}
