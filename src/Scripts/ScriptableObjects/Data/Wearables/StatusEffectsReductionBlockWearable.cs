/*
 * Defines a creatable wearable asset whose only behaviour is queueing combat sub-actions:
 * attaching queues a reduction-block connected action, and detaching queues a disconnected one.
 * The passive and custom hooks are empty, and both flag overrides return false.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SERB_W",
    menuName = "ScriptableObjects/Data/Wearables/Status Effects Reduction Block", order = 1)]
public class StatusEffectsReductionBlockWearable : BaseWearableSO
{
    protected override bool IsItemImmediate => false;

    protected override bool DoesItemTrigger => false;

    protected override void TriggerPassive(object sender, object args)
    {
    }

    protected override void OnTriggerAttachedAction(IWearableEffector caller)
    {
        // The action is given the wearer's ID and this wearable's name.
        CombatManager.Instance.AddSubAction(new StatusEffectsReductionBlockConnectedAction(caller.ID, wearableName));
    }

    protected override void OnTriggerDettachedAction(IWearableEffector caller)
    {
        // Unlike the attach path, this action is built with no wearer or item data.
        CombatManager.Instance.AddSubAction(new StatusFieldReductionBlockDisconnectedAction());
    }

    protected override void CustomOnTriggerAttached(IWearableEffector caller)
    {
        
    }

    protected override void CustomOnTriggerDettached(IWearableEffector caller)
    {
    }

    public override void FinalizeCustomTriggerItem(object sender, object args, int triggerID)
    {
    }
}
