/*
 * When triggered, this passive sends an OverexertTriggeredAction for the sending unit to
 * ProcessImmediateAction instead of queueing it. Connect and disconnect do nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Overexert_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Overexert", order = 1)]
public class OverexertPassiveAbility : BasePassiveAbilitySO
{
    protected override bool IsPassiveImmediate => false;

    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        // Only the sender is used; the trigger arguments are ignored.
        IUnit unit = sender as IUnit;

        CombatManager.Instance.ProcessImmediateAction(new OverexertTriggeredAction(unit.ID, unit.IsUnitCharacter));
    }

    public override void OnPassiveConnected(IUnit unit)
    {
        
    }

    public override void OnPassiveDisconnected(IUnit unit)
    {
       
    }
}
