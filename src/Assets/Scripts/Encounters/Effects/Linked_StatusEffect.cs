/*
 * Passes heals and damage on between units that carry Linked. Each instance remembers its own unit
 * and registers for direct heals and direct damage with a null source instead of its owner. Each
 * such event queues a sub-action, and OnSubActionTrigger then heals or damages the remembered unit
 * by the same amount when the sender is another unit that qualifies. Duration ticks at the owner's
 * turn end, subject to CanReduceDuration. Removal goes through the effector once Duration and
 * restrictors are both used up.
 */
using UnityEngine;

public class Linked_StatusEffect : IStatusEffect, ITriggerEffect<IStatusEffector>
{
    /// <summary>
    /// Set in OnTriggerAttached from the effector; OnSubActionTrigger compares senders against it
    /// and applies the mirrored heals and damage to it.
    /// </summary>
    private IUnit _linkedUnit;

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
    public StatusEffectType EffectType { get { return StatusEffectType.Linked; } }
    public StatusEffectInfoSO EffectInfo { get; private set; }

    public void SetEffectInformation(StatusEffectInfoSO effectInfo) { EffectInfo = effectInfo; }

    public bool CanReduceDuration
    {
        get
        {
            var canTick = new BooleanReference(true);
            CombatManager.Instance.ProcessImmediateAction(new CheckHasStatusFieldReductionBlockIAction(canTick));
            return !canTick.value;
        }
    }

    //Constructor
    public Linked_StatusEffect(int duration, int restrictors = 0)
    {
        Duration = duration;
        Restrictor = restrictors;
    }

    //Mergeable function
    public bool AddContent(IStatusEffect content)
    {
        // content must be another Linked_StatusEffect, and durations and restrictors are summed.
        Duration += (content as Linked_StatusEffect).Duration;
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
        _linkedUnit = caller as IUnit;
        // These are registered with null rather than caller, and OnTriggerDettached removes them
        // with null as well.
        CombatManager.Instance.AddObserver(OnStatusHealTriggered, TriggerCalls.OnDirectHealed.ToString(), null);
        CombatManager.Instance.AddObserver(OnStatusDamageTriggered, TriggerCalls.OnDirectDamaged.ToString(), null);
        CombatManager.Instance.AddObserver(OnStatusTick, TriggerCalls.OnTurnFinished.ToString(), caller);
    }
    public void OnTriggerDettached(IStatusEffector caller)
    {
        CombatManager.Instance.RemoveObserver(OnStatusHealTriggered, TriggerCalls.OnDirectHealed.ToString(), null);
        CombatManager.Instance.RemoveObserver(OnStatusDamageTriggered, TriggerCalls.OnDirectDamaged.ToString(), null);
        CombatManager.Instance.RemoveObserver(OnStatusTick, TriggerCalls.OnTurnFinished.ToString(), caller);
    }

    public void OnSubActionTrigger(object sender, object args, bool stateCheck)
    {
        //Heal. If a unit that is not the linked unit is healed or damaged, trigger effect.
        if (stateCheck)
        {
            // Heals are shared only from senders that carry Linked, and the owner's own heal is
            // skipped so it isn't repeated on it.
            if (sender as IUnit != _linkedUnit && (sender as IUnit).ContainsStatusEffect(StatusEffectType.Linked))
                _linkedUnit.Heal((args as IntegerReference).value, HealType.Linked, directHeal: false);
        }
        //Damage.
        else
        {
            if (sender as IUnit != _linkedUnit)
            {
                // Example: A and B both carry Linked, and B takes 4 direct damage. A's instance
                // deals 4 to A as non-direct damage that ignores shields, while B's instance skips
                // because the sender is B. A unit with the Catalyst passive but no Linked also
                // passes its damage on.
                if((sender as IUnit).ContainsStatusEffect(StatusEffectType.Linked) || (sender as IUnit).ContainsPassiveAbility(PassiveAbilityTypes.Catalyst))
                    _linkedUnit.Damage((args as IntegerReference).value, killer: null, DeathType.Linked, targetSlotOffset: -1, addHealthMana: false, directDamage: false, ignoresShield: true, specialDamage: DamageType.Linked);
            }
        }
    }

    //Action listeners
    private void OnStatusHealTriggered(object sender, object args)
    {
        // The work is deferred to a sub-action, and the true flag matches the heal branch of
        // OnSubActionTrigger.
        CombatManager.Instance.AddSubAction(new PerformStatusEffectAction(this, sender, args, true));
    }

    private void OnStatusDamageTriggered(object sender, object args)
    {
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
        // When the reduction check gives false, the tick is skipped and nothing is reported.
        if (!CanReduceDuration)
            return;
        int prevDuration = Duration;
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
        // The effect is removed if Duration is already 0 and this was the last restrictor;
        // otherwise a zero delta is reported.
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
