/*
 * Calls the unit's MaximizeHealth with its CurrentHealth on attach and after each damage. When a
 * pending heal would push health past MaximumHealth, it passes the health the heal would reach
 * instead. Duration drops by one at every turn end with no reduction-block check. The effect is
 * removed through the effector once Duration is 0 and no restrictors remain.
 */
using UnityEngine;

public class Gutted_StatusEffect : IStatusEffect, ITriggerEffect<IStatusEffector>
{
    //Contructor parameters
    public int Restrictor { get; private set; }
    public bool CanBeRemoved => Restrictor <= 0;
    public bool IsPositive => false;
    /// <summary>
    /// Duration 4 with two restrictors shows "4(2)".
    /// </summary>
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
    public StatusEffectType EffectType { get { return StatusEffectType.Gutted; } }
    public StatusEffectInfoSO EffectInfo { get; private set; }

    public void SetEffectInformation(StatusEffectInfoSO effectInfo) { EffectInfo = effectInfo; }

    //Constructor
    public Gutted_StatusEffect(int duration, int restrictors = 0)
    {
        Duration = duration;
        Restrictor = restrictors;
    }

    //Mergeable function
    public bool AddContent(IStatusEffect content)
    {
        // content must be another Gutted_StatusEffect, and both durations and restrictor counts
        // are summed.
        Duration += (content as Gutted_StatusEffect).Duration;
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
        // The effector must be an IUnit; otherwise unit is null and the next call throws.
        IUnit unit = caller as IUnit;
        unit.MaximizeHealth(unit.CurrentHealth);
        CombatManager.Instance.AddObserver(OnStatusHealTriggered, TriggerCalls.OnWillBeHealed.ToString(), caller);
        CombatManager.Instance.AddObserver(OnStatusDamageTriggered, TriggerCalls.OnDamaged.ToString(), caller);
        CombatManager.Instance.AddObserver(OnStatusTick, TriggerCalls.OnTurnFinished.ToString(), caller);
    }
    public void OnTriggerDettached(IStatusEffector caller)
    {
        CombatManager.Instance.RemoveObserver(OnStatusHealTriggered, TriggerCalls.OnWillBeHealed.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnStatusDamageTriggered, TriggerCalls.OnDamaged.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnStatusTick, TriggerCalls.OnTurnFinished.ToString(), caller);
    }

    //I don't think we really need it here pfft. but might as well.
    public void OnSubActionTrigger(object sender, object args, bool stateCheck) { }

    //Action listeners
    private void OnStatusHealTriggered(object sender, object args)
    {
        IUnit unit = sender as IUnit;
        // Example: with CurrentHealth 5, MaximumHealth 6 and a heal of 3, newHealth is 8, which
        // exceeds 6, so 8 is passed. A heal of 1 gives 6, and nothing is called.
        int newHealth = (args as IntegerReference).value + unit.CurrentHealth;
        if (newHealth > unit.MaximumHealth)
            unit.MaximizeHealth(newHealth);
    }
    private void OnStatusDamageTriggered(object sender, object args)
    {
        IUnit unit = sender as IUnit;
        // This passes CurrentHealth as it stands when OnDamaged fires.
        unit.MaximizeHealth(unit.CurrentHealth);
    }

    //Tick Down Duration. Giving it an unessecary argument since it will always run through effectors current effect. args is AppliedStatusEffectData.
    private void OnStatusTick(object sender, object args)
    {
        int prevDuration = Duration;
        // Unlike Frail, this has no CanReduceDuration check, and the zero clamp means a tick at 0
        // reports nothing.
        Duration = Mathf.Max(0, Duration - 1);
        IStatusEffector effector = sender as IStatusEffector;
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
        // With Duration 0, losing the last restrictor removes the effect; otherwise a zero delta
        // is sent.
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
