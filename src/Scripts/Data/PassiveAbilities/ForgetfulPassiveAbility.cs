/*
 * Makes a unit forget each ability it uses. On trigger, the used ability's name goes to
 * ForgetAbility. On disconnect, UnforgetAbilities is called.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Forgetful_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Forgetful", order = 1)]
public class ForgetfulPassiveAbility : BasePassiveAbilitySO
{
    protected override bool IsPassiveImmediate => false;

    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        IUnit unit = sender as IUnit;

        StringReference usedAbility = args as StringReference;

        // Triggers whose args are not a StringReference are ignored.
        if (usedAbility == null)
            return;

        unit.ForgetAbility(usedAbility.value);
    }

    public override void OnPassiveConnected(IUnit unit)
    {

    }

    public override void OnPassiveDisconnected(IUnit unit)
    {
        unit.UnforgetAbilities();
    }
}
