/*
 * Adds the configured extra ability to the unit when attached and removes it when detached;
 * triggering does nothing. ParentalAbilityName exposes the ability's name, or null when no ability
 * is assigned.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Parental_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Parental", order = 1)]
public class ParentalPassiveAbility : BasePassiveAbilitySO
{
    [Header("Parental Data")]
    [SerializeField] private ExtraAbilityInfo _parentalAbility = new ExtraAbilityInfo();

    public string ParentalAbilityName => _parentalAbility.ability?.name;


    protected override bool IsPassiveImmediate => false;

    protected override bool DoesPassiveTrigger => false;

    protected override void TriggerPassive(object sender, object args)
    {
        
    }

    public override void OnPassiveConnected(IUnit unit)
    {
        unit.AddExtraAbility(_parentalAbility);
    }

    public override void OnPassiveDisconnected(IUnit unit)
    {
        unit.TryRemoveExtraAbility(_parentalAbility);
    }
}
