/*
 * Base asset for an overworld tutorial that pairs a tutorial ID with the notification that
 * triggers it and the dialogue program and start node to play. Subclasses decide in
 * TryTriggerTutorial whether to fire. Firing posts the trigger-tutorial notification with this
 * asset as sender and the ID as payload.
 */
using Tools;
using UnityEngine;

public abstract class OverworldTutorialTriggerAction : ScriptableObject
{
    [Header("Trigger data")]
    [SerializeField]
    protected OverworldTutorialID _tutorialID = default;
    [SerializeField]
    protected OverworldTriggerCalls _triggerCall = default;

    [Header("Dialogue data")]
    [SerializeField]
    protected YarnProgram _tutorialDialog = default;
    [SerializeField]
    protected string _startNode = string.Empty;

    public OverworldTutorialID TutorialID => _tutorialID;
    public YarnProgram TutorialDialog => _tutorialDialog;
    public string StartNode => _startNode;

    /// <summary>
    /// The observed notification name is the enum member's name, so renaming that member changes
    /// what is listened for.
    /// </summary>
    public virtual void SetUpNotifications(Notifications notifications)
    {
        notifications.AddObserver(TryTriggerTutorial, _triggerCall.ToString());
    }
    public virtual void RemoveNotifications(Notifications notifications)
    {
        notifications.RemoveObserver(TryTriggerTutorial, _triggerCall.ToString());
    }
    protected abstract void TryTriggerTutorial(object sender, object args);

    protected virtual void OnTriggerTutorial()
    {
        NtfUtils.notifications.PostNotification(Utils.triggerOWTutorial, this, _tutorialID);
    }
}
