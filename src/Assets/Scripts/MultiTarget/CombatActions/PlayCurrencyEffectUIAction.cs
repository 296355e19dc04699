/*
 * UI action that shows a currency amount at a unit, chosen by the character flag: a character ID
 * goes to TryShowCurrencyFromCharacter and an enemy ID to TryShowCurrencyFromEnemy. The queue
 * waits for the display; CalculateCurrencyModifierIAction queues one with a negative amount for
 * lost currency.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayCurrencyEffectUIAction : CombatAction
{
    private int _unitID;
    private bool _isUnitCharacter;
    private int _currencyAmount;
    private bool _isMultiplier;

    public PlayCurrencyEffectUIAction(int unitID, bool isUnitCharacter, int currencyAmount, bool isMultiplier)
    {
        _unitID = unitID;
        _isUnitCharacter = isUnitCharacter;
        _currencyAmount = currencyAmount;
        _isMultiplier = isMultiplier;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        if (_isUnitCharacter)
        {
            yield return stats.combatUI.TryShowCurrencyFromCharacter(_unitID, _currencyAmount, _isMultiplier);
        }
        else
        {
            yield return stats.combatUI.TryShowCurrencyFromEnemy(_unitID, _currencyAmount, _isMultiplier);
        }
    }
}
