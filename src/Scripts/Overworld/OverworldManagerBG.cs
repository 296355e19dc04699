/*
 * Runs the overworld scene of a run. On Awake it reads how the scene was entered from the run
 * data. It then builds a new zone, rebuilds a saved zone, or rebuilds the zone after combat and
 * presents the loot. After setup it is driven mostly by notifications registered in
 * InitializeNotifications, whose handlers move between rooms through the card piles, open shops,
 * chests and menus, apply drag-and-drop results to the party and items, and start dialogue or
 * combat. Leaving for combat or a new zone saves, writes the entry type back to the run data and
 * loads a scene asynchronously behind a black-screen fade. Coroutines coordinate through shared
 * flags and by polling the result field of ConfirmDialogReference objects.
 */
using System.Collections;
using System.Collections.Generic;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// It passes itself to DialogueHandler.DataInitialization as the dialogue data source, and
/// InitializeDialogueFunctions registers its commands on a Yarn DialogueRunner. Most public methods
/// have the (sender, args) shape because they are notification observers rather than direct calls.
/// </summary>
public class OverworldManagerBG : MonoBehaviour, IDialogueManagerData
{
    #region Serializable Fields

    /// <summary>
    /// The main menu scene is the fallback in two places: Awake sends the player there when no run
    /// exists, and ChangeZone loads it when the run has no zone after the current one.
    /// </summary>
    [Header("Scene names")]
    [SerializeField] private string _mainMenuSceneName = "";
    /// <summary>
    /// Loaded asynchronously by LoadCombatScene for both regular and boss fights.
    /// </summary>
    [SerializeField] private string _combatSceneName = "";

    [Header("Input")]
    [SerializeField] private OverworldInputManager _inputManager;
    
    [Header("Data bases")]
    [SerializeField] private SpritesDataBaseSO _spritesDB;

    [Header("Information Holder")]
    [SerializeField] private GameInformationHolder _informationHolder;

    [Header("Sound")]
    [SerializeField] private AudioControllerSO _soundManager;

    [Header("Overworld Visuals")]
    [SerializeField] private OverworldCharactersManager _characterVisuals;

    [Header("UI Handlers")]
    [SerializeField] private OverworldUIHandler _overworldUIHandler;
    [SerializeField] private OverworldMainUIHandler _mainUIHandler;
    /// <summary>
    /// Hosts the item exchange and character exchange menus whose edits are committed by
    /// FinishExchangeItems and FinishExchangeCharacters.
    /// </summary>
    [SerializeField] private OverworldExtraUIHandler _extraUIHandler;
    /// <summary>
    /// Only used by ProcessCombatLoot to present the post-combat results.
    /// </summary>
    [SerializeField] private OverworldLootUIHandler _lootUIHandler;

    /// <summary>
    /// These four handlers only get their notifications initialized here; they are otherwise driven
    /// through notifications such as showConfirmDialogNtf.
    /// </summary>
    [SerializeField] private ConfirmDialogHandler _confirmDialogHandler;
    [SerializeField] private DragPointerUIHandler _dragPointerHandler;
    [SerializeField] private BossVSHandler _bossVSHandler;
    /// <summary>
    /// Only called from OnSteamOverlayActive, through a null-conditional call.
    /// </summary>
    [SerializeField] private PauseUIHandler _pauseHandler;

    [Header("Dialogue")]
    [SerializeField] private DialogueHandler _dialogueHandler;

    [Header("Fade")]
    [SerializeField] private BlackScreenHandler _fadeSystem;

    [Header("Achievement Getter")]
    [SerializeField] private AchievementGetterUIHandler _achievementGetterHandler;

    #endregion
    #region Private Variables

    /// <summary>
    /// Set only at the end of a loading path; EnterEnemyCombat and EnterBossCombat ignore requests
    /// until it is true.
    /// </summary>
    private bool _overworldInitialized;
    /// <summary>
    /// Instance of the zone's environment prefab, created in GenerateZoneWorld or LoadOverworld;
    /// CardTransitioning moves it between rooms.
    /// </summary>
    private OverworldEnvironmentTransitionHandler _OwEnvHandler;

    /// <summary>
    /// Handshake between LoadAfterCombat, which waits on it, and ProcessCombatLoot, which sets it
    /// once loot is fully handed out.
    /// </summary>
    private bool _combatLootingHasFinished;
    /// <summary>
    /// Raised before the item exchange menu opens and cleared by FinishExchangeItems; coroutines
    /// spin while it is true.
    /// </summary>
    private bool _extraItemMenuIsOpen;
    /// <summary>
    /// Set by the first ChangeZone call and not cleared in this class, so later zone-change
    /// notifications on this instance are ignored.
    /// </summary>
    private bool _zoneBeingLoaded;
    /// <summary>
    /// True while a conversation started through TryStartConversation or a tutorial is running. The
    /// pre-combat coroutines poll it, and EndDialog clears it.
    /// </summary>
    private bool _inDialogue;
    /// <summary>
    /// Remembers whether the running dialogue came from a room NPC, so EndDialog can post the
    /// flavour-NPC trigger afterwards.
    /// </summary>
    private bool _dialogueIsFromRoomNPC;
    /// <summary>
    /// True while CardTransitioning moves the world; EndDialog then leaves the portal button to the
    /// transition.
    /// </summary>
    private bool _inTransition;
    /// <summary>
    /// These three flags mirror pause, dialogue and settings notifications and are always sent to
    /// the sound controller as a set.
    /// </summary>
    private bool _pauseMenuIsOpen;
    private bool _settingsMenuIsOpen;
    private bool _dialogueIsOpen;

    #endregion
    #region Unity Methods

    /// <summary>
    /// Chooses the loading path from the run's zoneLoadingType and then resets that type, so the
    /// path only applies to this entry.
    /// </summary>
    private void Awake()
    {
        RunDataSO runData = _informationHolder.Run;
        // The Equals(null) check also covers an object that reports itself equal to null even
        // though the reference is set.
        if (runData == null || runData.Equals(null))
        {
            // If by any reason we end up in the overworld from a run
            // that doesn't exist, send it back to the main menu.
            SceneManager.LoadScene(_mainMenuSceneName);
            return;
        }

        // Observers are registered before any loading coroutine starts, so notifications posted
        // during loading already reach their handlers.
        InitializeNotifications();
        switch (runData.zoneLoadingType)
        {
            case ZoneLoadingType.ZoneStart:
                // A fresh zone: data is reset, saved and built from scratch.
                StartCoroutine(GenerateZoneWorld());
                break;

            case ZoneLoadingType.MainMenu:
                // Rebuild from saved state; true lets LoadOverworld finish the sound, fade and
                // input steps itself.
                StartCoroutine(LoadOverworld(true));
                break;

            case ZoneLoadingType.Combat:
                // Returning from combat: loot is handled and the rest of the load is finished by
                // LoadAfterCombat.
                StartCoroutine(LoadAfterCombat());
                break;
        }

        // StartCoroutine has already run the chosen coroutine up to its first yield. This reset
        // means a later load of the scene that sets no other type takes the MainMenu path.
        runData.zoneLoadingType = ZoneLoadingType.MainMenu;
    }

    /// <summary>
    /// Advances the run timer every frame and pushes it to the HUD. It does not check whether
    /// loading has finished.
    /// </summary>
    private void Update()
    {
        _informationHolder.Run.IncreaseTimer();
        _overworldUIHandler.UpdatePlayerTimer(_informationHolder.Run.Timer);
    }

    #endregion
    #region Card Handling
    /// <summary>
    /// Shows the first unsolved card of every pile, or the portal once any pile is exhausted.
    /// Example: three piles whose first unsolved cards are A, A and B show [A, B]. If the second
    /// pile returns null, the loop stops there and the portal is tried instead, unless the current
    /// card is a boss.
    /// </summary>
    private void SetUpPileData(bool playSound)
    {
        RunDataSO runSingleton = _informationHolder.Run;
        Pile[] piles = runSingleton.CurrentZoneData.ZonePiles;

        List<Card> currentCards = new List<Card>();
        bool anyPileWasSolved = false;

        for (int i = 0; i < piles.Length; i++)
        {
            Card card = piles[i].GetFirstUnsolvedCard();
            // A pile with no unsolved card ends the scan at once, so cards already gathered are
            // dropped in favour of the portal.
            if (card == null)
            {
                anyPileWasSolved = true;
                break;
            }
            // Different piles can start with the same card, so duplicates are removed before
            // display.
            if (!currentCards.Contains(card)) currentCards.Add(card);
        }

        if (anyPileWasSolved)
        {
            // On a boss card no portal is offered, even with a finished pile.
            if (!runSingleton.IsCurrentCardType(CardType.Boss)) _overworldUIHandler.TryActivatePortal(playSound);
        }
        else _overworldUIHandler.SetCards(currentCards.ToArray(), playSound);
    }
    #endregion

    #region World Handling

    /// <summary>
    /// Builds a new zone. Zone data is reset and saved first, then the environment, menus,
    /// dialogue, HUD, piles, party and audio are set up. The black screen lifts only after that,
    /// and achievements and the bad-ending trigger come last.
    /// </summary>
    private IEnumerator GenerateZoneWorld()
    {
        RunDataSO runSingleton = _informationHolder.Run;

        // Setup general zone information from ZoneDataSO.
        runSingleton.ResetZoneData();

        ZoneDataBaseSO ZoneDB = runSingleton.CurrentZoneDB;

        // Maintenance save is recommended as preventive to start
        // a new zone.
        SaveRunProgress();
        SaveGameProgress();

        // Setup environment prefab
        OverworldEnvironmentTransitionHandler owEnv = ZoneDB.GetOverworldEnvironmentPrefab();
        // The environment prefab must exist before the character manager and props are placed
        // against it.
        _OwEnvHandler = Instantiate(owEnv);
        _OwEnvHandler.InitializeExtraData(_informationHolder.Game);
        _OwEnvHandler.SetCharacterManagerPosition(_characterVisuals);
        _OwEnvHandler.PrepareNewProps();

        // Menus preparation
        _mainUIHandler.InitializeMenuData(runSingleton.CurrentZoneData, runSingleton.playerData, ZoneDB.MaxLevelUpRank);
        _extraUIHandler.InitializeMenuData(runSingleton.playerData);

        // Dialogue Handler Set Up
        _dialogueHandler.DataInitialization(this, _informationHolder.Game, runSingleton, runSingleton.playerData, runSingleton.inGameData);
        _overworldUIHandler.Initialize(_informationHolder.OptionsData.TimerActive, runSingleton.GetNextZoneType());


        // False keeps the card reveal silent during loading.
        SetUpPileData(false);
        // The portal button is offered only when the current card is solved and is not a boss
        // card.
        bool isPortalAvailable =
            !runSingleton.IsCurrentCardType(CardType.Boss) &&
            runSingleton.IsCurrentCardSolved();
        _overworldUIHandler.SetPileButtonState(isPortalAvailable);

        // Set Up Currencies
        _overworldUIHandler.UpdatePlayerCurrency(runSingleton.playerData.PlayerCurrency);

        // Character
        _characterVisuals.InitializeManager(ZoneDB.ZoneName);
        // The notification handler is called directly, with null sender and args, to place the
        // party for the first time.
        UpdateCharacterVisuals(null, null);

        // Ambience
        BaseRoomHandler startCard = runSingleton.GetCurrentRoomInstance();
        // Ambience defaults to the zone's rest ambience; a room with its own ambience overrides
        // it, and the map state stays None when there is no current room.
        AmbienceType initAmbience = ZoneDB.RestAmbience;
        OverworldRoomState initRoom = OverworldRoomState.None;
        if (startCard != null)
        {
            if (startCard.HasRoomAmbience)
            {
                initAmbience = startCard.AmbienceType;
            }

            initRoom = startCard.GetRoomState;
        }

        _soundManager.ForceSetAmbience(initAmbience);
        _soundManager.ForceSetOverworldMusicTrack(ZoneDB.OverworldMusicEvent);
        _soundManager.SetOverworldMapState(initRoom);

        // Fade-out, the initialized flag and the escape toggle together mark loading as finished;
        // combat requests are accepted from here on.
        _fadeSystem.FadeOutBlackScreen();
        _overworldInitialized = true;
        _inputManager.SetEscapeToggle(true);

        // Achievement popups are awaited before the bad-ending trigger, so that trigger fires only
        // after they are processed.
        yield return _achievementGetterHandler.ProcessUnlockedAchievements(_informationHolder.UnlockableManager);

        if (_informationHolder.ExperiencedBadEnding)
        {
            NtfUtils.notifications.PostNotification(OverworldTriggerCalls.AfterBadEasyEnding.ToString());
            // The flag is cleared right after posting, so the trigger fires once per bad ending.
            _informationHolder.DisableBadEndingExperience();
        }
    }

    /// <summary>
    /// Rebuilds a zone from saved state without resetting or saving it. With manageEndLoading
    /// false, the caller must still do the audio setup, fade-out, initialized flag and escape
    /// toggle; LoadAfterCombat uses this to delay them until loot is settled.
    /// </summary>
    private IEnumerator LoadOverworld(bool manageEndLoading)
    {
        RunDataSO runSingleton = _informationHolder.Run;
        ZoneDataBaseSO ZoneDB = runSingleton.CurrentZoneDB;

        // Setup environment prefab
        OverworldEnvironmentTransitionHandler owEnv = ZoneDB.GetOverworldEnvironmentPrefab();
        _OwEnvHandler = Instantiate(owEnv);
        _OwEnvHandler.InitializeExtraData(_informationHolder.Game);
        _OwEnvHandler.SetCharacterManagerPosition(_characterVisuals);
        _OwEnvHandler.PrepareNewProps();

        // Menus preparation
        _mainUIHandler.InitializeMenuData(runSingleton.CurrentZoneData, runSingleton.playerData, ZoneDB.MaxLevelUpRank);
        _extraUIHandler.InitializeMenuData(runSingleton.playerData);

        // Dialogue Handler Set Up
        _dialogueHandler.DataInitialization(this, _informationHolder.Game, runSingleton, runSingleton.playerData, runSingleton.inGameData);


        // Unlike the other paths, which use GetCurrentRoomInstance, this asks the run to show the
        // current room. The returned room, if any, is where the environment is positioned.
        BaseRoomHandler startCard = runSingleton.TryShowCurrentRoom();
        if (startCard != null)
        {
            _OwEnvHandler.SetCurrenRoomPosition(startCard.transform);
        }

        // No pile cards are shown on this path; they appear when OnBoschClicked calls
        // SetUpPileData.
        _overworldUIHandler.Initialize(_informationHolder.OptionsData.TimerActive, runSingleton.GetNextZoneType());

        bool isPortalAvailable =
                !runSingleton.IsCurrentCardType(CardType.Boss) &&
                runSingleton.IsCurrentCardSolved();
        _overworldUIHandler.SetPileButtonState(isPortalAvailable);

        // Set Up Currencies
        _overworldUIHandler.UpdatePlayerCurrency(runSingleton.playerData.PlayerCurrency);

        // Character
        _characterVisuals.InitializeManager(ZoneDB.ZoneName);
        UpdateCharacterVisuals(null, null);

        // Prepare sound
        if (manageEndLoading)
        {
            AmbienceType initAmbience = ZoneDB.RestAmbience;
            OverworldRoomState initRoom = OverworldRoomState.None;
            if (startCard != null)
            {
                if (startCard.HasRoomAmbience)
                {
                    initAmbience = startCard.AmbienceType;
                }

                initRoom = startCard.GetRoomState;
            }

            _soundManager.ForceSetAmbience(initAmbience);
            _soundManager.ForceSetOverworldMusicTrack(ZoneDB.OverworldMusicEvent);
            _soundManager.SetOverworldMapState(initRoom);

            // Loading has ended, start doing things...
            _fadeSystem.FadeOutBlackScreen();
            _overworldInitialized = true;
            _inputManager.SetEscapeToggle(true);
        }

        // The body has no real wait. As a coroutine it runs to the end in the step where it is
        // started or yielded.
        yield break;
    }

    #endregion
    #region Combat Processing
    /// <summary>
    /// After combat: loot is presented in parallel while the defeated bundle and current card are
    /// resolved and the overworld is rebuilt. The coroutine then waits for the loot to finish,
    /// saves, restores audio and ends loading.
    /// </summary>
    private IEnumerator LoadAfterCombat()
    {
        RunDataSO run = _informationHolder.Run;

        // Cleared before the loot coroutine starts, so the wait below cannot pass on a leftover
        // true.
        _combatLootingHasFinished = false;
        StartCoroutine(ProcessCombatLoot());
        _informationHolder.CombatData.enemyBundle.DefeatBundle();
        // The card is solved before LoadOverworld runs, so the portal button state computed there
        // already sees the victory.
        run.JustTrySolveCurrentCard(true, true);

        yield return LoadOverworld(false);

        // Saving waits on this loop, so items taken from the exchange menu are in the save.
        while (!_combatLootingHasFinished) { yield return null; }
        // Reset so a later wait on the flag starts from false.
        _combatLootingHasFinished = false;
        SaveRunProgress();
        SaveGameProgress();
        // Tutorial data is saved only on this path, through TrySaveTutorialProgress.
        TrySaveTutorialProgress();

        // Ambience
        ZoneDataBaseSO ZoneDB = run.CurrentZoneDB;
        BaseRoomHandler startCard = run.GetCurrentRoomInstance();
        AmbienceType initAmbience = ZoneDB.RestAmbience;
        OverworldRoomState initRoom = OverworldRoomState.None;
        if (startCard != null)
        {
            if (startCard.HasRoomAmbience)
            {
                initAmbience = startCard.AmbienceType;
            }

            initRoom = startCard.GetRoomState;
        }

        // These are the Try variants, where the other loading paths use ForceSetAmbience and
        // ForceSetOverworldMusicTrack.
        _soundManager.TrySetAmbienceState(initAmbience);
        _soundManager.TrySetOverworldMusicTrack(ZoneDB.OverworldMusicEvent);
        _soundManager.SetOverworldMapState(initRoom);

        // Loading has ended, start doing things...
        _fadeSystem.FadeOutBlackScreen();
        _overworldInitialized = true;
        _inputManager.SetEscapeToggle(true);

        yield return _achievementGetterHandler.ProcessUnlockedAchievements(_informationHolder.UnlockableManager);
    }

    /// <summary>
    /// Gets the combat results from the information holder and awaits their presentation. Looted
    /// items are added straight to the inventory when they fit; otherwise the player must confirm
    /// and resolve the exchange menu. The method always ends by raising _combatLootingHasFinished.
    /// </summary>
    private IEnumerator ProcessCombatLoot()
    {
        _combatLootingHasFinished = false;
        RunDataSO run = _informationHolder.Run;

        // First process the casualties
        CombatResultsInformation results = _informationHolder.PostCombatProcess();

        // An empty loot list is passed to the presenter as null rather than an empty array.
        CombatLootData[] lootInfo = results.lootedItemsInfo.Count > 0 ? results.lootedItemsInfo.ToArray() : null;
        // Now loot as presentation
        yield return _lootUIHandler.PresentCombatLoot(
            results.casualtiesInfo.ToArray(),
            results.gainedCurrency,
            results.playerCurrency,
            lootInfo);

        // Overflow check on the whole batch. With 5 items held, 2 looted and MaxItems 6, 7 > 6
        // opens the exchange menu. With MaxItems 7 both items are added directly.
        if (run.playerData.PlayerItemCount + results.lootedItems.Count > run.playerData.MaxItems)
        {
            string msg = "You don't have enough space...";
            ConfirmDialogReference dialogReference =
                new ConfirmDialogReference(msg, "Continue", "", null, "");
            NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

            // While the result stays Abort the dialog is posted again every frame, so the notice
            // appears once the dialog system accepts it.
            while (dialogReference.result == DialogResult.Abort)
            {
                yield return null;
                NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);
            }

            // Deny is treated as still open; the code moves on once the result leaves Deny.
            while (dialogReference.result == DialogResult.Deny) { yield return null; }
            
            // Raised before the menu opens, and cleared only by FinishExchangeItems.
            _extraItemMenuIsOpen = true;
            _extraUIHandler.OpenItemExchangeMenu(results.lootedItems.ToArray());
            while (_extraItemMenuIsOpen) { yield return null; }
        }
        else
        {
            foreach (BaseWearableSO item in results.lootedItems)
            {
                run.playerData.AddNewItem(item);
            }
        }

        _combatLootingHasFinished = true;
    }
    #endregion

    #region Notification Related
    /// <summary>
    /// Sets up the notification center, lets the UI handlers and the tutorial add their observers,
    /// then binds every overworld notification key to its handler here. The handlers then run
    /// whenever any object posts one of these keys.
    /// </summary>
    private void InitializeNotifications()
    {
        // Must come first, since every AddObserver call below goes through NtfUtils.notifications.
        NtfUtils.InitializeNotifications();

        _mainUIHandler.InitializeNotifications();
        _extraUIHandler.InitializeNotifications();
        _confirmDialogHandler.InitializeNotifications();
        _dragPointerHandler.InitializeNotifications();

        if (_informationHolder.HasOWTutorialData)
        {
            // Tutorial observers are attached only when the holder has overworld tutorial data.
            _informationHolder.OWTutorialHandler.PrepareNotifications(NtfUtils.notifications);
        }

        NtfUtils.notifications.AddObserver(TryTriggerTutorial, Utils.triggerOWTutorial);

        NtfUtils.notifications.AddObserver(OpenRankMenu, Utils.openBonfireNtf);
        NtfUtils.notifications.AddObserver(TryOpenPrizeChest, Utils.openPrizeChestNtf);
        NtfUtils.notifications.AddObserver(TryOpenMoneyChest, Utils.openMoneyChestNtf);
        NtfUtils.notifications.AddObserver(OpenShop, Utils.openShopNtf);
        NtfUtils.notifications.AddObserver(OpenFools, Utils.openFoolsNtf);
        NtfUtils.notifications.AddObserver(EnterEnemyCombat, Utils.enemyCombatNtf);
        NtfUtils.notifications.AddObserver(EnterBossCombat, Utils.bossCombatNtf);
        NtfUtils.notifications.AddObserver(ChangeZone, Utils.changeZoneNtf);
        NtfUtils.notifications.AddObserver(StartDialog, Utils.startDialogNtf);
        NtfUtils.notifications.AddObserver(EndDialog, Utils.endDialogNtf);
        NtfUtils.notifications.AddObserver(StartCustomDialog, Utils.startCustomDialogNtf);
        NtfUtils.notifications.AddObserver(RankUpCharacter, Utils.rankUpNtf);
        NtfUtils.notifications.AddObserver(BuyFoolCharacter, Utils.buyFoolNtf);
        NtfUtils.notifications.AddObserver(BuyShopItem, Utils.buyShopItemNtf);
        NtfUtils.notifications.AddObserver(UnequipAllItems, Utils.unequipAllItemsNtf);
        NtfUtils.notifications.AddObserver(FinishExchangeItems, Utils.exchangeItems);
        NtfUtils.notifications.AddObserver(FinishExchangeCharacters, Utils.exchangeCharacters);
        NtfUtils.notifications.AddObserver(HandleUIDrop, Utils.handleDropNtf);
        NtfUtils.notifications.AddObserver(DitchDraggable, Utils.ditchDraggableNtf);
        NtfUtils.notifications.AddObserver(HandleUIExtraDrop, Utils.handleExtraDropNtf);
        NtfUtils.notifications.AddObserver(StartOccupiedLock, Utils.startOccupiedLockNtf);
        NtfUtils.notifications.AddObserver(EndOccupiedLock, Utils.endOccupiedLockNtf);

        NtfUtils.notifications.AddObserver(OnBoschClicked, Utils.boschClick);
        NtfUtils.notifications.AddObserver(OnPortalCardSelected, Utils.selectPortalCard);
        NtfUtils.notifications.AddObserver(UpdateCharacterVisuals, Utils.updateCharacterVisuals);

        NtfUtils.notifications.AddObserver(UpdateCurrencyUI, Utils.updateCurrencyUI);
        NtfUtils.notifications.AddObserver(FullSaveProgress, Utils.saveGameNtf);
        NtfUtils.notifications.AddObserver(UpdateTimerActivationUI, Utils.setTimerNtf);

        NtfUtils.notifications.AddObserver(OnSteamOverlayActive, Utils.steamOverlayNtf);
        NtfUtils.notifications.AddObserver(OnPauseTriggered, Utils.pauseTriggerNtf);
        NtfUtils.notifications.AddObserver(OnDialogueTriggered, Utils.dialogueTriggerNtf);
        NtfUtils.notifications.AddObserver(OnSettingsTriggered, Utils.settingsTriggerNtf);
    }

    /// <summary>
    /// Leaving the zone. Zone-beaten progress is recorded, the run moves to its next zone, and the
    /// scene to load is chosen: the active scene again if a next zone exists, otherwise the main
    /// menu.
    /// </summary>
    public void ChangeZone(object sender, object args)
    {
        // Extra zone-change notifications during loading are ignored.
        if (_zoneBeingLoaded) { return; }
        _zoneBeingLoaded = true;

        // Immediately release zone music.
        _soundManager.ReleaseOverworldMusic();

        RunDataSO runSingleton = _informationHolder.Run;
        ZoneDataBaseSO ZoneDB = runSingleton.CurrentZoneDB;

        // The casualty flag key is the zone name followed by DataUtils.hasCasualtiesVar, read from
        // the run's in-game data.
        bool hasCasualties = runSingleton.inGameData.GetBoolData(ZoneDB.ZoneName.ToString() + DataUtils.hasCasualtiesVar);
        _informationHolder.UnlockableManager.TryBeatZone(ZoneDB.ZoneName, hasCasualties, _informationHolder.HardMode);

        // The no-casualties flag is written into persistent game data only in hard mode and only
        // when no casualties were recorded.
        if (!hasCasualties && _informationHolder.HardMode)
        {
            _informationHolder.Game.SetBoolData(ZoneDB.ZoneName.ToString() + DataUtils.noCasualtiesVar, true);
        }

        // New zone setup
        runSingleton.UpdateCurrentZone();
        // New scene setup
        string nextSceneName = _mainMenuSceneName;
        if (runSingleton.DoesCurrentZoneExist)
        {
            // Loading a new zone
            _informationHolder.Run.zoneLoadingType = ZoneLoadingType.ZoneStart;
            _soundManager.TryStopAmbience();
            // The next zone reuses this scene; ZoneStart makes the next Awake build it with
            // GenerateZoneWorld.
            nextSceneName = SceneManager.GetActiveScene().name;
            _soundManager.PlayOneshotSound(_soundManager.changeZone);
        }
        
        StartCoroutine(LoadNextZone(nextSceneName));
    }

    /// <summary>
    /// Loads the next scene in the background but holds activation until the fade to black has
    /// finished and the load reports at least 0.9 progress, the point where Unity stops when
    /// activation is not allowed.
    /// </summary>
    private IEnumerator LoadNextZone(string nextSceneName)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(nextSceneName);
        asyncLoad.allowSceneActivation = false;

        _fadeSystem.FadeInBlackScreen();
        while (_fadeSystem.IsBlackScreenInTransition) { yield return null; }
        while (asyncLoad.progress < 0.9f) { yield return null; }

        // All three pause flags are cleared on the sound controller before the scene switches.
        _soundManager.SetPauseData(false, false, false);

        // All DOTween tweens are killed without completing them before activation, so none remain
        // from this scene.
        DG.Tweening.DOTween.KillAll(false);
        asyncLoad.allowSceneActivation = true;
    }

    /// <summary>
    /// Toggles the card display: a second click hides cards that are showing; otherwise cards are
    /// shown only when the current card is solved.
    /// </summary>
    public void OnBoschClicked(object sender, object args)
    {
        RunDataSO runSingleton = _informationHolder.Run;

        if (_overworldUIHandler.AreCardsShowing)
        {
            _overworldUIHandler.HideCards();
            return;
        }

        if (runSingleton.IsCurrentCardSolved())
        {
            SetUpPileData(true);
        }
    }

    /// <summary>
    /// The selected value is an index into CurrentZoneData.ZoneCards. Cards are hidden and the
    /// portal button disabled before the transition starts, so it cannot be pressed again mid-move.
    /// </summary>
    public void OnPortalCardSelected(object sender, object args)
    {
        IntegerReference reference = (IntegerReference)args;
        if (reference == null) { return; }

        RunDataSO runSingleton = _informationHolder.Run;
        int selectedID = reference.value;

        Card selectedCard = runSingleton.CurrentZoneData.ZoneCards[selectedID];

        _overworldUIHandler.HideCards();
        _overworldUIHandler.SetPileButtonState(false);
        StartCoroutine(CardTransitioning(selectedCard));
    }

    /// <summary>
    /// Moves to the room of the chosen card. The old room is locked, and the new room is prepared,
    /// shown and unlocked. The run is updated and saved before the world animation, and the old
    /// room is hidden only after the move ends.
    /// </summary>
    private IEnumerator CardTransitioning(Card travelToCard)
    {
        _inTransition = true;
        RunDataSO runSingleton = _informationHolder.Run;

        ZoneDataBaseSO ZoneDB = runSingleton.CurrentZoneDB;
        BaseRoomHandler oldRoom = runSingleton.GetCurrentRoomInstance();

        // There is no old room when travelling from the zone start.
        if (oldRoom != null) { oldRoom.LockRoom(); }

        BaseRoomHandler newRoom = runSingleton.GetRoomInstance(travelToCard.CardID);
        newRoom.PrepareRoom();

        // The new room is locked while it is shown and unlocked just after.
        newRoom.LockRoom();
        newRoom.ShowRoom();
        newRoom.UnlockRoom();

        // The run records the new card, and its physical solved state, before saving, so the save
        // already points at the destination room.
        runSingleton.UpdateAndSolveCurrentCardID(travelToCard.CardID, newRoom.IsPhisicallySolved);

        SaveRunProgress();
        SaveGameProgress();

        // The environment needs the target transform before MoveWorld animates toward it;
        // characters play their moving state only for the length of that coroutine.
        _OwEnvHandler.SetNextRoomPosition(newRoom.transform);
        _characterVisuals.MoveCharacters(true);
        _soundManager.PlayOneshotSound(_soundManager.movingWhoosh);
        yield return _OwEnvHandler.MoveWorld();

        _characterVisuals.MoveCharacters(false);


        if (oldRoom != null)
        {
            oldRoom.HideRoom();
        }

        // The button is recomputed for the destination card after the move, since it was disabled
        // when the card was picked.
        bool isPortalAvailable =
            !runSingleton.IsCurrentCardType(CardType.Boss) &&
            runSingleton.IsCurrentCardSolved();
        _overworldUIHandler.SetPileButtonState(isPortalAvailable);

        _inTransition = false;
        // _inTransition is cleared before the sound map state switches to the new room.
        _soundManager.SetOverworldMapState(newRoom.GetRoomState);
    }


    /// <summary>
    /// Direct start used for pre-combat dialogue; _inDialogue takes TryStartConversation's return,
    /// so a path that does not start leaves it false.
    /// </summary>
    public void StartDialog(string dialoguePath)
    {
        _inDialogue = _dialogueHandler.TryStartConversation(dialoguePath);
        _dialogueIsFromRoomNPC = false;
    }

    /// <summary>
    /// Notification start from a room NPC: the integer picks talking-entity data in the current
    /// zone, and a missing entry becomes an empty path.
    /// </summary>
    public void StartDialog(object sender, object args)
    {
        int bundleID = (args as IntegerReference).value;
        TalkingEntityContentData talker = _informationHolder.Run.CurrentZoneData.GetTalkingEntityData(bundleID);
        string dialoguePath = (talker == null) ? "" : talker.dialogue;
        _inDialogue = _dialogueHandler.TryStartConversation(dialoguePath);
        // The NPC mark is set only if the conversation actually started.
        _dialogueIsFromRoomNPC = _inDialogue;
    }

    /// <summary>
    /// Starts at a path given as a string reference in the notification args; it is never marked as
    /// an NPC dialogue.
    /// </summary>
    public void StartCustomDialog(object sender, object args)
    {
        string startPath = (args as StringReference).value;
        _inDialogue = _dialogueHandler.TryStartConversation(startPath);
        _dialogueIsFromRoomNPC = false;
    }

    /// <summary>
    /// Ends a conversation. The current room's card may be solved, the portal button is refreshed
    /// unless a transition runs, tutorial data is saved, the dialogue flags are reset, and
    /// achievements and the flavour trigger follow in a coroutine.
    /// </summary>
    public void EndDialog(object sender, object args)
    {
        RunDataSO runSingleton = _informationHolder.Run;
        BaseRoomHandler room = runSingleton.GetCurrentRoomInstance();
        
        if (room != null)
        {
            // The first argument is false here, where LoadAfterCombat passes true; the room's
            // physical solved state is passed along.
            runSingleton.JustTrySolveCurrentCard(false, room.IsPhisicallySolved);

            if (!_inTransition)
            {
                bool isPortalAvailable =
                !runSingleton.IsCurrentCardType(CardType.Boss) &&
                runSingleton.IsCurrentCardSolved();
                _overworldUIHandler.SetPileButtonState(isPortalAvailable);
            }
        }

        _informationHolder.OWTutorialHandler.TrySaveTutorialData();

        // The NPC flag is copied before it is reset, for use by the coroutine below.
        bool dialogueWasFromNPC = _dialogueIsFromRoomNPC;
        _inDialogue = false;
        _dialogueIsFromRoomNPC = false;

        // The flavour check is taken now, with the card as it stands when the dialogue ends.
        StartCoroutine(ProcessEndDialogue(dialogueWasFromNPC, runSingleton.IsCurrentCardType(CardType.Flavour)));
    }

    /// <summary>
    /// Achievements are awaited first. The flavour-NPC trigger waits one more frame and fires only
    /// when both conditions passed in hold.
    /// </summary>
    private IEnumerator ProcessEndDialogue(bool dialogueWasFromNPC, bool cardTypeWasFlavour)
    {
        yield return _achievementGetterHandler.ProcessUnlockedAchievements(_informationHolder.UnlockableManager);
        if (dialogueWasFromNPC && cardTypeWasFlavour)
        {
            yield return null;
            NtfUtils.notifications.PostNotification(OverworldTriggerCalls.FlavourNPCTalked.ToString());
        }
    }

    /// <summary>
    /// The sound reports the outcome: the unequip sound when UnequipAllItems returns true, the fail
    /// sound otherwise.
    /// </summary>
    public void UnequipAllItems(object sender, object args)
    {
        string sound = _informationHolder.Run.playerData.UnequipAllItems() ? 
            _soundManager.unequipAllItems : _soundManager.uiFail;
        _soundManager.PlayOneshotSound(sound);
    }

    /// <summary>
    /// Rebuilds the party visuals from CharactersInParty; args are ignored, so it is also called
    /// directly with nulls.
    /// </summary>
    public void UpdateCharacterVisuals(object sender, object args)
    {
        RunDataSO runSingleton = _informationHolder.Run;
        _characterVisuals.SetPartyCharacters(runSingleton.playerData.CharactersInParty);
    }

    public void UpdateCurrencyUI(object sender, object args)
    {
        _overworldUIHandler.UpdatePlayerCurrency(_informationHolder.Run.playerData.PlayerCurrency);
    }

    /// <summary>
    /// Commits the item exchange menu: the loot left over and the final inventory go to
    /// UpdateItemList. Clearing _extraItemMenuIsOpen releases the coroutines waiting for the menu.
    /// </summary>
    public void FinishExchangeItems(object sender, object args)
    {
        ExchangeItemData[] loot = _extraUIHandler.CurrentLootList.ToArray();
        ExchangeItemData[] inventory = _extraUIHandler.CurrentInventoryList;

        PlayerInGameData playerData = _informationHolder.Run.playerData;
        playerData.UpdateItemList(loot, inventory);

        _extraUIHandler.CloseMenu();
        _extraItemMenuIsOpen = false;
    }

    /// <summary>
    /// Commits the character exchange menu through the run. It does not touch _extraItemMenuIsOpen.
    /// </summary>
    public void FinishExchangeCharacters(object sender, object args)
    {
        ExchangeCharacterData[] outsiders = _extraUIHandler.CurrentOutsidersList.ToArray();
        ExchangeCharacterData[] members = _extraUIHandler.CurrentPartyMembersList;

        RunDataSO run = _informationHolder.Run;

        run.ExchangeCharacters(outsiders, members);

        _extraUIHandler.CloseMenu();
    }

    #region Drop Handling
    /// <summary>
    /// The sender is the slot dropped on and args is the slot dragged. The drop target's type picks
    /// the case, and the dragged slot's type picks the operation. Party and item slots change
    /// player data and refresh the main UI, and exchange slots change the exchange menu and refresh
    /// it. Sounds play only when the operation reports success, while the refresh runs either way.
    /// </summary>
    private void HandleUIDrop(object sender, object args)
    {
        DraggableOWLayout dropSlot = (DraggableOWLayout)sender;
        DraggableOWLayout dragSlot = (DraggableOWLayout)args;

        PlayerInGameData playerData = _informationHolder.Run.playerData;

        switch (dropSlot.LayoutType)
        {
            case OWLayoutType.PartySlot:

                bool charSwapped = false;
                if (dragSlot.LayoutType == OWLayoutType.Character ||
                    dragSlot.LayoutType == OWLayoutType.PartySlot)
                {
                    // A character is identified by ItemID and the target party position by the
                    // drop slot's UISlotID.
                    charSwapped = playerData.SetCharacterPartySlot(
                        dragSlot.ItemID,
                        dropSlot.UISlotID);
                    if (charSwapped) { _soundManager.PlayOneshotSound(_soundManager.charToParty); }
                }

                _mainUIHandler.TryUpdateUI();
                break;

            case OWLayoutType.ItemSlot:

                bool itemSwapped = false;
                if (dragSlot.LayoutType == OWLayoutType.ItemSlot)
                {
                    itemSwapped = playerData.SetItemSlot(
                        dragSlot.UISlotID,
                        dropSlot.UISlotID);
                    if (itemSwapped) { _soundManager.PlayOneshotSound(_soundManager.swapItems); }
                }
                else if (dragSlot.LayoutType == OWLayoutType.Character)
                {
                    // Dropping a character onto an item slot detaches that character's item.
                    itemSwapped = playerData.TryDettachItemFromCharacter(dragSlot.ItemID);
                    if (itemSwapped) { _soundManager.PlayOneshotSound(_soundManager.removeItemFromChar); }
                }

                _mainUIHandler.TryUpdateUI();
                break;

            case OWLayoutType.PartyMemberSlot:
                
                bool memberSlotFunctionUsed = false;
                if (dragSlot.LayoutType == OWLayoutType.PartySlot)
                {
                    // Passing -1 as the party slot takes the dragged character out of the party.
                    memberSlotFunctionUsed = playerData.SetCharacterPartySlot(dragSlot.ItemID, -1);
                    if (memberSlotFunctionUsed) { _soundManager.PlayOneshotSound(_soundManager.removeCharFromParty); }
                }
                else if (dragSlot.LayoutType == OWLayoutType.ItemSlot)
                {
                    // Attaching uses UI slot IDs on both sides: the item's inventory slot and the
                    // member slot.
                    memberSlotFunctionUsed = playerData.TryAttachItemToCharacter(
                        dragSlot.UISlotID,
                        dropSlot.UISlotID);
                    if (memberSlotFunctionUsed) { _soundManager.PlayOneshotSound(_soundManager.itemToChar); }
                }
                else if (dragSlot.LayoutType == OWLayoutType.Character)
                {
                    memberSlotFunctionUsed = playerData.SetCharacterSlot(
                        dragSlot.ItemID,
                        dropSlot.UISlotID);
                    if (memberSlotFunctionUsed) { _soundManager.PlayOneshotSound(_soundManager.swapCharacters); }
                }

                _mainUIHandler.TryUpdateUI();
                break;

            case OWLayoutType.ExchangeItemSlot:

                bool swappedItem = false;
                if (dragSlot.LayoutType == OWLayoutType.ExchangeItemSlot)
                {
                    swappedItem = _extraUIHandler.SwapInventoryItems(dragSlot.UISlotID, dropSlot.UISlotID);
                }
                else if (dragSlot.LayoutType == OWLayoutType.LootSlot)
                {
                    // Loot moved onto an inventory slot lands at that slot's index.
                    swappedItem = _extraUIHandler.MoveLootToInventory(dragSlot.UISlotID, dropSlot.UISlotID);
                }
                if (swappedItem) { _soundManager.PlayOneshotSound(_soundManager.swapItems); }

                _extraUIHandler.TryUpdateItemMenuUI();
                break;

            case OWLayoutType.LootSlot:

                bool lootSwapped = false;
                if (dragSlot.LayoutType == OWLayoutType.ExchangeItemSlot)
                {
                    // Moving back to loot needs only the inventory slot; no loot position is
                    // passed.
                    lootSwapped = _extraUIHandler.MoveInventoryToLoot(dragSlot.UISlotID);
                }
                if (lootSwapped) { _soundManager.PlayOneshotSound(_soundManager.swapItems); }

                _extraUIHandler.TryUpdateItemMenuUI();
                break;

            case OWLayoutType.ExchangeMemberSlot:

                bool swappedMember = false;
                if (dragSlot.LayoutType == OWLayoutType.ExchangeMemberSlot)
                {
                    swappedMember = _extraUIHandler.SwapCharacterMembers(dragSlot.UISlotID, dropSlot.UISlotID);
                }
                else if (dragSlot.LayoutType == OWLayoutType.OutsiderSlot)
                {
                    swappedMember = _extraUIHandler.TryMoveOutsiderToMembers(dragSlot.UISlotID, dropSlot.UISlotID);
                }
                if (swappedMember) { _soundManager.PlayOneshotSound(_soundManager.swapCharacters); }
                _extraUIHandler.TryUpdateCharacterMenuUI();
                break;

            case OWLayoutType.OutsiderSlot:

                bool memberMoved = false;
                if (dragSlot.LayoutType == OWLayoutType.ExchangeMemberSlot)
                {
                    memberMoved = _extraUIHandler.TryMoveMemberToOutsiders(dragSlot.UISlotID);
                }

                if (memberMoved) { _soundManager.PlayOneshotSound(_soundManager.swapCharacters); }
                _extraUIHandler.TryUpdateCharacterMenuUI();
                break;
        }
    }

    /// <summary>
    /// Handles drops on extra drop areas rather than slots. The sender's dropType selects the case,
    /// and the two cases repeat the LootSlot and OutsiderSlot logic of HandleUIDrop.
    /// </summary>
    private void HandleUIExtraDrop(object sender, object args)
    {
        ExtraDropHandler dropHandler = (ExtraDropHandler)sender;
        DraggableOWLayout dragSlot = (DraggableOWLayout)args;

        switch (dropHandler.dropType)
        {
            case OWLayoutType.LootSlot:

                bool lootSwapped = false;
                if (dragSlot.LayoutType == OWLayoutType.ExchangeItemSlot)
                {
                    lootSwapped = _extraUIHandler.MoveInventoryToLoot(dragSlot.UISlotID);
                }
                if (lootSwapped) { _soundManager.PlayOneshotSound(_soundManager.swapItems); }

                _extraUIHandler.TryUpdateItemMenuUI();
                break;

            case OWLayoutType.OutsiderSlot:

                bool memberMoved = false;
                if (dragSlot.LayoutType == OWLayoutType.ExchangeMemberSlot)
                {
                    memberMoved = _extraUIHandler.TryMoveMemberToOutsiders(dragSlot.UISlotID);
                }

                if (memberMoved) { _soundManager.PlayOneshotSound(_soundManager.swapCharacters); }
                _extraUIHandler.TryUpdateCharacterMenuUI();
                break;
        }
    }
    #endregion
    #region Character Element Removing
    /// <summary>
    /// Asks whether to discard a dragged item or kick a dragged character; other slot types are
    /// ignored. The main character and the last party member get an information dialog and cannot
    /// be removed.
    /// </summary>
    private void DitchDraggable(object sender, object args)    
    {
        DraggableOWLayout dragSlot = (DraggableOWLayout)args;

        if (dragSlot.LayoutType != OWLayoutType.ItemSlot &&
            dragSlot.LayoutType != OWLayoutType.Character)
        {
            return;
        }

        PlayerInGameData playerData = _informationHolder.Run.playerData;

        ConfirmDialogReference dialogReference;
        if (dragSlot.LayoutType == OWLayoutType.ItemSlot)
        {
            IMinimalItemInfo item = playerData.GetItem(dragSlot.UISlotID);
            // An empty inventory slot ends the request silently.
            if (item == null) { return; }

            _soundManager.PlayOneshotSound(_soundManager.uiSelect);
            dialogReference =
            new ConfirmDialogReference("Are you sure you want to discard " + item.Item.wearableName + "?",
            "Yes", "No", item.Item.wearableImage, "");
        }
        else
        {
            IMinimalCharacterInfo character = playerData.GetCharacter(dragSlot.UISlotID);
            if (character == null) { return; }

            _soundManager.PlayOneshotSound(_soundManager.uiSelect);
            // Checked before the party-size rule, so the main character always gets the
            // cannot-kick message.
            if (character.IsMainCharacter)
            {
                dialogReference =
                    new ConfirmDialogReference(
                        "You cannot kick " + character.Character.characterName + "!",
                        "Resign", "", character.Character.characterSprite, "");
                NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);
                return;
            }
            else if (character.IsInParty && playerData.CharactersInPartyCount <= 1)
            {
                dialogReference =
                    new ConfirmDialogReference(
                        "You cannot kick the last character in your party!",
                        "Back", "", character.Character.characterSprite, "");
                NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);
                return;
            }

            dialogReference =
                new ConfirmDialogReference(
                    "Are you sure you want to kick " + character.Character.characterName + "?",
                    "Yes", "No", character.Character.characterSprite, "");
        }

        // The result is read right after posting. Abort at that point skips the confirmation; any
        // other value hands off to the coroutine.
        NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);
        if (dialogReference.result != DialogResult.Abort)
        {
            StartCoroutine(DitchDraggableOnConfirmation(dialogReference, dragSlot));
        }
    }

    /// <summary>
    /// Waits while the result is Deny, then applies the removal only on Confirm; any other final
    /// result does nothing.
    /// </summary>
    private IEnumerator DitchDraggableOnConfirmation(ConfirmDialogReference dialogReference, DraggableOWLayout dragSlot)
    {
        while (dialogReference.result == DialogResult.Deny) { yield return null; }

        if (dialogReference.result == DialogResult.Confirm)
        {
            if (dragSlot.LayoutType == OWLayoutType.ItemSlot)
            {
                // A discard counts once in the run's in-game data and once in persistent game
                // data, before the item is removed.
                _informationHolder.Run.inGameData.DiscardItems(1);
                _informationHolder.Game.DiscardItems(1);

                _informationHolder.Run.playerData.TryRemoveItem(dragSlot.UISlotID);
                _soundManager.PlayOneshotSound(_soundManager.ditchItem);
                _mainUIHandler.TryUpdateUI();
            }
            else if (dragSlot.LayoutType == OWLayoutType.Character)
            {
                // The abandoned-members counter in the run data goes up by one for each kicked
                // character.
                int newCount = _informationHolder.Run.inGameData.GetIntData(DataUtils.abandonedMembersVar) + 1;
                _informationHolder.Run.inGameData.SetIntData(DataUtils.abandonedMembersVar, newCount);

                CharacterInGameData character = _informationHolder.Run.playerData.TryRemoveCharacter(dragSlot.UISlotID);
                _soundManager.PlayOneshotSound(_soundManager.ditchCharacter);
                _mainUIHandler.TryUpdateUI();
                
                // The removed character is kept so its death sound can play after the delay, when
                // it is no longer in the party.
                yield return new WaitForSeconds(Utils.ditchCharacterDelay);
                _soundManager.PlayOneshotSound(character.Character.deathSound);
            }
        }
    }

    #endregion
    #endregion
    #region Combat Processing
    /// <summary>
    /// Both lock handlers forward to the run; their args are ignored.
    /// </summary>
    public void StartOccupiedLock(object sender, object args)
    {
        _informationHolder.Run.StartOccupiedLock();
    }

    public void EndOccupiedLock(object sender, object args)
    {
        _informationHolder.Run.EndOccupiedLock();
    }

    /// <summary>
    /// Ignored until loading is done; the integer reference selects the enemy bundle of the current
    /// zone.
    /// </summary>
    public void EnterEnemyCombat(object sender, object args)
    {
        if (!_overworldInitialized) { return; }

        int bundleID = (args as IntegerReference).value;
        StartCoroutine(HandlePreEnemyCombat(bundleID));
    }

    /// <summary>
    /// Prepares a regular fight. The room is locked, an optional pre-combat dialogue is awaited,
    /// then input, saves and the shared combat data are set before the combat scene loads without
    /// the VS screen.
    /// </summary>
    public IEnumerator HandlePreEnemyCombat(int enemyBundleID)
    {
        RunDataSO run = _informationHolder.Run;
        BaseRoomHandler room = run.GetCurrentRoomInstance();
        if (room != null)
        {
            room.LockRoom();
        }

        EnemyCombatBundle enemyBundle = run.CurrentZoneData.GetEnemyCombatBundle(enemyBundleID);

        // An empty dialogue reference means no pre-combat dialogue.
        if (enemyBundle.PreCombatDialogueReference != "")
        {
            StartDialog(enemyBundle.PreCombatDialogueReference);
            // Relies on EndDialog clearing _inDialogue; if the dialogue did not start, the flag is
            // already false.
            while (_inDialogue) { yield return null; }
        }

        // Escape is disabled before saving, so the pause menu cannot open while leaving.
        _inputManager.SetEscapeToggle(false);

        // The save happens before zoneLoadingType becomes Combat, so the saved run still has the
        // value set on Awake.
        SaveRunProgress();
        SaveGameProgress();

        // Tells the next overworld Awake to take the LoadAfterCombat path.
        run.zoneLoadingType = ZoneLoadingType.Combat;
        ZoneDataBaseSO ZoneDB = _informationHolder.Run.CurrentZoneDB;
        OverworldCombatSharedDataSO combatData = _informationHolder.CombatData;
        combatData.playerCurrency = run.playerData.PlayerCurrency;
        // The overworld scene name is stored so the combat side can return here.
        combatData.owSceneName = SceneManager.GetActiveScene().name;
        combatData.combatAmbienceType = ZoneDB.CombatAmbience;
        combatData.combatEnvironmentPrefabName = ZoneDB.CombatEnvironment;
        combatData.enemyBundle = enemyBundle;

        combatData.CharactersData = run.playerData.CharactersInParty;
        combatData.SetUpRunDataForCombat(true);
        yield return LoadCombatScene(false);
    }

    /// <summary>
    /// Same as EnterEnemyCombat but for the boss bundle of the current zone.
    /// </summary>
    public void EnterBossCombat(object sender, object args)
    {
        if (!_overworldInitialized) { return; }
        
        int bundleID = (args as IntegerReference).value;
        StartCoroutine(HandlePreBossCombat(bundleID));
    }

    /// <summary>
    /// Matches HandlePreEnemyCombat except that the bundle comes from GetBossCombatBundle and the
    /// VS screen is shown.
    /// </summary>
    public IEnumerator HandlePreBossCombat(int bossBundleID)
    {
        RunDataSO run = _informationHolder.Run;
        BaseRoomHandler room = run.GetCurrentRoomInstance();
        if (room != null)
        {
            room.LockRoom();
        }

        EnemyCombatBundle bossBundle = run.CurrentZoneData.GetBossCombatBundle(bossBundleID);

        if (bossBundle.PreCombatDialogueReference != "")
        {
            StartDialog(bossBundle.PreCombatDialogueReference);
            while (_inDialogue) { yield return null; }
        }

        _inputManager.SetEscapeToggle(false);

        SaveRunProgress();
        SaveGameProgress();

        run.zoneLoadingType = ZoneLoadingType.Combat;
        ZoneDataBaseSO ZoneDB = _informationHolder.Run.CurrentZoneDB;
        OverworldCombatSharedDataSO combatData = _informationHolder.CombatData;
        combatData.playerCurrency = run.playerData.PlayerCurrency;
        combatData.owSceneName = SceneManager.GetActiveScene().name;
        combatData.combatAmbienceType = ZoneDB.CombatAmbience;
        combatData.combatEnvironmentPrefabName = ZoneDB.CombatEnvironment;
        combatData.enemyBundle = bossBundle;

        combatData.CharactersData = run.playerData.CharactersInParty;
        combatData.SetUpRunDataForCombat(true);
        yield return LoadCombatScene(true);
    }

    /// <summary>
    /// Loads the combat scene while overworld music pauses and the enemy roar plays. For bosses the
    /// VS animation finishes first. Activation waits for the fade to black and 0.9 load progress,
    /// the point where Unity holds a load with activation off.
    /// </summary>
    public IEnumerator LoadCombatScene(bool activateVsScreen)
    {
        OverworldCombatSharedDataSO combatDataSO = _informationHolder.CombatData;
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(_combatSceneName);
        asyncLoad.allowSceneActivation = false;

        _soundManager.PauseOverworldMusic(true);
        // The roar comes from the enemy bundle written into the shared combat data by the caller.
        _soundManager.ProcessRoar(combatDataSO.enemyBundle.RoarReference);

        if (activateVsScreen)
        {
            // Boss VS Screen
            _bossVSHandler.SetInformation(combatDataSO.CharactersData);
            // The VS screen receives the party data and the boss type and must finish before the
            // fade begins.
            yield return _bossVSHandler.PlayBossAnimation(combatDataSO.enemyBundle.BossType);
        }

        _fadeSystem.FadeInBlackScreen();
        while (_fadeSystem.IsBlackScreenInTransition) { yield return null; }
        while (asyncLoad.progress < 0.9f) { yield return null; }

        _soundManager.SetPauseData(false, false, false);

        DG.Tweening.DOTween.KillAll(false);
        asyncLoad.allowSceneActivation = true;
    }
    #endregion

    #region Buyer Related

    /// <summary>
    /// The spend sound plays before the purchase; the run performs the purchase from the shop ID
    /// and slot, then the shop-acquired trigger fires.
    /// </summary>
    public void BuyShopItem(object sender, object args)
    {
        _soundManager.PlayOneshotSound(_soundManager.moneySpend);

        ShopDataNtf ntfData = (ShopDataNtf)args;
        RunDataSO runSingleton = _informationHolder.Run;
        runSingleton.BuyShopItem(ntfData.shopID, ntfData.shopSlot);

        NtfUtils.notifications.PostNotification(OverworldTriggerCalls.ShopItemAcquired.ToString());
    }

    public void OpenShop(object sender, object args)
    {
        int shopID = (args as IntegerReference).value;
        _mainUIHandler.OpenMenu(OverworldMainUIType.Shop, shopID);
    }

    /// <summary>
    /// Buys a fool character through the run and updates the current room. The character's sound
    /// plays after the purchase sound and a delay, or is skipped when no character is returned.
    /// </summary>
    public void BuyFoolCharacter(object sender, object args)
    {
        ShopDataNtf ntfData = (ShopDataNtf)args;
        
        RunDataSO runSingleton = _informationHolder.Run;
        CharacterSO character =  runSingleton.BuyFoolCharacter(ntfData.shopID, ntfData.shopSlot);
        runSingleton.GetCurrentRoomInstance().UpdateRoom();

        // An empty string marks no character sound, which PlayFoolsSounds skips.
        string foolSound = character != null ? character.dxSound : "";
        StartCoroutine(PlayFoolsSounds(foolSound));
    }

    private IEnumerator PlayFoolsSounds(string charactersound)
    {
        _soundManager.PlayOneshotSound(_soundManager.foolsBought);

        yield return new WaitForSeconds(Utils.foolsSoundDelay);

        if (charactersound != "")
        {
            _soundManager.PlayOneshotSound(charactersound);
        }
    }

    public void OpenFools(object sender, object args)
    {
        int foolsShopID = (args as IntegerReference).value;
        _mainUIHandler.OpenMenu(OverworldMainUIType.Fools, foolsShopID);
    }

    /// <summary>
    /// Both sounds fire before the rank-up is applied; the character slot and price come from the
    /// notification args.
    /// </summary>
    public void RankUpCharacter(object sender, object args)
    {
        _soundManager.PlayOneshotSound(_soundManager.moneySpend);
        _soundManager.PlayOneshotSound(_soundManager.rankUp);

        RankUpDataNtf ntfData = (RankUpDataNtf)args;
        RunDataSO runSingleton = _informationHolder.Run;
        runSingleton.playerData.RankUpCharacter(ntfData.characterSlot, ntfData.price);
    }

    public void OpenRankMenu(object sender, object args)
    {
        // The rank-up menu always opens with ID 0.
        _mainUIHandler.OpenMenu(OverworldMainUIType.RankUp, 0);
    }

    /// <summary>
    /// Opens a prize chest. With free item space the prize goes straight to the run; without it the
    /// exchange menu offers it after confirmation. If the dialog is refused with Abort, the
    /// sender's room item is enabled again.
    /// </summary>
    public void TryOpenPrizeChest(object sender, object args)
    {
        int chestID = (args as IntegerReference).value;
        PrizeContentData prizeData = _informationHolder.Run.CurrentZoneData.GetPrizeData(chestID);

        // A missing prize entry ends the call without re-enabling the item.
        if (prizeData == null || prizeData.Equals(null)) { return; }

        bool hasItemSpace = _informationHolder.Run.playerData.HasItemSpace;

        string msg = "You have obtained\n " + prizeData.prize.wearableName + "!";
        // Example: with no space the text reads "You have obtained", the item name, then "...but
        // you don't have space."
        if(!hasItemSpace) { msg += "\n ...but you don't have space."; }
        ConfirmDialogReference dialogReference =
            new ConfirmDialogReference(msg, "Continue", "", prizeData.prize.wearableImage, prizeData.prize.description);
        
        NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);
        // Abort, read right after posting, means the dialog was not accepted, so nothing is
        // granted.
        if(dialogReference.result != DialogResult.Abort)
        {
            _soundManager.PlayOneshotSound(_soundManager.itemGet);

            if (hasItemSpace)
            {
                _informationHolder.Run.GetPrizeItem(chestID);
                // The prize-chest trigger posts once the dialog leaves Deny.
                StartCoroutine(WaitForConfirmationForOWNotification(dialogReference, OverworldTriggerCalls.PrizeChestDirectOpened));
            }
            else
            {
                // Without space the prize is not granted here; it only reaches the inventory
                // through the exchange menu.
                StartCoroutine(OpenExchangeItemsOnConfirmation(dialogReference, new BaseWearableSO[] { prizeData.prize }));
            }
        }
        else
        {
            // The sender is cast to BaseRoomItem so the chest can be enabled again.
            BaseRoomItem sentItem = (BaseRoomItem)sender;
            if (sentItem != null) { sentItem.EnableItem(); }
        }
    }

    /// <summary>
    /// Money chests need no space check. The money is added at once, and the trigger waits for the
    /// dialog.
    /// </summary>
    public void TryOpenMoneyChest(object sender, object args)
    {
        int chestID = (args as IntegerReference).value;
        MoneyChestContentData chestData = _informationHolder.Run.CurrentZoneData.GetMoneyChestData(chestID);

        // With money 25 the dialog reads "You have obtained" then "25 coins!", with the coin
        // sprite chosen for 25.
        string message = $"You have obtained\n {chestData.money} coins!";
        Sprite _sprite = _spritesDB.GetCoinSprite(chestData.money);
        ConfirmDialogReference dialogReference =
            new ConfirmDialogReference(message, "Continue", "", _sprite, "");

        NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);
        if (dialogReference.result != DialogResult.Abort)
        {
            _soundManager.PlayOneshotSound(_soundManager.moneySpend);

            _informationHolder.Run.GetPrizeMoney(chestID);
            StartCoroutine(WaitForConfirmationForOWNotification(dialogReference, OverworldTriggerCalls.MoneyChestOpened));
        }
        else
        {
            BaseRoomItem sentItem = (BaseRoomItem)sender;
            if (sentItem != null) { sentItem.EnableItem(); }
        }
    }

    /// <summary>
    /// Posts the given trigger once the dialog result is no longer Deny.
    /// </summary>
    private IEnumerator WaitForConfirmationForOWNotification(ConfirmDialogReference dialogReference, OverworldTriggerCalls triggerCall)
    {
        while (dialogReference.result == DialogResult.Deny) { yield return null; }
        NtfUtils.notifications.PostNotification(triggerCall.ToString());
    }

    /// <summary>
    /// Opens the exchange menu once the dialog result is no longer Deny. It does not set
    /// _extraItemMenuIsOpen.
    /// </summary>
    private IEnumerator OpenExchangeItemsOnConfirmation(ConfirmDialogReference dialogReference, BaseWearableSO[] loot)
    {
        while (dialogReference.result == DialogResult.Deny) { yield return null; }
        _extraUIHandler.OpenItemExchangeMenu(loot);
    }

    private void SaveRunProgress()
    {
        SaveManager.FullSaveRunData(_informationHolder.Run);
    }

    private void SaveGameProgress()
    {
        SaveManager.FullSaveGameData(_informationHolder.Game);
    }

    private void TrySaveTutorialProgress()
    {
        // Main tutorial data is saved only when the holder has it and does not use extra tutorial
        // data.
        if (!_informationHolder.UsesExtraTutorialData &&
            _informationHolder.HasMainTutorialData)
        {
            SaveManager.FullSaveTutorialData(_informationHolder.MainTutorialData);
        }
    }

    #endregion

    #region Dialogue Functions

    /// <summary>
    /// Registers the dialogue commands and one function. A null runner is ignored.
    /// </summary>
    public void InitializeDialogueFunctions(Yarn.Unity.DialogueRunner dialogueRunner)
    {
        if (dialogueRunner == null) { return; }

        dialogueRunner.AddCommandHandler(DataUtils.saveProgressCommand, SaveProgressByDialogue);
        dialogueRunner.AddCommandHandler(DataUtils.UnlockContentCommand, UnlockContentByDialogue);
        dialogueRunner.AddCommandHandler(DataUtils.SwapNextZoneBossCommand, SwapNextZoneBossByDialogue);
        dialogueRunner.AddCommandHandler(DataUtils.generateBronzoPresentCommand, GenerateBronzoPresent);

        // The function takes zero parameters and returns the count of completed achievements.
        dialogueRunner.AddFunction(
            DataUtils.achievementUnlockedFunction, 0, delegate (Yarn.Value[] parameters)
            {
                return _informationHolder.UnlockableManager.CompletedAchievementsCount;
            });
    }

    /// <summary>
    /// The command arguments are ignored; it saves run and game data, not tutorial data.
    /// </summary>
    public void SaveProgressByDialogue(string[] info)
    {
        SaveRunProgress();
        SaveGameProgress();
    }

    /// <summary>
    /// Only the first argument is used; text that does not parse as an UnlockableID is ignored.
    /// </summary>
    public void UnlockContentByDialogue(string[] info)
    {
        UnlockableID unlockableID;
        if (System.Enum.TryParse(info[0], out unlockableID))
        {
            _informationHolder.UnlockableManager.TryUnlockContentFromID(unlockableID);
        }
    }

    /// <summary>
    /// Replaces the final boss bundle of the next zone with one of the named boss type. It returns
    /// quietly when the argument is missing or unparsable, there is no next zone, the zone database
    /// fails to load, the zone has no bosses, the boss type already matches, or no bundle can be
    /// generated.
    /// </summary>
    public void SwapNextZoneBossByDialogue(string[] info)
    {
        if(info.Length < 1) { return; }
        
        BossType newBossType;
        if (!System.Enum.TryParse(info[0], out newBossType)) { return; }

        RunDataSO runSingleton = _informationHolder.Run;
        // Example: with CurrentZoneID 2 and three zones, 3 >= 3 means there is no next zone.
        if (runSingleton.CurrentZoneID + 1 >= runSingleton.zoneData.Length)
        {
            return;
        }

        RunZoneData nextZone = runSingleton.zoneData[runSingleton.CurrentZoneID + 1];
        
        // NOTE: This could be expensive asset-wise.
        ZoneDataBaseSO nextZoneDB = nextZone.LoadZoneDB();
        if (nextZoneDB == null || nextZoneDB.Equals(null)) { return; }

        EnemyCombatBundle[] bosses = nextZone.BossBundleArray;
        if (bosses.Length == 0) { return; }

        // The last entry of the boss array is the one compared and replaced; with three bosses
        // that is index 2.
        EnemyCombatBundle currentBoss = bosses[bosses.Length - 1];
        if (newBossType == currentBoss.BossType) { return; }

        EnemyCombatBundle newBoss = nextZoneDB.TryGenerateBossBundle(newBossType);

        if (newBoss == null) { return; }

        nextZone.SwapBossBundle(bosses.Length - 1, newBoss);
    }

    /// <summary>
    /// Marks the Bronzo flag in the run's in-game data, picks a present type from DataUtils, and
    /// hands the rest to ProcessBronzoPresent.
    /// </summary>
    public void GenerateBronzoPresent(string[] info)
    {
        RunDataSO runSingleton = _informationHolder.Run;
        runSingleton.inGameData.SetBoolData(DataUtils.bronzoTimeTravelVar, true);

        BronzoPresentType presentType = DataUtils.GetBronzoPresentType();
        StartCoroutine(ProcessBronzoPresent(presentType));
    }

    /// <summary>
    /// Waits a frame and saves, then grants a treasure item, a shop item or coins. The flag is
    /// cleared and both saves run again at the end.
    /// </summary>
    private IEnumerator ProcessBronzoPresent(BronzoPresentType type)
    {
        yield return null;

        // Save data
        SaveRunProgress();
        SaveGameProgress();

        // Obtain type
        BaseWearableSO item = null;
        RunDataSO runSingleton = _informationHolder.Run;

        if (type == BronzoPresentType.TreasureItem)
        {
            item = _informationHolder.ItemPoolDB.TryGetPrizeItem(runSingleton.PrizesInRun, _informationHolder.Game);
        }
        else if (type == BronzoPresentType.ShopItem)
        {
            item = _informationHolder.ItemPoolDB.TryGetShopItem(runSingleton.ShopItemsInRun, _informationHolder.Game);
        }

        // A null item, whether from a coin type or from an item pool returning nothing, falls
        // through to the coin reward.
        if (item != null)
        {
            bool hasItemSpace = runSingleton.playerData.HasItemSpace;

            string msg = "Bronzo gave you\n " + item.wearableName + "!";
            if (!hasItemSpace) { msg += "\n ...but you don't have space."; }
            ConfirmDialogReference dialogReference =
                new ConfirmDialogReference(msg, "Continue", "", item.wearableImage, item.description);

            NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

            // As in ProcessCombatLoot, the dialog is posted again every frame while the result is
            // Abort.
            while (dialogReference.result == DialogResult.Abort)
            {
                yield return null;
                NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);
            }

            // The item sound plays once the dialog is accepted, before the confirmation wait.
            _soundManager.PlayOneshotSound(_soundManager.itemGet);

            while (dialogReference.result == DialogResult.Deny) { yield return null; }

            // An item that fits is added directly; otherwise the exchange menu opens and the
            // coroutine waits for FinishExchangeItems to clear the flag.
            if (hasItemSpace)
            {
                runSingleton.playerData.AddNewItem(item);
            }
            else
            {
                _extraItemMenuIsOpen = true;
                _extraUIHandler.OpenItemExchangeMenu(new BaseWearableSO[] { item });
                while (_extraItemMenuIsOpen) { yield return null; }
            }
        }
        else
        {
            int prize = DataUtils.GetBronzoMoney(type);
            string message = $"Bronzo gave you\n {prize} coins!";
            Sprite _sprite = _spritesDB.GetCoinSprite(prize);
            ConfirmDialogReference dialogReference =
                new ConfirmDialogReference(message, "Continue", "", _sprite, "");

            NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

            while (dialogReference.result == DialogResult.Abort)
            {
                yield return null;
                NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);
            }

            // Coins are added before waiting for the player to dismiss the dialog.
            runSingleton.playerData.AddCurrency(prize);
            while (dialogReference.result == DialogResult.Deny) { yield return null; }
        }

        // The flag is cleared before the final save, so the saved state has it false once the
        // present is settled.
        _informationHolder.Run.inGameData.SetBoolData(DataUtils.bronzoTimeTravelVar, false);

        // Save data
        SaveRunProgress();
        SaveGameProgress();
    }

    /// <summary>
    /// Runs a tutorial trigger for the overworld tutorial ID in args. When the tutorial handler
    /// returns an action, its dialogue starts at the given node.
    /// </summary>
    private void TryTriggerTutorial(object sender, object args)
    {
        if (!_informationHolder.HasOWTutorialData) { return; }

        OverworldTutorialID id = (OverworldTutorialID)args;
        OverworldTutorialTriggerAction owAction = 
            _informationHolder.OWTutorialHandler.TryTriggerTutorial(id, NtfUtils.notifications);

        if (owAction == null || owAction.Equals(null)) { return; }

        // The dialogue flags are set directly, since StartConversation's result is not used here;
        // the tutorial is not treated as an NPC conversation.
        _inDialogue = true;
        _dialogueIsFromRoomNPC = false;
        _dialogueHandler.StartConversation(owAction.TutorialDialog, owAction.StartNode);
    }

    #endregion
    #region Other Functions
    /// <summary>
    /// Saves run, game and, under the same condition as TrySaveTutorialProgress, main tutorial
    /// data.
    /// </summary>
    private void FullSaveProgress(object sender, object args)
    {
        SaveManager.FullSaveRunData(_informationHolder.Run);
        SaveManager.FullSaveGameData(_informationHolder.Game);
        if (!_informationHolder.UsesExtraTutorialData &&
            _informationHolder.HasMainTutorialData 
            )
        {
            SaveManager.FullSaveTutorialData(_informationHolder.MainTutorialData);
        }
    }

    /// <summary>
    /// Reads the timer option again and applies it to the HUD.
    /// </summary>
    private void UpdateTimerActivationUI(object sender, object args)
    {
        _overworldUIHandler.TimerActivation(_informationHolder.OptionsData.TimerActive);
    }

    private void OnSteamOverlayActive(object sender, object args)
    {
        _pauseHandler?.OpenPauseMenu();
    }

    /// <summary>
    /// Each of these three handlers updates only its own flag, then sends all three to the sound
    /// controller. Args that are not a BooleanReference are ignored.
    /// </summary>
    private void OnPauseTriggered(object sender, object args)
    {
        BooleanReference argsRef = args as BooleanReference;
        if (argsRef == null) { return; }

        _pauseMenuIsOpen = argsRef.value;
        _soundManager.SetPauseData(_pauseMenuIsOpen, _dialogueIsOpen, _settingsMenuIsOpen);
    }

    private void OnDialogueTriggered(object sender, object args)
    {
        BooleanReference argsRef = args as BooleanReference;
        if (argsRef == null) { return; }

        _dialogueIsOpen = argsRef.value;
        _soundManager.SetPauseData(_pauseMenuIsOpen, _dialogueIsOpen, _settingsMenuIsOpen);
    }

    private void OnSettingsTriggered(object sender, object args)
    {
        BooleanReference argsRef = args as BooleanReference;
        if (argsRef == null) { return; }

        _settingsMenuIsOpen = argsRef.value;
        _soundManager.SetPauseData(_pauseMenuIsOpen, _dialogueIsOpen, _settingsMenuIsOpen);
    }

    #endregion
}
