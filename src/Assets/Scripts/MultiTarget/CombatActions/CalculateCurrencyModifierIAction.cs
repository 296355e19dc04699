/*
 * Reads a currency amount from a shared IntegerReference and removes up to that much from the
 * player through CombatStats. It then queues a UI action showing the loss as a negative amount,
 * and writes the amount actually lost back into the same reference for the caller.
 */
using UnityEngine;

public class CalculateCurrencyModifierIAction : IImmediateAction
{
    private int _unitID;
    private bool _isUnitCharacter;
    private IntegerReference _reference;

    public CalculateCurrencyModifierIAction(int unitID, bool isUnitCharacter, IntegerReference reference)
    {
        _unitID = unitID;
        _isUnitCharacter = isUnitCharacter;
        _reference = reference;
    }

    public void Execute(CombatStats stats)
    {
        int amount = _reference.value;

        //Remove currency
        int lostCurrencyAmount = stats.TryLoseCurrency(amount, true);

        CombatManager.Instance.AddUIAction(new PlayCurrencyEffectUIAction(_unitID, _isUnitCharacter, -lostCurrencyAmount, false));

        _reference.value = lostCurrencyAmount;
    }
}
