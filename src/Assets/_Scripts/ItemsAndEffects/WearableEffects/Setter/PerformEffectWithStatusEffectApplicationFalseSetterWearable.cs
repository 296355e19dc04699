/*
 * On each passive trigger, sets a StatusEffectApplication passed as args to false, then runs
 * _effects on the sender, either immediately or as a queued sub-action. The false write and the
 * effects are independent, so a mismatched args skips only the write.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_PEWSEAFS_W", menuName = "ScriptableObjects/Data/Wearables/Perform Effect With StatusEffectApplication False Setter", order = 1)]
public class PerformEffectWithStatusEffectApplicationFalseSetterWearable : BaseWearableSO
{
    [Header("Wearable Effects")]
    [SerializeField] private bool _immediateEffect;
    [SerializeField] private EffectInfo[] _effects;

    /// <summary>
    /// This is true even when _immediateEffect is false.
    /// </summary>
    protected override bool IsItemImmediate => true;
    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        StatusEffectApplication a = args as StatusEffectApplication;
        if (a != null && !a.Equals(null))
        {
            a.value = false;
        }

        // This is null when sender is not an IUnit, and the effect action receives it as is.
        IUnit c = sender as IUnit;

        if (_immediateEffect)
        {
            CombatManager.Instance.ProcessImmediateAction(new ImmediateEffectAction(_effects, c));
        }

        else
        {
            CombatManager.Instance.AddSubAction(new EffectAction(_effects, c));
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
