/*
 * Wraps a wearable item's deferred trigger as a combat action. Each constructor captures the item
 * together with the sender and args of the event that fired it, and Execute later hands those back
 * to one of the item's finalize methods. Two variants are coroutine actions, and one of those also
 * passes a trigger ID for custom behaviours. The third implements IImmediateAction and runs
 * without yielding.
 */
using System.Collections;
using UnityEngine;

public class PerformItemAction : CombatAction
{
    object _sender;
    object _args;
    BaseWearableSO _item;

    public PerformItemAction(BaseWearableSO item, object sender, object args)
    {
        _item = item; 
        _sender = sender;
        _args = args;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The Equals(null) check also catches objects whose type overrides equality to report
        // themselves as null, such as destroyed Unity objects. A plain == null on a base-typed
        // reference misses those, so either case skips the trigger.
        if(_item == null || _item.Equals(null)) yield break;

        _item.FinalizeTriggerItem(_sender, _args);
    }
}

//Custom triggers give you an ID to the specific behaviors you want to trigger
public class PerformItemCustomAction : CombatAction
{
    object _sender;
    object _args;
    BaseWearableSO _item;
    int _triggerID;

    public PerformItemCustomAction(BaseWearableSO item, object sender, object args,
        int triggerID = 0)
    {
        _item = item;
        _sender = sender;
        _args = args;
        // The trigger ID is 0 when the caller omits it, so the item receives 0 as its default
        // custom behaviour.
        _triggerID = triggerID;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        if (_item == null || _item.Equals(null)) yield break;

        _item.FinalizeCustomTriggerItem(_sender, _args, _triggerID);
    }
}

public class PerformItemImmediateAction : IImmediateAction
{
    object _sender;
    object _args;
    BaseWearableSO _item;

    public PerformItemImmediateAction(BaseWearableSO item, object sender, object args)
    {
        _item = item;
        _sender = sender;
        _args = args;
    }

    public void Execute(CombatStats stats)
    {
        if (_item == null || _item.Equals(null)) return;

        _item.FinalizeTriggerItem(_sender, _args);
    }
}
