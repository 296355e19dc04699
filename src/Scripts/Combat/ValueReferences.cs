// Value references passed as a notification's args, so that the observers (passives, items, status effects) can read and change them.

/// <summary>
/// An integer that observers can read or edit
/// </summary>
public class IntegerReference
{
    public int value;

    public IntegerReference(int value)
    {
        this.value = value;
    }
}

/// <summary>
/// A string that observers can read or edit
/// </summary>
public class StringReference
{
    public string value;

    public StringReference(string value)
    {
        this.value = value;
    }
}

/// <summary>
/// A boolean that observers can read or edit, usually a "can this happen" check
/// </summary>
public class BooleanReference
{
    public bool value;

    public BooleanReference(bool value)
    {
        this.value = value;
    }
}

/// <summary>
/// A boolean check that also says whether a change of it should be shown (pop ups)
/// </summary>
public class BooleanWithTriggerReference : BooleanReference
{
    public bool shouldTrigger;

    public BooleanWithTriggerReference(bool value, bool shouldTrigger) : base(value)
    {
        this.shouldTrigger = shouldTrigger;
    }
}

/// <summary>
/// Whether a unit can be healed, with how it would be healed
/// </summary>
public class CanHealReference : BooleanReference
{
    public bool directHeal;
    public bool canBeHealedByOtherMana;

    public CanHealReference(bool value, bool directHeal, bool canBeHealedByOtherMana) : base(value)
    {
        this.directHeal = directHeal;
        this.canBeHealedByOtherMana = canBeHealedByOtherMana;
    }
}

/// <summary>
/// Whether a status effect can be applied to a unit, with the status effect's data
/// </summary>
public class StatusEffectApplication : BooleanReference
{
    public StatusEffectType statusEffectType;
    public bool isStatusPositive;

    public StatusEffectApplication(IStatusEffect statusEffect) : base(true)
    {
        statusEffectType = statusEffect.EffectType;
        isStatusPositive = statusEffect.IsPositive;
    }
}

/// <summary>
/// Who killed the unit that died, and whether it withered
/// </summary>
public class DeathReference
{
    public IUnit killer;
    public bool witheringDeath;

    public bool HasKiller => killer != null && !killer.Equals(null);

    public DeathReference(IUnit killer, bool witheringDeath)
    {
        this.killer = killer;
        this.witheringDeath = witheringDeath;
    }
}

/// <summary>
/// Data of a unit's finished turn
/// </summary>
public class TurnFinishedReference
{
    public bool hasManuallySwappedThisTurn;

    public TurnFinishedReference(bool hasManuallySwappedThisTurn)
    {
        this.hasManuallySwappedThisTurn = hasManuallySwappedThisTurn;
    }
}
