// Base of every passive ability: listens to the unit's trigger notifications and performs the passive when its conditions are met.
using UnityEngine;

/// <summary>
/// Each entry of triggerOn becomes an observer of the notification with that name for the attached
/// effector; when one fires, TryTriggerPassive checks the effector and the conditions, then
/// performs the passive at once or queues it as an action.
/// </summary>
public abstract class BasePassiveAbilitySO : ScriptableObject, ITriggerEffect<IPassiveEffector>
{
    [Header("Passive main data")]
    public string passiveAbilityName;
    public PassiveAbilityTypes type;
    public Sprite passiveIcon;

    [TextArea]
    public string characterDescription;
    [TextArea]
    public string enemyDescription;

    [Header("Passive Conditions")]
    public EffectorConditionSO[] conditions;
    public TriggerCalls[] triggerOn;
    //Most passives show their own pop up only when something happens, so the generic one is off by default
    public bool doesPassivePopUp = false;

    // abstracts
    protected abstract bool IsPassiveImmediate { get; }
    protected abstract bool DoesPassiveTrigger { get; }
    protected abstract void TriggerPassive(object sender, object args);

    public abstract void OnPassiveConnected(IUnit unit);
    public abstract void OnPassiveDisconnected(IUnit unit);

    /// <summary>
    /// Picks the side's description and falls back to the other side's when it is null or empty; an
    /// enemy with an empty enemyDescription shows characterDescription, and if both are null the
    /// result is an empty string.
    /// </summary>
    public string GetDescription(bool isCharacter)
    {
        string description = isCharacter ? characterDescription : enemyDescription;

        if (string.IsNullOrEmpty(description))
        {
            description = isCharacter ? enemyDescription : characterDescription;
        }

        return description ?? "";
    }

    // triggers
    public void OnTriggerAttached(IPassiveEffector caller)
    {
        if (!DoesPassiveTrigger || triggerOn == null)
            return;

        foreach (TriggerCalls trigger in triggerOn)
        {
            // The notification name is the enum value's ToString(), and the same method and caller
            // go to RemoveObserver on detach, so triggerOn must hold the same entries then for
            // every observer to be removed.
            CombatManager.Instance.AddObserver(TryTriggerPassive, trigger.ToString(), caller);
        }
    }

    public void OnTriggerDettached(IPassiveEffector caller)
    {
        if (!DoesPassiveTrigger || triggerOn == null)
            return;

        foreach (TriggerCalls trigger in triggerOn)
        {
            CombatManager.Instance.RemoveObserver(TryTriggerPassive, trigger.ToString(), caller);
        }
    }

    private void TryTriggerPassive(object sender, object args)
    {
        IPassiveEffector passiveEffector = sender as IPassiveEffector;

        // Equals(null) also rejects an effector that only reports itself as null, as a destroyed
        // Unity object does.
        if (passiveEffector == null || passiveEffector.Equals(null))
        {
            return;
        }

        // passive disabled during battle
        if (!passiveEffector.CanPassiveTrigger)
        {
            return;
        }

        if (conditions != null)
        {
            // Every non-null condition must pass against the effector and the notification args;
            // the first failure stops the passive, and null entries are skipped.
            foreach (var condition in conditions)
            {
                if (condition != null && !condition.MeetCondition(passiveEffector, args))
                {
                    return;
                }
            }
        }

        if (IsPassiveImmediate)
        {
            FinalizeTriggerPassive(sender, args);
        }
        else
        {
            // A non-immediate passive is queued as a PerformPassiveAction carrying this passive,
            // the sender and the args, instead of running inside the notification.
            CombatManager.Instance.AddSubAction(new PerformPassiveAction(this, sender, args));
        }
    }

    public void FinalizeTriggerPassive(object sender, object args)
    {
        IPassiveEffector passiveEffector = sender as IPassiveEffector;

        if (passiveEffector == null || passiveEffector.Equals(null))
        {
            return;
        }

        // passive popup
        if (doesPassivePopUp)
        {
            CombatManager.Instance.AddUIAction(new ShowPassiveInformationUIAction(passiveEffector.ID, passiveEffector.IsUnitCharacter, passiveAbilityName));
        }

        TriggerPassive(sender, args);
    }
}
