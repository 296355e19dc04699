/*
 * Combines a multiplier modifier with an effect list. Each passive trigger first adds a
 * MultiplyIntValueModifier with _toMultiply to the value-change object in args, then runs _effects
 * on the sender. The modifier's target type follows _useSimpleInt first, then _useDealt, otherwise
 * received damage. The effects run even when args matches none of these types, and IsItemImmediate
 * stays true whatever _immediateEffect holds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_PEWMDMS_W", menuName = "ScriptableObjects/Data/Wearables/Perform Effect With Multiplier DamageModifier_Setter", order = 1)]
public class PerformEffectWithMultiplierDamageModifierSetterWearable : BaseWearableSO
{
    [Header("Multiplier Data")]
    [SerializeField] private bool _useDealt;
    [SerializeField] private bool _useSimpleInt;
    /// <summary>
    /// This defaults to 1 and is shared by all three branches.
    /// </summary>
    [SerializeField] private int _toMultiply = 1;

    [Header("Wearable Effects")]
    [SerializeField] private bool _immediateEffect;
    [SerializeField] private EffectInfo[] _effects;

    protected override bool IsItemImmediate => true;
    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        if (_useSimpleInt)
        {
            IntValueChangeException a = args as IntValueChangeException;
            // A failed cast skips only the modifier; the effect step below still runs.
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new MultiplyIntValueModifier(_toMultiply));
            }
        }

        else if (_useDealt)
        {
            DamageDealtValueChangeException a = args as DamageDealtValueChangeException;
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new MultiplyIntValueModifier(_toMultiply));
            }
        }

        else
        {
            DamageReceivedValueChangeException a = args as DamageReceivedValueChangeException;
            if (a != null && !a.Equals(null))
            {
                a.AddModifier(new MultiplyIntValueModifier(_toMultiply));
            }

        }

        // Effects are issued after the modifier step, whether or not a modifier was added.
        IUnit c = sender as IUnit;
        // Immediate processing goes through ProcessImmediateAction; otherwise an EffectAction is
        // queued as a sub-action.
        if (_immediateEffect)
        {
            CombatManager.Instance.ProcessImmediateAction(new ImmediateEffectAction(_effects, c));
        }
        else
        {
            CombatManager.Instance.AddSubAction(new EffectAction(_effects, c));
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
