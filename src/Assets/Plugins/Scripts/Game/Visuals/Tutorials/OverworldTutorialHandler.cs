/*
 * Tracks which overworld tutorials are still pending. Construction keeps only actions whose ID is
 * not already unlocked, and PrepareNotifications subscribes them. TryTriggerTutorial consumes one
 * by unsubscribing it, recording its ID as unlocked and flagging a save. TrySaveTutorialData
 * writes the set only while that flag is set, then clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class OverworldTutorialHandler
{
    private HashSet<int> _unlockedTutorials;
    private Dictionary<OverworldTutorialID, OverworldTutorialTriggerAction> _tutorialActions;
    public bool NeedsToBeSaved { get; private set; }
    public OverworldTutorialHandler(HashSet<int> unlockedTutorials, List<OverworldTutorialTriggerAction> actions)
    {
        // The caller's set is stored directly, so IDs added here also appear in it.
        _unlockedTutorials = unlockedTutorials;
        _tutorialActions = new Dictionary<OverworldTutorialID, OverworldTutorialTriggerAction>();
        foreach (OverworldTutorialTriggerAction action in actions)
        {
            if (_unlockedTutorials.Contains((int)action.TutorialID) == false)
                _tutorialActions.Add(action.TutorialID, action);
        }
    }
    public void PrepareNotifications(Notifications notifications)
    {
        foreach (OverworldTutorialTriggerAction action in _tutorialActions.Values)
            action.SetUpNotifications(notifications);
    }
    public OverworldTutorialTriggerAction TryTriggerTutorial(OverworldTutorialID id, Notifications notifications)
    {
        if (_tutorialActions.TryGetValue(id, out OverworldTutorialTriggerAction tutorial))
        {
            // Unsubscribing first stops the same tutorial from firing again. A repeat request for
            // this ID then returns null.
            tutorial.RemoveNotifications(notifications);
            _ = _tutorialActions.Remove(id);
            _ = _unlockedTutorials.Add((int)id);
            NeedsToBeSaved = true;

            return tutorial;
        }
        return null;
    }
    public void TrySaveTutorialData()
    {
        if (NeedsToBeSaved == false)
            return;

        NeedsToBeSaved = false;
        SaveManager.SaveOWTutorialSaveData(_unlockedTutorials);
    }
}
