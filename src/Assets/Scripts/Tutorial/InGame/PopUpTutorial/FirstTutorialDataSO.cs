/*
 * A ScriptableObject that runs the first tutorial by playing a dialogue node from _tutorialDialog
 * when a matching overworld or combat event is seen for the first time. The
 * Prepare...Notifications methods register handlers on the given Notifications object. Each
 * handler checks and sets a trigger's hasTriggered flag, then starts a dialogue, either by posting
 * startDialogConversationNtf in the overworld or by queueing a PlayDialogueUIAction on
 * CombatManager in combat. Overworld handlers unregister themselves once their work is done.
 * _combatCount links the two halves: the combat-end handler raises it to 1 and then 2, and the
 * turn handler uses it to choose which combat tutorials can fire.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "FirstTutorial_Data", menuName = "ScriptableObjects/Game/First Tutorial Data", order = 1)]
public class FirstTutorialDataSO : TutorialBaseDataSO
{
    [Header("Tutorial Dialog")]
    [SerializeField] private YarnProgram _tutorialDialog;

    [Header("OW Tutorials")]
    [SerializeField] private BasicTutorialTrigger _firstTimeOverworldLoaded = null;
    [SerializeField] private BasicTutorialTrigger _firstCombatEnd = null;
    [SerializeField] private BasicTutorialTrigger _firstQuestRoomTravel = null;
    [SerializeField] private BasicTutorialTrigger _secondCombatEnd = null;

    [Header("Combat Tutorials")]
    [SerializeField] private BasicTutorialTrigger _firstCombatFirstTurn = null;
    [SerializeField] private BasicTutorialTrigger _firstMungKilled = null;
    [SerializeField] private BasicTutorialTrigger _firstTurnAfterMungKilled = null;
    [SerializeField] private BasicTutorialTrigger _secondCombatFirstTurn = null;
    [SerializeField] private BasicTutorialTrigger _secondCombatSecondTurn = null;
    [SerializeField] private BasicTutorialTrigger _secondCombatThirdTurn = null;


    [Header("Tutorial Data")]
    [SerializeField] private int _timesToTravelOnOW = 2;

    /// <summary>
    /// Neither counter has SerializeField, so Unity does not save them with the asset;
    /// ResetTutorialData sets both back to 0.
    /// </summary>
    private int _timesOWTraveled;
    /// <summary>
    /// Holds 0 until the first combat ends, 1 after it and 2 after the second, and selects the
    /// branch in OnNextTurnNotification.
    /// </summary>
    private int _combatCount;

    /// <summary>
    /// Every trigger is used here without a null check, so all ten must be assigned in the asset.
    /// </summary>
    public override void ResetTutorialData()
    {
        _firstTimeOverworldLoaded.hasTriggered = false;
        _firstCombatEnd.hasTriggered = false;
        _firstQuestRoomTravel.hasTriggered = false;
        _secondCombatEnd.hasTriggered = false;
        _firstCombatFirstTurn.hasTriggered = false;
        _firstMungKilled.hasTriggered = false;
        _firstTurnAfterMungKilled.hasTriggered = false;
        _secondCombatFirstTurn.hasTriggered = false;
        _secondCombatSecondTurn.hasTriggered = false;
        _secondCombatThirdTurn.hasTriggered = false;

        _timesOWTraveled = 0;
        _combatCount = 0;
    }
    
    public override void PrepareOverworldTutorialData() { /*no-op*/ }
    /// <summary>
    /// Only triggers that have not fired get an observer, so once all three have fired nothing is
    /// registered.
    /// </summary>
    public override void PrepareOverworldNotifications(Notifications notifications)
    {
        if(_firstTimeOverworldLoaded != null && !_firstTimeOverworldLoaded.hasTriggered)
        {
            notifications.AddObserver(OnLoadOverworldNotification, Tools.Utils.tutorialStartNtf);
        }
        // One observer serves both combat-end tutorials, so it is added while either of them is
        // still pending.
        if ((_firstCombatEnd != null && !_firstCombatEnd.hasTriggered) || (_secondCombatEnd != null && !_secondCombatEnd.hasTriggered))
        {
            notifications.AddObserver(OnLoadAfterCombatdNotification, Tools.Utils.tutorialCombatEndNtf);
        }
        if (_firstQuestRoomTravel != null && !_firstQuestRoomTravel.hasTriggered)
        {
            notifications.AddObserver(OnEndTravelNotification, Tools.Utils.tutorialTravelEndNtf);
        }
    }

    public override void PrepareCombatTutorialData() { /*no-op*/ }
    public override void PrepareCombatNotifications(Notifications notifications)
    {
        // Combat observers are added every time without checking flags; the handlers check
        // hasTriggered themselves. Notification names come from TriggerCalls enum member names.
        notifications.AddObserver(OnNextTurnNotification, TriggerCalls.OnMiscPlayerTurnStart.ToString());
        notifications.AddObserver(OnMungKilledNotification, TriggerCalls.OnDeath.ToString());
    }

    #region Notifications
    private void OnLoadOverworldNotification(object sender, object args)
    {
        if (_firstTimeOverworldLoaded.hasTriggered) { return; }

        _firstTimeOverworldLoaded.hasTriggered = true;
        var conversation = new DialogueConversation(_tutorialDialog, _firstTimeOverworldLoaded.startNode);
        Tools.NtfUtils.notifications.PostNotification(Tools.Utils.startDialogConversationNtf, null, conversation);
        // The handler removes itself after firing, so later tutorialStartNtf posts do not reach
        // it.
        Tools.NtfUtils.notifications.RemoveObserver(OnLoadOverworldNotification, Tools.Utils.tutorialStartNtf);
        return;
    }

    private void OnLoadAfterCombatdNotification(object sender, object args)
    {
        if (!_firstCombatEnd.hasTriggered)
        {
            // The first combat end sets the count and returns, leaving the observer registered to
            // handle the second combat end.
            _combatCount = 1;
            _firstCombatEnd.hasTriggered = true;
            var conversation = new DialogueConversation(_tutorialDialog, _firstCombatEnd.startNode);
            Tools.NtfUtils.notifications.PostNotification(Tools.Utils.startDialogConversationNtf, null, conversation);
            return;
        }

        if (!_secondCombatEnd.hasTriggered)
        {
            _combatCount = 2;
            _secondCombatEnd.hasTriggered = true;
            var conversation = new DialogueConversation(_tutorialDialog, _secondCombatEnd.startNode);
            Tools.NtfUtils.notifications.PostNotification(Tools.Utils.startDialogConversationNtf, null, conversation);
            // Unregistered only after the second combat-end tutorial has played.
            Tools.NtfUtils.notifications.RemoveObserver(OnLoadAfterCombatdNotification, Tools.Utils.tutorialCombatEndNtf);
        }
    }

    private void OnEndTravelNotification(object sender, object args)
    {
        if (_firstQuestRoomTravel.hasTriggered){ return; }

        // Counts only while the trigger is pending. With _timesToTravelOnOW = 2, the first travel
        // raises the count to 1 and does nothing; the second raises it to 2, which meets the
        // limit, so the tutorial fires.
        _timesOWTraveled++;
        if (_timesOWTraveled >= _timesToTravelOnOW)
        { 
            _firstQuestRoomTravel.hasTriggered = true;
            var conversation = new DialogueConversation(_tutorialDialog, _firstQuestRoomTravel.startNode);
            Tools.NtfUtils.notifications.PostNotification(Tools.Utils.startDialogConversationNtf, null, conversation);
            Tools.NtfUtils.notifications.RemoveObserver(OnEndTravelNotification, Tools.Utils.tutorialTravelEndNtf);
        }
    }

    private void OnNextTurnNotification(object sender, object args)
    {
        // During the first combat, the first player turn plays the opening tutorial. Later turns
        // do nothing until a non-character death has set _firstMungKilled, and then the next turn
        // plays the follow-up.
        if (_combatCount == 0)
        {
            if (!_firstCombatFirstTurn.hasTriggered)
            {
                _firstCombatFirstTurn.hasTriggered = true;
                var tutorial = new PlayDialogueUIAction(_tutorialDialog, _firstCombatFirstTurn.startNode);
                CombatManager.Instance.AddUIAction(tutorial);
                return;
            }
            
            if (_firstMungKilled.hasTriggered && !_firstTurnAfterMungKilled.hasTriggered)
            {
                _firstTurnAfterMungKilled.hasTriggered = true;
                var tutorial = new PlayDialogueUIAction(_tutorialDialog, _firstTurnAfterMungKilled.startNode);
                CombatManager.Instance.AddUIAction(tutorial);
                return;
            }
        }
        else if (_combatCount == 1)
        {
            if (!_secondCombatFirstTurn.hasTriggered)
            {
                _secondCombatFirstTurn.hasTriggered = true;
                var tutorial = new PlayDialogueUIAction(_tutorialDialog, _secondCombatFirstTurn.startNode);
                CombatManager.Instance.AddUIAction(tutorial);
                return;
            }

            if (!_secondCombatSecondTurn.hasTriggered)
            {
                _secondCombatSecondTurn.hasTriggered = true;
                var tutorial = new PlayDialogueUIAction(_tutorialDialog, _secondCombatSecondTurn.startNode);
                CombatManager.Instance.AddUIAction(tutorial);
                return;
            }

            if (!_secondCombatThirdTurn.hasTriggered)
            {
                _secondCombatThirdTurn.hasTriggered = true;
                var tutorial = new PlayDialogueUIAction(_tutorialDialog, _secondCombatThirdTurn.startNode);
                CombatManager.Instance.AddUIAction(tutorial);
            }
        }
    }

    private void OnMungKilledNotification(object sender, object args)
    {
        // Expects OnDeath notifications to be posted with the dying unit as sender; a sender that
        // is not an IUnit makes this cast throw.
        var unit = (IUnit)sender;

        if (unit == null || unit.Equals(null)) { return; }

        // Character deaths are ignored; the first death of any other unit in any combat sets
        // _firstMungKilled.
        if (unit.IsUnitCharacter) { return; }

        if (!_firstMungKilled.hasTriggered)
        {
            _firstMungKilled.hasTriggered = true;
            var tutorial = new PlayDialogueUIAction(_tutorialDialog, _firstMungKilled.startNode);
            CombatManager.Instance.AddUIAction(tutorial);
        }
    }
    #endregion
}
