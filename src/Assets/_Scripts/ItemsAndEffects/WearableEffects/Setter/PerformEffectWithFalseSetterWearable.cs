/*
 * On each passive trigger, forces a BooleanReference passed as args to false, then queues the
 * effects list as a sub-action on the sender. Effects are never processed immediately here, even
 * though IsItemImmediate returns true.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_PEWFS_W", menuName = "ScriptableObjects/Data/Wearables/Perform Effect With False Setter", order = 1)]
public class PerformEffectWithFalseSetterWearable : BaseWearableSO
{
    [Header("Wearable Effects")]
    public EffectInfo[] effects;
    protected override bool IsItemImmediate => true;
    protected override bool DoesItemTrigger => true;
    protected override void TriggerPassive(object sender, object args)
    {
        BooleanReference a = args as BooleanReference;
        // Only a plain null check guards the cast here, and a non-matching args skips just the
        // write; the effects still run.
        if (a != null)
        {
            a.value = false;
        }

        IUnit c = sender as IUnit;
        CombatManager.Instance.AddSubAction(new EffectAction(effects, c)) ;
    }
    protected override void OnTriggerAttachedAction(IWearableEffector caller) { }
    protected override void OnTriggerDettachedAction(IWearableEffector caller) { }

    protected override void CustomOnTriggerAttached(IWearableEffector caller) { }
    protected override void CustomOnTriggerDettached(IWearableEffector caller) { }

    public override void FinalizeCustomTriggerItem(object sender, object args, int triggerID)
    {
    }
}
