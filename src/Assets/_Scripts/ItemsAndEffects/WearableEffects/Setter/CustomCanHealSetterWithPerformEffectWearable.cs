/*
 * Sets a heal-permission flag and runs configurable effects when a chosen combat notification
 * fires. When its passive trigger fires with a CanHealReference, it overwrites that reference's
 * value with _dataSet. Separately, if _performTriggerOn names a trigger, attaching registers
 * TryPerformWearable with the combat manager for that notification and detaching removes it.
 * TryPerformWearable checks the wearer and every perform condition before queuing a
 * PerformItemCustomAction. FinalizeCustomTriggerItem shows the item pop-up and runs _effects,
 * either at once or as a queued sub-action.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CustomCanHealPerform_W", menuName = "ScriptableObjects/Data/Wearables/Custom CanHeal with Perform Effect", order = 1)]
public class CustomCanHealSetterWithPerformEffectWearable : BaseWearableSO
{
    [Header("CanHeal Data")]
    [SerializeField] private bool _dataSet;
    [SerializeField] private EffectorConditionSO[] _performConditions;

    [Header("Wearable Effects")]
    [SerializeField] private bool _immediateEffect;
    [SerializeField] private EffectInfo[] _effects;

    [Header("Wearable Secondary data")]
    [SerializeField] private TriggerCalls _performTriggerOn = TriggerCalls.Count;
    [SerializeField] private bool _doesPerformItemPopUp = true;

    protected override bool IsItemImmediate => true;
    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        CanHealReference a = args as CanHealReference;
        if (a != null && !a.Equals(null))
        {
            // Overwrites rather than combines, so whatever value earlier listeners set is replaced
            // by _dataSet.
            a.value = _dataSet;
        }
    }
    
    protected override void OnTriggerAttachedAction(IWearableEffector caller) { }
    protected override void OnTriggerDettachedAction(IWearableEffector caller) { }

    protected override void CustomOnTriggerAttached(IWearableEffector caller)
    {
        // Registration and the matching removal in CustomOnTriggerDettached both use this
        // notification name and caller, so they must read the same _performTriggerOn.
        if (_performTriggerOn != TriggerCalls.Count)
        {
            CombatManager.Instance.AddObserver(TryPerformWearable, _performTriggerOn.ToString(), caller);
        }
    }

    protected override void CustomOnTriggerDettached(IWearableEffector caller)
    {
        if (_performTriggerOn != TriggerCalls.Count)
        {
            CombatManager.Instance.RemoveObserver(TryPerformWearable, _performTriggerOn.ToString(), caller);
        }
    }

    public override void FinalizeCustomTriggerItem(object sender, object args, int triggerID)
    {
        IWearableEffector d = sender as IWearableEffector;
        if (d == null || d.Equals(null))
        {
            return;
        }

        if (_doesPerformItemPopUp)
        {
            CombatManager.Instance.AddUIAction(new ShowItemInformationUIAction(d.ID, wearableName));
        }

        // Null when the sender is an effector but not an IUnit; the effect actions still receive
        // it.
        IUnit a = sender as IUnit;

        // Immediate effects are processed right away; otherwise they are queued as a sub-action
        // behind earlier actions.
        if (_immediateEffect)
        {
            CombatManager.Instance.ProcessImmediateAction(new ImmediateEffectAction(_effects, a));
        }

        else
        {
            CombatManager.Instance.AddSubAction(new EffectAction(_effects, a));
        }
    }

    private void TryPerformWearable(object sender, object args)
    {
        IWearableEffector a = sender as IWearableEffector;
        if (a == null || a.Equals(null))
        {
            return;
        }

        // A wearer that currently cannot trigger wearables is dropped before any condition is
        // evaluated.
        if (!a.CanWearableTrigger)
        {
            return;
        }

        if (_performConditions != null && !_performConditions.Equals(null))
        {
            foreach (EffectorConditionSO eff in _performConditions)
            {
                // The first failing condition ends the check. A null or empty array queues the
                // action unconditionally.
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
