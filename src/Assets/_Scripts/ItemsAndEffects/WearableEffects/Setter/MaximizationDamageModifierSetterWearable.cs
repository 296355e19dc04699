/*
 * Adds a MaximizationValueModifier carrying _toMaximize to damage events when the passive trigger
 * fires. _useDealt chooses between damage-dealt and damage-received events. An argument of the
 * other type passes through untouched, and the attach, detach and finalize hooks do nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MaxDM_Setter_W", menuName = "ScriptableObjects/Data/Wearables/MaximizationDamageModifier_Setter", order = 1)]
public class MaximizationDamageModifierSetterWearable : BaseWearableSO
{
    [Header("Maximization Data")]
    [SerializeField] private bool _useDealt;
    /// <summary>
    /// Handed to the modifier unchanged; no range is enforced here or in the inspector.
    /// </summary>
    [SerializeField] private int _toMaximize;

    protected override bool IsItemImmediate => true;
    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        // Only one event type is ever handled per asset. An asset set for dealt damage ignores
        // received damage entirely.
        if (_useDealt)
        {
            DamageDealtValueChangeException a = args as DamageDealtValueChangeException;
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new MaximizationValueModifier(_toMaximize));
            }
        }

        else
        {
            // Default branch when _useDealt is false.
            DamageReceivedValueChangeException a = args as DamageReceivedValueChangeException;
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new MaximizationValueModifier(_toMaximize));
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
