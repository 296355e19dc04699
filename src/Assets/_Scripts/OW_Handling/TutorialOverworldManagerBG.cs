/*
 * Runs the tutorial overworld scene, from building the zone on entry to leaving for combat, the
 * next zone or the main menu. Awake first registers every notification observer, then picks one of
 * three loading coroutines from the run's loading type: a fresh zone start, a plain reload, or a
 * return from combat that first resolves loot. After loading, the scene is driven by notifications
 * from UI, rooms and dialogue, each handled by one public or private callback that edits the run
 * data and refreshes audio and UI. Coroutines coordinate through shared flags such as _inDialogue,
 * _extraItemMenuIsOpen and _combatLootingHasFinished, which other callbacks clear and the
 * coroutines poll once per frame. Every scene exit loads asynchronously with activation held back
 * until the black-screen fade has finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using FMODUnity;
using Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
/// <summary>
/// Passes itself to the dialogue handler during data initialization, so the handler can reach this
/// object's dialogue members.
/// </summary>
public class TutorialOverworldManagerBG : MonoBehaviour, IDialogueManagerData
{
    #region Data
    [Header("Input")]
    [SerializeField] private OverworldInputManager _inputManager = null!;

    [Header("Data bases")]
    [SerializeField] private SpritesDataBaseSO _spritesDB = null!;

    [Header("Information Holder")]
    [SerializeField] private GameInformationHolder _informationHolder = null!;

    [Header("Sound")]
    [SerializeField] private AudioControllerSO _soundManager = null!;

    [Header("Overworld Visuals")]
    [SerializeField] private OverworldCharactersManager _characterVisuals = null!;

    [Header("UI Handlers")]
    [SerializeField] private OverworldUIHandler _overworldUIHandler = null!;
    /// <summary>
    /// The main UI handler owns the party, item, shop, fools and rank-up menus, and it is refreshed
    /// after each drop on those layouts.
    /// </summary>
    [SerializeField] private OverworldMainUIHandler _mainUIHandler = null!;
    /// <summary>
    /// The extra UI handler owns the item and character exchange menus and keeps its own loot,
    /// inventory, outsider and member lists until a finish notification commits them.
    /// </summary>
    [SerializeField] private OverworldExtraUIHandler _extraUIHandler = null!;
    [SerializeField] private OverworldLootUIHandler _lootUIHandler = null!;
    [SerializeField] private ConfirmDialogHandler _confirmDialogHandler = null!;
    [SerializeField] private DragPointerUIHandler _dragPointerHandler = null!;
    [SerializeField] private BossVSHandler _bossVSHandler = null!;
    [SerializeField] private PauseUIHandler _pauseHandler = null!;

    [Header("Dialogue")]
    [SerializeField] private DialogueHandler _dialogueHandler = null!;

    [Header("Fade")]
    [SerializeField] private BlackScreenHandler _fadeSystem = null!;

    [Header("Achievement Getter")]
    [SerializeField] private AchievementGetterUIHandler _achievementGetterHandler = null!;

    [Header("Scene names")]
    [SerializeField] private string _mainMenuSceneName = "";
    [SerializeField] private string _combatSceneName = "";
    
    #endregion Data

    /// <summary>
    /// Set only after a load path has finished its setup; the enemy and boss combat callbacks
    /// ignore requests until then.
    /// </summary>
    private bool _overworldInitialized = false;
    /// <summary>
    /// Holds the environment instance spawned from the zone prefab; it is assigned in both load
    /// paths and later used to position and move between rooms.
    /// </summary>
    private OverworldEnvironmentTransitionHandler _OwEnvHandler = null!;

    /// <summary>
    /// Set by ProcessCombatLoot once loot is fully handled; LoadAfterCombat polls it each frame
    /// before it finishes loading.
    /// </summary>
    private bool _combatLootingHasFinished = false;

    /// <summary>
    /// Raised while the item exchange menu opened after combat is showing, and cleared by
    /// FinishExchangeItems, which releases the wait in ProcessCombatLoot.
    /// </summary>
    private bool _extraItemMenuIsOpen;

    /// <summary>
    /// Guards ChangeZone so that repeated change-zone notifications start only one scene load.
    /// </summary>
    private bool _zoneBeingLoaded = false;
    /// <summary>
    /// True while a conversation runs; the pre-combat coroutines wait on it, and EndDialog clears
    /// it.
    /// </summary>
    private bool _inDialogue = false;
    /// <summary>
    /// These three overlay flags are kept separately and always sent together to the sound manager,
    /// so one overlay closing does not clear the pause state of the others.
    /// </summary>
    private bool _pauseMenuIsOpen = false;
    private bool _settingsMenuIsOpen = false;
    private bool _dialogueIsOpen = false;

    private void Awake()
    {
        // Read before the HasRunData check, but only used after it passes.
        RunDataSO runData = _informationHolder.Run;

        // Without run data the overworld cannot be built, so the scene falls back to the main menu
        // and skips notification setup entirely.
        if(!_informationHolder.HasRunData)
        {
            SceneManager.LoadScene(_mainMenuSceneName);
            return;
        }

        // Observers must be registered before any loading coroutine starts, because the load paths
        // post and react to notifications during their first frame.
        InitializeNotifications();

        // Loading types map to paths: ZoneStart builds a new zone and posts the tutorial start
        // notification, MainMenu rebuilds the saved state and finishes loading right away, and
        // Combat resolves loot before finishing.
        switch (runData.zoneLoadingType)
        {
            case ZoneLoadingType.ZoneStart:
                StartCoroutine(GenerateZoneWorld());
                break;
            case ZoneLoadingType.MainMenu:
                StartCoroutine(LoadOverworld(true));
                break;
            case ZoneLoadingType.Combat:
                StartCoroutine(LoadAfterCombat());
                break;
        }

        // StartCoroutine runs the chosen coroutine up to its first yield before returning, so this
        // reset lands after setup has begun. Any later reload without an explicit type then takes
        // the MainMenu path.
        runData.zoneLoadingType = ZoneLoadingType.MainMenu;
    }

    /// <summary>
    /// Builds the card choice from the zone's piles: it collects each pile's first unsolved card,
    /// dropping duplicates. If any pile returns null, no cards are shown and the portal is offered
    /// instead, unless the current card is a boss. For example, piles yielding A, B, A give the
    /// choice [A, B], while piles yielding A, null stop at the null and try the portal.
    /// </summary>
    private void SetUpPileData(bool playSound)
    {
        RunDataSO runData = _informationHolder.Run;
        Pile[] piles = runData.CurrentZoneData.ZonePiles;
        List<Card> currentCards = new List<Card>();
        bool foundUnsolved = false;

        // The loop stops at the first pile that has no unsolved card, so cards gathered before it
        // are discarded.
        for(int i = 0; i < piles.Length; i++)
        {
            Card firstUnsolved = piles[i].GetFirstUnsolvedCard();
            if(firstUnsolved == null)
            {
                foundUnsolved = true;
                break;
            }
            if(!currentCards.Contains(firstUnsolved))
                currentCards.Add(firstUnsolved);
        }

        if(foundUnsolved)
        {
            if(!runData.IsCurrentCardType(CardType.Boss))
                _overworldUIHandler.TryActivatePortal(playSound);
        }
        else
        {
            _overworldUIHandler.SetCards(currentCards.ToArray(), playSound);
        }
    }

    /// <summary>
    /// Builds a new zone from scratch: it resets the zone data, spawns the environment, initializes
    /// the menus and dialogue, sets up the piles and audio, marks the overworld initialized, and
    /// then fades in. The tutorial start notification is posted only once the fade has completed.
    /// </summary>
    private IEnumerator GenerateZoneWorld()
    {
        RunDataSO runData = _informationHolder.Run;
        // Resetting the zone data must come before anything reads CurrentZoneData or the current
        // room, since every later step depends on it.
        runData.ResetZoneData();
        ZoneDataBaseSO zoneDatabase = runData.CurrentZoneDB;

        var OverworldEnvironmentPrefab = zoneDatabase.GetOverworldEnvironmentPrefab();
        _OwEnvHandler = Instantiate(OverworldEnvironmentPrefab);
        _OwEnvHandler.InitializeExtraData(_informationHolder.Game);
        _OwEnvHandler.SetCharacterManagerPosition(_characterVisuals);
        // The environment is positioned against the character manager before new props are
        // prepared, so the props are laid out around the party's spot.
        _OwEnvHandler.PrepareNewProps();

        _mainUIHandler.InitializeMenuData(runData.CurrentZoneData, runData.playerData, zoneDatabase.MaxLevelUpRank);
        _extraUIHandler.InitializeMenuData(runData.playerData);
        // The dialogue handler receives this manager and the run, player and in-game data, so
        // later conversations can read and change run state.
        _dialogueHandler.DataInitialization(this, _informationHolder.Game, runData, runData.playerData, runData.inGameData);

        _overworldUIHandler.Initialize(false, runData.GetNextZoneType());

        // Pile cards are set up without sound, since the screen is still black at this point.
        SetUpPileData(false);

        // The pile button only appears when the current card is solved and is not a boss card. The
        // same rule is applied again after travel, dialogue and loading.
        bool showPortal = !runData.IsCurrentCardType(CardType.Boss) && runData.IsCurrentCardSolved();
        _overworldUIHandler.SetPileButtonState(showPortal);

        _overworldUIHandler.UpdatePlayerCurrency(runData.playerData.PlayerCurrency);
        
        _characterVisuals.InitializeManager(zoneDatabase.ZoneName);
        UpdateCharacterVisuals(null, null);

        //Ambience / music / env setup
        BaseRoomHandler currentRoomHandler = runData.GetCurrentRoomInstance();
        AmbienceType newAmbience = zoneDatabase.RestAmbience;
        OverworldRoomState roomOWState = OverworldRoomState.None;
        if(currentRoomHandler != null)
        {
            if(currentRoomHandler.HasRoomAmbience)
                newAmbience = currentRoomHandler.AmbienceType;
            roomOWState = currentRoomHandler.GetRoomState;
        }
        // The Force variants are used here because this is a fresh scene with no prior ambience or
        // track to move from.
        _soundManager.ForceSetAmbience(newAmbience);
        _soundManager.ForceSetOverworldMusicTrack(zoneDatabase.OverworldMusicEvent);
        _soundManager.SetOverworldMapState(roomOWState);

        // Initialization and escape input are enabled before the fade, so the player can pause
        // while the screen fades in.
        _overworldInitialized = true;
        _inputManager.SetEscapeToggle(true);

        Tween fadeEffect = _fadeSystem.FadeOutBlackScreen();
        yield return fadeEffect.WaitForCompletion();

        NotificationsID NtfName = Utils.tutorialStartNtf;
        NtfUtils.notifications.PostNotification(NtfName);
    }

    /// <summary>
    /// Rebuilds the overworld from the existing run state without resetting zone data. When
    /// manageEndLoading is false, audio, fade, initialization and escape input are left to the
    /// caller, as LoadAfterCombat does.
    /// </summary>
    private IEnumerator LoadOverworld(bool manageEndLoading)
    {
        RunDataSO runData = _informationHolder.Run;
        ZoneDataBaseSO zoneDatabase = runData.CurrentZoneDB;
        
        var OverworldEnvironmentPrefab = zoneDatabase.GetOverworldEnvironmentPrefab();
        _OwEnvHandler = Instantiate(OverworldEnvironmentPrefab);
        _OwEnvHandler.InitializeExtraData(_informationHolder.Game);
        _OwEnvHandler.SetCharacterManagerPosition(_characterVisuals);
        _OwEnvHandler.PrepareNewProps();

        _mainUIHandler.InitializeMenuData(runData.CurrentZoneData, runData.playerData, zoneDatabase.MaxLevelUpRank);
        _extraUIHandler.InitializeMenuData(runData.playerData);
        _dialogueHandler.DataInitialization(this, _informationHolder.Game, runData, runData.playerData, runData.inGameData);

        // TryShowCurrentRoom may return null; the environment is only moved to a room's position
        // when one exists.
        var currentRoomHandler = runData.TryShowCurrentRoom();
        if(currentRoomHandler != null)
            _OwEnvHandler.SetCurrenRoomPosition(currentRoomHandler.transform);

        _overworldUIHandler.Initialize(false, runData.GetNextZoneType());

        bool showPortal = !runData.IsCurrentCardType(CardType.Boss) && runData.IsCurrentCardSolved();
        _overworldUIHandler.SetPileButtonState(showPortal);

        _overworldUIHandler.UpdatePlayerCurrency(runData.playerData.PlayerCurrency);
        
        _characterVisuals.InitializeManager(zoneDatabase.ZoneName);
        UpdateCharacterVisuals(null, null);

        if(manageEndLoading)
        {
            //Ambience / music / env setup
            AmbienceType newAmbience = zoneDatabase.RestAmbience;
            OverworldRoomState roomOWState = OverworldRoomState.None;
            if(currentRoomHandler != null)
            {
                if(currentRoomHandler.HasRoomAmbience)
                    newAmbience = currentRoomHandler.AmbienceType;
                roomOWState = currentRoomHandler.GetRoomState;
            }
            _soundManager.ForceSetAmbience(newAmbience);
            _soundManager.ForceSetOverworldMusicTrack(zoneDatabase.OverworldMusicEvent);
            _soundManager.SetOverworldMapState(roomOWState);

            _fadeSystem.FadeOutBlackScreen();

            _overworldInitialized = true;
            _inputManager.SetEscapeToggle(true);
        }
        // Contains no waits; it is a coroutine only so LoadAfterCombat can yield on it inline.
        yield break;
    }

    /// <summary>
    /// Returning from combat starts the loot presentation, marks the enemy bundle as defeated,
    /// solves the current card, and rebuilds the overworld. It then waits for loot to finish before
    /// it restores audio and input and fades in, and it processes achievements before posting the
    /// tutorial combat-end notification.
    /// </summary>
    private IEnumerator LoadAfterCombat()
    {
        RunDataSO run = _informationHolder.Run;

        _combatLootingHasFinished = false;

        // Loot handling runs as its own coroutine, in parallel with the overworld rebuild; the
        // flag checked below joins the two.
        StartCoroutine(ProcessCombatLoot());

        _informationHolder.CombatData.enemyBundle.DefeatBundle();
        // The card is solved before LoadOverworld runs, so the portal and pile button state
        // computed there already count the won combat.
        run.JustTrySolveCurrentCard(true, true);

        // Yielding an IEnumerator in Unity runs it as a nested coroutine; with false it skips
        // audio, fade and initialization, which this method does after loot.
        yield return LoadOverworld(false);

        while(!_combatLootingHasFinished)
            yield return null;
        
        // The flag is cleared again once consumed, so a stale true cannot skip the wait on a later
        // return.
        _combatLootingHasFinished = false;

        ZoneDataBaseSO zoneDatabase = run.CurrentZoneDB;
        BaseRoomHandler currentRoomHandler = run.GetCurrentRoomInstance();
        AmbienceType newAmbience = zoneDatabase.RestAmbience;
        OverworldRoomState roomOWState = OverworldRoomState.None;
        if(currentRoomHandler != null)
        {
            if(currentRoomHandler.HasRoomAmbience)
                newAmbience = currentRoomHandler.AmbienceType;
            roomOWState = currentRoomHandler.GetRoomState;
        }
        // The TrySet variants are used here, unlike the Force calls in the other load paths.
        _soundManager.TrySetAmbienceState(newAmbience);
        _soundManager.TrySetOverworldMusicTrack(zoneDatabase.OverworldMusicEvent);
        _soundManager.SetOverworldMapState(roomOWState);

        _overworldInitialized = true;
        _inputManager.SetEscapeToggle(true);

        Tween fadeEffect = _fadeSystem.FadeOutBlackScreen();
        yield return fadeEffect.WaitForCompletion();

        //look for unlockables
        yield return _achievementGetterHandler.ProcessUnlockedAchievements(_informationHolder.UnlockableManager);

        NotificationsID NtfName = Utils.tutorialCombatEndNtf;
        NtfUtils.notifications.PostNotification(NtfName);
    }

    /// <summary>
    /// Runs the post-combat results, presents casualties, currency and loot, then stores the looted
    /// items. When they do not fit, it runs a blocking exchange flow. It always ends by raising
    /// _combatLootingHasFinished.
    /// </summary>
    private IEnumerator ProcessCombatLoot()
    {
        _combatLootingHasFinished = false;

        var run = _informationHolder.Run;
        CombatResultsInformation resultsInformation = _informationHolder.SimplePostCombatProcess();
        // An empty loot list is passed as null rather than as an empty array.
        CombatLootData[]? lootedInfo = resultsInformation.lootedItemsInfo.Count > 0 ? resultsInformation.lootedItemsInfo.ToArray() : null;
        yield return _lootUIHandler.PresentCombatLoot (resultsInformation.casualtiesInfo.ToArray(),
                                                        resultsInformation.gainedCurrency, resultsInformation.playerCurrency, lootedInfo);

        // Checks whether the loot fits. For example, 5 held items plus 2 looted with MaxItems 6
        // gives 7 > 6, so the exchange flow runs; with 4 held items it gives 6, and all items are
        // added directly.
        if(run.playerData.PlayerItemCount + resultsInformation.lootedItems.Count > run.playerData.MaxItems)
        {
            //Exchange items because there are more than possible.
            string dialogText = "You don't have enough space...";

            ConfirmDialogReference dialogReference = new(
                dialogText, "Continue", "", null, "");

            NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);
            
            // While the posted dialog reports Abort, it is posted again each frame until it
            // reports another result.
            while(dialogReference.result == DialogResult.Abort)
            {
                yield return null;
                NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);
            }

            while(dialogReference.result == DialogResult.Wait)
                yield return null;
            
            // The flag is raised before opening the menu; FinishExchangeItems clears it when the
            // player commits the exchange, ending the wait below.
            _extraItemMenuIsOpen = true;
            _extraUIHandler.OpenItemExchangeMenu(resultsInformation.lootedItems.ToArray());

            while(_extraItemMenuIsOpen)
            {
                yield return null;
            }
        }
        else
        {
            foreach(var item in resultsInformation.lootedItems)
            {
                run.playerData.AddNewItem(item);
            }
        }

        _combatLootingHasFinished = true;
    }
    
    #region Notifications

    /// <summary>
    /// Registers all observers on the shared notification center after NtfUtils has initialized it,
    /// and lets each UI handler register its own observers first. When the information holder uses
    /// extra tutorial data, that data also prepares itself and hooks its own notifications.
    /// </summary>
    private void InitializeNotifications()
    {
        // Must run before any AddObserver call, as every registration below goes through
        // NtfUtils.notifications.
        NtfUtils.InitializeNotifications();

        _mainUIHandler.InitializeNotifications();
        _extraUIHandler.InitializeNotifications();
        _confirmDialogHandler.InitializeNotifications();
        _dragPointerHandler.InitializeNotifications();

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
        NtfUtils.notifications.AddObserver(StartDialogConversation, Utils.startDialogConversationNtf);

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
        
        NtfUtils.notifications.AddObserver(OnSteamOverlayActive, Utils.steamOverlayNtf);
        NtfUtils.notifications.AddObserver(OnPauseTriggered, Utils.pauseTriggerNtf);
        NtfUtils.notifications.AddObserver(OnDialogueTriggered, Utils.dialogueTriggerNtf);
        NtfUtils.notifications.AddObserver(OnSettingsTriggered, Utils.settingsTriggerNtf);


        if(_informationHolder.UsesExtraTutorialData)
        {
            _informationHolder.ExtraTutorialData.PrepareOverworldTutorialData();
            _informationHolder.ExtraTutorialData.PrepareOverworldNotifications(NtfUtils.notifications);
        }
    }

    /// <summary>
    /// Advances the run to its next zone. If that zone exists, the current scene is reloaded with
    /// ZoneStart so Awake builds it fresh; otherwise the main menu is loaded. Music is released
    /// before the load in both cases, while ambience is stopped and the zone-change sound played
    /// only when a next zone exists.
    /// </summary>
    public void ChangeZone(object? sender, object? args)
    {
        // The flag is set and never cleared here, so any later change-zone notification in this
        // scene is ignored while the load runs.
        if(_zoneBeingLoaded)
            return;

        _zoneBeingLoaded = true;
        _soundManager.ReleaseOverworldMusic();
        RunDataSO run = _informationHolder.Run;
        run.UpdateCurrentZone();

        string nextSceneName = _mainMenuSceneName;

        if(run.DoesCurrentZoneExist)
        {
            _informationHolder.Run.zoneLoadingType = ZoneLoadingType.ZoneStart;

            _soundManager.TryStopAmbience();
            // Reusing the active scene's name reloads this same scene, which rebuilds the world
            // for the new zone.
            nextSceneName = SceneManager.GetActiveScene().name;

            _soundManager.PlayOneshotSound(_soundManager.changeZone);
        }
        
        StartCoroutine(LoadNextZone(nextSceneName));
    }
    
    /// <summary>
    /// Loads the target scene without activating it, fades to black, waits until both the fade and
    /// the load are ready, then resets pause audio, kills all tweens and activates the scene.
    /// </summary>
    private IEnumerator LoadNextZone(string nextSceneName)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(nextSceneName);
        // With activation disabled, Unity holds the load at 0.9 progress, which is why the loop
        // below waits for 0.9 rather than 1.
        asyncLoad.allowSceneActivation = false;

        _fadeSystem.FadeInBlackScreen();

        while(_fadeSystem.IsBlackScreenInTransition)
            yield return null;

        while(asyncLoad.progress < 0.9f)
            yield return null;

        _soundManager.SetPauseData(false, false, false);
        // All running tweens are killed before activation, so none keep running on objects from
        // the scene being unloaded.
        DOTween.KillAll(false);
        asyncLoad.allowSceneActivation = true;
    }

    /// <summary>
    /// Acts as a toggle for the card choice: it hides the cards if they are showing. Otherwise it
    /// shows them only when the current card is solved, and it does nothing on an unsolved card.
    /// </summary>
    public void OnBoschClicked(object? sender, object? args)
    {
        RunDataSO runData = _informationHolder.Run;

        if(_overworldUIHandler.AreCardsShowing)
        {
            _overworldUIHandler.HideCards();
        }
        else if(runData.IsCurrentCardSolved())
        {
            SetUpPileData(true);
        }
    }

    public void OnPortalCardSelected(object? sender, object? args)
    {
        // Args must be an IntegerReference holding the index of the chosen card in ZoneCards; a
        // null argument is ignored.
        IntegerReference selectedCardP = (IntegerReference)args;
        if(selectedCardP == null)
            return;

        int selectedCardID = selectedCardP.value;
        Card selectedCard = _informationHolder.Run.CurrentZoneData.ZoneCards[selectedCardID];

        _overworldUIHandler.HideCards();
        // The pile button is hidden for the whole journey and only re-evaluated when
        // CardTransitioning finishes.
        _overworldUIHandler.SetPileButtonState(false);

        StartCoroutine(CardTransitioning(selectedCard));
    }

    /// <summary>
    /// Moves the party from the current room to the chosen card's room. It locks both rooms, shows
    /// the new one, updates the current card, and animates the world move. It then unlocks the new
    /// room, hides the old one, and restores the pile button and ambience before posting the
    /// tutorial travel-end notification.
    /// </summary>
    private IEnumerator CardTransitioning(Card travelToCard)
    {
        RunDataSO run = _informationHolder.Run;
        ZoneDataBaseSO zoneDB = run.CurrentZoneDB;

        // Switches to the zone's transition ambience for the move; the room ambience is set once
        // the move is done.
        _soundManager.TrySetAmbienceState(zoneDB.TransitionAmbience);

        BaseRoomHandler oldRoom = run.GetCurrentRoomInstance();
        if(oldRoom != null)
        {
            // The old room is locked so that it cannot be used during the transition.
            oldRoom.LockRoom();
        }
        
        BaseRoomHandler newRoom = run.GetRoomInstance(travelToCard.CardID);

        newRoom.PrepareRoom();
        newRoom.LockRoom();  //Lock until prop positioning is finished
        
        newRoom.ShowRoom();
        
        // The current card changes before the move starts, and the room's physical solve state
        // decides whether the card counts as solved.
        run.UpdateAndSolveCurrentCardID(travelToCard.CardID, newRoom.IsPhisicallySolved);
        _OwEnvHandler.SetNextRoomPosition(newRoom.transform);


        _characterVisuals.MoveCharacters(true);
        
        _soundManager.PlayOneshotSound(_soundManager.movingWhoosh);
        // Waits until the environment finishes moving; characters are shown moving only during
        // this wait.
        yield return _OwEnvHandler.MoveWorld();

        _characterVisuals.MoveCharacters(false);
        newRoom.UnlockRoom();
        if(oldRoom != null)
        {
            oldRoom.HideRoom();
        }

        bool showPortal = !run.IsCurrentCardType(CardType.Boss) && run.IsCurrentCardSolved();
        _overworldUIHandler.SetPileButtonState(showPortal);
        AmbienceType newAmbience = newRoom.HasRoomAmbience ? newRoom.AmbienceType : zoneDB.RestAmbience;

        _soundManager.TrySetAmbienceState(newAmbience);
        _soundManager.SetOverworldMapState(newRoom.GetRoomState);

        NtfUtils.notifications.PostNotification(Utils.tutorialTravelEndNtf);
    }

    /// <summary>
    /// Records whether the conversation actually started; when it does not, _inDialogue stays false
    /// and the pre-combat waits pass straight through.
    /// </summary>
    public void StartDialog(string dialoguePath)
    {
        _inDialogue = _dialogueHandler.TryStartConversation(dialoguePath);
    }

    /// <summary>
    /// Looks up the talking entity from an IntegerReference ID. A missing entity falls back to an
    /// empty dialogue path, and the handler then decides whether a conversation starts.
    /// </summary>
    public void StartDialog(object? sender, object? args)
    {
        int talkingEntityID = (args as IntegerReference).value;

        TalkingEntityContentData currentData = _informationHolder.Run.CurrentZoneData.GetTalkingEntityData(talkingEntityID);
        string currentDialogue = currentData != null ? currentData.dialogue : "";
        _inDialogue = _dialogueHandler.TryStartConversation(currentDialogue);
    }

    /// <summary>
    /// When a conversation ends, the current card is re-checked against the room's physical solve
    /// state and the pile button is refreshed, because dialogue can solve a room. It then processes
    /// unlocked achievements and clears _inDialogue, releasing any pre-combat wait.
    /// </summary>
    public void EndDialog(object? sender, object? args)
    {
        RunDataSO run = _informationHolder.Run;

        var currentRoomHandler = run.GetCurrentRoomInstance();
        if(currentRoomHandler != null)
        {
            run.JustTrySolveCurrentCard(false, currentRoomHandler.IsPhisicallySolved);
            bool showPortal = !run.IsCurrentCardType(CardType.Boss) && run.IsCurrentCardSolved();
            _overworldUIHandler.SetPileButtonState(showPortal);
        }

        StartCoroutine(_achievementGetterHandler.ProcessUnlockedAchievements(_informationHolder.UnlockableManager));
        _inDialogue = false;
    }

    public void StartDialogConversation(object? sender, object? args)
    {
        // Args other than a DialogueConversation are ignored and leave _inDialogue unchanged.
        DialogueConversation newConvo = args as DialogueConversation;
        if(newConvo != null)
        {
            _inDialogue = true;
            _dialogueHandler.StartConversation(newConvo.dialog, newConvo.startNode);
        }
    }

    public void UnequipAllItems(object? sender, object? args)
    {
        // The return value of UnequipAllItems picks the feedback sound: the unequip sound on
        // success, the UI fail sound otherwise.
        string sound = _informationHolder.Run.playerData.UnequipAllItems()
            ? _soundManager.unequipAllItems : _soundManager.uiFail;

        _soundManager.PlayOneshotSound(sound);
    }

    /// <summary>
    /// Signature matches the notification callbacks so the same method can serve both the
    /// notification and direct calls with null arguments.
    /// </summary>
    public void UpdateCharacterVisuals(object? sender, object? args)
    {
        RunDataSO runData = _informationHolder.Run;
        
        _characterVisuals.SetPartyCharacters(runData.playerData.CharactersInParty);
    }

    public void UpdateCurrencyUI(object? sender, object? args)
    {
        RunDataSO runData = _informationHolder.Run;
        _overworldUIHandler.UpdatePlayerCurrency(runData.playerData.PlayerCurrency);
    }

    /// <summary>
    /// Commits the exchange menu's item lists to the player data, closes the menu, and clears
    /// _extraItemMenuIsOpen, which ends the wait in ProcessCombatLoot.
    /// </summary>
    public void FinishExchangeItems(object? sender, object? args)
    {
        // The loot list is copied into an array here, while the inventory list is taken as it is.
        ExchangeItemData[] lootInventory = _extraUIHandler.CurrentLootList.ToArray();
        ExchangeItemData[] currentInventory = _extraUIHandler.CurrentInventoryList;

        _informationHolder.Run.playerData.UpdateItemList(lootInventory, currentInventory);
        
        _extraUIHandler.CloseMenu();
        _extraItemMenuIsOpen = false;
    }

    /// <summary>
    /// Commits the character exchange lists to the run and closes the menu; unlike the item
    /// exchange, no flag is cleared.
    /// </summary>
    public void FinishExchangeCharacters(object? sender, object? args)
    {
        ExchangeCharacterData[] outsiders = _extraUIHandler.CurrentOutsidersList.ToArray();
        ExchangeCharacterData[] members = _extraUIHandler.CurrentPartyMembersList;

        _informationHolder.Run.ExchangeCharacters(outsiders, members);
        
        _extraUIHandler.CloseMenu();
    }

    /// <summary>
    /// Handles a drag-and-drop between two layouts. The sender is the drop target and args is the
    /// dragged layout, and the pair of layout types picks the action. Pairs with no matching branch
    /// change nothing, but the owning UI is still refreshed. A sound plays only when the action
    /// reports success.
    /// </summary>
    private void HandleUIDrop(object? sender, object? args)
    {
        DraggableOWLayout targetSlot = (DraggableOWLayout)sender;
        DraggableOWLayout dragSlot = (DraggableOWLayout)args;

        PlayerInGameData playerData = _informationHolder.Run.playerData;
        bool successfulTrade;

        switch(targetSlot.LayoutType)
        {
            case OWLayoutType.PartySlot:
                // Dropping a character or another party slot onto a party slot places that
                // character at the target party position.
                if(dragSlot.LayoutType == OWLayoutType.Character || dragSlot.LayoutType == OWLayoutType.PartySlot)
                {
                    successfulTrade = playerData.SetCharacterPartySlot(dragSlot.ItemID, targetSlot.UISlotID);
                    if(successfulTrade)
                        _soundManager.PlayOneshotSound(_soundManager.charToParty);
                }    
                
                _mainUIHandler.TryUpdateUI();
                break;
            case OWLayoutType.ItemSlot:
                if(dragSlot.LayoutType == OWLayoutType.ItemSlot)
                {
                    successfulTrade = playerData.SetItemSlot(dragSlot.UISlotID ,targetSlot.UISlotID);
                    if(successfulTrade)
                        _soundManager.PlayOneshotSound(_soundManager.swapItems);
                }
                else if(dragSlot.LayoutType == OWLayoutType.Character)
                {
                    // Dragging a character onto an item slot detaches that character's item back
                    // to the inventory.
                    successfulTrade = playerData.TryDettachItemFromCharacter(dragSlot.ItemID);
                    if(successfulTrade)
                        _soundManager.PlayOneshotSound(_soundManager.removeItemFromChar);
                }

                _mainUIHandler.TryUpdateUI();
                break;
            case OWLayoutType.PartyMemberSlot:
                if(dragSlot.LayoutType == OWLayoutType.PartySlot)
                {
                    // Dropping a party slot onto the member area removes that character from the
                    // party; -1 stands for no party slot.
                    successfulTrade = playerData.SetCharacterPartySlot(dragSlot.ItemID, -1);
                    if(successfulTrade)
                        _soundManager.PlayOneshotSound(_soundManager.removeCharFromParty);
                }
                else if(dragSlot.LayoutType == OWLayoutType.ItemSlot)
                {
                    // Dropping an inventory item onto a member slot attaches it to that character,
                    // using the slot IDs of both layouts.
                    successfulTrade = playerData.TryAttachItemToCharacter(dragSlot.UISlotID, targetSlot.UISlotID);
                    if(successfulTrade)
                        _soundManager.PlayOneshotSound(_soundManager.itemToChar);
                }
                else if(dragSlot.LayoutType == OWLayoutType.Character)
                {
                    successfulTrade = playerData.SetCharacterSlot(dragSlot.ItemID ,targetSlot.UISlotID);
                    if(successfulTrade)
                        _soundManager.PlayOneshotSound(_soundManager.swapCharacters);
                }

                _mainUIHandler.TryUpdateUI();
                break;

            //onlyItems
            case OWLayoutType.ExchangeItemSlot:
                successfulTrade = false;
                if(dragSlot.LayoutType == OWLayoutType.ExchangeItemSlot)
                {
                    successfulTrade = _extraUIHandler.SwapInventoryItems(dragSlot.UISlotID ,targetSlot.UISlotID);
                }
                else if(dragSlot.LayoutType == OWLayoutType.LootSlot)
                {
                    // A loot slot dropped on an inventory slot moves that loot into the given
                    // inventory position.
                    successfulTrade = _extraUIHandler.MoveLootToInventory(dragSlot.UISlotID ,targetSlot.UISlotID);
                }

                if(successfulTrade)
                    _soundManager.PlayOneshotSound(_soundManager.swapItems);
            
                _extraUIHandler.TryUpdateItemMenuUI();
                break;
            case OWLayoutType.LootSlot:
                successfulTrade = false;
                if(dragSlot.LayoutType == OWLayoutType.ExchangeItemSlot)
                {
                    //Dragging item to different loot slot, same functionality as before
                    successfulTrade = _extraUIHandler.MoveInventoryToLoot(dragSlot.UISlotID);
                }

                if(successfulTrade)
                    _soundManager.PlayOneshotSound(_soundManager.swapItems);
            
                _extraUIHandler.TryUpdateItemMenuUI();
                break;

            //onlyCharacters
            case OWLayoutType.ExchangeMemberSlot:
                successfulTrade = false;
                if(dragSlot.LayoutType == OWLayoutType.ExchangeMemberSlot)
                {
                    successfulTrade = _extraUIHandler.SwapCharacterMembers(dragSlot.UISlotID ,targetSlot.UISlotID);
                }
                else if(dragSlot.LayoutType == OWLayoutType.OutsiderSlot)
                {
                    // An outsider dropped on a member slot tries to join the party at that
                    // position.
                    successfulTrade = _extraUIHandler.TryMoveOutsiderToMembers(dragSlot.UISlotID, targetSlot.UISlotID);
                }

                if(successfulTrade)
                    _soundManager.PlayOneshotSound(_soundManager.swapCharacters);

                _extraUIHandler.TryUpdateCharacterMenuUI();
                break;
            case OWLayoutType.OutsiderSlot:
                successfulTrade = false;
                if(dragSlot.LayoutType == OWLayoutType.ExchangeMemberSlot)
                {
                    successfulTrade = _extraUIHandler.TryMoveMemberToOutsiders(dragSlot.UISlotID);
                }
                if(successfulTrade)
                    _soundManager.PlayOneshotSound(_soundManager.swapCharacters);

                _extraUIHandler.TryUpdateCharacterMenuUI();
                break;
        }
    }

    /// <summary>
    /// Handles drops onto the empty areas of the loot or outsider lists. The sender is an
    /// ExtraDropHandler rather than a layout, so its dropType decides the case. Only inventory
    /// items and party members can be dropped there.
    /// </summary>
    private void HandleUIExtraDrop(object? sender, object? args)
    {
        ExtraDropHandler targetSlot = (ExtraDropHandler)sender;
        DraggableOWLayout dragSlot = (DraggableOWLayout)args;
        bool successfulTrade = false;
        switch(targetSlot.dropType)
        {
            //onlyItems
            case OWLayoutType.LootSlot:
                successfulTrade = false;
                if(dragSlot.LayoutType == OWLayoutType.ExchangeItemSlot)
                {
                    //Dragging item to empty loot slot, same functionality as before
                    successfulTrade = _extraUIHandler.MoveInventoryToLoot(dragSlot.UISlotID);
                }

                if(successfulTrade)
                    _soundManager.PlayOneshotSound(_soundManager.swapItems);
            
                _extraUIHandler.TryUpdateItemMenuUI();
                break;

            //onlyCharacters
            case OWLayoutType.OutsiderSlot:
                successfulTrade = false;
                if(dragSlot.LayoutType == OWLayoutType.ExchangeMemberSlot)
                {
                    //Dragging character to empty outsiders slot, same functionality as before
                    successfulTrade = _extraUIHandler.TryMoveMemberToOutsiders(dragSlot.UISlotID);
                }
                if(successfulTrade)
                    _soundManager.PlayOneshotSound(_soundManager.swapCharacters);

                _extraUIHandler.TryUpdateCharacterMenuUI();
                break;
        } 
    }

    /// <summary>
    /// Handles a layout dragged out of its menu. Only inventory items and characters can be
    /// discarded. It checks the slot still holds something, then posts a confirmation; the main
    /// character and the last party member get an information dialog instead.
    /// </summary>
    private void DitchDraggable(object? sender, object? args)
    {
        DraggableOWLayout dragSlot = (DraggableOWLayout)args;

        // Any other layout type dropped outside is ignored silently.
        if(dragSlot.LayoutType != OWLayoutType.ItemSlot && dragSlot.LayoutType != OWLayoutType.Character)
            return;

        PlayerInGameData playerData = _informationHolder.Run.playerData;
        ConfirmDialogReference dialogueRef;

        if(dragSlot.LayoutType == OWLayoutType.ItemSlot)
        {
            IMinimalItemInfo item = playerData.GetItem(dragSlot.UISlotID);

            if(item == null)
                return;
            
            _soundManager.PlayOneshotSound(_soundManager.uiSelect);
            dialogueRef = new(
                $"Are you sure you want to discard {item.Item.wearableName}?", "Yes", "No", item.Item.wearableImage, "");
        }
        else
        {
            IMinimalCharacterInfo character = playerData.GetCharacter(dragSlot.UISlotID);
            
            if(character == null)
                return;
            
            _soundManager.PlayOneshotSound(_soundManager.uiSelect);
            // The main character can never be kicked; the dialog only informs, and no removal
            // coroutine is started.
            if(character.IsMainCharacter)
            {
                dialogueRef = new(
                    $"You cannot kick {character.Character.characterName}!", "Resign", "", character.Character.characterSprite, "");
                
                NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogueRef);
                if(dialogueRef.result != DialogResult.Abort)
                    StartCoroutine(WaitForConfirmation(dialogueRef));
                return;
            }
            else if(character.IsInParty && playerData.CharactersInPartyCount <= 1)
            {
                dialogueRef = new(
                    $"You cannot kick the last character in your party!", "Back", "", character.Character.characterSprite, "");

                NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogueRef);
                if(dialogueRef.result != DialogResult.Abort)
                    StartCoroutine(WaitForConfirmation(dialogueRef));
                return;
            }
            else
            {
                dialogueRef = new(
                    $"Are you sure you want to kick {character.Character.characterName}?", "Yes", "No", character.Character.characterSprite, "");
            }
        }
        
        NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogueRef);
        // A posted dialog reporting Abort starts no coroutine, so nothing is removed.
        if(dialogueRef.result != DialogResult.Abort)
            StartCoroutine(DitchDraggableOnConfirmation(dialogueRef, dragSlot));
    }

    /// <summary>
    /// Waits for the player's answer and acts only on Confirm. Confirming an item counts one
    /// discard and removes it. Confirming a character increments the abandoned-members counter,
    /// removes the character, and plays their death sound after a delay.
    /// </summary>
    private IEnumerator DitchDraggableOnConfirmation(ConfirmDialogReference dialogReference, DraggableOWLayout dragSlot)
    {
        while(dialogReference.result == DialogResult.Wait)
        {
            yield return null;
        }

        if(dialogReference.result == DialogResult.Confirm)
        {
            if(dragSlot.LayoutType == OWLayoutType.ItemSlot)
            {
                // The discard counter is bumped before the removal call, whether or not
                // TryRemoveItem succeeds.
                _informationHolder.Run.inGameData.DiscardItems(1);
                _informationHolder.Run.playerData.TryRemoveItem(dragSlot.UISlotID);
                _soundManager.PlayOneshotSound(_soundManager.ditchItem);

                _mainUIHandler.TryUpdateUI();
            }
            else if(dragSlot.LayoutType == OWLayoutType.Character)
            {
                //Character dragged, kill it :(
                int newValue = _informationHolder.Run.inGameData.GetIntData(DataUtils.abandonedMembersVar) + 1;
                _informationHolder.Run.inGameData.SetIntData(DataUtils.abandonedMembersVar, newValue);
                CharacterInGameData chosenCharacter = _informationHolder.Run.playerData.TryRemoveCharacter(dragSlot.UISlotID);
                _soundManager.PlayOneshotSound(_soundManager.ditchCharacter);

                _mainUIHandler.TryUpdateUI();
                // The UI is refreshed at once, and the death sound follows after the configured
                // delay so the two sounds do not overlap.
                yield return new WaitForSeconds(Utils.ditchCharacterDelay);

                _soundManager.PlayOneshotSound(chosenCharacter.Character.deathSound);
            }
        }
    }

    public void StartOccupiedLock(object? sender, object? args)
    {
        // Both lock callbacks just forward to the run; the notifications let room items mark the
        // run as occupied and free it again.
        _informationHolder.Run.StartOccupiedLock();
    }

    public void EndOccupiedLock(object? sender, object? args)
    {
        _informationHolder.Run.EndOccupiedLock();
    }

    /// <summary>
    /// Starts enemy combat for the bundle ID carried in an IntegerReference; requests before the
    /// overworld has finished loading are dropped.
    /// </summary>
    public void EnterEnemyCombat(object? sender, object? args)
    {
        if(!_overworldInitialized)
            return;
        
        int combatBundleID = (args as IntegerReference).value;
        StartCoroutine(HandlePreEnemyCombat(combatBundleID));
    }

    /// <summary>
    /// Prepares and enters an enemy combat. It locks the current room, plays any pre-combat
    /// dialogue and waits for it to end, then disables escape and saves. It sets the loading type
    /// to Combat so the overworld's next Awake takes the after-combat path, and fills the shared
    /// combat data before loading the combat scene without the VS screen.
    /// </summary>
    public IEnumerator HandlePreEnemyCombat(int enemyBundleID)
    {
        RunDataSO run = _informationHolder.Run;

        BaseRoomHandler currentRoomHandler = run.GetCurrentRoomInstance();
        if(currentRoomHandler != null)
        {
            currentRoomHandler.LockRoom();
        }

        //play pretext dialogue, if there is
        EnemyCombatBundle chosenEnemyBundle = run.CurrentZoneData.GetEnemyCombatBundle(enemyBundleID);
        // An empty dialogue reference means the bundle has no pre-combat dialogue.
        if(chosenEnemyBundle.PreCombatDialogueReference != "")
        {
            StartDialog(chosenEnemyBundle.PreCombatDialogueReference);
            // Polls _inDialogue, which EndDialog clears; if the conversation failed to start, the
            // flag is already false and the loop ends at once.
            while (_inDialogue)
            {
                yield return null;
            }
        }
        
        // Escape input is turned off before the save so the pause menu cannot open during the
        // transition.
        _inputManager.SetEscapeToggle(false);
        //overworld progress save game

        SaveGameProgress();

        run.zoneLoadingType = ZoneLoadingType.Combat;
        ZoneDataBaseSO zoneDatabase = _informationHolder.Run.CurrentZoneDB;

        OverworldCombatSharedDataSO combatData = _informationHolder.CombatData;
        combatData.playerCurrency = run.playerData.PlayerCurrency;
        // Stores this scene's name in the combat data along with the zone's combat ambience and
        // environment.
        combatData.owSceneName = SceneManager.GetActiveScene().name;
        combatData.combatAmbienceType = zoneDatabase.CombatAmbience;
        combatData.combatEnvironmentPrefabName = zoneDatabase.CombatEnvironment;
        combatData.enemyBundle = chosenEnemyBundle;
        // The party passed to combat is the current party, which the VS screen reads when loading
        // a boss fight.
        combatData.CharactersData = run.playerData.CharactersInParty;
        
        combatData.SetUpRunDataForCombat(false);

        yield return LoadCombatScene(false);
    }

    public void EnterBossCombat(object? sender, object? args)
    {
        if(!_overworldInitialized)
            return;
        
        int bossBundleID = (args as IntegerReference).value;
        StartCoroutine(HandlePreBossCombat(bossBundleID));
    }

    /// <summary>
    /// Mirrors HandlePreEnemyCombat, but takes the bundle from the boss list and loads combat with
    /// the VS screen enabled.
    /// </summary>
    public IEnumerator HandlePreBossCombat(int bossBundleID)
    {
        RunDataSO run = _informationHolder.Run;

        BaseRoomHandler currentRoomHandler = run.GetCurrentRoomInstance();
        if(currentRoomHandler != null)
        {
            currentRoomHandler.LockRoom();
        }

        //play pretext dialogue, if there is
        EnemyCombatBundle chosenBossBundle = run.CurrentZoneData.GetBossCombatBundle(bossBundleID);
        if(chosenBossBundle.PreCombatDialogueReference != "")
        {
            StartDialog(chosenBossBundle.PreCombatDialogueReference);
            while (_inDialogue)
            {
                yield return null;
            }
        }

        _inputManager.SetEscapeToggle(false);
        //overworld progress save game

        SaveGameProgress();

        run.zoneLoadingType = ZoneLoadingType.Combat;
        ZoneDataBaseSO zoneDatabase = _informationHolder.Run.CurrentZoneDB;

        OverworldCombatSharedDataSO combatData = _informationHolder.CombatData;
        combatData.playerCurrency = run.playerData.PlayerCurrency;
        combatData.owSceneName = SceneManager.GetActiveScene().name;
        combatData.combatAmbienceType = zoneDatabase.CombatAmbience;
        combatData.combatEnvironmentPrefabName = zoneDatabase.CombatEnvironment;
        combatData.enemyBundle = chosenBossBundle;
        combatData.CharactersData = run.playerData.CharactersInParty;

        combatData.SetUpRunDataForCombat(false);

        yield return LoadCombatScene(true);
    }

    /// <summary>
    /// Loads the combat scene in the background while it pauses the overworld music and processes
    /// the enemy bundle's roar. For bosses it plays the VS animation first. Activation waits for
    /// the fade to black and for the load to reach 0.9, and pause audio is reset and all tweens
    /// killed right before activation.
    /// </summary>
    public IEnumerator LoadCombatScene(bool activateVsScreen)
    {
        OverworldCombatSharedDataSO combatData = _informationHolder.CombatData;

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(_combatSceneName);
        asyncLoad.allowSceneActivation = false;

        _soundManager.PauseOverworldMusic(true);
        _soundManager.ProcessRoar(combatData.enemyBundle.RoarReference);
        
        if(activateVsScreen)
        {
            _bossVSHandler.SetInformation(combatData.CharactersData);
            // The VS animation runs to completion before the fade begins, and the scene keeps
            // loading in the background meanwhile.
            yield return _bossVSHandler.PlayBossAnimation(combatData.enemyBundle.BossType);
        }

        _fadeSystem.FadeInBlackScreen();

        while(_fadeSystem.IsBlackScreenInTransition)
            yield return null;

        while(asyncLoad.progress < 0.9f)
            yield return null;

        _soundManager.SetPauseData(false, false, false);
        DOTween.KillAll(false);
        asyncLoad.allowSceneActivation = true;
    }

    #region Shop Functions

    /// <summary>
    /// The spend sound plays before the purchase call, whatever the run's BuyShopItem does.
    /// </summary>
    public void BuyShopItem(object? sender, object? args)
    {
        _soundManager.PlayOneshotSound(_soundManager.moneySpend);

        // Args must be a ShopDataNtf carrying the shop ID and slot.
        ShopDataNtf shopData = (ShopDataNtf)args;
        _informationHolder.Run.BuyShopItem(shopData.shopID, shopData.shopSlot);
    }

    public void OpenShop(object? sender, object? args)
    {
        int shopID = (args as IntegerReference).value;
        _mainUIHandler.OpenMenu(OverworldMainUIType.Shop, shopID);
    }

    public void BuyFoolCharacter(object? sender, object? args)
    {
        ShopDataNtf shopData = (ShopDataNtf)args;

        // A null result leaves the character sound empty, so only the generic purchase sound
        // plays.
        var boughtCharacter = _informationHolder.Run.BuyFoolCharacter(
                                                    shopData.shopID, shopData.shopSlot);

        string characterSound = boughtCharacter != null ? boughtCharacter.dxSound : "";
        StartCoroutine(PlayFoolsSounds(characterSound));
    }

    /// <summary>
    /// Plays the generic fools purchase sound, waits the configured delay, then plays the bought
    /// character's own sound when one was given.
    /// </summary>
    private IEnumerator PlayFoolsSounds(string charactersound)
    {
        _soundManager.PlayOneshotSound(_soundManager.foolsBought);
        
        yield return new WaitForSeconds(Utils.foolsSoundDelay);

        if(charactersound != "")
            _soundManager.PlayOneshotSound(charactersound);
    }

    public void OpenFools(object? sender, object? args)
    {
        int shopID = (args as IntegerReference).value;
        _mainUIHandler.OpenMenu(OverworldMainUIType.Fools, shopID);
    }

    public void RankUpCharacter(object? sender, object? args)
    {
        _soundManager.PlayOneshotSound(_soundManager.moneySpend);
        _soundManager.PlayOneshotSound(_soundManager.rankUp);

        RankUpDataNtf rankData = (RankUpDataNtf)args;
        _informationHolder.Run.playerData.RankUpCharacter(rankData.characterSlot, rankData.price);
    }

    public void OpenRankMenu(object? sender, object? args)
    {
        // The rank-up menu is opened with a fixed ID of 0.
        _mainUIHandler.OpenMenu(OverworldMainUIType.RankUp, 0);
    }

    /// <summary>
    /// Opens a prize chest from an IntegerReference ID. It shows what was obtained and whether it
    /// fits, then stores the prize or opens the item exchange with just that prize. If the dialog
    /// reports Abort, the sending room item is re-enabled so it can be opened again.
    /// </summary>
    public void TryOpenPrizeChest(object? sender, object? args)
    {
        int prizeID = (args as IntegerReference).value;

        PrizeContentData chestData = _informationHolder.Run.CurrentZoneData.GetPrizeData(prizeID);

        // Both null and a default-valued entry count as a missing chest, and nothing happens.
        if(chestData == null || chestData.Equals(default(PrizeContentData)))
            return; //failsafe for non-instantiated boxes
        
        bool hasSpace = _informationHolder.Run.playerData.HasItemSpace;

        StringBuilder dialogText = new StringBuilder($"You have obtained\n {chestData.prize.wearableName}!");
        if(!hasSpace)
            dialogText.Append("\n ...but you don't have space.");

        ConfirmDialogReference dialogReference = new(
            dialogText.ToString() , "Continue", "", chestData.prize.wearableImage, chestData.prize.description);
        
        NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

        if(dialogReference.result != DialogResult.Abort)
        {
            _soundManager.PlayOneshotSound(_soundManager.itemGet);

            // With space, the prize is stored right away and the coroutine only waits for the
            // dialog. Without space, the exchange menu opens after the dialog is answered, and
            // nothing is stored until then.
            if(hasSpace)
            {
                _informationHolder.Run.GetPrizeItem(prizeID);
                StartCoroutine(WaitForConfirmation(dialogReference));
            }
            else
            {
                StartCoroutine(OpenExchangeItemsOnConfirmation(dialogReference, new BaseWearableSO[]{chestData.prize}));
            }
        }
        else
        {
            BaseRoomItem iboxSender = (BaseRoomItem)sender;
            
            if(iboxSender != null)
                iboxSender.EnableItem();
        }
    }

    /// <summary>
    /// Opens a money chest the same way as a prize chest; the money is granted as soon as the
    /// dialog is accepted, and an Abort re-enables the sending item.
    /// </summary>
    public void TryOpenMoneyChest(object? sender, object? args)
    {
        int moneyID = (args as IntegerReference).value;

        MoneyChestContentData chestData = _informationHolder.Run.CurrentZoneData.GetMoneyChestData(moneyID);
        
        string dialogText = string.Format("You have obtained\n {0} coins!", chestData.money);
        // The coin sprite is chosen from the amount in the chest.
        Sprite coinSprite = _spritesDB.GetCoinSprite(chestData.money);
        ConfirmDialogReference dialogReference = new(
            dialogText, "Continue", "", coinSprite, "");
        
        NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

        if(dialogReference.result != DialogResult.Abort)
        {
            _soundManager.PlayOneshotSound(_soundManager.moneySpend);
            
            _informationHolder.Run.GetPrizeMoney(moneyID);
            StartCoroutine(WaitForConfirmation(dialogReference));
        }
        else{
            BaseRoomItem mboxSender = (BaseRoomItem)sender;
            
            if(mboxSender != null)
                mboxSender.EnableItem();
        }
    }

    /// <summary>
    /// Only waits until the dialog leaves the Wait state and then ends, with no follow-up action.
    /// </summary>
    private IEnumerator WaitForConfirmation(ConfirmDialogReference dialogReference)
    {
        while(dialogReference.result == DialogResult.Wait)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Opens the exchange menu once the dialog is answered, whatever the answer was, because only
    /// Wait is checked.
    /// </summary>
    private IEnumerator OpenExchangeItemsOnConfirmation(ConfirmDialogReference dialogReference, BaseWearableSO[] loot)
    {
        while(dialogReference.result == DialogResult.Wait)
        {
            yield return null;
        }
        _extraUIHandler.OpenItemExchangeMenu(loot);
    }

    private void SaveGameProgress()
    {
        SaveManager.FullSaveGameData(_informationHolder.Game);
    }
    #endregion Shop Functions

    #region Dialogue Methods
    /// <summary>
    /// Registers the save, unlock and load-next-scene commands with a Yarn DialogueRunner, along
    /// with a zero-argument function that returns the number of completed achievements. A null
    /// runner registers nothing.
    /// </summary>
    public void InitializeDialogueFunctions(Yarn.Unity.DialogueRunner dialogueRunner)
    {
        if(dialogueRunner == null)
            return;
        
        dialogueRunner.AddCommandHandler(DataUtils.saveProgressCommand, SaveProgressByDialogue);
        dialogueRunner.AddCommandHandler(DataUtils.UnlockContentCommand, UnlockContentByDialogue);
        dialogueRunner.AddCommandHandler(DataUtils.LoadNextProperSceneCommand, LoadProperRunDialogue);

        dialogueRunner.AddFunction(DataUtils.achievementUnlockedFunction, 0, (parameters) =>
        {
            return _informationHolder.UnlockableManager.CompletedAchievementsCount;
        });
    }

    /// <summary>
    /// The command's arguments are ignored; it always performs a full save.
    /// </summary>
    public void SaveProgressByDialogue(string[] info)
    {
        SaveGameProgress();
    }

    public void UnlockContentByDialogue(string[] info)
    {
        // The first argument must match an UnlockableID name; if it does not parse, the command
        // does nothing.
        if(System.Enum.TryParse(info[0], out UnlockableID unlockable))
        {
            _informationHolder.UnlockableManager.TryUnlockContentFromID(unlockable);
        }
    }

    /// <summary>
    /// Ends the tutorial: it records the first-tutorial state as true, deletes any run save, and
    /// loads the main menu.
    /// </summary>
    public void LoadProperRunDialogue(string[] info)
    {
        SaveManager.SaveFirstTutorialState(true);
        SaveManager.DeleteRunSaveData(); //Failsafe

        StartCoroutine(LoadProperRun());
    }

    /// <summary>
    /// Uses the same held-activation load as the other exits, but does not reset pause audio or
    /// kill tweens before activating.
    /// </summary>
    public IEnumerator LoadProperRun()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(_mainMenuSceneName);
        asyncLoad.allowSceneActivation = false;

        _fadeSystem.FadeInBlackScreen();

        while(_fadeSystem.IsBlackScreenInTransition)
            yield return null;

        while(asyncLoad.progress < 0.9f)
            yield return null;

        asyncLoad.allowSceneActivation = true;
    }
    #endregion Dialogue Methods

    private void FullSaveProgress(object? sender, object? args)
    {
        SaveManager.FullSaveGameData(_informationHolder.Game);
    }
    #endregion Notifications

    #region Overlays
    private void OnSteamOverlayActive(object? sender, object? args)
    {
        // The null-conditional call skips opening the pause menu when no pause handler is
        // assigned.
        _pauseHandler?.OpenPauseMenu();
    }

    /// <summary>
    /// Each overlay callback ignores args that are not a BooleanReference, and otherwise records
    /// its own flag and resends all three flags together.
    /// </summary>
    private void OnPauseTriggered(object? sender, object? args)
    {
        BooleanReference openP = args as BooleanReference;
        
        if(openP == null)
            return;
        
        _pauseMenuIsOpen = openP.value;
        _soundManager.SetPauseData(_pauseMenuIsOpen, _dialogueIsOpen, _settingsMenuIsOpen);
    }

    private void OnDialogueTriggered(object? sender, object? args)
    {
        BooleanReference openP = args as BooleanReference;
        
        if(openP == null)
            return;
        
        _dialogueIsOpen = openP.value;
        _soundManager.SetPauseData(_pauseMenuIsOpen, _dialogueIsOpen, _settingsMenuIsOpen);
    }
    
    private void OnSettingsTriggered(object? sender, object? args)
    {
        BooleanReference openP = args as BooleanReference;
        
        if(openP == null)
            return;
        
        _settingsMenuIsOpen = openP.value;
        _soundManager.SetPauseData(_pauseMenuIsOpen, _dialogueIsOpen, _settingsMenuIsOpen);
    }
    #endregion Overlays
}
