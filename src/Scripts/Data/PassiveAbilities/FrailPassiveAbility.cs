/*
 * Does nothing when triggered. When attached it queues a FrailConnectedAction, and when removed it
 * queues a FrailDisconnectedAction. Both actions are keyed by the unit's ID and its
 * IsUnitCharacter flag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Frail_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Frail", order = 1)]
public class FrailPassiveAbility : BasePassiveAbilitySO
{
    protected override bool IsPassiveImmediate => false;

    protected override bool DoesPassiveTrigger => false;

    protected override void TriggerPassive(object sender, object args)
    {

    }

    public override void OnPassiveConnected(IUnit unit)
    {
        CombatManager.Instance.AddSubAction(new FrailConnectedAction(unit.ID,unit.IsUnitCharacter));
    }

    public override void OnPassiveDisconnected(IUnit unit)
    {
        CombatManager.Instance.AddSubAction(new FrailDisconnectedAction(unit.ID, unit.IsUnitCharacter));
    }
}
