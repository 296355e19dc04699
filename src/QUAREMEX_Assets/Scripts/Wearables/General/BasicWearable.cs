/*
 * Wearable with no triggered behaviour: DoesItemTrigger is false, so the base class never
 * subscribes TryConsumeWearable, and every hook here is empty. It still uses the base fields, such
 * as static modifiers and consumption through consumeOnTrigger.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Basic_W", menuName = "ScriptableObjects/Data/Wearables/Basic", order = 1)]
public class BasicWearable : BaseWearableSO
{
    protected override bool IsItemImmediate => false;

    protected override bool DoesItemTrigger => false;

    protected override void TriggerPassive(object sender, object args)
    {
        
    }

    protected override void OnTriggerAttachedAction(IWearableEffector caller)
    {
        
    }

    protected override void OnTriggerDettachedAction(IWearableEffector caller)
    {
        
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
