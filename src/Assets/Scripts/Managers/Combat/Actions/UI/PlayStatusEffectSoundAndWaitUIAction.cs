/*
 * Plays a one-shot FMOD sound, then waits frame by frame, subtracting Time.deltaTime, until _delay
 * seconds have passed. An empty sound path ends the action at once, with no wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayStatusEffectSoundAndWaitUIAction : CombatAction
{
    private string _effectSound;
    private float _delay;

    public PlayStatusEffectSoundAndWaitUIAction(string effectSound, float delay)
    {
        _effectSound = effectSound;
        _delay = delay;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        if (_effectSound == "")
    {
            yield break;
        }

        FMODUnity.RuntimeManager.PlayOneShot(_effectSound);
        while (_delay > 0)
        {
            yield return null;
            _delay -= Time.deltaTime;
        }
    }
}
