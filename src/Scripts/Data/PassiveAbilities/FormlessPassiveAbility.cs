/*
 * When triggered, this passive hands a FormlessTriggeredAction for the sending unit to
 * ProcessImmediateAction rather than queueing it as a sub-action. Connect and disconnect do
 * nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Formless_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Formless", order = 1)]
public class FormlessPassiveAbility : BasePassiveAbilitySO
{
    protected override bool IsPassiveImmediate => false;

    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        // The args are not used; only the sender identifies the unit.
        IUnit unit = sender as IUnit;

        CombatManager.Instance.ProcessImmediateAction(new FormlessTriggeredAction(unit.ID,unit.IsUnitCharacter));
    }

    public override void OnPassiveConnected(IUnit unit)
    {
        
    }

    public override void OnPassiveDisconnected(IUnit unit)
    {
       
    }
}
