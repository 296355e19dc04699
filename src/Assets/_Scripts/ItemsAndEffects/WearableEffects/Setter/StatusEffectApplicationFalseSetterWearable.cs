/*
 * Forces a StatusEffectApplication passed as args to false on each passive trigger and does
 * nothing else; it has no fields, observers or perform stage.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SEA_FalseSetter_W", menuName = "ScriptableObjects/Data/Wearables/StatusEffectApplication_FalseSetter", order = 1)]
public class StatusEffectApplicationFalseSetterWearable : BaseWearableSO
{
    protected override bool IsItemImmediate => true;
    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        StatusEffectApplication a = args as StatusEffectApplication;
        // Any other args type, or null, is ignored. The extra Equals(null) test also rejects an
        // object whose Equals reports equality with null.
        if (a != null && !a.Equals(null))
        {
            a.value = false;
        }
    }

    protected override void OnTriggerAttachedAction(IWearableEffector caller) { }
    protected override void OnTriggerDettachedAction(IWearableEffector caller) { }

    protected override void CustomOnTriggerAttached(IWearableEffector caller) { }
    protected override void CustomOnTriggerDettached(IWearableEffector caller) { }

    public override void FinalizeCustomTriggerItem(object sender, object args, int triggerID)
    {
    }
}
