/*
 * Damages a unit each time it moves while Duration lasts. The OnMoved listener queues a
 * sub-action, and OnSubActionTrigger then deals 2 direct, shield-ignoring damage to the moving
 * unit. Moving doesn't shorten Duration; only turn ends do, through ReduceDuration. ReduceDuration
 * first checks CanReduceDuration and removes the effect via the effector once Duration is 0 and no
 * restrictors remain.
 */
using UnityEngine;

public class Ruptured_StatusEffect : IStatusEffect, ITriggerEffect<IStatusEffector>
{
    /// <summary>
    /// The damage per move is fixed and isn't scaled by Duration.
    /// </summary>
    private const int _ruptureDamage = 2;

    //Contructor parameters
    public int Restrictor { get; private set; }
    public bool CanBeRemoved => Restrictor <= 0;
    public bool IsPositive => false;
    public string DisplayText
    {
        get
        {
            string str = "";
            if (Duration > 0)
                str += Duration;
            if (Restrictor > 0)
                str += "(" + Restrictor + ")";
            return str;
        }
    }
    public int Duration { get; private set; }

    public StatusEffectType EffectType { get { return StatusEffectType.Ruptured; } }
    public StatusEffectInfoSO EffectInfo { get; private set; }

    public void SetEffectInformation(StatusEffectInfoSO effectInfo) { EffectInfo = effectInfo; }

    public bool CanReduceDuration
    {
        get
        {
            var canTick = new BooleanReference(true);
            // canTick starts true, and the getter returns its negation after the check action
            // runs, so a tick happens only if the action leaves it false.
            CombatManager.Instance.ProcessImmediateAction(new CheckHasStatusFieldReductionBlockIAction(canTick));
            return !canTick.value;
        }
    }

    //Constructor
    public Ruptured_StatusEffect(int duration, int restrictors = 0)
    {
        Duration = duration;
        Restrictor = restrictors;
    }

    //Mergeable function
    public bool AddContent(IStatusEffect content)
    {
        // content must also be a Ruptured_StatusEffect; otherwise the cast is null and reading
        // Duration throws.
        Duration += (content as Ruptured_StatusEffect).Duration;
        Restrictor += content.Restrictor;
        return true;
    }
    public bool TryAddContent(int amount)
    {
        Duration += amount;
        return true;
    }
    public int JustRemoveAllContent()
    {
        var amount = Duration;
        Duration = 0;
        return amount;
    }

    //Trigger Effect Functions
    public void OnTriggerAttached(IStatusEffector caller)
    {
        CombatManager.Instance.AddObserver(OnStatusTriggered, TriggerCalls.OnMoved.ToString(), caller);
        CombatManager.Instance.AddObserver(OnStatusTick, TriggerCalls.OnTurnFinished.ToString(), caller);
    }
    public void OnTriggerDettached(IStatusEffector caller)
    {
        CombatManager.Instance.RemoveObserver(OnStatusTriggered, TriggerCalls.OnMoved.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnStatusTick, TriggerCalls.OnTurnFinished.ToString(), caller);
    }

    /// <summary>
    /// The sender must be an IUnit, or the cast is null and the call throws. Moving three times in
    /// one turn deals 2 each time, 6 in all.
    /// </summary>
    public void OnSubActionTrigger(object sender, object args, bool stateCheck)
    {
        (sender as IUnit).Damage(_ruptureDamage, killer: null, DeathType.Rupture, targetSlotOffset: -1, addHealthMana: true, directDamage: true, ignoresShield: true, specialDamage: DamageType.Ruptured);
    }

    //Action listeners
    private void OnStatusTriggered(object sender, object args)
    {
        // stateCheck is ignored by OnSubActionTrigger, so every move takes the same path whatever
        // this flag is.
        CombatManager.Instance.AddSubAction(new PerformStatusEffectAction(this, sender, args, false));
    }

    //Tick Down Duration. Giving it an unessecary argument since it will always run through effectors current effect. args is AppliedStatusEffectData.
    private void OnStatusTick(object sender, object args)
    {
        ReduceDuration(sender as IStatusEffector);
    }

    //Duration handler.
    private void ReduceDuration(IStatusEffector effector)
    {
        if (!CanReduceDuration)
            return;
        int prevDuration = Duration;
        // Example: Duration 1 ticks to 0. With no restrictors the effect is removed; otherwise the
        // effector gets a -1 delta.
        Duration = Mathf.Max(0, Duration - 1);
        //If we didnt remove this effect as a result of status tick. Then update the score for new duration.
        if (!TryRemoveStatusEffect(effector))
        {
            if (prevDuration != Duration)
                effector.StatusEffectValuesChanged(EffectType, Duration - prevDuration);
        }
    }

    public void DettachRestrictor(IStatusEffector effector)
    {
        Restrictor--;
        // A zero delta is reported when the effect survives losing a restrictor.
        if (!TryRemoveStatusEffect(effector))
            effector.StatusEffectValuesChanged(EffectType, 0);
    }

    public bool TryRemoveStatusEffect(IStatusEffector effector)
    {
        if (Duration <= 0 && CanBeRemoved)
        {
            effector.RemoveStatusEffect(EffectType);
            return true;
        }
        return false;
    }
}
