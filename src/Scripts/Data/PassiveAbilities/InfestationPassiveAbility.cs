/*
 * Adds flat damage based on how many enemies with infestation exist. Each trigger counts them with
 * CheckIsEnemiesWithInfestationIAction and subtracts the unit's InfestationPA stored value. It
 * scales the result by _selfDamageMultiplierPerEnemy and adds it as an AdditionValueModifier to
 * either dealt or received damage.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Infestation_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Infestation", order = 1)]
public class InfestationPassiveAbility : BasePassiveAbilitySO
{
    /// <summary>
    /// _addsXInfestationEnemies is written to the stored value on connect and subtracted on
    /// disconnect; the trigger subtracts that stored value from the counted enemies.
    /// </summary>
    [Header("Infestation Data")]
    [SerializeField][Min(1)] int _addsXInfestationEnemies = 1;
    [SerializeField][Min(1)] int _selfDamageMultiplierPerEnemy = 1;
    /// <summary>
    /// When the args are not the exception type this flag selects, damage is left unchanged.
    /// </summary>
    [SerializeField] bool _useDealt;
    protected override bool IsPassiveImmediate => true;

    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        IUnit unit = sender as IUnit;
        IntegerReference infestationEnemies = new IntegerReference(0);
        CombatManager.Instance.ProcessImmediateAction(new CheckIsEnemiesWithInfestationIAction(infestationEnemies));
        int reducedBy = unit.GetStoredValue(UnitStoredValueNames.InfestationPA);
        // Example: 3 counted, stored 1 and multiplier 2 give (3 − 1) × 2 = 4 extra damage. A count
        // at or below the stored value adds nothing.
        int finalSize = infestationEnemies.value - reducedBy;

        if (finalSize <= 0)
            return;

        finalSize *= _selfDamageMultiplierPerEnemy;

        if (_useDealt)
        {
            DamageDealtValueChangeException damageDealt = args as DamageDealtValueChangeException;
            if(damageDealt != null && !damageDealt.Equals(null))
            {
                damageDealt.AddModifier(new AdditionValueModifier(finalSize));
            }
        }
        else
        {
            DamageReceivedValueChangeException damageReceived = args as DamageReceivedValueChangeException;
            if(damageReceived != null && !damageReceived.Equals(null))
            {
                damageReceived.AddModifier(new AdditionValueModifier(finalSize));
            }
        }


    }

    public override void OnPassiveConnected(IUnit unit)
    {
        // Overwrites the stored value rather than adding to it.
        unit.SetStoredValue(UnitStoredValueNames.InfestationPA, _addsXInfestationEnemies);
    }

    public override void OnPassiveDisconnected(IUnit unit)
    {
        int reducedBy = unit.GetStoredValue(UnitStoredValueNames.InfestationPA);
        // Clamped so the stored value never drops below 0.
        reducedBy = Mathf.Max(reducedBy - _addsXInfestationEnemies,0);

        unit.SetStoredValue(UnitStoredValueNames.InfestationPA, reducedBy);
    }
}
