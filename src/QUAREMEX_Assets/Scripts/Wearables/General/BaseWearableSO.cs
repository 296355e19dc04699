/*
 * Abstract asset for equippable items that combine static character modifiers with event-driven
 * combat effects. Attaching subscribes TryConsumeWearable to triggerOn when the subclass triggers,
 * and optionally JustConsumeWearable to consumeOnTrigger. TryConsumeWearable checks the effector
 * and all conditions, then passes this asset, sender and args to a PerformItemImmediateAction or a
 * queued PerformItemAction. FinalizeTriggerItem handles consumption and the popup, then calls the
 * subclass's TriggerPassive. TriggerCalls.Count acts as "no trigger" for both trigger fields.
 */
using UnityEngine;

public abstract class BaseWearableSO : ScriptableObject, ITriggerEffect<IWearableEffector>
{
    [Header("Wearable main data")]
    public string wearableName;
    public bool doesTriggerAttachedActionOnInitialization;

    [Header("Consume Data")]
    public bool getsConsumedOnUse;
    public EffectorConditionSO[] consumeConditions;

    [TextArea]
    public string flavourText;
    [TextArea]
    public string description;
    public Sprite wearableImage;

    [Header("Wearable Character Static Modifiers")]
    public WearableStaticModifierSetterSO[] staticModifiers;

    [Header("Wearable Conditions")]
    public EffectorConditionSO[] conditions;
    /// <summary>
    /// Left at Count, the item never subscribes TryConsumeWearable.
    /// </summary>
    public TriggerCalls triggerOn = TriggerCalls.Count;
    public bool doesItemPopUp = true;

    [Header("Shop Price")]
    public int shopPrice;

    [Header("Game Data")]
    public bool startsLocked;
    public bool isShopItem;
    public bool usesTheOnUnlockText;

    /// <summary>
    /// Left at Count, the JustConsumeWearable subscription is skipped.
    /// </summary>
    public TriggerCalls consumeOnTrigger = TriggerCalls.Count;

    // abstracts
    protected abstract bool IsItemImmediate { get; }
    /// <summary>
    /// IsItemImmediate chooses between processing the perform action at once and queueing it. When
    /// DoesItemTrigger is false, the triggerOn subscription is skipped even if triggerOn is set.
    /// </summary>
    protected abstract bool DoesItemTrigger { get; }
    protected abstract void OnTriggerAttachedAction(IWearableEffector caller);
    protected abstract void OnTriggerDettachedAction(IWearableEffector caller);
    protected abstract void TriggerPassive(object sender, object args);

    protected abstract void CustomOnTriggerAttached(IWearableEffector caller);
    protected abstract void CustomOnTriggerDettached(IWearableEffector caller);
    public abstract void FinalizeCustomTriggerItem(object sender, object args, int triggerID);
    // static modifiers

    public void OnCharacterAttached(WearableStaticModifiers modifiers, CharacterSO character, int rank)
    {
        // staticModifiers is not null-checked, so the asset needs an array, possibly empty, for
        // both attach and detach.
        foreach (var effect in staticModifiers)
        {
            effect.OnAttachedToCharacter(modifiers, character, rank);
        }
    }

    public void OnCharacterDettached(WearableStaticModifiers modifiers)
    {
        foreach (var effect in staticModifiers)
        {
            effect.OnDettachedFromCharacter(modifiers);
        }
    }

    // triggers
    public void InitializeAttachedWearable(IWearableEffector caller)
    {
        // With the flag set, the full OnTriggerAttached runs, including the subclass's
        // OnTriggerAttachedAction. Otherwise the same subscription and custom hook run without
        // that action.
        if (doesTriggerAttachedActionOnInitialization)
        {
            OnTriggerAttached(caller);
        }
        else
        {
            if (DoesItemTrigger && triggerOn != TriggerCalls.Count)
                CombatManager.Instance.AddObserver(TryConsumeWearable, triggerOn.ToString(), caller);

            CustomOnTriggerAttached(caller);
        }

        // Only this method subscribes JustConsumeWearable. OnTriggerAttached does not, but
        // OnTriggerDettached removes it.
        if (consumeOnTrigger != TriggerCalls.Count)
            CombatManager.Instance.AddObserver(JustConsumeWearable, consumeOnTrigger.ToString(), caller);
    }

    public void OnTriggerAttached(IWearableEffector caller)
    {
        if (DoesItemTrigger && triggerOn != TriggerCalls.Count)
            CombatManager.Instance.AddObserver(TryConsumeWearable, triggerOn.ToString(), caller);

        CustomOnTriggerAttached(caller);

        OnTriggerAttachedAction(caller);
    }

    public void OnTriggerDettached(IWearableEffector caller)
    {
        if (consumeOnTrigger != TriggerCalls.Count)
            CombatManager.Instance.RemoveObserver(JustConsumeWearable, consumeOnTrigger.ToString(), caller);

        if (DoesItemTrigger && triggerOn != TriggerCalls.Count)
            CombatManager.Instance.RemoveObserver(TryConsumeWearable, triggerOn.ToString(), caller);

        CustomOnTriggerDettached(caller);

        OnTriggerDettachedAction(caller);
    }

    private void TryConsumeWearable(object sender, object args)
    {
        IWearableEffector wearableEffector = sender as IWearableEffector;

        // Equals(null) also catches a destroyed UnityEngine.Object behind the interface, which an
        // interface == null comparison does not.
        if (wearableEffector == null || wearableEffector.Equals(null))
        {
            return;
        }

        // item disabled during battle
        if (!wearableEffector.CanWearableTrigger)
        {
            return;
        }

        // Every condition must pass, and a null or empty array lets the item through.
        if (conditions != null && !conditions.Equals(null))
        {
            foreach (var condition in conditions)
            {
                if (!condition.MeetCondition(wearableEffector, args))
                {
                    return;
                }
            }
        }

        // Immediate items are processed at once; other items are queued as a sub action.
        if (IsItemImmediate)
        {
            CombatManager.Instance.ProcessImmediateAction(new PerformItemImmediateAction(this, sender, args));
        }
        else
        {
            CombatManager.Instance.AddSubAction(new PerformItemAction(this, sender, args));
        }
    }

    private void JustConsumeWearable(object sender, object args)
    {
        IWearableEffector wearableEffector = sender as IWearableEffector;

        if (wearableEffector == null || wearableEffector.Equals(null))
        {
            return;
        }

        // Consumes on consumeOnTrigger regardless of CanWearableTrigger or getsConsumedOnUse,
        // checking only consumeConditions. The popup always reports the item as consumed.
        if (!MeetsConsumeConditions(wearableEffector, args))
        {
            return;
        }

        // item popup
        if (doesItemPopUp)
        {
            CombatManager.Instance.AddUIAction(new ShowItemInformationUIAction(wearableEffector.ID, wearableName, true));
        }

        wearableEffector.ConsumeWearable();
    }
    /// <summary>
    /// Null or empty consumeConditions pass. Evaluation stops at the first failing condition.
    /// </summary>
    private bool MeetsConsumeConditions(IWearableEffector effector, object args)
    {
        if (consumeConditions != null)
        {
            foreach (var condition in consumeConditions)
            {
                if (!condition.MeetCondition(effector, args))
                {
                    return false;
                }
            }
        }

        return true;
    }

    public void FinalizeTriggerItem(object sender, object args)
    {
        IWearableEffector wearableEffector = sender as IWearableEffector;
        if (wearableEffector == null || wearableEffector.Equals(null))
        {
            return;
        }

        // An already consumed item does nothing here, not even TriggerPassive.
        if (wearableEffector.IsWearableConsumed)
        {
            return;
        }

        bool consumed = false;

        // Consumption happens before the popup and before TriggerPassive, so the popup flag and
        // any IsWearableConsumed read inside TriggerPassive already reflect it.
        if (getsConsumedOnUse)
        {
            if (MeetsConsumeConditions(wearableEffector, args))
            {
                consumed = true;
                wearableEffector.ConsumeWearable();
            }
        }

        // item popup
        if (doesItemPopUp)
        {
            CombatManager.Instance.AddUIAction(new ShowItemInformationUIAction(wearableEffector.ID, wearableName, consumed));
        }

        // Runs whether or not the item was just consumed.
        TriggerPassive(sender, args);
    }
}
