/*
 * Holds game-over dialogue lines and picks one at random, either from a general pool or from a
 * per-boss pool built from the serialized groups. InitializeDataBase must run before the boss
 * lookup; until it does, every boss falls back to the general pool.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_GameOverDialogue_Loc", menuName = "ScriptableObjects/Localization/GameOver Dialogue", order = 1)]
public class GameOverDialogues : ScriptableObject
{
    [Header("Dialogue Lines")]
    [SerializeField, TextArea]
    private string[] _randomDialogueLines;
    [SerializeField]
    private GameOverLineGroup[] gameOverLineGroups;
    private Dictionary<BossType, string[]> _bossLines = new Dictionary<BossType, string[]>();

    public void InitializeDataBase() {
        // Builds the dictionary only once; a duplicate bossType across groups makes Dictionary.Add
        // throw.
        if(_bossLines.Count > 0) { return; }
        foreach(var lineGroup in gameOverLineGroups) {
            _bossLines.Add(lineGroup.bossType, lineGroup.randomDialogueLines);
        }
    }

    public string GetGameOverDialogue() {
        if (_randomDialogueLines.Length == 0) { return ""; }
        // Integer Random.Range excludes its upper bound, so the index runs from 0 to Length - 1.
        int random = Random.Range(0, _randomDialogueLines.Length);
        return _randomDialogueLines[random];
    }

    public string GetGameOverDialogue(BossType bossType) {
        if(!_bossLines.TryGetValue(bossType, out var lineGroup)) {
            lineGroup = _randomDialogueLines;
        }

        if (lineGroup.Length == 0) {
            return "";
        }

        int random = Random.Range(0, lineGroup.Length);
        string gameOverDialogue = lineGroup[random];

        return gameOverDialogue;
    }
}

[System.Serializable]
public class GameOverLineGroup {
    public BossType bossType;
    [TextArea]
    public string[] randomDialogueLines;
}
