/*
 * Adds a maximization modifier to one of three value-change types on each passive trigger, and
 * offers two independent effect stages, each bound to its own combat notification. _useSimpleInt
 * takes precedence over _useDealt, and with both false the modifier targets received damage.
 * Attaching registers TrySecondPerformWearable and TryThirdPerformWearable; each checks that the
 * wearer can trigger and queues a PerformItemCustomAction tagged 0 or 1. FinalizeCustomTriggerItem
 * sends id 0 to the second stage and any other id to the third. The third stage may consume the
 * wearable, then picks between the normal and consumed effects and popups.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Jersey_W", menuName = "ScriptableObjects/Data/Wearables/Jersey", order = 1)]
public class JerseyEffectWearable : BaseWearableSO
{
    [Header("Maximization Data")]
    [SerializeField] private bool _useDealt;
    [SerializeField] private bool _useSimpleInt;
    /// <summary>
    /// The same value goes to every MaximizationValueModifier built here, whichever value-change
    /// type matches; it defaults to 0.
    /// </summary>
    [SerializeField] private int _toMaximize;

    [Header("Wearable Secondary Effects")]
    [SerializeField] private bool _secondImmediateEffect;
    [SerializeField] private EffectInfo[] _secondEffects;
    /// <summary>
    /// Although it sits in the secondary group, only the third stage reads these conditions, and
    /// only to decide whether to consume.
    /// </summary>
    [SerializeField] private EffectorConditionSO[] _thirdConsumeConditions;

    [Header("Wearable Tertiary Effects")]
    [SerializeField] private bool _thirdImmediateEffect;
    [SerializeField] private EffectInfo[] _thirdEffects;
    [SerializeField] private EffectInfo[] _thirdConsumedEffects;

    [Header("Wearable Secondary data")]
    [SerializeField] private TriggerCalls _secondPerformTriggerOn = TriggerCalls.Count;
    [SerializeField] private bool _secondDoesPerformItemPopUp = true;

    [Header("Wearable Tertiary data")]
    [SerializeField] private TriggerCalls _thirdPerformTriggerOn = TriggerCalls.Count;
    [SerializeField] private bool _thirdDoesPerformItemPopUp = true;
    [SerializeField] private bool _thirdConsumedDoesPerformItemPopUp = true;
    /// <summary>
    /// When this is false, the third stage never consumes and always runs _thirdEffects with the
    /// non-consumed popup.
    /// </summary>
    [SerializeField] private bool _thirdConsumeOnTrigger = true;

    protected override bool IsItemImmediate => true;
    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        // Example: with _useSimpleInt and _useDealt both true, only an IntValueChangeException
        // gets the modifier; a DamageDealtValueChangeException arriving then is left unchanged.
        if (_useSimpleInt)
        {
            IntValueChangeException a = args as IntValueChangeException;
            // If args does not cast to the selected type, a is null and nothing is added on this
            // trigger.
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new MaximizationValueModifier(_toMaximize));
            }
        }

        else if (_useDealt)
        {
            DamageDealtValueChangeException a = args as DamageDealtValueChangeException;
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new MaximizationValueModifier(_toMaximize));
            }
        }

        else //Received
        {
            DamageReceivedValueChangeException a = args as DamageReceivedValueChangeException;
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new MaximizationValueModifier(_toMaximize));
            }

        }
    }

    protected override void OnTriggerAttachedAction(IWearableEffector caller) { }
    protected override void OnTriggerDettachedAction(IWearableEffector caller) { }

    protected override void CustomOnTriggerAttached(IWearableEffector caller)
    {
        if (_secondPerformTriggerOn != TriggerCalls.Count)
        {
            CombatManager.Instance.AddObserver(TrySecondPerformWearable, _secondPerformTriggerOn.ToString(), caller);
        }

        // The two notifications are registered independently, so either stage can be turned off by
        // leaving its trigger at Count.
        if (_thirdPerformTriggerOn != TriggerCalls.Count)
        {
            CombatManager.Instance.AddObserver(TryThirdPerformWearable, _thirdPerformTriggerOn.ToString(), caller);
        }
    }

    protected override void CustomOnTriggerDettached(IWearableEffector caller)
    {
        if (_secondPerformTriggerOn != TriggerCalls.Count)
        {
            CombatManager.Instance.RemoveObserver(TrySecondPerformWearable, _secondPerformTriggerOn.ToString(), caller);
        }

        // Detach mirrors attach stage by stage, so each stage's trigger value must stay the same
        // between the two calls.
        if (_thirdPerformTriggerOn != TriggerCalls.Count)
        {
            CombatManager.Instance.RemoveObserver(TryThirdPerformWearable, _thirdPerformTriggerOn.ToString(), caller);
        }
    }

    public override void FinalizeCustomTriggerItem(object sender, object args, int triggerID)
    {
        // The ids come from the Try methods below: 0 for the second stage and 1 for the third. Any
        // other non-zero id also ends up in the third stage.
        if (triggerID == 0)
        {
            FinalizeSecondTriggerItem(sender, args);
        }

        else
        {
            FinalizeThirdTriggerItem(sender, args);
        }
    }

    private void FinalizeSecondTriggerItem(object sender, object args)
    {
        IWearableEffector d = sender as IWearableEffector;
        if (d == null || d.Equals(null))
        {
            return;
        }

        if (_secondDoesPerformItemPopUp)
        {
            CombatManager.Instance.AddUIAction(new ShowItemInformationUIAction(d.ID, wearableName));
        }

        // If sender is not an IUnit, a is null and is passed on as is.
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

    private void FinalizeThirdTriggerItem(object sender, object args)
    {
        IWearableEffector d = sender as IWearableEffector;
        if (d == null || d.Equals(null))
        {
            return;
        }

        // This starts true, so an empty condition list means the wearable is consumed. It is
        // cleared only by a failing condition or by the else branch.
        bool consumed = true;

        // Example: with _thirdConsumeOnTrigger true, a null conditions array falls to the else
        // branch and does not consume, while an empty array does consume.
        if (_thirdConsumeOnTrigger && _thirdConsumeConditions != null && !_thirdConsumeConditions.Equals(null))
        {
            foreach (EffectorConditionSO eff in _thirdConsumeConditions)
            {
                // Every condition is evaluated even after one fails; unlike the perform checks in
                // this folder, there is no early return.
                if (!eff.MeetCondition(d, args))
                {
                    //Fails conditions
                    consumed = false;
                }
            }
        }

        else
        {
            consumed = false;
        }

        if (consumed)
        {
            // Consumption comes first, and the popup and effects below are still issued
            // afterwards.
            d.ConsumeWearable();
        }

        //Not consumed and performs non-consumed effect
        if (!consumed && _thirdDoesPerformItemPopUp)
        {
            // Example: consume-on-trigger is on and one condition fails, so consumed is false. The
            // popup appears only if _thirdDoesPerformItemPopUp is set, and _thirdEffects run.
            CombatManager.Instance.AddUIAction(new ShowItemInformationUIAction(d.ID, wearableName, consumed));
        }

        //Consumed and performs consumed effect
        else if (consumed && _thirdConsumedDoesPerformItemPopUp)
        {
            CombatManager.Instance.AddUIAction(new ShowItemInformationUIAction(d.ID, wearableName, consumed));
        }

        // Only one list runs per perform: the consumed list replaces the normal list rather than
        // adding to it.
        EffectInfo[] effects = consumed ? _thirdConsumedEffects : _thirdEffects;
        IUnit a = sender as IUnit;
        if (_thirdImmediateEffect)
        {
            CombatManager.Instance.ProcessImmediateAction(new ImmediateEffectAction(effects, a));
        }

        else
        {
            CombatManager.Instance.AddSubAction(new EffectAction(effects, a));
        }
    }

    private void TrySecondPerformWearable(object sender, object args)
    {
        IWearableEffector a = sender as IWearableEffector;
        if (a == null || a.Equals(null))
        {
            return;
        }

        // Neither stage's observer checks conditions before queuing; the third stage's conditions
        // only decide consumption later.
        if (!a.CanWearableTrigger)
        {
            return;
        }

        // Id 0 matches the second-stage branch of FinalizeCustomTriggerItem.
        CombatManager.Instance.AddSubAction(new PerformItemCustomAction(this, sender, args, 0));
    }

    private void TryThirdPerformWearable(object sender, object args)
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

        // Id 1 lands in the third-stage branch, because every non-zero id goes there.
        CombatManager.Instance.AddSubAction(new PerformItemCustomAction(this, sender, args, 1));
    }
}
