/*
 * When triggered for a non-character unit, this passive queues an InfantileTriggeredAction for
 * that unit. Connect and disconnect do nothing.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Infantile_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Infantile", order = 1)]
public class InfantilePassiveAbility : BasePassiveAbilitySO
{
    protected override bool IsPassiveImmediate => false;

    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        IUnit unit = sender as IUnit;

        // Because of this check, a trigger on a character unit queues nothing.
        if (unit.IsUnitCharacter)
            return;

        CombatManager.Instance.AddSubAction(new InfantileTriggeredAction(unit.ID, unit.IsUnitCharacter));
    }

    public override void OnPassiveConnected(IUnit unit)
    {

    }

    public override void OnPassiveDisconnected(IUnit unit)
    {
       
    }
}
