/*
 * Queued action that passes the fade direction flag and duration to the combat UI's TriggerFade,
 * keeping the action queue waiting until that coroutine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeScreenUIAction : CombatAction
{
    bool _fadeToBlack;
    float _fadeTime;
    public FadeScreenUIAction(bool fadeToBlack, float fadeTime)
    {
        _fadeToBlack = fadeToBlack;
        _fadeTime = fadeTime;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TriggerFade(_fadeToBlack, _fadeTime);
    }
}
