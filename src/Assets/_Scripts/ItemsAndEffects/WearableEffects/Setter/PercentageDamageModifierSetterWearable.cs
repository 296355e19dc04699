/*
 * Adds a PercentageValueModifier carrying _percentageToModify to one kind of value-change event
 * when the passive trigger fires. The flags choose between a plain integer change, damage dealt
 * and damage received, with _useSimpleInt taking priority. Arguments of any other type are
 * ignored, and the remaining hooks are empty.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PDM_Setter_W", menuName = "ScriptableObjects/Data/Wearables/PercentageDamageModifier Setter", order = 1)]
public class PercentageDamageModifierSetterWearable : BaseWearableSO
{
    [Header("Percentage Multiplier Data")]
    [SerializeField] private bool _useDealt;
    [SerializeField] private bool _useSimpleInt;
    /// <summary>
    /// The Range attribute bounds only the inspector slider to 1 through 100. Values set from code
    /// are passed to the modifier without clamping.
    /// </summary>
    [SerializeField][Range(1,100)] private int _percentageToModify = 50;

    protected override bool IsItemImmediate => true;
    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        // With _useSimpleInt and _useDealt both true, only the simple int branch runs.
        if (_useSimpleInt)
        {
            IntValueChangeException a = args as IntValueChangeException;
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new PercentageValueModifier(_percentageToModify));
            }
        }

        else if (_useDealt)
        {
            DamageDealtValueChangeException a = args as DamageDealtValueChangeException;
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new PercentageValueModifier(_percentageToModify));
            }
        }

        else
        {
            DamageReceivedValueChangeException a = args as DamageReceivedValueChangeException;
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new PercentageValueModifier(_percentageToModify));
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
