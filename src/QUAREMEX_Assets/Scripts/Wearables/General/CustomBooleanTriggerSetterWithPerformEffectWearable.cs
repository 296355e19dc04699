/*
 * Wearable with two independent triggers. On the base triggerOn path it runs immediately, and
 * TriggerPassive writes _dataSet into a BooleanWithTriggerReference, showing a popup when
 * shouldTrigger is set and _doesBooleanItemPopUp allows it. CustomOnTriggerAttached subscribes
 * _performTriggerOn; on that trigger, TryPerformWearable checks the effector and
 * _performConditions and queues a PerformItemCustomAction with trigger ID 0.
 * FinalizeCustomTriggerItem shows its own popup and runs _effects for the sender as a unit, either
 * at once or as a queued EffectAction.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CustomBooleanTriggerPerform_W", menuName = "ScriptableObjects/Data/Wearables/Custom BooleanTrigger with Perform Effect", order = 1)]
public class CustomBooleanTriggerSetterWithPerformEffectWearable : BaseWearableSO
{
    [Header("Boolean Data")]
    [SerializeField]
    private bool _dataSet;
    [SerializeField]
    private bool _doesBooleanItemPopUp = true;
    [SerializeField]
    private EffectorConditionSO[] _performConditions;

    /// <summary>
    /// Left at Count, the perform path is never subscribed.
    /// </summary>
    [Header("Wearable Secondary data")]
    [SerializeField]
    private TriggerCalls _performTriggerOn = TriggerCalls.Count;
    [SerializeField]
    private bool _doesPerformItemPopUp = true;

    [Header("Wearable Effects")]
    [SerializeField]
    private bool _immediateEffect;
    /// <summary>
    /// Chooses an ImmediateEffectAction over a queued EffectAction in FinalizeCustomTriggerItem.
    /// </summary>
    [SerializeField]
    private EffectInfo[] _effects;

    protected override bool IsItemImmediate => true;

    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        var condition = args as BooleanWithTriggerReference;

        if (condition != null && !condition.Equals(null))
        {
            condition.value = _dataSet;
        }

        // sender must be an IWearableEffector whenever a popup is shown, since its ID and consumed
        // flag are read without a check.
        var wearableEffector = sender as IWearableEffector;
        var booleanCondition = args as BooleanWithTriggerReference;

        if (booleanCondition != null)
        {
            // When called from FinalizeTriggerItem, IsWearableConsumed already reflects any
            // consumption, because that method consumes before calling TriggerPassive.
            if (_doesBooleanItemPopUp && booleanCondition.shouldTrigger)
            {
                CombatManager.Instance.AddUIAction(new ShowItemInformationUIAction(wearableEffector.ID, wearableName, wearableEffector.IsWearableConsumed));
            }

            booleanCondition.value = _dataSet;
        }
    }

    protected override void OnTriggerAttachedAction(IWearableEffector caller)
    {
        
    }

    protected override void OnTriggerDettachedAction(IWearableEffector caller)
    {
        
    }

    /// <summary>
    /// Must stay paired with CustomOnTriggerDettached, which removes the same handler and trigger.
    /// The base class calls this hook on both of its attach paths.
    /// </summary>
    protected override void CustomOnTriggerAttached(IWearableEffector caller)
    {
        if (_performTriggerOn != TriggerCalls.Count)
            CombatManager.Instance.AddObserver(TryPerformWearable, _performTriggerOn.ToString(), caller);
    }

    protected override void CustomOnTriggerDettached(IWearableEffector caller)
    {
        if (_performTriggerOn != TriggerCalls.Count)
            CombatManager.Instance.RemoveObserver(TryPerformWearable, _performTriggerOn.ToString(), caller);
    }

    /// <summary>
    /// triggerID is not read. The popup always shows the item as not consumed, and this path never
    /// consumes it.
    /// </summary>
    public override void FinalizeCustomTriggerItem(object sender, object args, int triggerID)
    {
        var wearableEffector = sender as IWearableEffector;
        if (wearableEffector == null || wearableEffector.Equals(null))
        {
            return;
        }

        // item popup
        if (_doesPerformItemPopUp)
        {
            CombatManager.Instance.AddUIAction(new ShowItemInformationUIAction(wearableEffector.ID, wearableName, false));
        }

        // sender is cast to IUnit for the effects without a check.
        var unit = sender as IUnit;

        if (_immediateEffect)
        {
            CombatManager.Instance.ProcessImmediateAction(new ImmediateEffectAction(_effects, unit));
        }
        else
        {
            CombatManager.Instance.AddSubAction(new EffectAction(_effects, unit));
        }
    }

    /// <summary>
    /// Checks CanWearableTrigger and every _performConditions entry, with a null or empty array
    /// passing. Unlike FinalizeTriggerItem, neither this method nor FinalizeCustomTriggerItem
    /// checks IsWearableConsumed.
    /// </summary>
    private void TryPerformWearable(object sender, object args)
    {
        IWearableEffector wearableEffector = sender as IWearableEffector;

        if (wearableEffector == null || wearableEffector.Equals(null))
        {
            return;
        }

        // item disabled during battle
        if (!wearableEffector.CanWearableTrigger)
        {
            return;
        }

        if (_performConditions != null && !_performConditions.Equals(null))
        {
            foreach (var condition in _performConditions)
            {
                if (!condition.MeetCondition(wearableEffector, args))
                {
                    return;
                }
            }
        }

        CombatManager.Instance.AddSubAction(new PerformItemCustomAction(this, sender, args, 0));
    }
}
