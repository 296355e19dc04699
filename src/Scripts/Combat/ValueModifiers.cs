// Modifiers that passives, items and status effects add to a value-change exception; each one changes the amount in its turn (by priority).
using UnityEngine;

/// <summary>
/// Base of the modifiers: lower priority values are applied first
/// </summary>
public abstract class IntValueModifier
{
    public const int AdditionPriority = 10;
    public const int MultiplicationPriority = 20;
    public const int MaximizationPriority = 30;
    //From here on the modifiers take damage away and show it themselves
    public const int AbsorptionPriority = 40;

    public readonly int priority;

    protected IntValueModifier(int priority)
    {
        this.priority = priority;
    }

    public abstract int Modify(int value);
}

/// <summary>
/// Adds a flat amount
/// </summary>
public class AdditionValueModifier : IntValueModifier
{
    private readonly int _toAdd;

    public AdditionValueModifier(int toAdd) : base(AdditionPriority)
    {
        _toAdd = toAdd;
    }

    public override int Modify(int value) => value + _toAdd;
}

/// <summary>
/// Multiplies the amount
/// </summary>
public class MultiplyIntValueModifier : IntValueModifier
{
    private readonly int _toMultiply;

    public MultiplyIntValueModifier(int toMultiply) : base(MultiplicationPriority)
    {
        _toMultiply = toMultiply;
    }

    public override int Modify(int value) => value * _toMultiply;
}

/// <summary>
/// Keeps a percentage of the amount (at least 1 of a positive amount)
/// </summary>
public class PercentageValueModifier : IntValueModifier
{
    private readonly int _percentage;

    public PercentageValueModifier(int percentage) : base(MultiplicationPriority)
    {
        _percentage = percentage;
    }

    public override int Modify(int value)
    {
        if (value <= 0)
            return value;

        return Mathf.Max(1, Mathf.FloorToInt(value * _percentage / 100f));
    }
}

/// <summary>
/// Multiplies the amount by the first multiplier on a percentage chance, by the second one otherwise
/// </summary>
public class PercentageMultiplierIntValueModifier : IntValueModifier
{
    private readonly int _firstToMultiply;
    private readonly int _secondToMultiply;
    private readonly int _percentage;

    public PercentageMultiplierIntValueModifier(int firstToMultiply, int secondToMultiply, int percentage) : base(MultiplicationPriority)
    {
        _firstToMultiply = firstToMultiply;
        _secondToMultiply = secondToMultiply;
        _percentage = percentage;
    }

    public override int Modify(int value)
    {
        bool useFirst = Random.Range(0, 100) < _percentage;
        return value * (useFirst ? _firstToMultiply : _secondToMultiply);
    }
}

/// <summary>
/// Focused: adds a flat amount, then an extra percentage of it
/// </summary>
public class FocusIntValueModifier : IntValueModifier
{
    private readonly int _additivePercentage;
    private readonly int _directAddition;

    public FocusIntValueModifier(int additivePercentage, int directAddition) : base(MultiplicationPriority)
    {
        _additivePercentage = additivePercentage;
        _directAddition = directAddition;
    }

    public override int Modify(int value)
    {
        int focused = value + _directAddition;
        return focused + Mathf.CeilToInt(focused * _additivePercentage / 100f);
    }
}

/// <summary>
/// Sets the maximum of the amount (as IUnit.MaximizeHealth sets the maximum health): the amount can't go over it
/// </summary>
public class MaximizationValueModifier : IntValueModifier
{
    private readonly int _toMaximize;

    public MaximizationValueModifier(int toMaximize) : base(MaximizationPriority)
    {
        _toMaximize = toMaximize;
    }

    public override int Modify(int value) => Mathf.Min(value, _toMaximize);
}

/// <summary>
/// Raises the amount up to the unit's maximum health (a full heal, a blow as strong as the unit's health)
/// </summary>
public class MaxHealthIntValueModifier : IntValueModifier
{
    private readonly IUnit _unit;

    public MaxHealthIntValueModifier(IUnit unit) : base(MaximizationPriority)
    {
        _unit = unit;
    }

    public override int Modify(int value)
    {
        if (_unit == null || _unit.Equals(null))
            return value;

        return Mathf.Max(value, _unit.MaximumHealth);
    }
}

/// <summary>
/// A shield absorbs what it can of the amount
/// </summary>
public class ShieldIntValueModifier : IntValueModifier
{
    private readonly IShieldModifier _shield;

    public ShieldIntValueModifier(IShieldModifier shield) : base(AbsorptionPriority)
    {
        _shield = shield;
    }

    public override int Modify(int value)
    {
        if (value <= 0 || _shield == null)
            return value;

        return value - _shield.CalculateShieldModifier(value);
    }
}

/// <summary>
/// The player's currency absorbs the amount, coin by coin
/// </summary>
public class CurrencyIntValueModifier : IntValueModifier
{
    private readonly int _unitID;
    private readonly bool _isUnitCharacter;

    public CurrencyIntValueModifier(int unitID, bool isUnitCharacter) : base(AbsorptionPriority + 1)
    {
        _unitID = unitID;
        _isUnitCharacter = isUnitCharacter;
    }

    public override int Modify(int value)
    {
        if (value <= 0)
            return value;

        IntegerReference lostCurrency = new IntegerReference(value);
        CombatManager.Instance.ProcessImmediateAction(new CalculateCurrencyModifierIAction(_unitID, _isUnitCharacter, lostCurrency));

        return value - lostCurrency.value;
    }
}

/// <summary>
/// Divine protection: the damage is split between the unit's unprotected allies instead
/// </summary>
public class DivineProtectionIntValueModifier : IntValueModifier
{
    private readonly IUnit _protectedUnit;

    public DivineProtectionIntValueModifier(IUnit protectedUnit) : base(AbsorptionPriority + 2)
    {
        _protectedUnit = protectedUnit;
    }

    public override int Modify(int value)
    {
        if (value <= 0 || _protectedUnit == null)
            return value;

        IntegerReference remainingDamage = new IntegerReference(value);
        CombatManager.Instance.ProcessImmediateAction(new TriggerDivineProtectionImmediateAction(_protectedUnit, remainingDamage));

        return remainingDamage.value;
    }
}
