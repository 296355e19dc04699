/*
 * Queries over saved progress (int and bool variables, finished quests, unlocked items and
 * characters, enemy kill records), plus a setup call that takes a Yarn DialogueRunner.
 */
using Yarn.Unity;

public interface IGameCheckData
{   
    void InitializeDialogueFunctions(DialogueRunner dialogueRunner);
    int GetIntData(string variableName);
    bool GetBoolData(string variableName);
    bool DidCompleteQuest(QuestIDs questName);
    bool IsItemUnlocked(string itemName);
    string[] GetUnlockedCharacters();
    EnemyKilledSaveData GetEnemyKilledData(string enemyName);
}
