/*
 * Reads all persisted state on each LoadSavedData call and exposes it to the main menu through
 * read-only properties. The load first converts any legacy save file. It then compares the stored
 * game, run and tutorial data versions with the current version asset, writes the current versions
 * where they differ, and tells each loader whether its version mismatched. Flags and options load
 * first, then game data, then run data, which needs the game data, then tutorial data. A saved run
 * becomes a run object only when its zones, player data and run state all pass their corruption
 * checks.
 */
using System.Collections.Generic;
using Tools;
using UnityEngine;

public class SaveDataHandler : MonoBehaviour {
    [Header("Old Needed Data")]
    [SerializeField] private string _oldSaveFilePath = "brutal.orchestra";

    [Header("Version")]
    [SerializeField] private SaveDataVersionSO _currentSaveDataVersion = null;

    [Header("Options")]
    [SerializeField] private OptionsDataManager _optionsData = null;

    [Header("Tutorial")]
    [SerializeField] private MainTutorialDataSO _defaultTutorialData = null;
    [SerializeField] private List<OverworldTutorialTriggerAction> _owTutorialActions = null;

    [Header("Testing")]
    [SerializeField] private bool _useTestGameSave = false;
    [SerializeField] private GameSaveDataGeneratorSO _testGameSaveData = null;
    [SerializeField] private bool _useTestRunSave = false;
    [SerializeField] private RunSaveData _testRunSaveData = null;

    InGameDataSO _game;
    RunDataSO _run;
    bool _experiencedBadEasyEnding;
    MainTutorialDataSO _tutorialData;
    OverworldTutorialHandler _overworldTutorialData;
    bool _hasSavedRun, _runCorrupted;
    GoodEasyEndingState _goodEndingState;
    bool _firstTutorialDone, _hasSeenIntro;

    public InGameDataSO SavedGameData { get => _game; }
    public RunDataSO SavedRunData { get => _run; }
    public bool ExperiencedBadEasyEnding { get => _experiencedBadEasyEnding; }
    public MainTutorialDataSO TutorialData { get => _tutorialData; }
    public OverworldTutorialHandler OWTutorialData { get => _overworldTutorialData; }
    public bool HasSavedRun { get => _hasSavedRun; }
    public bool RunCorrupted { get => _runCorrupted; }
    public GoodEasyEndingState GoodEndingState { get => _goodEndingState; }
    public bool FirstTutorialDone { get => _firstTutorialDone; }
    public bool HasSeenIntro { get => _hasSeenIntro; }


    public void LoadSavedData() {

        // Let's try to see if there is an old save file and convert its to the new one
        SaveManager.MakeSaveFileChecks(_oldSaveFilePath);

        // A series of perma-checks: if data versions are missing, we need to know. If they're what we expect, great! We can move on normally.
        int gameDataVersion, runDataVersion;

        // Any exception while reading either version counts as an unreadable file. The file is
        // deleted and both versions become 0, which the checks below treat as a mismatch unless
        // the current version is also 0.
        try {
            gameDataVersion = SaveManager.LoadGameSaveDataVersion();
            runDataVersion = SaveManager.LoadRunSaveDataVersion();

        } catch {
            Debug.LogError("Save file is unreadable. Deleting save file, sorry :(");
            SaveManager.FullDeleteFile();

            // We will not delete anything important.
            gameDataVersion = 0;
            runDataVersion = 0;
        }

        bool goodGameData = gameDataVersion == _currentSaveDataVersion.GameDataVersion;
        bool goodRunData = runDataVersion == _currentSaveDataVersion.RunDataVersion;

        // If they don't exist, we need to create a new entry file
        if (!goodGameData) {
            // A mismatched version is overwritten with the current one, and the mismatch is passed
            // on to the loaders as !goodGameData and !goodRunData.
            SaveManager.UpdateGameVersionSaveData(_currentSaveDataVersion.GameDataVersion);
        } 
       
        if (!goodRunData) {
            SaveManager.UpdateRunVersionSaveData(_currentSaveDataVersion.RunDataVersion);
        }

        LoadMiscData();

        _optionsData.LoadOptionsData();
        LoadAndSetUpGameAndRunData(goodGameData, goodRunData);

        LoadAndSetUpTutorialData();
    }

    /// <summary>
    /// Game data is set up first because SetUpRunData receives _game to fill the run against.
    /// </summary>
    void LoadAndSetUpGameAndRunData(bool goodGameData, bool goodRunData) {
        // Let's try loading both game and run data
        GameSaveData loadedSaveData;

        if (_useTestGameSave) {
            loadedSaveData = _testGameSaveData.GenerateSaveData();
        } else {
            loadedSaveData = SaveManager.LoadGameData(!goodGameData);
        }

        SetUpGameData(loadedSaveData);


        RunSaveData loadedRunSaveData;
        if (_useTestRunSave) {
            loadedRunSaveData = _testRunSaveData;
        } else {
            loadedRunSaveData = SaveManager.LoadRunData(!goodRunData);
        }

        SetUpRunData(loadedRunSaveData, _game);
    }

    /// <summary>
    /// Tutorial data follows the same version pattern using its own version number. A null result
    /// falls back to the default tutorial asset, while saved progress is combined with the default
    /// asset's dialog.
    /// </summary>
    void LoadAndSetUpTutorialData() {
        _tutorialData = ScriptableObject.CreateInstance<MainTutorialDataSO>();
        bool goodTutorialData = _currentSaveDataVersion.TutorialDataVersion == SaveManager.LoadTutorialSaveDataVersion();

        if (!goodTutorialData) {
            SaveManager.UpdateTutorialVersionSaveData(_currentSaveDataVersion.TutorialDataVersion);
        }
        TutorialSaveData loadedTutorialData = SaveManager.LoadTutorialData(!goodTutorialData);

        if (loadedTutorialData == null) {
            // Either data does not exist or we updated to a new version.
            _tutorialData.FillSaveData(_defaultTutorialData);
        } else {
            // Good data
            _tutorialData.FillSaveData(loadedTutorialData, _defaultTutorialData.TutorialDialog);
        }

        // Let's pass on the overworld tutorial data
        HashSet<int> loadedOWTutorialData = SaveManager.LoadOWTutorialSaveData();
        // Overworld tutorial progress is a set of integer IDs, paired here with the configured
        // trigger actions.
        _overworldTutorialData = new OverworldTutorialHandler(loadedOWTutorialData, _owTutorialActions);
    }

    void LoadMiscData() {
        _experiencedBadEasyEnding = SaveManager.LoadBadEasyEndingExperience();
        _goodEndingState = SaveManager.LoadGoodEasyEndingState();
        _firstTutorialDone = SaveManager.LoadFirstTutorialState();
        _hasSeenIntro = SaveManager.LoadHasSeenIntroData();
    }
    public void DeleteAllData() {
        SaveManager.DeleteAllSaveData();
    }

    /// <summary>
    /// Always creates a new game object. If the loaded save cannot fill it, it is filled from
    /// SaveManager.GetNewGameData instead.
    /// </summary>
    void SetUpGameData(GameSaveData data) {
        _game = ScriptableObject.CreateInstance<InGameDataSO>();

        if(!_game.TryFillWithSaveData(data)) {
            _game.TryFillWithSaveData(SaveManager.GetNewGameData());
        }
    }

    /// <summary>
    /// With no saved run, _hasSavedRun becomes false and _run is left as it was. Otherwise the
    /// zones, player data and run state are checked in turn, checking stops at the first one that
    /// reports corruption, and _run is only created when none does.
    /// </summary>
    void SetUpRunData(RunSaveData data, IGameCheckData game) {
        _hasSavedRun = data != null;
        if (!_hasSavedRun) {
            return;
        }

        // We need to prepare as well the cards per zone
        RunZoneData[] zoneDatas = new RunZoneData[data.zoneDeckData.Length];

        for (int i = 0; i < zoneDatas.Length; i++) {
            // Sanity checks prevent unforseen deleted objects in-between versions
            zoneDatas[i] = new RunZoneData(data.zoneDeckData[i]);
        }
        PlayerInGameData playerData = new PlayerInGameData(data.playerSaveData);
        RunInGameData runData = new RunInGameData(data.inGameData);


        // Sanity check for corruption
        foreach (RunZoneData zoneData in zoneDatas) {
            if (!_runCorrupted) {
                _runCorrupted = // Returns true if corrupted as well
                    zoneData.CheckIfCorrupted();
            }
        }
        if (!_runCorrupted) {
            _runCorrupted = playerData.CheckIfCorrupted();
        }
        if (!_runCorrupted) {
            _runCorrupted = runData.CheckIfCorrupted();
        }

        if (!_runCorrupted) {
            // Now we can prepare the run data!
            _run = ScriptableObject.CreateInstance<RunDataSO>();
            _run.FillSaveData(game, data, zoneDatas, playerData, runData);
        }
    }
}
