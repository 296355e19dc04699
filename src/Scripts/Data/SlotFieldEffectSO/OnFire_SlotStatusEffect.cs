/*
 * Places a fire effect on a slot. Duration counts down, Restrictor keeps the effect in place after
 * Duration reaches 0, and the unit in the slot is hooked at the end of each of its turns. The
 * effector's turn-finished event and each ability a character uses in the slot reduce Duration by
 * one, unless a status field reduction block is found. Effector must be set through
 * OnEffectorTriggerAttached before any reduction or removal, since those call back into it.
 */
using UnityEngine;

public class OnFire_SlotStatusEffect : ISlotStatusEffect, ITriggerEffect<IUnit>
{
    public int Restrictor { get; private set; }
    public bool CanBeRemoved => Restrictor <= 0;
    public bool IsPositive => false;
    /// <summary>
    /// Example: Duration 2 and Restrictor 1 display as "2(1)"; both at 0 give an empty string.
    /// </summary>
    public string DisplayText
    {
        get
        {
            string displayText = "";

            if (Duration > 0)
            {
                displayText += Duration;
            }

            if (Restrictor > 0)
            {
                displayText += "(" + Restrictor + ")";
            }

            return displayText;
        }
    }
    public int Duration { get; private set; }
    public int SlotID { get; private set; }
    public ISlotStatusEffector Effector { get; private set; }
    public SlotStatusEffectType EffectType => SlotStatusEffectType.OnFire;
    public SlotStatusEffectInfoSO EffectInfo { get; private set; }

    /// <summary>
    /// Bounds of the base fire damage roll; an oil slicked unit takes three times the roll.
    /// </summary>
    const int _minDamage = 3;
    const int _maxDamage = 6;
    const int _oilSlickedMultiplier = 3;

    public void SetEffectInformation(SlotStatusEffectInfoSO effectInfo)
    {
        EffectInfo = effectInfo;
    }

    /// <summary>
    /// hasBlock starts true, so Duration only drops when the check action sets it false.
    /// </summary>
    public bool CanReduceDuration
    {
        get
        {
            BooleanReference hasBlock = new BooleanReference(true);
            CombatManager.Instance.ProcessImmediateAction(new CheckHasStatusFieldReductionBlockIAction(hasBlock));

            return !hasBlock.value;
        }
    }

    public OnFire_SlotStatusEffect(int slotID, int duration, int restrictors = 0)
    {
        SlotID = slotID;
        Duration = duration;
        Restrictor = restrictors;
    }

    /// <summary>
    /// Merges another fire effect into this one by summing Duration and Restrictor. Content must be
    /// an OnFire_SlotStatusEffect, and the method always reports success.
    /// </summary>
    public bool AddContent(ISlotStatusEffect content)
    {
        Duration += (content as OnFire_SlotStatusEffect).Duration;
        Restrictor += content.Restrictor;
        return true;
    }

    /// <summary>
    /// Copies Duration, Restrictor and EffectInfo for a new slot. Effector is not copied, so the
    /// copy needs OnEffectorTriggerAttached before it can tick.
    /// </summary>
    public ISlotStatusEffect DeepCopy(int newSlotID)
    {
        OnFire_SlotStatusEffect a = new OnFire_SlotStatusEffect(newSlotID, Duration, Restrictor);
        a.SetEffectInformation(EffectInfo);
        return a;
    }

    public bool TryAddContent(int amount)
    {
        Duration += amount;
        return true;
    }

    /// <summary>
    /// Empties Duration and returns the old value. Restrictor stays, so the effect may remain in
    /// place.
    /// </summary>
    public int JustRemoveAllContent()
    {
        int amount = Duration;
        Duration = 0;
        return amount;
    }

    /// <summary>
    /// Both observers are registered on the unit, and OnTriggerDettached removes the same pair with
    /// the same handlers and caller.
    /// </summary>
    public void OnTriggerAttached(IUnit caller)
    {
        caller.AddFieldEffect(EffectType);

        CombatManager.Instance.AddObserver(OnAbilityStatusTriggered, TriggerCalls.OnAbilityUsed.ToString(), caller);
        CombatManager.Instance.AddObserver(OnStatusTriggered, TriggerCalls.OnTurnFinished.ToString(), caller);
    }

    public void OnTriggerDettached(IUnit caller)
    {
        caller.RemoveFieldEffect(EffectType);

        CombatManager.Instance.RemoveObserver(OnAbilityStatusTriggered, TriggerCalls.OnAbilityUsed.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnStatusTriggered, TriggerCalls.OnTurnFinished.ToString(),caller);
    }

    public void OnEffectorTriggerAttached(ISlotStatusEffector caller)
    {
        Effector = caller;
        CombatManager.Instance.AddObserver(OnStatusTick, TriggerCalls.OnTurnFinished.ToString(), Effector);
    }

    public void OnEffectorTriggerDettached()
    {
        CombatManager.Instance.RemoveObserver(OnStatusTick, TriggerCalls.OnTurnFinished.ToString(), Effector);
    }

    public void OnSubActionTrigger(object sender, object args)
    {
        // Random.Range with ints excludes its upper bound, so the roll is 3 to 6. On an oil
        // slicked unit the roll becomes 9 to 18, and the oil slick is removed.
        int amount = Random.Range(_minDamage,_maxDamage + 1);

        IUnit unit = sender as IUnit;

        if(unit.ContainsStatusEffect(StatusEffectType.OilSlicked))
        {
            amount *= _oilSlickedMultiplier;
            unit.TryRemoveStatusEffect(StatusEffectType.OilSlicked);
        }

        unit.Damage(amount, null, DeathType.Fire, 0, false, false, true, DamageType.Fire);
    }

    void OnStatusTriggered(object sender, object args)
    {
        CombatManager.Instance.AddSubAction(new PerformSlotStatusEffectAction(this, sender, args));
    }

    /// <summary>
    /// Only character units using an ability shorten the fire.
    /// </summary>
    void OnAbilityStatusTriggered(object sender, object args)
    {
        if ((sender as IUnit).IsUnitCharacter)
        {
            OnStatusTick(sender, args);
        }
    }

    void OnStatusTick(object sender, object args)
    {
        ReduceDuration();
    }

    void ReduceDuration()
    {
        if (!CanReduceDuration)
            return;

        // Example: Duration 1 becomes 0. If no restrictor holds the effect it is removed;
        // otherwise the effector is told of a change of −1. At Duration 0, nothing is reported.
        var previous = Duration;
        Duration = Mathf.Max(0, Duration - 1);
        if (!TryRemoveSlotStatusEffect() && previous != Duration)
        {
            Effector.SlotStatusEffectValuesChanged(EffectType, false, Duration - previous, false);
        }
    }

    /// <summary>
    /// Removal is checked after each restrictor is detached, because the last one may have been all
    /// that kept an expired effect.
    /// </summary>
    public void DettachRestrictor()
    {
        Restrictor--;

        if (!TryRemoveSlotStatusEffect())
        {
            Effector.SlotStatusEffectValuesChanged(EffectType, false, 0, false);
        }
    }

    /// <summary>
    /// Removes the effect through the effector only when Duration is spent and no restrictor
    /// remains, and returns whether it did.
    /// </summary>
    public bool TryRemoveSlotStatusEffect()
    {
        if (Duration <= 0 && CanBeRemoved)
        {
            Effector.RemoveSlotStatusEffect(EffectType);
            return true;
        }

        return false;
    }
}
