/*
 * Counts triggers for a unit in its FleetingPA stored value. When the count reaches
 * _turnsBeforeFleeting, it shows the passive's popup, marks the unit as fleeing and queues a
 * FleetingUnitAction. Connecting and disconnecting both reset the counter to zero, so each
 * attachment starts counting afresh.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Fleeting_NEW_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Fleeting", order = 1)]
public class FleetingPassiveAbility : BasePassiveAbilitySO
{
    [Header("Fleeting Data")]
    [SerializeField] private int _turnsBeforeFleeting = 3;

    protected override bool IsPassiveImmediate => false;

    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        IUnit unit = sender as IUnit;
        int turnsCounted = unit.GetStoredValue(UnitStoredValueNames.FleetingPA);

        turnsCounted++;

        // The incremented count is stored whether or not the threshold was met, so later triggers
        // still satisfy this check.
        if(turnsCounted >= _turnsBeforeFleeting)
        {
            CombatManager.Instance.AddUIAction(new ShowPassiveInformationUIAction(unit.ID, unit.IsUnitCharacter,passiveAbilityName));
            unit.UnitWillFlee();
            CombatManager.Instance.AddSubAction(new FleetingUnitAction(unit.ID, unit.IsUnitCharacter));
        }

        unit.SetStoredValue(UnitStoredValueNames.FleetingPA, turnsCounted);
    }

    public override void OnPassiveConnected(IUnit unit)
    {
        unit.SetStoredValue(UnitStoredValueNames.FleetingPA,0);
    }

    public override void OnPassiveDisconnected(IUnit unit)
    {
        unit.SetStoredValue(UnitStoredValueNames.FleetingPA, 0);
    }
}
