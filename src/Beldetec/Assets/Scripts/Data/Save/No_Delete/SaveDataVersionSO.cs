/*
 * Holds the save data version numbers for game, run and tutorial data; they are set in the
 * inspector and read through the three read-only properties.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SaveDataVersionDB", menuName = "ScriptableObjects/Game/Save Data Version", order = 1)]
public class SaveDataVersionSO : ScriptableObject
{
    [SerializeField]
    private int _gameDataVersion;
    [SerializeField]
    private int _runDataVersion;
    [SerializeField]
    private int _tutorialDataVersion;

    public int GameDataVersion => _gameDataVersion;
    public int RunDataVersion => _runDataVersion;
    public int TutorialDataVersion => _tutorialDataVersion;
}
