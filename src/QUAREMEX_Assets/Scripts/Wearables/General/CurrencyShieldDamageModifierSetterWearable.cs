/*
 * Immediate wearable that adds a CurrencyIntValueModifier, built from the triggering unit's ID and
 * character flag, to a damage notification. _useDealt chooses between dealt and received damage.
 * Subscription, conditions and consumption come from the base class.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CurrencyShield_Setter_W", menuName = "ScriptableObjects/Data/Wearables/CurrencyShield DamageModifier_Setter", order = 1)]
public class CurrencyShieldDamageModifierSetterWearable : BaseWearableSO
{
    [Header("Currency Shield Data")]
    [SerializeField]
    private bool _useDealt;

    protected override bool IsItemImmediate => true;

    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        // sender must be an IUnit whenever the args match, because unit is dereferenced without a
        // null check.
        var unit = sender as IUnit;

        // Args of the kind not selected by _useDealt are ignored.
        if (_useDealt)
        {
            var exception = args as DamageDealtValueChangeException;

            if (exception != null && !exception.Equals(null))
            {
                exception.AddModifier(new CurrencyIntValueModifier(unit.ID, unit.IsUnitCharacter));
            }
        }
        else
        {
            var exception = args as DamageReceivedValueChangeException;

            if (exception != null && !exception.Equals(null))
            {
                exception.AddModifier(new CurrencyIntValueModifier(unit.ID, unit.IsUnitCharacter));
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
