/*
 * Runs the effects list on the sender unit each time the passive trigger fires, either immediately
 * or as a queued sub-action. IsItemImmediate reports the same flag, and all other hooks are empty.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PerformEffect_W", menuName = "ScriptableObjects/Data/Wearables/PerformEffect", order = 1)]
public class PerformEffectWearable : BaseWearableSO
{
    [Header("Wearable Effects")]
    [SerializeField] private bool _immediateEffect;
    /// <summary>
    /// This list is public, unlike the private serialized fields in the other files here, so other
    /// code can read or replace it.
    /// </summary>
    public EffectInfo[] effects;

    protected override bool IsItemImmediate => _immediateEffect;
    protected override bool DoesItemTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        // This is null when sender is not an IUnit, and it is passed through unchanged.
        IUnit a = sender as IUnit;

        if (_immediateEffect)
        {
            CombatManager.Instance.ProcessImmediateAction(new ImmediateEffectAction(effects,a));
        }

        else
        {
            CombatManager.Instance.AddSubAction(new EffectAction(effects, a));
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
