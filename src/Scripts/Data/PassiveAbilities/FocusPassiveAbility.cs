/*
 * Sums the damage a unit takes in its FocusPA stored value. Once the total reaches the unit's
 * maximum health, it resets the total, shows the passive's popup and queues an ApplyFocusAction.
 * Nothing is counted while the unit already has the Focused status. The total is cleared on both
 * connect and disconnect.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Focus_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Focus", order = 1)]
public class FocusPassiveAbility : BasePassiveAbilitySO
{
    protected override bool IsPassiveImmediate => false;

    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        IUnit unit = sender as IUnit;

        // Damage taken while already Focused does not count toward the next trigger.
        if (unit.ContainsStatusEffect(StatusEffectType.Focused))
            return;

        IntegerReference vars = args as IntegerReference;

        if (vars == null)
            return;

        int damageTaken = vars.value;

        int hpCounted = unit.GetStoredValue(UnitStoredValueNames.FocusPA) + damageTaken;

        // Example: maximum health 10, stored total 7 and a hit of 5 give 12. That triggers focus
        // and stores 0, so the 2 excess points are not carried over.
        if(hpCounted >= unit.MaximumHealth)
        {
            hpCounted = 0;

            CombatManager.Instance.AddUIAction(new ShowPassiveInformationUIAction(unit.ID,unit.IsUnitCharacter,passiveAbilityName));
            CombatManager.Instance.AddSubAction(new ApplyFocusAction(unit.ID, unit.IsUnitCharacter));
        }

        unit.SetStoredValue(UnitStoredValueNames.FocusPA, hpCounted);
    }

    public override void OnPassiveConnected(IUnit unit)
    {
        unit.SetStoredValue(UnitStoredValueNames.FocusPA, 0);
    }

    public override void OnPassiveDisconnected(IUnit unit)
    {
        unit.SetStoredValue(UnitStoredValueNames.FocusPA, 0);
    }
}
