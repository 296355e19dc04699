/*
 * Runs two separate effect lists: the first on every passive trigger, the second when a chosen
 * combat notification fires and all of its conditions pass. IsItemImmediate reports the same flag
 * that the first list uses. Attaching registers TryPerformWearable for _secondPerformTriggerOn,
 * and detaching removes it. That observer checks the wearer's CanWearableTrigger and each
 * condition in _secondPerformConditions before it queues a PerformItemCustomAction.
 * FinalizeCustomTriggerItem then shows the optional popup and runs _secondEffects on the sender.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CustomDoublePerform_W", menuName = "ScriptableObjects/Data/Wearables/Custom Double Perform Effect", order = 1)]
public class CustomDoublePerformEffectWearable : BaseWearableSO
{
    [Header("Wearable Effects")]
    [SerializeField] private bool _firstImmediateEffect;
    [SerializeField] private EffectInfo[] _firstEffects;
    [SerializeField] private EffectorConditionSO[] _secondPerformConditions;

    /// <summary>
    /// This header repeats the earlier label, so both effect groups appear under "Wearable Effects"
    /// in the inspector.
    /// </summary>
    [Header("Wearable Effects")]
    [SerializeField] private bool _secondImmediateEffect;
    [SerializeField] private EffectInfo[] _secondEffects;

    [Header("Wearable Secondary data")]
    [SerializeField] private TriggerCalls _secondPerformTriggerOn = TriggerCalls.Count;
    [SerializeField] private bool _secondDoesPerformItemPopUp = true;

    /// <summary>
    /// This follows the first list's immediacy flag, while most setters in this folder return a
    /// fixed true.
    /// </summary>
    protected override bool IsItemImmediate => _firstImmediateEffect;
    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        IUnit a = sender as IUnit;

        // Immediate effects go straight to ProcessImmediateAction; otherwise an EffectAction is
        // queued as a sub-action.
        if (_firstImmediateEffect)
        {
            CombatManager.Instance.ProcessImmediateAction(new ImmediateEffectAction(_firstEffects, a));
        }

        else
        {
            CombatManager.Instance.AddSubAction(new EffectAction(_firstEffects, a));
        }
    }

    protected override void OnTriggerAttachedAction(IWearableEffector caller) { }
    protected override void OnTriggerDettachedAction(IWearableEffector caller) { }

    protected override void CustomOnTriggerAttached(IWearableEffector caller)
    {
        if (_secondPerformTriggerOn != TriggerCalls.Count)
        {
            CombatManager.Instance.AddObserver(TryPerformWearable, _secondPerformTriggerOn.ToString(), caller);
        }
    }

    protected override void CustomOnTriggerDettached(IWearableEffector caller)
    {
        if (_secondPerformTriggerOn != TriggerCalls.Count)
        {
            // This must use the same notification name as the attach call, so
            // _secondPerformTriggerOn should not change while the wearable is attached.
            CombatManager.Instance.RemoveObserver(TryPerformWearable, _secondPerformTriggerOn.ToString(), caller);
        }
    }

    public override void FinalizeCustomTriggerItem(object sender, object args, int triggerID)
    {
        IWearableEffector d = sender as IWearableEffector;
        if (d == null || d.Equals(null))
        {
            return;
        }

        // The popup flag covers only the second stage; the passive first stage shows no popup
        // here.
        if (_secondDoesPerformItemPopUp)
        {
            CombatManager.Instance.AddUIAction(new ShowItemInformationUIAction(d.ID, wearableName));
        }

        // If sender is not an IUnit, a is null and is handed to the effect action unchanged.
        IUnit a = sender as IUnit;

        if (_secondImmediateEffect)
        {
            CombatManager.Instance.ProcessImmediateAction(new ImmediateEffectAction(_secondEffects, a));
        }

        else
        {
            CombatManager.Instance.AddSubAction(new EffectAction(_secondEffects, a));
        }
    }

    private void TryPerformWearable(object sender, object args)
    {
        IWearableEffector a = sender as IWearableEffector;
        if (a == null || a.Equals(null))
        {
            return;
        }

        if (!a.CanWearableTrigger)
        {
            return;
        }

        // A null or empty conditions array lets every notification that passes the wearer checks
        // queue a perform.
        if (_secondPerformConditions != null && !_secondPerformConditions.Equals(null))
        {
            foreach (EffectorConditionSO eff in _secondPerformConditions)
            {
                // The first failing condition ends the check, so the remaining conditions are not
                // evaluated.
                if (!eff.MeetCondition(a, args))
                {
                    //Fails conditions
                    return;
                }
            }
        }

        //All conditions checked, pass
        CombatManager.Instance.AddSubAction(new PerformItemCustomAction(this, sender, args));
    }
}
