/*
 * Does nothing when triggered. Its behaviour lives in the sub-actions it queues: an
 * ImmortalConnectedAction when attached and an ImmortalDisconnectedAction when removed. Both
 * actions are identified by the unit's ID and side.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Immortal_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Immortal", order = 1)]
public class ImmortalPassiveAbility : BasePassiveAbilitySO
{
    protected override bool IsPassiveImmediate => false;

    protected override bool DoesPassiveTrigger => false;

    protected override void TriggerPassive(object sender, object args)
    {

    }

    public override void OnPassiveConnected(IUnit unit)
    {
        CombatManager.Instance.AddSubAction(new ImmortalConnectedAction(unit.ID, unit.IsUnitCharacter));
    }

    public override void OnPassiveDisconnected(IUnit unit)
    {
        CombatManager.Instance.AddSubAction(new ImmortalDisconnectedAction(unit.ID, unit.IsUnitCharacter));
    }
}
