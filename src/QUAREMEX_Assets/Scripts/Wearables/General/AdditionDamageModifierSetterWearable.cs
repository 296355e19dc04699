/*
 * Wearable asset that, when its trigger passes, adds an AdditionValueModifier of _toAdd to a
 * damage value-change notification. _useDealt chooses between the dealt and received kind. It runs
 * immediately and leaves subscription, conditions and consumption to the base class; its attach
 * and detach hooks are empty.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ADM_Setter_W", menuName = "ScriptableObjects/Data/Wearables/AdditionDamageModifier_Setter", order = 1)]
public class AdditionDamageModifierSetterWearable : BaseWearableSO
{
    [Header("Addition Data")]
    [SerializeField]
    private bool _useDealt;
    [SerializeField]
    private int _toAdd;

    protected override bool IsItemImmediate => true;

    protected override bool DoesItemTrigger => true;

    /// <summary>
    /// If args is not the kind picked by _useDealt, the cast yields null and nothing is added. The
    /// Equals(null) check also treats a destroyed Unity object as absent.
    /// </summary>
    protected override void TriggerPassive(object sender, object args)
    {
        if (_useDealt)
        {
            var exception = args as DamageDealtValueChangeException;

            if (exception != null && !exception.Equals(null))
            {
                exception.AddModifier(new AdditionValueModifier(_toAdd));
            }
        }
        else
        {
            var exception = args as DamageReceivedValueChangeException;

            if (exception != null && !exception.Equals(null))
            {
                exception.AddModifier(new AdditionValueModifier(_toAdd));
            }
        }

    }

    protected override void OnTriggerAttachedAction(IWearableEffector caller)
    {
        
    }

    protected override void OnTriggerDettachedAction(IWearableEffector caller)
    {
        
    }

    protected override void CustomOnTriggerAttached(IWearableEffector caller)
    {
        
    }

    protected override void CustomOnTriggerDettached(IWearableEffector caller)
    {
        
    }

    public override void FinalizeCustomTriggerItem(object sender, object args, int triggerID)
    {
        
    }
}
