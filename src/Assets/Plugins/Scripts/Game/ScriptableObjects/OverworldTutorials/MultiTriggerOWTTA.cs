/*
 * A tutorial trigger that listens for its base trigger call plus any number of extra calls. Any
 * one of them fires the tutorial with no further check.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_Multi_OWTTA", menuName = "ScriptableObjects/Tutorial/OW Actions/Multi", order = 1)]
public class MultiTriggerOWTTA : OverworldTutorialTriggerAction
{
    [SerializeField]
    protected OverworldTriggerCalls[] _extraCalls = default;
    public override void SetUpNotifications(Notifications notifications)
    {
        notifications.AddObserver(TryTriggerTutorial, _triggerCall.ToString());
        foreach (OverworldTriggerCalls item in _extraCalls)
            notifications.AddObserver(TryTriggerTutorial, item.ToString());
    }
    /// <summary>
    /// This must unregister the same call names that SetUpNotifications registered, otherwise the
    /// handler would stay subscribed to the extra calls.
    /// </summary>
    public override void RemoveNotifications(Notifications notifications)
    {
        notifications.RemoveObserver(TryTriggerTutorial, _triggerCall.ToString());
        foreach (OverworldTriggerCalls item in _extraCalls)
            notifications.RemoveObserver(TryTriggerTutorial, item.ToString());
    }
    protected override void TryTriggerTutorial(object sender, object args)
    {
        OnTriggerTutorial();
    }
}
