/*
 * Sets the shared BooleanReference to true when CombatStats counts at least one status effect
 * reduction block source.
 */
using UnityEngine;

public class CheckHasStatusFieldReductionBlockIAction : IImmediateAction
{
    BooleanReference _result;

    public CheckHasStatusFieldReductionBlockIAction(BooleanReference result)
    {
        _result = result;
    }

    public void Execute(CombatStats stats)
    {
        _result.value = stats.StatusEffectReductionBlockSources > 0;
    }
}
