// Value-change exceptions: an amount (heal, damage dealt or received, cost damage) sent with a notification,
// to which the observers add modifiers; the unit then reads the amount with every modifier applied.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An integer amount that observers can change by adding modifiers
/// </summary>
public class IntValueChangeException
{
    private readonly int _amount;
    private List<IntValueModifier> _modifiers = new List<IntValueModifier>();

    public IntValueChangeException(int amount)
    {
        _amount = amount;
    }

    public void AddModifier(IntValueModifier modifier)
    {
        if (modifier == null)
            return;

        //Keep them ordered by priority, and by arrival within the same priority
        int index = _modifiers.Count;
        while (index > 0 && _modifiers[index - 1].priority > modifier.priority)
        {
            index--;
        }

        _modifiers.Insert(index, modifier);
    }

    /// <summary>
    /// Applies every added modifier, by priority: additions, multiplications, maximizations, then absorptions (shields...)
    /// </summary>
    public int GetModifiedValue()
    {
        int value = _amount;

        foreach (IntValueModifier modifier in _modifiers)
        {
            int previous = value;
            value = Mathf.Max(0, modifier.Modify(value));

            OnModifierApplied(modifier, previous, value);
        }

        return value;
    }

    protected virtual void OnModifierApplied(IntValueModifier modifier, int previousValue, int newValue)
    {
    }
}

/// <summary>
/// The damage a unit is about to receive
/// </summary>
public class DamageReceivedValueChangeException : IntValueChangeException
{
    public readonly bool directDamage;
    public readonly bool ignoreShield;
    public readonly int affectedStartSlot;
    public readonly int affectedEndSlot;

    /// <summary>
    /// True when a modifier that shows its own feedback (shield, currency, divine protection) took damage away
    /// </summary>
    public bool ShouldIgnoreUI { get; private set; }

    public DamageReceivedValueChangeException(int amount, bool directDamage, bool ignoreShield, int affectedStartSlot, int affectedEndSlot)
        : base(amount)
    {
        this.directDamage = directDamage;
        this.ignoreShield = ignoreShield;
        this.affectedStartSlot = affectedStartSlot;
        this.affectedEndSlot = affectedEndSlot;
    }

    protected override void OnModifierApplied(IntValueModifier modifier, int previousValue, int newValue)
    {
        if (modifier.priority >= IntValueModifier.AbsorptionPriority && newValue < previousValue)
        {
            ShouldIgnoreUI = true;
        }
    }
}

/// <summary>
/// The damage a unit is about to deal to a target
/// </summary>
public class DamageDealtValueChangeException : IntValueChangeException
{
    public readonly bool opponentHealthIsBigger;

    public DamageDealtValueChangeException(int amount, bool opponentHealthIsBigger, int targetSize)
        : base(amount)
    {
        this.opponentHealthIsBigger = opponentHealthIsBigger;
    }
}
