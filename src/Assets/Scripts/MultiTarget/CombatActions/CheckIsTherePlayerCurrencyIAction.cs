/*
 * Sets the shared BooleanReference to true only when the player holds more than zero currency.
 */
using UnityEngine;

public class CheckIsTherePlayerCurrencyIAction : IImmediateAction
{
    BooleanReference _result;

    public CheckIsTherePlayerCurrencyIAction(BooleanReference result)
    {
        _result = result;
    }

    public void Execute(CombatStats stats)
    {
        _result.value = stats.PlayerCurrency > 0;
    }
}
