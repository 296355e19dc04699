/*
 * A basic encounter that applies only while its own quest is still incomplete and every quest in
 * questsCompletedNeeded is complete. With an empty list, only the first check matters.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "new_ConditionEncounter", menuName = "ScriptableObjects/Data/Encounters/Condition_Encounter", order = 1)]
public class ConditionEncounterSO : BasicEncounterSO
{
    [Header("Conditions")]
    public QuestIDs questName;
    public QuestIDs[] questsCompletedNeeded;

    public bool MeetsConditions(IGameCheckData gameCheckDB)
    {
        if (gameCheckDB.DidCompleteQuest(questName)) return false;

        foreach (QuestIDs quest in questsCompletedNeeded)
        {
            if (!gameCheckDB.DidCompleteQuest(quest)) return false;
        }

        return true;
    }
}
