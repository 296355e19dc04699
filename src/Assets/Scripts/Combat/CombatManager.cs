/*
 * Runs one combat scene from setup to the scene that follows it. Awake registers the single
 * instance, builds the environment, audio, CombatStats and ActionManager in InitializeCombat, then
 * starts CombatFlow. CombatFlow is a coroutine that takes actions from the ActionManager one at a
 * time and yields on each action's Execute until combat is over and no required root actions are
 * left. It then writes PostCombatResults into the shared combat data and hands off to a game over,
 * special scene or overworld ending. Other code reaches it through Instance to queue actions, run
 * immediate actions against the same CombatStats, and use the NtfUtils notification centre, whose
 * notifications also drive pause, settings, dialogue and save handling here.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CombatManager : MonoBehaviour
{
    [Header("Game Data")]
    [SerializeField] private string _mainMenuSceneName;
    [SerializeField] private GameInformationHolder _informationHolder;

    [Header("Input")]
    [SerializeField] private CombatInputManager _inputManager;
    
    [Header("Special Scenes")]
    [SerializeField] private SpecialScenesControllerSO _specialSceneManager;

    [Header("Sound")]
    [SerializeField] private AudioControllerSO _soundManager;

    [Header("Default Environment Data")]
    [SerializeField] CombatEnvironmentHandler _defaultCombatEnvPrefab;

    [Header("UI Data")]
    [SerializeField] private CombatVisualizationController _combatUI;
    [SerializeField] private CombatDialogueHandler _dialogueHandler;
    [SerializeField] private BlackScreenHandler _fadeHandler;
    [SerializeField] private GameOverDialogueHandler _gameOverPanel;
    [SerializeField] private PauseUIHandler _pauseHandler;

    [Header("Mana Data")]
    [SerializeField] private ManaColorSO _yellowManaColor;
    [SerializeField] private ManaColorSO _redManaColor;
    [SerializeField] private ManaColorSO _blueManaColor;
    [SerializeField] private ManaColorSO _purpleManaColor;

    [Header("Lucky Data")]
    [SerializeField] private ManaColorSO _luckyManaColor;

    [Header("StatusEffects Data")]
    [SerializeField] private StatusEffectInfoSO[] _statusEffects;
    [SerializeField] private SlotStatusEffectInfoSO[] _slotStatusEffects;

    /// <summary>
    /// The inspector value is replaced by a new CombatStats in InitializeCombat, and every action
    /// run here works on that new object.
    /// </summary>
    [SerializeField] private CombatStats _stats;

    private ActionManager _actionManager;
    private CombatEnvironmentHandler _combatEnvHandler;
    private MusicTimelineEventHandler _musicEventHandler;
    private TutorialBaseDataSO _tutorialData;

    /// <summary>
    /// Set near the end of InitializeCombat; until then ProcessImmediateAction drops every request.
    /// </summary>
    private bool _combatInitialized;

    /// <summary>
    /// Copied from the combat data before ResetRunDataFromCombat is called, and read later by the
    /// saving and game over paths instead of the combat data.
    /// </summary>
    bool _isGameRun;
    bool _shouldRunSave;

    /// <summary>
    /// Last values received from the pause, dialogue and settings notifications; each handler sends
    /// all three together to the sound controller.
    /// </summary>
    bool _pauseMenuIsOpen;
    bool _settingsMenuIsOpen;
    bool _dialogueIsOpen;

    #region Singleton

    private static CombatManager _instance;

    public static CombatManager Instance
    {
        get
        {
            // With no registered instance, the getter creates a new GameObject holding a fresh
            // CombatManager, whose Awake then registers it and calls InitializeCombat.
            if (_instance == null)
            {
                Debug.Log("WHAT");
                _instance = new GameObject("GameManager").AddComponent<CombatManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The first instance to wake claims the slot, and a later one destroys its own GameObject.
    /// Destroy is deferred to the end of the frame, so Awake checks Instance afterwards to keep the
    /// duplicate from setting up a second combat.
    /// </summary>
    void SingletonSet()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Only the registered instance stops the combat music and clears the slot, so a destroyed
    /// duplicate leaves the running combat alone and the next combat scene can register afresh.
    /// </summary>
    private void OnDestroy()
    {
        if(_instance == this)
        {
            // The music handler is told before StopCombatMusicTrack that the track will stop, and
            // afterwards that it stopped; CombatFlow's ending uses the same three-call order.
            _musicEventHandler.OnWillStopCombatMusic(_soundManager.MusicCombatEvent);
            _soundManager.StopCombatMusicTrack();
            _musicEventHandler.OnStopCombatMusic();
            _instance = null;
        }
    }

    #endregion Singleton

    private void Awake()
    {
        SingletonSet();

        if (Instance == this)
        {
            InitializeCombat();
            StartCoroutine(CombatFlow());
        }
    }

    /// <summary>
    /// Advances the run timer once per frame, only while run data exists, and shows the new value
    /// in the combat UI.
    /// </summary>
    private void Update()
    {
        if (!_informationHolder.HasRunData)
            return;

        _informationHolder.Run.IncreaseTimer();
        _combatUI.UpdatePlayerTimer(_informationHolder.Run.Timer);
    }


    /// <summary>
    /// Order matters here: the environment must exist before its ambience flags are read, and
    /// NtfUtils must be initialized before any observer is added. CombatStats gets its dependencies
    /// before Initialization, and the opening actions are queued before Awake starts CombatFlow.
    /// </summary>
    private void InitializeCombat()
    {
        OverworldCombatSharedDataSO combatData = _informationHolder.CombatData;

        _dialogueHandler.DataInitialization();
        _fadeHandler.FadeOutBlackScreen();
        // Fills _combatEnvHandler, which the ambience branches below, CombatStats and the
        // notification setup all use.
        GenerateCombatEnvironment(combatData.combatEnvironmentPrefabName, combatData.enemyBundle.SpecialEnvironment);
        _isGameRun = combatData.IsGameARun;
        _shouldRunSave = combatData.ShouldCombatSaveRunData;

        //Reset Overworld Values
        combatData.ResetRunDataFromCombat();

        // Outside a run, ambience is forced and the party is built from the template data. Inside
        // a run, the existing character data is kept and setting the ambience is only attempted.
        if (!_isGameRun)
        {
            if (!_combatEnvHandler.HasExtraAmbience)
            {
                _soundManager.ForceSetAmbience(combatData.combatAmbienceType);
            }
            else
            {
                _soundManager.StartExtraCombatAmbienceEvent(_combatEnvHandler.ExtraAmbienceSound);
            }

            //Create Test Char Data & LifeState
            combatData.CharactersData = new CharacterInGameData[combatData.templateData.Length];
            // One CharacterInGameData per template at the same index; these indices are later
            // matched against the keys of _stats.Characters when results are written.
            for (int i = 0; i < combatData.templateData.Length; i++)
            {
                combatData.CharactersData[i] = new CharacterInGameData(combatData.templateData[i]);
            }
        }
        else
        {
            if (!_combatEnvHandler.HasExtraAmbience)
            {
                _soundManager.TrySetAmbienceState(combatData.combatAmbienceType);
            }
            else
            {
                _soundManager.TryStopAmbience();
                _soundManager.StartExtraCombatAmbienceEvent(_combatEnvHandler.ExtraAmbienceSound);
            }
        }

        _soundManager.PlayCombatMusicTrack(combatData.enemyBundle.MusicEventReference);
        _musicEventHandler = new MusicTimelineEventHandler();
        // Callbacks are attached to the event the sound controller holds after the combat track
        // has been started.
        _musicEventHandler.SetUpCombatMusicCallbacks(_soundManager.MusicCombatEvent);

        //Setup Action Manager
        _actionManager = new ActionManager();

        //Setup Dependecies for combat Stats
        _stats = new CombatStats();
        // Actions reach the dialogue, environment, audio and UI through these CombatStats fields,
        // so they are set before _stats.Initialization.
        _stats.dialogue = _dialogueHandler;
        _stats.combatEnvironment = _combatEnvHandler;
        _stats.audioController = _soundManager;
        _stats.combatUI = _combatUI;

        _combatUI.TimerActivation(_informationHolder.OptionsData.TimerActive);
        _combatUI.AttackAnimationsActivation(_informationHolder.OptionsData.AttackAnimationsActive);

        _stats.yellowManaColor = _yellowManaColor;
        _stats.redManaColor = _redManaColor;
        _stats.blueManaColor = _blueManaColor;
        _stats.purpleManaColor = _purpleManaColor;

        _stats.PrepareEffectsDataBase(_statusEffects, _slotStatusEffects);

        //Notifications
        NtfUtils.InitializeNotifications();
        // Registers this manager's own handlers on the notification centre initialized just above,
        // before stats, environment and tutorial data add theirs.
        InitializeSelfNotifications();
        _stats.Initialization(combatData, _luckyManaColor, _informationHolder.UnlockableManager);
        _stats.SetUpNotifications(NtfUtils.notifications);
        _combatEnvHandler.SetUpNotifications(NtfUtils.notifications);

        //Initialize Extra Data
        _combatEnvHandler.InitializeExtraData(_informationHolder.Game);

        //Tutorial
        if (_informationHolder.UsesExtraTutorialData)
        {
            _tutorialData = _informationHolder.ExtraTutorialData;
        }
        else if (_informationHolder.HasMainTutorialData)
        {
            _tutorialData = _informationHolder.MainTutorialData;
        }

        // Extra tutorial data takes precedence over main tutorial data. The second test also
        // rejects an object that compares equal to null while the reference is still set, as a
        // destroyed Unity object does.
        if (_tutorialData != null && !_tutorialData.Equals(null))
        {
            _tutorialData.PrepareCombatTutorialData();
            _tutorialData.PrepareCombatNotifications(NtfUtils.notifications);
        }


        // Combat opens with CombatStartAction on the priority root queue, followed by the first
        // NextTurnAction.
        AddPriorityRootAction(new CombatStartAction());
        AddRootAction(new NextTurnAction());


        // Raised before FinalizeInitialization, so immediate actions requested during that call
        // are executed rather than dropped.
        _combatInitialized = true;
        _stats.FinalizeInitialization();
    }

    IEnumerator CombatFlow()
    {
        _inputManager.SetEscapeToggle(true);

        // Holds the last posted state, so lock and unlock notifications are posted only on
        // changes. For example, a run of three actions posts one lock, and the idle frame after it
        // posts one unlock.
        bool playerInputLocked = false;

        //Flow
        while (true)
        {
            //Check if pause is active
            if(_pauseHandler.IsPauseActive)
            {
                // While paused, no action is taken and the loop waits a frame.
                yield return null;
                continue;
            }

            // Once combat is over or has ended early, the loop can end only when nothing is
            // queued, or when the next action is a root action and no required root actions
            // remain. Any non-root action, or a required root action, still runs first.
            CombatAction nextAction = _actionManager.GetNextAction();

            //If combat ends
            if (!_stats.InCombat || _stats.HasPrematureFinalization)
            {
                //Break loop if no more actions at the end of combat, except if there are required root actions
                if (nextAction == null || ( (nextAction.Type == CombatActionType.Root) && (_actionManager.RequiredRootActions <= 0) ) )
                {
                    //Break Loop
                    if (_stats.HasCombatFinalized)
                    {
                        break;
                    }
                    else
                    {
                        // The first time the end condition holds, FinalizeCombat is called, and
                        // continue re-checks in the same frame without yielding. The loop breaks
                        // only once HasCombatFinalized is true.
                        _stats.FinalizeCombat();
                        continue;
                    }
                }
            }

            //If null then module should wait for an action to be called
            if (nextAction == null)
            {
                // With nothing queued, input is unlocked once and the loop waits a frame for an
                // action to be added.
                if (playerInputLocked)
                {
                    playerInputLocked = false;
                    NtfUtils.notifications.PostNotification(Utils.playerInputUnlockNtf, null, null);
                }

                yield return null;
                continue;
            }

            if (!playerInputLocked)
            {
                playerInputLocked = true;
                NtfUtils.notifications.PostNotification(Utils.playerInputLockNtf, null, null);
            }
            // Nested coroutine: the loop resumes only after the action's Execute has finished.
            yield return nextAction.Execute(_stats);
        }

        // From here on combat is over, and results are written into the shared combat data for the
        // next scene.
        _inputManager.SetEscapeToggle(false);

        OverworldCombatSharedDataSO combatData = _informationHolder.CombatData;

        PostCombatResults results = new PostCombatResults();
        combatData.CombatResults = results;

        //Save lost enemies
        foreach (var enemy in _stats.Enemies)
        {
            // Fled enemies are not recorded as dead.
            if (!enemy.Value.IsAlive && !enemy.Value.HasFled)
            {
                results.deadEnemiesData.Add(new DeadEnemyData(enemy.Value.Enemy, enemy.Value.GivesExperience, enemy.Value.DeathBy));
            }
        }

        //Save lost characters
        for (int i = 0; i < combatData.CharactersData.Length; i++)
        {
            // A character index with no entry in _stats.Characters is recorded as dead with
            // DeathType.None.
            if (!_stats.Characters.ContainsKey(i))
            {
                CharacterInGameData charData = combatData.CharactersData[i];
                results.deadCharactersData.Add(new DeadCharacterData(charData.Character, true, i, charData.Character.characterName, DeathType.None));
            }
        }

        //Save CharData
        foreach (var character in _stats.Characters)
        {
            // A single hit on any character clears flawlessCombat.
            results.flawlessCombat &= !character.Value.DidGetHit;

            int i = character.Key;
            // Keys past the end of CharactersData get index -1: their health is not written back,
            // and any death is stored with index -1.
            if (i >= combatData.CharactersData.Length)
                i = -1;

            if (i >= 0)
                combatData.CharactersData[i].SetCurrentHealth(character.Value.CurrentHealth);

            if (!character.Value.IsAlive && !character.Value.HasFled)
            {
                results.deadCharactersData.Add(new DeadCharacterData(character.Value.Character, true, i, character.Value.Name, character.Value.DeathBy));
            }
        }

        //Save currency
        results.ExtraCurrency = _stats.ExtraCurrency;
        results.LostCurrency = _stats.LostCurrency;

        // The total multiplier starts from the stats value, and each character's multiplier is
        // added below.
        int currencyMultiplier = _stats.CurrencyMultiplier;
        results.extraTreasureLoot = _stats.ExtraTreasureLoot;

        results.extraShopLoot = _stats.ExtraShopItemLoot;
        results.extraLootItems = _stats.ExtraLootItems;
        results.owItemsChange = _stats.OverWorldItemsChange;

        //Save items changes, like consumed wearable
        foreach (var character in _stats.Characters)
        {
            currencyMultiplier += character.Value.CurrencyMultiplier;

            var i = character.Key;
            // Consumed wearables are recorded only for keys that index into CharactersData.
            if (i < combatData.CharactersData.Length)
            {
                if (character.Value.IsWearableConsumed)
                {
                    results.consumedItems.Add(i);
                }
            }
        }
        // A sum of zero or less becomes 1. For example, stats 0 with characters at 1 and 2 gives
        // 3, and all zeros give 1.
        results.CurrencyMultiplier = currencyMultiplier > 0 ? currencyMultiplier : 1;

        _musicEventHandler.OnWillStopCombatMusic(_soundManager.MusicCombatEvent);
        _soundManager.StopCombatMusicTrack();
        _musicEventHandler.OnStopCombatMusic();
        // The extra ambience, if any, is stopped together with the combat music.
        _soundManager.TryStopExtraCombatAmbienceEvent();

        yield return new WaitForSeconds(.5f);

        // Game over takes precedence over a special scene. A special scene is used only when its
        // name is non-empty and Application.CanStreamedLevelBeLoaded finds it; otherwise the
        // overworld scene from the combat data is loaded.
        bool gameOver = !_stats.CharactersAlive;

        string specialScene = _specialSceneManager.GetSceneName(_stats.SpecialScene);

        //Load Game Over / Continue Game
        if (gameOver)
        {
            yield return ProcessGameOverEnding();
        }
        else if (specialScene != "" && Application.CanStreamedLevelBeLoaded(specialScene))
        {
            yield return ProcessSpecialSceneEnd(specialScene);
        }
        else
        {
            yield return ProcessNormalCombatEnd();
        }
    }

    /// <summary>
    /// Run save data is deleted right away, before the three-second wait and the fade. After the
    /// fade, a run also records the game over, tries the game over unlock, and saves game and
    /// tutorial data but not run data. The game over panel then runs to completion before the main
    /// menu loads.
    /// </summary>
    private IEnumerator ProcessGameOverEnding()
    {
        _soundManager.StartCombatEndTrack(false);

        if (_isGameRun && _shouldRunSave)
        {
            SaveManager.DeleteRunSaveData();
        }

        yield return new WaitForSeconds(3);

        _fadeHandler.FadeInBlackScreen();

        while (_fadeHandler.IsBlackScreenInTransition)
        {
            yield return null;
        }

        if (_isGameRun)
        {
            _informationHolder.PostCombatGameOver();
            _informationHolder.UnlockableManager.TryUnlockContentFromID(UnlockableID.Ending_GameOver);
            PartiallySaveGame();
        }

        var combatData = _informationHolder.CombatData;
        yield return _gameOverPanel.ProcessGameOver(combatData.enemyBundle.BossType);

        // Clears the pause, dialogue and settings flags in the sound controller;
        // DOTween.KillAll(false) then kills every tween without completing it before the scene is
        // replaced.
        _soundManager.SetPauseData(false, false, false);
        DG.Tweening.DOTween.KillAll(false);
        SceneManager.LoadScene(_mainMenuSceneName);
    }

    /// <summary>
    /// Normal ending: the ending track plays, the coroutine waits three seconds, fades to black,
    /// then loads the overworld scene named in the combat data.
    /// </summary>
    private IEnumerator ProcessNormalCombatEnd()
    {
        var combatData = _informationHolder.CombatData;

        _soundManager.StartCombatEndTrack(true);

        yield return new WaitForSeconds(3);

        _fadeHandler.FadeInBlackScreen();

        while (_fadeHandler.IsBlackScreenInTransition)
        {
            yield return null;
        }

        _soundManager.SetPauseData(false, false, false);
        DG.Tweening.DOTween.KillAll(false);
        SceneManager.LoadScene(combatData.owSceneName);
    }

    /// <summary>
    /// Special scene ending: no ending track and no wait; ambience stops, the screen fades, then
    /// the special scene loads.
    /// </summary>
    private IEnumerator ProcessSpecialSceneEnd(string specialScene)
    {
        _soundManager.TryStopAmbience();

        _fadeHandler.FadeInBlackScreen();

        while (_fadeHandler.IsBlackScreenInTransition)
        {
            yield return null;
        }

        _soundManager.SetPauseData(false, false, false);
        DG.Tweening.DOTween.KillAll(false);
        SceneManager.LoadScene(specialScene);
    }

    /// <summary>
    /// Runs the action synchronously against the shared CombatStats, outside the action queue and
    /// without waiting for CombatFlow; requests before _combatInitialized is set are ignored.
    /// </summary>
    public void ProcessImmediateAction(IImmediateAction action)
    {
        if (!_combatInitialized)
            return;

        action.Execute(_stats);
    }

    /// <summary>
    /// The queue methods forward to the ActionManager built in InitializeCombat, so they need the
    /// instance's Awake to have run; the ordering between normal and priority queues is decided by
    /// ActionManager.
    /// </summary>
    public void AddRootAction(CombatAction action)
    {
        _actionManager.AddRootAction(action);
    }

    public void AddPriorityRootAction(CombatAction action)
    {
        _actionManager.AddPriorityRootAction(action);
    }

    public void AddSubAction(CombatAction action)
    {
        _actionManager.AddSubAction(action);
    }

    public void AddPrioritySubAction(CombatAction action)
    {
        _actionManager.AddPrioritySubAction(action);
    }

    public void AddUIAction(CombatAction action)
    {
        _actionManager.AddUIAction(action);
    }

    #region Notifications
    /// <summary>
    /// Thin wrappers over the NtfUtils.notifications centre that InitializeCombat initializes.
    /// </summary>
    public void AddObserver(Action<System.Object, System.Object> handler, string notificationName, System.Object sender = null)
    {
        NtfUtils.notifications.AddObserver(handler, notificationName, sender);
    }

    public void RemoveObserver(Action<System.Object, System.Object> handler, string notificationName, System.Object sender = null)
    {
        NtfUtils.notifications.RemoveObserver(handler, notificationName, sender);
    }

    public void PostNotification(string notificationName, System.Object sender, System.Object args = null)
    {
        NtfUtils.notifications.PostNotification(notificationName, sender, args);
    }
    #endregion

    #region Initialization
    /// <summary>
    /// Picks the first prefab found: the special environment if its name is not empty, then the
    /// named environment, then the inspector default. For example, an empty special name and an
    /// unknown environment name give the default prefab.
    /// </summary>
    private void GenerateCombatEnvironment(string environmentName, string specialEnvironment)
    {
        CombatEnvironmentHandler env = null;
        if (specialEnvironment != "")
        {
            env = LoadedAssetsHandler.TryGetCombatEnvironmentPrefab(specialEnvironment);
        }

        if (env == null)
        {
            env = LoadedAssetsHandler.TryGetCombatEnvironmentPrefab(environmentName);
        }

        if (env == null)
        {
            env = _defaultCombatEnvPrefab;
        }

        // The spawned instance, not the prefab, becomes _combatEnvHandler.
        _combatEnvHandler = Instantiate(env);
    }
    #endregion

    #region Notification Callbacks
    /// <summary>
    /// Observers for saving, option changes, the overlay, and the pause, dialogue and settings
    /// toggles; called from InitializeCombat after the notification centre is initialized.
    /// </summary>
    public void InitializeSelfNotifications()
    {
        NtfUtils.notifications.AddObserver(FullSaveProgress, Utils.saveGameNtf);
        NtfUtils.notifications.AddObserver(UpdateTimerActivationUI, Utils.setTimerNtf);
        NtfUtils.notifications.AddObserver(UpdateAttackAnimationsActivationUI, Utils.setAttackAnimationsNtf);
        NtfUtils.notifications.AddObserver(OnSteamOverlayActive, Utils.steamOverlayNtf);
        NtfUtils.notifications.AddObserver(OnPauseTriggered, Utils.pauseTriggerNtf);
        NtfUtils.notifications.AddObserver(OnDialogueTriggered, Utils.dialogueTriggerNtf);
        NtfUtils.notifications.AddObserver(OnSettingsTriggered, Utils.settingsTriggerNtf);
    }

    private void FullSaveProgress(System.Object sender, System.Object args)
    {
        FullSaveInCombatGame();
    }

    private void UpdateTimerActivationUI(System.Object sender, System.Object args)
    {
        _combatUI.TimerActivation(_informationHolder.OptionsData.TimerActive);
    }

    private void UpdateAttackAnimationsActivationUI(System.Object sender, System.Object args)
    {
        _combatUI.AttackAnimationsActivation(_informationHolder.OptionsData.AttackAnimationsActive);
    }

    private void OnSteamOverlayActive(System.Object sender, System.Object args)
    {
        // The overlay notification opens the pause menu; the null-conditional skips a missing
        // handler.
        _pauseHandler?.OpenPauseMenu();
    }

    void OnPauseTriggered(System.Object sender, System.Object args)
    {
        // Args that are not a BooleanReference are ignored. The other two flags keep their stored
        // values, so the sound controller gets all three states together.
        if (args is not BooleanReference a)
            return;

        _pauseMenuIsOpen = a.value;

        _soundManager.SetPauseData(_pauseMenuIsOpen, _dialogueIsOpen, _settingsMenuIsOpen);
    }

    void OnDialogueTriggered(System.Object sender, System.Object args)
    {
        if (args is not BooleanReference a)
            return;

        _dialogueIsOpen = a.value;

        _soundManager.SetPauseData(_pauseMenuIsOpen, _dialogueIsOpen, _settingsMenuIsOpen);
    }

    void OnSettingsTriggered(System.Object sender, System.Object args)
    {
        if (args is not BooleanReference a)
            return;

        _settingsMenuIsOpen = a.value;

        _soundManager.SetPauseData(_pauseMenuIsOpen, _dialogueIsOpen, _settingsMenuIsOpen);
    }
    #endregion

    /// <summary>
    /// Only in runs, writes each in-range character's health back, clamped between 1 and the stored
    /// health, then does a full save. For example, health -5 with 20 stored saves 1, and 30 with 20
    /// stored saves 20.
    /// </summary>
    private void FullSaveInCombatGame()
    {
        OverworldCombatSharedDataSO combatData = _informationHolder.CombatData;

        if (!_isGameRun)
            return;

        foreach (var character in _stats.Characters)
        {
            int i = character.Key;
            if (i >= combatData.CharactersData.Length)
                i = -1;

            if(i >= 0)
            {
                //Health of a dead character may be negative, this limits the min health value to 1
                int newCurrentHealth = Mathf.Max(1, character.Value.CurrentHealth);
                CharacterInGameData data = combatData.CharactersData[i];
                //Prevent from getting Heal on Curse death
                newCurrentHealth = Mathf.Min(newCurrentHealth, data.CurrentHealth);
                data.SetCurrentHealth(newCurrentHealth);
            }
        }

        FullSaveGame();
    }

    /// <summary>
    /// Run data is saved only for runs that allow it, and game data is always saved. Main tutorial
    /// data is saved only when it exists and the extra tutorial data is not in use.
    /// </summary>
    private void FullSaveGame()
    {
        if (_isGameRun && _shouldRunSave)
        {
            SaveManager.FullSaveRunData(_informationHolder.Run);
        }

        SaveManager.FullSaveGameData(_informationHolder.Game);

        if (!_informationHolder.UsesExtraTutorialData && _informationHolder.HasMainTutorialData)
        {
            SaveManager.FullSaveTutorialData(_informationHolder.MainTutorialData);
        }
    }

    /// <summary>
    /// Same as FullSaveGame without the run data; used on game over, after the run save may already
    /// have been deleted.
    /// </summary>
    private void PartiallySaveGame()
    {
        SaveManager.FullSaveGameData(_informationHolder.Game);

        if (!_informationHolder.UsesExtraTutorialData && _informationHolder.HasMainTutorialData)
        {
            SaveManager.FullSaveTutorialData(_informationHolder.MainTutorialData);
        }
    }

    //Audio
    public void OnMutePressed()
    {
        _soundManager.MuteCombat();
    }
}
