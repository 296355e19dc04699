/*
 * Adds a PercentageMultiplierIntValueModifier built from two multipliers and a percentage to
 * damage events when the passive trigger fires. _useDealt picks damage-dealt or damage-received
 * events, and the other type is ignored. The attach, detach and finalize hooks do nothing, so the
 * asset acts only through this passive modification.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "PMDM_Setter_W", menuName = "ScriptableObjects/Data/Wearables/PercentageMultiplierDamageModifier_Setter", order = 1)]
public class PercentageMultiplierDamageModifierSetterWearable : BaseWearableSO
{
    [Header("Percentage Multiplier Data")]
    [SerializeField] private bool _useDealt;
    /// <summary>
    /// Both multipliers default to 1 and are forwarded in this order; their meaning is defined by
    /// the modifier.
    /// </summary>
    [SerializeField] private int _firstToMultiply = 1;
    [SerializeField] private int _secondToMultiply = 1;
    /// <summary>
    /// Limited to 1 through 100 only in the inspector; the value is forwarded as is.
    /// </summary>
    [SerializeField] [Range(1, 100)] private int _percentageToMultiply = 50;

    protected override bool IsItemImmediate => true;
    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        // An asset handles one side only: dealt when the flag is set, otherwise received.
        if (_useDealt)
        {
            DamageDealtValueChangeException a = args as DamageDealtValueChangeException;
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new PercentageMultiplierIntValueModifier(_firstToMultiply, _secondToMultiply, _percentageToMultiply));
            }
        }

        else
        {
            DamageReceivedValueChangeException a = args as DamageReceivedValueChangeException;
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new PercentageMultiplierIntValueModifier(_firstToMultiply, _secondToMultiply, _percentageToMultiply));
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
