/*
 * Drives the main menu scene. On Start it loads the save data and feeds it into the shared game
 * information holder. It then fills the options, character, item and achievement menus, chooses
 * which button set to show, and runs the opening fade sequence. Button handlers build a run, hand
 * it to the information holder, then fade to black and load the next scene. New, tutorial and
 * good-ending runs each create a fresh run object with the main character first in the party,
 * while Continue reuses the saved run, and a busy flag keeps a second press from starting another
 * transition.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.InputSystem;

public class MainMenuController : MonoBehaviour {
    [Header("References")]
    [SerializeField] private GameInformationHolder _informationHolder = null;
    [SerializeField] private TutorialBaseDataSO _firstTutorialData = null;
    [SerializeField] private SaveDataHandler _saveDataHandler = null;
    [SerializeField] private MainMenuOptionsUIHandler _settingsMenu = null;
    [SerializeField] private Button _continueButton = null;

    [Header("UI References")]
    [SerializeField] private GameObject _basicMenuUI = null;
    [SerializeField] private GameObject _firstTutorialUI = null;
    [SerializeField] private GameObject _goodEasyEndingUI = null;

    [FMODUnity.EventRef]
    [SerializeField] private string _clickEvent = "";
    [FMODUnity.EventRef]
    [SerializeField] private string _startRunEvent = "";

    [Header("Splash Screen, Black Screen and Logo")]
    [SerializeField] private GameObject _titleLogo = null;
    [SerializeField] private BlackScreenHandler _blackScreen = null;
    [SerializeField] private SplashScreenUIHandler _splashScreen = null;
    [SerializeField] private float _firstFadeTime = 1.0f;

    [Header("Character Selection")]
    [SerializeField] private CharacterSelectionHandler _charSelection = null;
    [SerializeField] private SelectableCharactersSO _charSelectionDB = null;

    [Header("Unlocks Data")]
    [SerializeField] private UnlockInformationDatabase _unlockInfoDB = null;
    [SerializeField] private UnlockedItemsUIHandler _unlockItemsMenu = null;
    [SerializeField] private UnlockedAchievementsUIHandler _unlockAchievementsMenu = null;

    [Header("Achievement Getter")]
    [SerializeField] private AchievementGetterUIHandler _achievementGetterHandler = null;

    [Header("Sound")]
    [SerializeField] private AudioControllerSO _soundManager = null;
    [SerializeField] private StudioEventEmitter _mainMenuAmbience = null;
    

    [Header("Scenes")]
    [SerializeField] private string _owSceneToLoad = "OWBG_Scene";
    [SerializeField] private string _goodEndingDialogSceneToLoad = "GoodEndingDialog_Scene";
    [SerializeField] private string _goodEndingOWSceneToLoad = "GoodEndingOWBG_Scene";
    [SerializeField] private string _introScene = "Intro";

    [Header("Debug")]
    [SerializeField] CharacterSO _cheaterCharacter = null;
    [SerializeField] CharacterSO[] _allCharacters = null;   // For testing purposes

    /// <summary>
    /// Set once a scene transition starts. Continue, good-ending continue, embark and cheater start
    /// set it directly, and the tutorial coroutine sets it in its first synchronous step. Every
    /// run-starting handler returns early while it is set.
    /// </summary>
    bool _menuOccupied = false;


    private void Start() {
        // Let's start the music
        _soundManager.MainMenuReset();
        // Reads the flag before the end of Start raises it, so the value reflects earlier visits
        // to this menu, not the current one.
        _soundManager.StartMainMenuTrack(MiscUtils.gamestarted);

        // FPS Limit
        Application.targetFrameRate = 60;

        // Let's look into the save data.
        _saveDataHandler.LoadSavedData();
        // Continue is usable only when a saved run exists and it passed the corruption checks in
        // SaveDataHandler.SetUpRunData.
        _continueButton.interactable = _saveDataHandler.HasSavedRun && !_saveDataHandler.RunCorrupted;

        // Let's prepare the in-game data holder!
        _informationHolder.DataInitialization(_saveDataHandler.SavedGameData, _saveDataHandler.ExperiencedBadEasyEnding);

        // Let's populate options
        _settingsMenu.InitializeOptions();

        // Let's populate character selection data
        _charSelectionDB.PrepareCharacters(_informationHolder.Game.UnlockedCharacters);
        // The selection UI reads the roster, so the roster must be prepared from the unlocked set
        // just before.
        _charSelection.PopulateInformation(_charSelectionDB.MainCharacter, _charSelectionDB.Characters);

        // Let's populate unlocked items data
        _unlockInfoDB.PrepareItems(_informationHolder.Game.UnlockedItems);
        _unlockItemsMenu.PopulateInformation();

        // Let's populate unlocked achievementa data
        _unlockAchievementsMenu.PopulateInformation(_informationHolder.Game);

        // We will see if we are continueing a Good Ending story, in such case we use a single button instead of three button sets
        if (_saveDataHandler.GoodEndingState != GoodEasyEndingState.NONE) {
            // Only one of the three button sets is enabled. A good-ending state other than NONE
            // wins even if the first tutorial was never finished.
            _goodEasyEndingUI.SetActive(true);
        } else {
            // Let's see if we have done the tutorial yet, or we need to force a first start
            if (!_saveDataHandler.FirstTutorialDone) {
                _firstTutorialUI.SetActive(true);
            } else {
                _basicMenuUI.SetActive(true);
            }
        }

        // Let's start doing up till switching scenes
        StartCoroutine(ProcessGameStart());
        // Set after StartCoroutine, which runs ProcessGameStart at once up to its first yield. The
        // splash check there therefore still sees the old value on the first load.
        MiscUtils.gamestarted = true;

    }

    IEnumerator ProcessGameStart() {

        // The screen starts covered, so the splash and the logo only appear through the fade-out
        // below.
        _blackScreen.SetActivation(true);

        // The splash screens play only when the menu had not been started before in this session.
        if (!MiscUtils.gamestarted) {
            _splashScreen.ActivateSplashScreen();

            yield return _splashScreen.ProcessSplashScreens();
        }

        _titleLogo.SetActive(true);
        _mainMenuAmbience.Play();

        // WaitForCompletion turns the DOTween fade into something a coroutine can wait on, so
        // achievement popups only begin once the menu is visible.
        yield return _blackScreen.FadeOutBlackScreen(_firstFadeTime).WaitForCompletion();

        yield return _achievementGetterHandler.ProcessUnlockedAchievements(_informationHolder.UnlockableManager);
    }

    public void OnStartPressed() {
        _charSelection.Activation(true);
    }

    public void OnContinuePressed() {
        if (_menuOccupied) { return; }
        _menuOccupied = true;

        RuntimeManager.PlayOneShot(_clickEvent);

        LoadOldRun();      
    }
    public void OnGoodEndingContinuePressed() {
        if (_menuOccupied) { return; }
        _menuOccupied = true;

        RuntimeManager.PlayOneShot(_clickEvent);

        // Any state other than OnOverworld goes straight to the dialog scene without building a
        // run. OnOverworld first builds a fresh good-ending run, then loads the good-ending
        // overworld.
        if (_saveDataHandler.GoodEndingState != GoodEasyEndingState.OnOverworld) {
            // Let's move to the cutscene
            FinalizeMainMenuSounds();
            StartCoroutine(LoadNextScene(_goodEndingDialogSceneToLoad));
        } else {
            // Let's load the OW.
            StartCoroutine(PrepareGoodEndingRunData());
        }
    }
    /// <summary>
    /// Unlike the other run handlers, this one does not set _menuOccupied itself. StartCoroutine
    /// runs PrepareTutorialRunData up to its first yield immediately, and that part sets the flag
    /// before this method returns.
    /// </summary>
    public void OnStartGameTutorialPressed() {
        if (_menuOccupied) { return; }

        RuntimeManager.PlayOneShot(_clickEvent);

        StartCoroutine(PrepareTutorialRunData());
    }
    public void OnQuitPressed() {
        RuntimeManager.PlayOneShot(_clickEvent);

        Application.Quit();
    }
    public void OnEmbarkPressed() {
        if (_menuOccupied) { return; }
        _menuOccupied = true;

        RuntimeManager.PlayOneShot(_startRunEvent);

        StartCoroutine(PrepareNewRunData());
    }
    public void OnSplashScreenPressed() {
        _soundManager.SkipMainMenuIntro();
    }
    public void OnOpenAchievementsMenu() {
        _unlockAchievementsMenu.OpenUnlockMenu();
    }
    public void OnOpenItemsMenu() {
        _unlockItemsMenu.OpenUnlockMenu();
    }
    public void OnDiscordPressed() {
        RuntimeManager.PlayOneShot(_clickEvent);
        Application.OpenURL("https://community.example/invite");
    }

    /// <summary>
    /// Starts the load before the fade so the two overlap. With allowSceneActivation false, Unity
    /// holds progress at 0.9 until activation is allowed. That is why the loop below waits for 0.9,
    /// never 1.0.
    /// </summary>
    IEnumerator LoadNextScene(string nextSceneName) {
        // Asynchronously load the next scene
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(nextSceneName);

        // Prevent the scene from being activated until we're ready
        asyncLoad.allowSceneActivation = false;

        // The new scene activates only after both the fade-in and the load are finished, so the
        // switch happens behind a fully black screen.
        yield return _blackScreen.FadeInBlackScreen().WaitForCompletion();

        // Wait until the loading is totally complete
        while (asyncLoad.progress < 0.9f) {
            yield return null;
        }

        // Activate the new scene
        asyncLoad.allowSceneActivation = true;
    }

    /// <summary>
    /// Reuses the run, tutorial and overworld tutorial objects that SaveDataHandler built during
    /// LoadSavedData. It is reached only through Continue, which stays disabled unless a valid run
    /// was loaded.
    /// </summary>
    void LoadOldRun() {
        // Let's prepare the run data
        RunDataSO loadedRunData = _saveDataHandler.SavedRunData;
        MainTutorialDataSO loadedTutorialData = _saveDataHandler.TutorialData;
        OverworldTutorialHandler loadedOverworldTutorialHandler = _saveDataHandler.OWTutorialData;

        // MainMenu marks a resumed run, whereas the new runs below use ZoneStart.
        loadedRunData.zoneLoadingType = ZoneLoadingType.MainMenu;

        _informationHolder.PrepareGameRun(loadedRunData, loadedOverworldTutorialHandler, loadedTutorialData, null);
        FinalizeMainMenuSounds();

        // Let's move to the overworld
        StartCoroutine(LoadNextScene(_owSceneToLoad));
    }


    /// <summary>
    /// Builds a three-member party. The first is the configured main character, or the debug
    /// character when useCheater is set. The second is the companion picked in selection, or a
    /// random unlocked one. The third is another random unlocked character. The run is registered
    /// with the information holder before its database is built, then the music ends and the
    /// overworld loads.
    /// </summary>
    IEnumerator PrepareNewRunData(bool useCheater = false) {
        RunDataSO newRunData = ScriptableObject.CreateInstance<RunDataSO>();

        // Let's fetch the party members
        List<InitialCharacter> initialParty = new List<InitialCharacter>();
        SelectableCharacterData[] characters = _charSelectionDB.Characters;
        List<CharacterSO> unlocked = new List<CharacterSO>();

        // Only unlocked characters enter the pool. Picks are removed from it, so the second and
        // third members differ.
        foreach (SelectableCharacterData character in characters) {
            if (!character.HasCharacter) { continue; }

            unlocked.Add(character.LoadedCharacter);
        }

        SelectableMainCharacterData mainMainData = _charSelectionDB.MainCharacter;
        CharacterSO chosenCharacter = useCheater ? _cheaterCharacter : mainMainData.Character;
        int ignoredAbility = mainMainData.IgnoredAbility;
        // Integer Random.Range excludes its upper bound, so an out-of-range value such as -1 or 5
        // becomes 0, 1 or 2.
        if (ignoredAbility > 2 || ignoredAbility < 0) { ignoredAbility = Random.Range(0, 3); }
        initialParty.Add(new InitialCharacter(chosenCharacter, 0, ignoredAbility, true));


        int chosenID = _charSelection.SelectedID;
        ignoredAbility = _charSelection.IgnoredAbility;
        // For example, with four entries, a SelectedID of 4 or an ID pointing at a locked entry
        // falls back to a random unlocked character.
        if (chosenID < 0 || chosenID >= characters.Length || !characters[chosenID].HasCharacter) {
            int valueToGet = Random.Range(0, unlocked.Count);
            chosenCharacter = unlocked[valueToGet];
            unlocked.RemoveAt(valueToGet);
        } else {
            chosenCharacter = characters[chosenID].LoadedCharacter;
            // Removing by reference keeps the chosen companion from being drawn again as the third
            // member.
            unlocked.Remove(chosenCharacter);
        }
        if (ignoredAbility > 2 || ignoredAbility < 0) { ignoredAbility = Random.Range(0, 3); }
        if (chosenCharacter != null) { initialParty.Add(new InitialCharacter(chosenCharacter, 0, ignoredAbility)); }

        // The third member's ignored ability is always random; the selection UI only controls the
        // second member's.
        ignoredAbility = Random.Range(0, 3);
        int defaultValue = Random.Range(0, unlocked.Count);
        chosenCharacter = unlocked[defaultValue];
        unlocked.RemoveAt(defaultValue);

        if (chosenCharacter != null) { initialParty.Add(new InitialCharacter(chosenCharacter, 0, ignoredAbility)); }

        // Let's fill the data
        newRunData.InitializeRun(_informationHolder.Game, initialParty.ToArray(), _informationHolder.GetZoneDBs());
        newRunData.zoneLoadingType = ZoneLoadingType.ZoneStart;

        MainTutorialDataSO loadedTutorialData = _saveDataHandler.TutorialData;
        OverworldTutorialHandler loadedOverworldTutorialHandler = _saveDataHandler.OWTutorialData;
        _informationHolder.PrepareGameRun(newRunData, loadedOverworldTutorialHandler, loadedTutorialData, null);

        // The database setup is a coroutine and is awaited, so the run is complete before the
        // scene changes.
        yield return newRunData.InitializeDataBase(_informationHolder.Game, _informationHolder.ItemPoolDB);

        FinalizeMainMenuSounds();

        // Let's move to the overworld
        yield return LoadNextScene(_owSceneToLoad);
    }

    /// <summary>
    /// Tutorial runs hold only the main character and use the tutorial zone list instead of the
    /// zone databases. The first tutorial data is reset and passed in, while the saved tutorial
    /// objects are replaced by null. The saved HasSeenIntro flag is copied to the information
    /// holder before the intro scene loads.
    /// </summary>
    IEnumerator PrepareTutorialRunData() {
        _menuOccupied = true;

        RunDataSO newRunData = ScriptableObject.CreateInstance<RunDataSO>();

        // Let's fetch the party members
        List<InitialCharacter> initialParty = new List<InitialCharacter>();
        SelectableMainCharacterData mainMainData = _charSelectionDB.MainCharacter;
        CharacterSO chosenCharacter = mainMainData.Character;
        int ignoredAbility = mainMainData.IgnoredAbility;
        if (ignoredAbility > 2 || ignoredAbility < 0) { ignoredAbility = Random.Range(0, 3); }
        initialParty.Add(new InitialCharacter(chosenCharacter, 0, ignoredAbility, true));

        // Let's fill the data
        string[] tutorialZone = _informationHolder.GetTutorialZone();
        TutorialBaseDataSO firstTutorialData = _firstTutorialData;

        // The != null test catches a missing reference, and Equals(null) catches an object that
        // still reports itself equal to null.
        if (firstTutorialData != null && !firstTutorialData.Equals(null)) { firstTutorialData.ResetTutorialData(); }

        newRunData.InitializeRun(_informationHolder.Game, initialParty.ToArray(), tutorialZone);
        newRunData.zoneLoadingType = ZoneLoadingType.ZoneStart;

        _informationHolder.PrepareGameRun(newRunData, null, null, firstTutorialData, true);

        yield return newRunData.InitializeDataBase(_informationHolder.Game, _informationHolder.ItemPoolDB);

        FinalizeMainMenuSounds();

        _informationHolder.HasSeenIntro = _saveDataHandler.HasSeenIntro;
        string nextSceneToLoad = _introScene;

        // Let's move to the intro!
        yield return LoadNextScene(nextSceneToLoad);
    }

    /// <summary>
    /// Uses the same single-member party setup as the tutorial run, but with the good-easy-ending
    /// zone list and no tutorial data. It ends by loading the good-ending overworld scene.
    /// </summary>
    IEnumerator PrepareGoodEndingRunData() {
        _menuOccupied = true;

        RunDataSO newRunData = ScriptableObject.CreateInstance<RunDataSO>();

        // Let's fetch the party members
        List<InitialCharacter> initialParty = new List<InitialCharacter>();
        SelectableMainCharacterData mainMainData = _charSelectionDB.MainCharacter;
        CharacterSO chosenCharacter = mainMainData.Character;
        int ignoredAbility = mainMainData.IgnoredAbility;
        if (ignoredAbility > 2 || ignoredAbility < 0) { ignoredAbility = Random.Range(0, 3); }
        initialParty.Add(new InitialCharacter(chosenCharacter, 0, ignoredAbility, true));

        // Let's fill the data
        string[] goodEndingZone = _informationHolder.GetGoodEasyEndingZone();
        TutorialBaseDataSO firstTutorialData = null;

        if (firstTutorialData != null && !firstTutorialData.Equals(null)) { firstTutorialData.ResetTutorialData(); }

        newRunData.InitializeRun(_informationHolder.Game, initialParty.ToArray(), goodEndingZone);
        newRunData.zoneLoadingType = ZoneLoadingType.ZoneStart;

        _informationHolder.PrepareGameRun(newRunData, null, null, firstTutorialData, true);

        yield return newRunData.InitializeDataBase(_informationHolder.Game, _informationHolder.ItemPoolDB);

        FinalizeMainMenuSounds();

        // Let's load the OW!
        yield return LoadNextScene(_goodEndingOWSceneToLoad);
    }

    /// <summary>
    /// Every scene change started from this menu calls this first, so the menu track stops before
    /// loading.
    /// </summary>
    void FinalizeMainMenuSounds() {
        _soundManager.EndMainMenuTrack();
    }


    // For debug only
    public void OnMakeVideosToggled(bool toggle) {
        DebugUtils.videoMode = toggle;
    }

    /// <summary>
    /// Wipes the saves, then repeats the Start steps that set the continue button, the information
    /// holder and the character selection.
    /// </summary>
    public void OnDeleteSavePressed() {
        // Delete all data
        _saveDataHandler.DeleteAllData();

        // Let's look into the save data.
        _saveDataHandler.LoadSavedData();
        _continueButton.interactable = _saveDataHandler.HasSavedRun && !_saveDataHandler.RunCorrupted;

        // Let's prepare the in-game data holder!
        _informationHolder.DataInitialization(_saveDataHandler.SavedGameData, _saveDataHandler.ExperiencedBadEasyEnding);
        _charSelectionDB.PrepareCharacters(_informationHolder.Game.UnlockedCharacters);
        _charSelection.PopulateInformation(_charSelectionDB.MainCharacter, _charSelectionDB.Characters);
    }
    /// <summary>
    /// Adds the asset name of each entry in _allCharacters to the unlocked set, then rebuilds the
    /// roster and the selection UI so the characters show up at once.
    /// </summary>
    public void OnUnlockCharactersPressed() {
        HashSet<string> unlocked = _informationHolder.Game.UnlockedCharacters;
        foreach (CharacterSO character in _allCharacters) {
            unlocked.Add(character.name);
        }

        _charSelectionDB.PrepareCharacters(_informationHolder.Game.UnlockedCharacters);
        _charSelection.PopulateInformation(_charSelectionDB.MainCharacter, _charSelectionDB.Characters);
    }

    public void OnCheaterStartPressed() {
        if (_menuOccupied) { return; }
        _menuOccupied = true;
        StartCoroutine(PrepareNewRunData(true));
    }
}

/// <summary>
/// A starting party entry. The constructor turns the index of the ability to leave out into the two
/// ability indices to keep.
/// </summary>
public class InitialCharacter {
    public CharacterSO character;
    public int rank;
    public int firstAbility, secondAbility;
    public bool isMainCharacter;

    public InitialCharacter(CharacterSO character, int rank, int ignoredAbility, bool isMainCharacter = false) {
        this.character = character;
        // The rank goes through CharacterSO.ClampRank; the menu always asks for rank 0.
        this.rank = character.ClampRank(rank);

        // Keeps the two of the indices 0, 1 and 2 other than ignoredAbility, in order: 0 gives 1
        // and 2, 1 gives 0 and 2, and 2 gives 0 and 1. Other values give 0 and 2, but every caller
        // in MainMenuController brings the value into 0..2 first.
        this.firstAbility = ignoredAbility != 0 ? 0 : 1;
        this.secondAbility = ignoredAbility == 2 ? 1 : 2;

        this.isMainCharacter = isMainCharacter;
    }
}
