/*
 * Runs a status effect's sub-action trigger as a combat action, passing the sender, arguments and
 * state-check flag captured at construction. A null effect, or one that equals null, is skipped
 * before the call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PerformStatusEffectAction : CombatAction
{
    private object _sender;
    private object _args;
    private IStatusEffect _effect;
    private bool _stateCheck;

    public PerformStatusEffectAction(IStatusEffect effect, object sender, object args, bool stateCheck)
    {
        _effect = effect;
        _sender = sender;
        _args = args;
        _stateCheck = stateCheck;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        if(_effect == null || _effect.Equals(null))
        {
            yield break;
        }

        _effect.OnSubActionTrigger(_sender, _args, _stateCheck);
        yield break;
    }
}
