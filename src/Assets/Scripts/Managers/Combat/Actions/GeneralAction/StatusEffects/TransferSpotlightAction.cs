/*
 * Applies a new Spotlight status effect to the unit with the given ID, looked up among the
 * characters or the enemies on the field, after filling it with its info from
 * statusEffectDataBase. This code does not remove Spotlight from any other unit, and a missing or
 * dead target gets nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransferSpotlightAction : CombatAction
{
    private int _toID;
    private bool _toCharacter;
    public TransferSpotlightAction(int toID, bool toCharacter)
    {
        _toID = toID;
        _toCharacter = toCharacter;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        IUnit unit;
        if (_toCharacter)
        {
            unit = stats.TryGetCharacterOnField(_toID);
        }
        else
        {
            unit = stats.TryGetEnemyOnField(_toID);
        }

        if (unit != null && unit.IsAlive)
        {
            Spotlight_StatusEffect spotlightEffect = new Spotlight_StatusEffect();
            stats.statusEffectDataBase.TryGetValue(spotlightEffect.EffectType, out StatusEffectInfoSO spotlightInfo);
            spotlightEffect.SetEffectInformation(spotlightInfo);
            unit.ApplyStatusEffect(spotlightEffect, 0);
        }

        

        yield return null;
    }
}
