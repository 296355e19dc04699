/*
 * Grants a unit an extra ability while this passive is attached. The ability is added on connect
 * and removed on disconnect. When triggered with a list of strings, the ability's name is appended
 * to that list for the caller to use.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ExtraAttack_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/ExtraAttack", order = 1)]
public class ExtraAttackPassiveAbility : BasePassiveAbilitySO
{
    [Header("ExtraAttack Data")]
    [SerializeField] ExtraAbilityInfo _extraAbility;

    protected override bool IsPassiveImmediate => true;
    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        List<string> abilityNames = args as List<string>;

        if (abilityNames == null)
            return;

        // If no ability is assigned, the null-conditional yields null, and null is still added to
        // the list.
        abilityNames.Add(_extraAbility.ability?.name);
    }

    public override void OnPassiveConnected(IUnit unit)
    {
        unit.AddExtraAbility(_extraAbility);
    }

    public override void OnPassiveDisconnected(IUnit unit)
    {
        unit.TryRemoveExtraAbility(_extraAbility);
    }
}
