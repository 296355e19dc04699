/*
 * Shows the shield reaction on a character or enemy slot through TryShieldUnit, passing the shield
 * damage amount. An empty sound path skips the FMOD call. The UI step runs either way, and the
 * action finishes within the same frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayShieldEffectUIAction : CombatAction
{
    private string _effectSound;
    private int _slotID;
    private bool _isSlotCharacter;
    private int _shieldDamage;
    public PlayShieldEffectUIAction(string effectSound, int slotID, bool isSlotCharacter, int shieldDamage)
    {
        _effectSound = effectSound;
        _slotID = slotID;
        _isSlotCharacter = isSlotCharacter;
        _shieldDamage = shieldDamage;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        if(_effectSound != "")
        {
            FMODUnity.RuntimeManager.CreateInstance(_effectSound);
        }
        stats.combatUI.TryShieldUnit(_isSlotCharacter, _slotID, _shieldDamage);


        yield break;
    }
}
