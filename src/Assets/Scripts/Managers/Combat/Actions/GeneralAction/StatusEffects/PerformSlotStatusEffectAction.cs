/*
 * Runs a slot status effect's sub-action trigger as a combat action, passing the sender and
 * arguments captured when the action was built. A null effect, or one that equals null, is
 * skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PerformSlotStatusEffectAction : CombatAction
{
    private object _sender;
    private object _args;
    private ISlotStatusEffect _effect;

    public PerformSlotStatusEffectAction(ISlotStatusEffect effect, object sender, object args)
    {
        _effect = effect;
        _sender = sender;
        _args = args;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        if(_effect == null || _effect.Equals(null))
        {
            yield break;
        }

        _effect.OnSubActionTrigger(_sender, _args);
        yield break;
    }
}
