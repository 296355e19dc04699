/*
 * Adds a MaxHealthIntValueModifier built from the sender to one kind of value-change event
 * whenever the passive trigger fires. The two flags pick which event type is accepted, and
 * arguments of any other type are ignored. Attach, detach and finalize hooks do nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MaxHealth_Setter_W", menuName = "ScriptableObjects/Data/Wearables/Max Health DamageModifier_Setter", order = 1)]
public class MaxHealthDamageModifierSetterWearable : BaseWearableSO
{
    [Header("Max Health Data")]
    [SerializeField] private bool _useDealt;
    [SerializeField] private bool _useSimpleInt;

    protected override bool IsItemImmediate => true;
    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        // Null when the sender is not an IUnit; it is still passed to the modifier.
        IUnit a = sender as IUnit;

        // _useSimpleInt wins over _useDealt. With both true, only IntValueChangeException
        // arguments get the modifier, and damage-dealt events are ignored.
        if (_useSimpleInt)
        {
            IntValueChangeException c = args as IntValueChangeException;
            if (c != null && !c.Equals(null))
            {
                c.AddModifier(new MaxHealthIntValueModifier(a));
            }
        }

        else if (_useDealt)
        {
            DamageDealtValueChangeException c = args as DamageDealtValueChangeException;
            if (c != null && !c.Equals(null))
            {
                c.AddModifier(new MaxHealthIntValueModifier(a));
            }
        }

        else
        {
            DamageReceivedValueChangeException c = args as DamageReceivedValueChangeException;
            if (c != null && !c.Equals(null))
            {
                c.AddModifier(new MaxHealthIntValueModifier(a));
            }

        }
    }
    
    protected override void OnTriggerAttachedAction(IWearableEffector caller) { }
    protected override void OnTriggerDettachedAction(IWearableEffector caller) { }

    protected override void CustomOnTriggerAttached(IWearableEffector caller) { }
    protected override void CustomOnTriggerDettached(IWearableEffector caller) { }

    public override void FinalizeCustomTriggerItem(object sender, object args, int triggerID)
    {
    }
}
