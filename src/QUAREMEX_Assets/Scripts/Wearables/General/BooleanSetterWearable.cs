/*
 * Immediate wearable that, once the base class trigger and conditions pass, writes _dataSet into a
 * BooleanReference passed as the notification args. It overwrites whatever value the reference
 * held. It relies on the base class for everything else, and its hooks are empty.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Boolean_new_W", menuName = "ScriptableObjects/Data/Wearables/Boolean Setter", order = 1)]
public class BooleanSetterWearable : BaseWearableSO
{
    [Header("Boolean Data")]
    [SerializeField]
    private bool _dataSet;

    protected override bool IsItemImmediate => true;

    protected override bool DoesItemTrigger => true;

    /// <summary>
    /// Args of any other type, or null, leave nothing changed.
    /// </summary>
    protected override void TriggerPassive(object sender, object args)
    {
        var condition = args as BooleanReference;

        if (condition != null && !condition.Equals(null))
        {
            condition.value = _dataSet;
        }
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
