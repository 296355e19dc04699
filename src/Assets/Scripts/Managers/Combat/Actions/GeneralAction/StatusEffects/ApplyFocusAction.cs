/*
 * Gives a Focused status effect to one unit on the field, found by ID among the characters or the
 * enemies. The effect is filled with its info from statusEffectDataBase before it is applied; a
 * missing or dead unit gets nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ApplyFocusAction : CombatAction
{
    private int _toID;
    private bool _toCharacter;
    public ApplyFocusAction(int toID, bool toCharacter)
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

        if(unit != null && unit.IsAlive)
        {
            Focused_StatusEffect focusEffect = new Focused_StatusEffect(0);
            // If the effect type is not in the database, TryGetValue leaves focusInfo null, and
            // that null is passed on.
            stats.statusEffectDataBase.TryGetValue(focusEffect.EffectType, out StatusEffectInfoSO focusInfo);
            focusEffect.SetEffectInformation(focusInfo);
            unit.ApplyStatusEffect(focusEffect, 0);
        }

        yield return null;
    }
}
