/*
 * Positive status effect with a turn-based Duration and a Restrictor count, and both must reach
 * zero before it removes itself. While attached, it adds a DivineProtectionIntValueModifier, built
 * from the damaged unit, on each OnBeingDamaged notification registered for the caller. At each
 * OnTurnStart it tries to lower Duration by one. Stacking merges another instance's Duration and
 * Restrictor, and DettachRestrictor lowers Restrictor by one and then retries removal.
 */
using UnityEngine;

public class DivineProtection_StatusEffect : IStatusEffect, ITriggerEffect<IStatusEffector>
{
    public int Restrictor
    {
        get;
        private set;
    }

    /// <summary>
    /// Restrictor at 0 or below allows removal. DettachRestrictor can take it below 0, and that
    /// still counts as removable.
    /// </summary>
    public bool CanBeRemoved => Restrictor <= 0;

    public bool IsPositive => true;

    /// <summary>
    /// Duration 3 with Restrictor 2 shows "3(2)". Duration 0 with Restrictor 1 shows "(1)". When
    /// both are zero the text is empty.
    /// </summary>
    public string DisplayText
    {
        get
        {
            string text = "";

            if (Duration > 0)
            {
                text += Duration;
            }

            if (Restrictor > 0)
            {
                text += "(" + Restrictor + ")";
            }

            return text;
        }
    }

    public int Duration
    {
        get;
        private set;
    }

    public StatusEffectType EffectType => StatusEffectType.DivineProtection;

    public StatusEffectInfoSO EffectInfo { get; private set; }

    public void SetEffectInformation(StatusEffectInfoSO effectInfo)
    {
        EffectInfo = effectInfo;
    }

    /// <summary>
    /// The reference starts as true and is handed to the check action. Unless that action sets it
    /// to false, this returns false and ReduceDuration leaves Duration unchanged.
    /// </summary>
    public bool CanReduceDuration
    {
        get
        {
            var value = new BooleanReference(true);

            CombatManager.Instance.ProcessImmediateAction(new CheckHasStatusFieldReductionBlockIAction(value));

            return !value.value;
        }
    }

    public DivineProtection_StatusEffect(int duration, int restrictors = 0)
    {
        Duration = duration;

        Restrictor = restrictors;
    }

    /// <summary>
    /// content must be a DivineProtection_StatusEffect, because any other type makes the cast null
    /// and reading Duration then throws. Both counters are summed, so 2(1) merged with 3 gives
    /// 5(1). The method returns false.
    /// </summary>
    public bool AddContent(IStatusEffect content)
    {
        Duration += (content as DivineProtection_StatusEffect).Duration;

        Restrictor += content.Restrictor;

        return false;
    }
    public bool TryAddContent(int amount)
    {
        Duration += amount;

        return true;
    }

    /// <summary>
    /// Zeroes Duration and returns what it held, for example 4. Restrictor is untouched and no
    /// removal is attempted.
    /// </summary>
    public int JustRemoveAllContent()
    {
        var toReturnValue = Duration;

        Duration = 0;

        return toReturnValue;
    }

    public void OnTriggerAttached(IStatusEffector caller)
    {
        CombatManager.Instance.AddObserver(OnStatusTriggered, TriggerCalls.OnBeingDamaged.ToString(), caller);

        CombatManager.Instance.AddObserver(OnTurnStart, TriggerCalls.OnTurnStart.ToString(), caller);
    }
    /// <summary>
    /// Must remove the same handler and trigger pairs that OnTriggerAttached added.
    /// </summary>
    public void OnTriggerDettached(IStatusEffector caller)
    {
        CombatManager.Instance.RemoveObserver(OnStatusTriggered, TriggerCalls.OnBeingDamaged.ToString(), caller);

        CombatManager.Instance.RemoveObserver(OnTurnStart, TriggerCalls.OnTurnStart.ToString(), caller);
    }

    public void OnSubActionTrigger(object sender, object args, bool stateCheck)
    {

    }

    /// <summary>
    /// args is expected to be a DamageReceivedValueChangeException, and sender is passed to the
    /// modifier as an IUnit.
    /// </summary>
    private void OnStatusTriggered(object sender, object args)
    {
        (args as DamageReceivedValueChangeException).AddModifier(new DivineProtectionIntValueModifier(sender as IUnit));
    }

    private void OnTurnStart(object sender, object args)
    {
        ReduceDuration(sender as IStatusEffector);
    }

    /// <summary>
    /// Duration 2 becomes 1 and reports -1. Duration 1 becomes 0: with Restrictor 0 the effect is
    /// removed and nothing is reported, otherwise -1 is reported. Duration already 0 stays 0 and
    /// reports nothing, but removal is still attempted because TryRemoveStatusEffect runs first in
    /// the condition.
    /// </summary>
    private void ReduceDuration(IStatusEffector effector)
    {
        if (!CanReduceDuration)
            return;

        int tempValue = Duration;

        Duration = Mathf.Max(0, Duration - 1);

        if (!TryRemoveStatusEffect(effector) && tempValue != Duration)
        {
            effector.StatusEffectValuesChanged(EffectType, Duration - tempValue);
        }
    }

    /// <summary>
    /// Reports a change of 0 when the effect stays, since only the restrictor count moved.
    /// </summary>
    public void DettachRestrictor(IStatusEffector effector)
    {
        Restrictor -= 1;

        if (!TryRemoveStatusEffect(effector))
        {
            effector.StatusEffectValuesChanged(EffectType, 0);
        }
    }

    public bool TryRemoveStatusEffect(IStatusEffector effector)
    {
        // true if no more stacks
        if (Duration <= 0 && CanBeRemoved)
        {
            effector.RemoveStatusEffect(EffectType);
            return true;
        }

        return false;
    }
}
