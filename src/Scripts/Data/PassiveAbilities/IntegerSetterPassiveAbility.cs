/*
 * Rewrites an IntegerReference passed as args. With _isItAdditive set it adds integerValue;
 * otherwise it overwrites the value with integerValue. Args of any other type are ignored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IntegerSetter_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/IntegerSetter", order = 1)]
public class IntegerSetterPassiveAbility : BasePassiveAbilitySO
{
    [Header("IntegerSetter Data")]
    [SerializeField] bool _isItAdditive = false;
    [SerializeField] private int integerValue;

    protected override bool IsPassiveImmediate => true;

    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        IntegerReference integerReference = args as IntegerReference;

        if (integerReference == null)
            return;

        // Example: a reference of 5 with integerValue 2 becomes 7 when additive and 2 otherwise.
        if (_isItAdditive)
        {
            integerReference.value += integerValue;
        }
        else
        {
            integerReference.value = integerValue;
        }

    }

    public override void OnPassiveConnected(IUnit unit)
    {
        
    }

    public override void OnPassiveDisconnected(IUnit unit)
    {

    }
}
