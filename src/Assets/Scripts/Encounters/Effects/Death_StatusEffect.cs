/*
 * Makes a unit act as dead. While attached, it answers false to swapping, ability use, passive and
 * wearable triggers, healing, the IsAlive check and status application. Restrictor is never set,
 * so it stays 0, and DisplayText is empty. Although CanBeRemoved is true, TryRemoveStatusEffect
 * always returns false and every content method refuses changes, so this class never merges,
 * extends or removes it.
 */
using System;
using UnityEngine;

public class Death_StatusEffect : IStatusEffect, ITriggerEffect<IStatusEffector>
{
    //Constructor Parameters
    public int Restrictor { get; private set; }
    public bool CanBeRemoved => true;
    public bool IsPositive => true;
    public string DisplayText
    {
        get
        {
            return "";
        }
    }
    public StatusEffectType EffectType { get { return StatusEffectType.Death; } }
    public StatusEffectInfoSO EffectInfo { get; private set; }

    public void SetEffectInformation(StatusEffectInfoSO effectInfo) { EffectInfo = effectInfo; }

    //Trigger Effect Functions
    public void OnTriggerAttached(IStatusEffector caller)
    {
        // Each handler casts args to one reference type, so a trigger must be registered with the
        // handler whose cast matches what that trigger sends.
        CombatManager.Instance.AddObserver(OnDeathStatusBoolWithTriggerTriggered, TriggerCalls.CanSwap.ToString(), caller);
        CombatManager.Instance.AddObserver(OnDeathStatusBoolWithTriggerTriggered, TriggerCalls.CanUseAbility.ToString(), caller);
        CombatManager.Instance.AddObserver(OnDeathStatusTriggered, TriggerCalls.CanPassiveTrigger.ToString(), caller);
        CombatManager.Instance.AddObserver(OnDeathStatusTriggered, TriggerCalls.CanWearableTrigger.ToString(), caller);
        CombatManager.Instance.AddObserver(OnDeathStatusTriggered, TriggerCalls.CanHeal.ToString(), caller);
        CombatManager.Instance.AddObserver(OnDeathStatusTriggered, TriggerCalls.IsAlive.ToString(), caller);
        CombatManager.Instance.AddObserver(OnCanApplyStatusEffect, TriggerCalls.CanApplyStatusEffect.ToString(), caller);
    }
    public void OnTriggerDettached(IStatusEffector caller)
    {
        // Every AddObserver above must be mirrored here with the same handler and trigger, or a
        // listener outlives the effect.
        CombatManager.Instance.RemoveObserver(OnDeathStatusBoolWithTriggerTriggered, TriggerCalls.CanSwap.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnDeathStatusBoolWithTriggerTriggered, TriggerCalls.CanUseAbility.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnDeathStatusTriggered, TriggerCalls.CanPassiveTrigger.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnDeathStatusTriggered, TriggerCalls.CanWearableTrigger.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnDeathStatusTriggered, TriggerCalls.CanHeal.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnDeathStatusTriggered, TriggerCalls.IsAlive.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnCanApplyStatusEffect, TriggerCalls.CanApplyStatusEffect.ToString(), caller);
    }

    //Mergeable functions.
    public bool AddContent(IStatusEffect content)
    {
        // Reaching this logs an error, drops the incoming effect's content and returns false.
        Debug.LogError("You are not supp'osed to be he're");
        //Cannot add to death status effect. IT IS NOT APPLIABLE. we just return false
        return false;
    }
    public bool TryAddContent(int amount)
    {
        return false;
    }
    public int JustRemoveAllContent()
    {
        //Return 0, death should never be removals
        return 0;
    }

    //Action Caller
    public void OnSubActionTrigger(object sender, object args, bool stateCheck) { }

    //Action Listeners
    private void OnDeathStatusBoolWithTriggerTriggered(object sender, object args)
    {
        (args as BooleanWithTriggerReference).value = false;
    }
    private void OnDeathStatusTriggered(object sender, object args)
    {
        (args as CanHealReference).value = false;
    }
    /// <summary>
    /// While attached, this makes every status application to the unit answer false.
    /// </summary>
    private void OnCanApplyStatusEffect(object sender, object args)
    {
        (args as StatusEffectApplication).value = false;
    }
    /// <summary>
    /// This always returns false, so the effect is never removed here even though CanBeRemoved is
    /// true.
    /// </summary>
    public bool TryRemoveStatusEffect(IStatusEffector effector) { return false; }
    public void DettachRestrictor(IStatusEffector effector) { }
}
