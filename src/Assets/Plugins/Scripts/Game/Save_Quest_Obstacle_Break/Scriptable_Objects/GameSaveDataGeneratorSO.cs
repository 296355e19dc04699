/*
 * Builds a save from this asset's settings. It starts from the default save and adds each pooled
 * character ID and each completed quest's enum name. The sets ignore duplicates.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GSD_Gen", menuName = "ScriptableObjects/Generation/GameSaveData Generator", order = 1)]
public class GameSaveDataGeneratorSO : ScriptableObject
{
    [CharacterRef]
    public string[] characterPool;
    public QuestIDs[] completedQuests;

    public GameSaveData GenerateSaveData()
    {
        GameSaveData result = new GameSaveData();

        foreach (string cID in characterPool)
            _ = result.unlockedCharacters.Add(cID);

        foreach (QuestIDs qID in completedQuests)
            _ = result.completedQuests.Add(qID.ToString());

        return result;
    }
}
