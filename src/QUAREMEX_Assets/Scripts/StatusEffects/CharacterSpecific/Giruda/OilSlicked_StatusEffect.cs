/*
 * Negative status effect that removes itself only when Duration and Restrictor are both 0 or less.
 * Its reaction to OnDirectDamaged is deferred: the handler queues a PerformStatusEffectAction
 * holding this effect, the sender and the args. OnSubActionTrigger runs a
 * TriggerOilSlickedImmediateAction for the sender as a unit. Duration ticks down by one on
 * OnTurnFinished rather than at turn start.
 */
using UnityEngine;

public class OilSlicked_StatusEffect : IStatusEffect, ITriggerEffect<IStatusEffector>
{
    public int Restrictor
    {
        get;
        private set;
    }
    public bool CanBeRemoved => Restrictor <= 0;

    public bool IsPositive => false;

    /// <summary>
    /// Duration 2 with Restrictor 0 shows "2". Duration 0 with Restrictor 3 shows "(3)".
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
    public StatusEffectType EffectType => StatusEffectType.OilSlicked;

    public StatusEffectInfoSO EffectInfo { get; private set; }

    public void SetEffectInformation(StatusEffectInfoSO effectInfo)
    {
        EffectInfo = effectInfo;
    }

    /// <summary>
    /// Because the reference starts as true, the duration only ticks when the check action sets it
    /// to false.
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

    public OilSlicked_StatusEffect(int duration, int restrictors = 0)
    {
        Duration = duration;

        Restrictor = restrictors;
    }

    /// <summary>
    /// content must be exactly an OilSlicked_StatusEffect, or the null cast throws. Durations and
    /// restrictors are added, so 3 plus 2 gives 5. The method returns true.
    /// </summary>
    public bool AddContent(IStatusEffect content)
    {
        Duration += (content as OilSlicked_StatusEffect).Duration;

        Restrictor += content.Restrictor;

        return true;
    }

    /// <summary>
    /// Adds amount as given, with no clamping or removal check, and always reports success.
    /// </summary>
    public bool TryAddContent(int amount)
    {
        Duration += amount;

        return true;
    }

    public int JustRemoveAllContent()
    {
        var toReturnValue = Duration;

        Duration = 0;

        return toReturnValue;
    }

    /// <summary>
    /// Each subscription here is removed one for one in OnTriggerDettached, so changing a trigger
    /// here means changing it there too.
    /// </summary>
    public void OnTriggerAttached(IStatusEffector caller)
    {
        CombatManager.Instance.AddObserver(OnStatusTriggered, TriggerCalls.OnDirectDamaged.ToString(), caller);

        CombatManager.Instance.AddObserver(OnStatusTick, TriggerCalls.OnTurnFinished.ToString(), caller);
    }
    public void OnTriggerDettached(IStatusEffector caller)
    {
        CombatManager.Instance.RemoveObserver(OnStatusTriggered, TriggerCalls.OnDirectDamaged.ToString(), caller);

        CombatManager.Instance.RemoveObserver(OnStatusTick, TriggerCalls.OnTurnFinished.ToString(), caller);
    }

    /// <summary>
    /// args and stateCheck are not read. Only the sender, cast to IUnit, reaches the immediate
    /// action.
    /// </summary>
    public void OnSubActionTrigger(object sender, object args, bool stateCheck)
    {
        CombatManager.Instance.ProcessImmediateAction(new TriggerOilSlickedImmediateAction(sender as IUnit));
    }

    /// <summary>
    /// Queues a sub action instead of acting right away, passing false as its last argument.
    /// </summary>
    private void OnStatusTriggered(object sender, object args)
    {
        CombatManager.Instance.AddSubAction(new PerformStatusEffectAction(this, sender, args, false));
    }

    private void OnStatusTick(object sender, object args)
    {
        ReduceDuration(sender as IStatusEffector);
    }

    /// <summary>
    /// Duration 1 with Restrictor 0 drops to 0, and the effect removes itself without reporting.
    /// With a restrictor left, it reports a change of -1 and stays at Duration 0.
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
    /// Restrictor going from 1 to 0 while Duration is already 0 removes the effect. If Duration is
    /// left, it reports 0 and stays.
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
