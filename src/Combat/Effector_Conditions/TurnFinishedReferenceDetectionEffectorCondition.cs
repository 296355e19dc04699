/*
 * Passes when the event argument is a TurnFinishedReference; with _useManuallySwapped set, the
 * turn's manual-swap flag must also equal _hasManuallySwappedComparition.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TurnFinishedReferenceDetection_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/Turn Finished Reference Detection", order = 1)]
public class TurnFinishedReferenceDetectionEffectorCondition : EffectorConditionSO
{
    [Header("Turn Finished Data")]
    [SerializeField] private bool _useManuallySwapped = false;
    /// <summary>
    /// Read only when _useManuallySwapped is true: true then requires a turn with a manual swap,
    /// false a turn without one.
    /// </summary>
    [SerializeField] private bool _hasManuallySwappedComparition = false;

    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        var turnFinish = args as TurnFinishedReference;
        if (turnFinish == null || turnFinish.Equals(null))
            return false;

        if (_useManuallySwapped && turnFinish.hasManuallySwappedThisTurn != _hasManuallySwappedComparition)
            return false;

        return true;
    }
}
