/*
 * Adds a unit's stored value, picked by _valueName, onto an IntegerReference passed as args. If
 * enabled, it then raises that stored value by postIncreaseValue, so later triggers add more.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IntSet_Stored_new_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Integer Setter by stored Value", order = 1)]
public class IntegerSetterByStoredValuePassiveAbility : BasePassiveAbilitySO
{
    [Header("IntegerSetter Data")]
    [SerializeField] private UnitStoredValueNames _valueName = UnitStoredValueNames.FleetingPA;
    [SerializeField] bool _postIncreaseStored = false;
    [SerializeField] int postIncreaseValue = 0;

    protected override bool IsPassiveImmediate => true;

    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        IntegerReference integerReference = args as IntegerReference;

        if (integerReference == null)
            return;

        IUnit unit = sender as IUnit;
        int value = unit.GetStoredValue(_valueName);

        // Example: stored value 2 and reference 5 give 7. With _postIncreaseStored set and
        // postIncreaseValue 1, the stored value becomes 3, so the next trigger adds 3.
        integerReference.value += value;

        if (_postIncreaseStored)
        {
            // The new stored value is built from the value read before the addition, not from the
            // reference.
            unit.SetStoredValue(_valueName, value + postIncreaseValue);
        }
    }

    public override void OnPassiveConnected(IUnit unit)
    {

    }

    public override void OnPassiveDisconnected(IUnit unit)
    {

    }
}
