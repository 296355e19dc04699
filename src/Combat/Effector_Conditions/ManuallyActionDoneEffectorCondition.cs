/*
 * Compares this turn's manual-swap flag and manual-ability flag each against _resultShouldBe, then
 * combines the two results according to the mode flags.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ManuallyActionDone_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/Manually Action Done", order = 1)]
public class ManuallyActionDoneEffectorCondition : EffectorConditionSO
{
    [SerializeField] private bool _resultShouldBe;
    [SerializeField] private bool _justCheckAbility = false;
    [SerializeField] private bool _justCheckSwap = false;
    [SerializeField] private bool _bothActive = false;

    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        var swapResult = _resultShouldBe == effector.HasManuallySwappedThisTurn;
        var usedResult = _resultShouldBe == effector.HasManuallyUsedAbilityThisTurn;

        // Mode priority is _bothActive, then _justCheckAbility, then _justCheckSwap; with none
        // set, either match passes. For example, expecting true after only a swap passes.
        if(_bothActive)
            return swapResult && usedResult;
        if (_justCheckAbility)
            return usedResult;
        if (_justCheckSwap)
            return swapResult;
        return swapResult || usedResult;
    }
}
