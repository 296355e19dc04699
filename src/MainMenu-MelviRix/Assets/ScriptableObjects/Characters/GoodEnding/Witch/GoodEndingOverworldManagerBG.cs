/*
 * Runs the overworld scene of a good-ending run. Awake reads the run's zone loading type from the
 * shared information holder and starts one of three load coroutines: a fresh zone with an opening
 * conversation, a plain resume, or a return from combat with loot handling. It then resets that
 * type to MainMenu. After loading, the scene is driven by the notification observers registered in
 * InitializeNotifications, which change run and player data and refresh UI and sound. Shared flags
 * such as _inDialogue, _combatLootingHasFinished and _extraItemMenuIsOpen let coroutines poll
 * until a conversation, a loot presentation or an item exchange is done. Every scene change loads
 * asynchronously with activation held back until the black-screen fade and the load both finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using Yarn;
using Yarn.Unity;
using FMODUnity;

/// <summary>
/// Passed as itself to _dialogueHandler.DataInitialization as the IDialogueManagerData.
/// InitializeDialogueFunctions registers its Yarn commands and function on a given runner.
/// </summary>
public class GoodEndingOverworldManagerBG : MonoBehaviour, IDialogueManagerData
{
    #region Serialized Fields
    [Header("Scene names")]
    [SerializeField] private string _mainMenuSceneName = "";
    /// <summary>
    /// Scene loaded by LoadCombatScene for both enemy and boss fights.
    /// </summary>
    [SerializeField] private string _combatSceneName = "";

    [Header("Input")]
    [SerializeField] private OverworldInputManager _inputManager;

    [Header("Dialogue data")]
    [SerializeField] private DialogueSO _startDialog;

    [Header("Data bases")]
    [SerializeField] private SpritesDataBaseSO _spritesDB;

    [Header("Information Holder")]
    [SerializeField] private GameInformationHolder _informationHolder;

    [Header("Sound")]
    [SerializeField] private AudioControllerSO _soundManager;

    [Header("Zanguango Data")]
    [SerializeField] private int _timesIncrease = 3;
    [SerializeField] private float _amountIncrease = 0.33f;
    [SerializeField] private float _amountDecrease = 0.5f;

    [Header("Overworld Visuals")]
    [SerializeField] private OverworldCharactersManager _characterVisuals;

    [Header("UI Handlers")]
    [SerializeField] private OverworldUIHandler _overworldUIHandler;
    [SerializeField] private OverworldMainUIHandler _mainUIHandler;
    [SerializeField] private OverworldExtraUIHandler _extraUIHandler;
    [SerializeField] private OverworldLootUIHandler _lootUIHandler;
    [SerializeField] private ConfirmDialogHandler _confirmDialogHandler;
    [SerializeField] private DragPointerUIHandler _dragPointerHandler;
    [SerializeField] private BossVSHandler _bossVSHandler;
    [SerializeField] private PauseUIHandler _pauseHandler;

    [Header("Dialogue")]
    [SerializeField] private DialogueHandler _dialogueHandler;

    [Header("Fade")]
    [SerializeField] private BlackScreenHandler _fadeSystem;
    #endregion

    #region Privates
    /// <summary>
    /// Combat notifications are ignored until this is true. It is set by GenerateZoneWorld, by
    /// LoadOverworld(true) and by LoadAfterCombat after loot ends, but not by LoadOverworld(false).
    /// </summary>
    private bool _overworldInitialized;
    /// <summary>
    /// Instance of the zone's environment prefab, created during loading. CardTransitioning uses it
    /// to move the world between rooms and reads its WorldMoveTime.
    /// </summary>
    private OverworldEnvironmentTransitionHandler _OwEnvHandler;
    /// <summary>
    /// Polled by LoadAfterCombat and set to true by ProcessCombatLoot as its last step.
    /// </summary>
    private bool _combatLootingHasFinished;
    /// <summary>
    /// Set just before ProcessCombatLoot opens the exchange menu and cleared by
    /// FinishExchangeItems, which lets the loot coroutine finish. The prize-chest exchange path
    /// does not set it.
    /// </summary>
    private bool _extraItemMenuIsOpen;
    /// <summary>
    /// Counts room transitions made since this scene instance loaded, and decides whether the music
    /// parameter rises or falls.
    /// </summary>
    private int _roomsPassed;
    /// <summary>
    /// Makes ChangeZone act only once. It is not cleared here, because the scene is replaced
    /// afterwards.
    /// </summary>
    private bool _zoneBeingLoaded;
    // Dialogue control vars
    private bool _inDialogue;
    // States vars
    private bool _pauseMenuIsOpen;
    /// <summary>
    /// Both menu flags are passed to SetPauseData every time either one changes, so one observer
    /// does not wipe out the state kept by the other.
    /// </summary>
    private bool _settingsMenuIsOpen;
    #endregion

    #region Awake & Init
    /// <summary>
    /// Entry point for every load of this scene. It bails to the main menu before registering any
    /// observers if the run is missing.
    /// </summary>
    private void Awake()
    {
        RunDataSO runData = _informationHolder.Run;
        // The Equals(null) test also treats an object that only compares equal to null, as a
        // destroyed Unity object does, as missing.
        if (runData == null || runData.Equals(null))
        {
            SceneManager.LoadScene(_mainMenuSceneName);
            return;
        }
        // Observers are registered before any loader starts, because StartCoroutine runs each
        // loader synchronously up to its first yield.
        InitializeNotifications();

        // Any loading type other than these three starts no loader, so the scene stays as it is,
        // still covered by the black screen.
        switch (runData.zoneLoadingType)
        {
            case ZoneLoadingType.ZoneStart:
            {
                StartCoroutine(GenerateZoneWorld());
                break;
            }
            case ZoneLoadingType.MainMenu:
            {
                StartCoroutine(LoadOverworld(true));
                break;
            }
            case ZoneLoadingType.Combat:
            {
                StartCoroutine(LoadAfterCombat());
                break;
            }
        }

        // Cleared only after the loader has been started. A later load that nobody marked
        // (ChangeZone marks ZoneStart, combat marks Combat) therefore takes the resume path.
        runData.zoneLoadingType = ZoneLoadingType.MainMenu;
    }
    #endregion

    #region Auxiliar
    /// <summary>
    /// Takes the first unsolved card from each zone pile and drops duplicates. If any pile returns
    /// null, no cards are shown at all. Example: piles returning X, X, Y show [X, Y]; if the second
    /// pile returns null, the loop stops and nothing is sent.
    /// </summary>
    private void SetUpPileData(bool playSound)
    {
        Pile[] zonePiles = _informationHolder.Run.CurrentZoneData.ZonePiles;

        List<Card> nextCards = new List<Card>();
        bool noCardThere = false;
        foreach (Pile pile in zonePiles)
        {
            Card card = pile.GetFirstUnsolvedCard();
            if (card == null)
            {
                noCardThere = true;
                // Piles after the empty one are never queried.
                break;
            }

            if (!nextCards.Contains(card))
            {
                nextCards.Add(card);
            }
        }

        if (!noCardThere)
        {
            _overworldUIHandler.SetCards(nextCards.ToArray(), playSound);
        }
    }
    #endregion

    #region Load Overworld
    /// <summary>
    /// Fresh-zone path. It resets the zone data, builds the environment, UI, dialogue and audio
    /// from the current zone database, then runs the opening conversation, and only lifts the black
    /// screen once that conversation ends.
    /// </summary>
    private IEnumerator GenerateZoneWorld()
    {
        RunDataSO runData = _informationHolder.Run;
        // Runs before CurrentZoneDB and CurrentZoneData are read, so everything below works on the
        // reset zone.
        runData.ResetZoneData();

        ZoneDataBaseSO zoneDB = runData.CurrentZoneDB;
        OverworldEnvironmentTransitionHandler owEnvPrefab =
            zoneDB.GetOverworldEnvironmentPrefab();
        // The environment is positioned around _characterVisuals and gets new props before any
        // room is moved to.
        _OwEnvHandler = Instantiate(owEnvPrefab);
        _OwEnvHandler.InitializeExtraData(_informationHolder.Game);
        _OwEnvHandler.SetCharacterManagerPosition(_characterVisuals);
        _OwEnvHandler.PrepareNewProps();

        _mainUIHandler.InitializeMenuData(runData.CurrentZoneData, runData.playerData,
            zoneDB.MaxLevelUpRank);
        _extraUIHandler.InitializeMenuData(runData.playerData);
        _dialogueHandler.DataInitialization(this, _informationHolder.Game, runData,
            runData.playerData, runData.inGameData);
        _overworldUIHandler.Initialize(false, runData.GetNextZoneType());

        SetUpPileData(false);

        _overworldUIHandler.UpdatePlayerCurrency(runData.playerData.PlayerCurrency);
        _characterVisuals.InitializeManager(zoneDB.ZoneName);
        // Null sender and args are fine, because the handler reads the party only from run data.
        UpdateCharacterVisuals(null, null);

        BaseRoomHandler roomInstance = runData.GetCurrentRoomInstance();
        // The zone's rest ambience and state None apply when there is no current room. A room with
        // its own ambience overrides only the ambience.
        AmbienceType roomAmbience = zoneDB.RestAmbience;
        OverworldRoomState roomState = OverworldRoomState.None;
        if(roomInstance != null)
        {
            if(roomInstance.HasRoomAmbience)
            {
                roomAmbience = roomInstance.AmbienceType;
            }
            roomState = roomInstance.GetRoomState;
        }

        // The Force setters are used here, whereas LoadAfterCombat uses TrySetAmbienceState and
        // TrySetOverworldMusicTrack.
        _soundManager.ForceSetAmbience(roomAmbience);
        _soundManager.ForceSetOverworldMusicTrack(zoneDB.OverworldMusicEvent);
        _soundManager.SetOverworldMapState(roomState);

        _overworldInitialized = true;
        // Escape is enabled before the conversation, so the pause menu is reachable while the
        // screen is still black.
        _inputManager.SetEscapeToggle(true);

        // Waits one frame after setup before starting the opening conversation.
        yield return null;

        FirstDialogConversation();

        // _inDialogue is cleared by EndDialog.
        while (_inDialogue)
        {
            yield return null;
        }

        // The fade is awaited so that the coroutine ends only once the screen is visible.
        Tween fadeoutTween = _fadeSystem.FadeOutBlackScreen();
        yield return fadeoutTween.WaitForCompletion();
    }

    /// <summary>
    /// Rebuilds the scene from saved run data without resetting zone data. With manageEndLoading
    /// false, the caller takes over audio, the fade, the _overworldInitialized flag and escape
    /// input. It contains no waits, so it finishes within the step that starts it.
    /// </summary>
    private IEnumerator LoadOverworld(bool manageEndLoading)
    {
        RunDataSO runData = _informationHolder.Run;
        ZoneDataBaseSO zoneDB = runData.CurrentZoneDB;
        OverworldEnvironmentTransitionHandler owEnvPrefab =
            zoneDB.GetOverworldEnvironmentPrefab();
        _OwEnvHandler = Instantiate(owEnvPrefab);
        _OwEnvHandler.InitializeExtraData(_informationHolder.Game);
        _OwEnvHandler.SetCharacterManagerPosition(_characterVisuals);
        _OwEnvHandler.PrepareNewProps();

        _mainUIHandler.InitializeMenuData(runData.CurrentZoneData, runData.playerData,
            zoneDB.MaxLevelUpRank);
        _extraUIHandler.InitializeMenuData(runData.playerData);
        _dialogueHandler.DataInitialization(this, _informationHolder.Game, runData,
            runData.playerData, runData.inGameData);

        // Unlike GenerateZoneWorld, the current room is shown and the environment is placed at it.
        BaseRoomHandler roomInstance = runData.TryShowCurrentRoom();
        if(roomInstance != null)
        {
            _OwEnvHandler.SetCurrenRoomPosition(roomInstance.transform);
        }

        _overworldUIHandler.Initialize(false, runData.GetNextZoneType());

        // Portal cards are offered only when the current card is already solved.
        if (runData.IsCurrentCardSolved())
        {
            SetUpPileData(false);
        }

        _overworldUIHandler.UpdatePlayerCurrency(runData.playerData.PlayerCurrency);
        _characterVisuals.InitializeManager(zoneDB.ZoneName);
        UpdateCharacterVisuals(null, null);

        if (manageEndLoading)
        {
            AmbienceType roomAmbience = zoneDB.RestAmbience;
            OverworldRoomState roomState = OverworldRoomState.None;
            if (roomInstance != null)
            {
                if (roomInstance.HasRoomAmbience)
                {
                    roomAmbience = roomInstance.AmbienceType;
                }
                roomState = roomInstance.GetRoomState;
            }

            _soundManager.ForceSetAmbience(roomAmbience);
            _soundManager.ForceSetOverworldMusicTrack(zoneDB.OverworldMusicEvent);
            _soundManager.SetOverworldMapState(roomState);

            // The fade is not awaited here, because the coroutine ends right after it.
            _fadeSystem.FadeOutBlackScreen();
            _overworldInitialized = true;
            _inputManager.SetEscapeToggle(true);
        }

        yield break;
    }

    /// <summary>
    /// Return from combat. It starts loot handling first, marks the enemy bundle defeated and
    /// solves the current card, then rebuilds the overworld. Audio, input and the fade are held
    /// back until the loot flow reports it is finished.
    /// </summary>
    private IEnumerator LoadAfterCombat()
    {
        RunDataSO run = _informationHolder.Run;

        // Cleared before the loot coroutine starts, so the wait below cannot see a value left over
        // from earlier.
        _combatLootingHasFinished = false;
        StartCoroutine(ProcessCombatLoot());

        _informationHolder.CombatData.enemyBundle.DefeatBundle();
        // Runs before LoadOverworld, so that the IsCurrentCardSolved check there already counts
        // the won fight and can offer the portal cards.
        run.JustTrySolveCurrentCard(true, true);
        yield return LoadOverworld(false);

        while (!_combatLootingHasFinished)
        {
            yield return null;
        }
        // Reset once it has been consumed, so a later wait starts from false.
        _combatLootingHasFinished = false;

        ZoneDataBaseSO zone = run.CurrentZoneDB;
        BaseRoomHandler currentRoom = run.GetCurrentRoomInstance();
        AmbienceType roomAmbience = zone.RestAmbience;
        OverworldRoomState roomState = OverworldRoomState.None;
        if (currentRoom != null)
        {
            if (currentRoom.HasRoomAmbience)
            {
                roomAmbience = currentRoom.AmbienceType;
            }
            roomState = currentRoom.GetRoomState;
        }

        _soundManager.TrySetAmbienceState(roomAmbience);
        _soundManager.TrySetOverworldMusicTrack(zone.OverworldMusicEvent);
        _soundManager.SetOverworldMapState(roomState);

        _overworldInitialized = true;
        _inputManager.SetEscapeToggle(true);

        Tween fadeoutTween = _fadeSystem.FadeOutBlackScreen();
        yield return fadeoutTween.WaitForCompletion();
    }

    /// <summary>
    /// Shows the combat results, then stores the looted items. If the items held plus the items
    /// looted exceed MaxItems, a notice and the exchange menu are shown instead. Example: 5 held
    /// plus 3 looted with a maximum of 6 gives 8 &gt; 6, so the exchange opens; 5 plus 1 equals 6
    /// and is added directly.
    /// </summary>
    private IEnumerator ProcessCombatLoot()
    {
        _combatLootingHasFinished = false;
        RunDataSO run = _informationHolder.Run;
        CombatResultsInformation results = _informationHolder.SimplePostCombatProcess();

        // The loot UI gets null instead of an empty array when nothing was looted.
        CombatLootData[] lootInfo = results.lootedItemsInfo.Count > 0 ? results.lootedItemsInfo.ToArray() : null;
        yield return _lootUIHandler.PresentCombatLoot(results.casualtiesInfo.ToArray(), results.gainedCurrency,
            results.playerCurrency, lootInfo);

        int totalItemCount = run.playerData.PlayerItemCount + results.lootedItems.Count;

        if (totalItemCount > run.playerData.MaxItems)
        {
            string explanation = "You don't have enough space...";

            ConfirmDialogReference dialogReference = new ConfirmDialogReference(explanation, "Continue", "", null, "");
            // The result is checked right after posting. Abort means the dialog did not take the
            // request, so it is posted again every frame until it is accepted.
            NtfUtils.notifications.PostNotification(Tools.Utils.showConfirmDialogNtf, null, dialogReference);

            while (dialogReference.result == DialogResult.Abort)
            {
                yield return null;
                NtfUtils.notifications.PostNotification(Tools.Utils.showConfirmDialogNtf, null, dialogReference);
            }

            // Then waits for the player to close the dialog. The result does not matter, because
            // the exchange menu always follows.
            while (dialogReference.result == DialogResult.Wait)
            {
                yield return null;
            }

            _extraItemMenuIsOpen = true;
            _extraUIHandler.OpenItemExchangeMenu(results.lootedItems.ToArray());

            while (_extraItemMenuIsOpen)
            {
                yield return null;
            }
        }
        else
        {
            // Only the path with enough space adds items here. In the other path the exchange
            // menu's result is applied by FinishExchangeItems.
            foreach (BaseWearableSO item in results.lootedItems)
            {
                run.playerData.AddNewItem(item);
            }
        }

        _combatLootingHasFinished = true;
    }
    #endregion

    #region Notifications
    private void InitializeNotifications()
    {
        // Runs before any AddObserver call below, and before the UI handlers register their own
        // observers.
        NtfUtils.InitializeNotifications();
        // UIs
        _mainUIHandler.InitializeNotifications();
        _extraUIHandler.InitializeNotifications();
        _confirmDialogHandler.InitializeNotifications();
        _dragPointerHandler.InitializeNotifications();
        // Context zone
        NtfUtils.notifications.AddObserver(OpenRankMenu, Tools.Utils.openBonfireNtf);
        NtfUtils.notifications.AddObserver(TryOpenPrizeChest, Tools.Utils.openPrizeChestNtf);
        NtfUtils.notifications.AddObserver(TryOpenMoneyChest, Tools.Utils.openMoneyChestNtf);
        NtfUtils.notifications.AddObserver(OpenShop, Tools.Utils.openShopNtf);
        NtfUtils.notifications.AddObserver(OpenFools, Tools.Utils.openFoolsNtf);
        NtfUtils.notifications.AddObserver(EnterEnemyCombat, Tools.Utils.enemyCombatNtf);
        NtfUtils.notifications.AddObserver(EnterBossCombat, Tools.Utils.bossCombatNtf);
        NtfUtils.notifications.AddObserver(ChangeZone, Tools.Utils.changeZoneNtf);
        // Dialogue
        NtfUtils.notifications.AddObserver(StartDialog, Tools.Utils.startDialogNtf);
        NtfUtils.notifications.AddObserver(EndDialog, Tools.Utils.endDialogNtf);
        // MainUI
        NtfUtils.notifications.AddObserver(RankUpCharacter, Tools.Utils.rankUpNtf);
        NtfUtils.notifications.AddObserver(BuyFoolCharacter, Tools.Utils.buyFoolNtf);
        NtfUtils.notifications.AddObserver(BuyShopItem, Tools.Utils.buyShopItemNtf);
        NtfUtils.notifications.AddObserver(UnequipAllItems, Tools.Utils.unequipAllItemsNtf);
        // ExtraUI
        NtfUtils.notifications.AddObserver(FinishExchangeItems, Tools.Utils.exchangeItems);
        NtfUtils.notifications.AddObserver(FinishExchangeCharacters, Tools.Utils.exchangeCharacters);
        // Drag functions
        NtfUtils.notifications.AddObserver(HandleUIDrop, Tools.Utils.handleDropNtf);
        NtfUtils.notifications.AddObserver(DitchDraggable, Tools.Utils.ditchDraggableNtf);
        NtfUtils.notifications.AddObserver(HandleUIExtraDrop, Tools.Utils.handleExtraDropNtf);
        // Occupied and code locking
        NtfUtils.notifications.AddObserver(StartOccupiedLock, Tools.Utils.startOccupiedLockNtf);
        NtfUtils.notifications.AddObserver(EndOccupiedLock, Tools.Utils.endOccupiedLockNtf);
        // Bosch click
        NtfUtils.notifications.AddObserver(OnBoschClicked, Tools.Utils.boschClick);
        // Portal card select
        NtfUtils.notifications.AddObserver(OnPortalCardSelected, Tools.Utils.selectPortalCard);
        // Visuals update
        NtfUtils.notifications.AddObserver(UpdateCharacterVisuals, Tools.Utils.updateCharacterVisuals);
        NtfUtils.notifications.AddObserver(UpdateCurrencyUI, Tools.Utils.updateCurrencyUI);
        // Save observer
        NtfUtils.notifications.AddObserver(FullSaveProgress, Tools.Utils.saveGameNtf);
        // Steam Obs
        NtfUtils.notifications.AddObserver(OnSteamOverlayActive, Tools.Utils.steamOverlayNtf);
        // PauseStates
        NtfUtils.notifications.AddObserver(OnPauseTriggered, Tools.Utils.pauseTriggerNtf);
        NtfUtils.notifications.AddObserver(OnSettingsTriggered, Tools.Utils.settingsTriggerNtf);
    }
    #endregion

    #region Context Zone Actions
    /// <summary>
    /// Observer for changing zone. It advances the run to the next zone and reloads this same scene
    /// in ZoneStart mode, or goes to the main menu when no next zone exists. Only the first call
    /// has any effect.
    /// </summary>
    public void ChangeZone(object sender, object args)
    {
        if(_zoneBeingLoaded)
        {
            return;
        }
        _zoneBeingLoaded = true;
        _soundManager.ReleaseOverworldMusic();

        RunDataSO run = _informationHolder.Run;
        run.UpdateCurrentZone();
        // The main menu is the default; it is replaced by the active scene only when the advanced
        // zone exists.
        string nextSceneName = _mainMenuSceneName;
        if (run.DoesCurrentZoneExist)
        {
            // Setting this makes Awake in the reloaded scene take the GenerateZoneWorld path.
            _informationHolder.Run.zoneLoadingType = ZoneLoadingType.ZoneStart;

            _soundManager.TryStopAmbience();
            nextSceneName = SceneManager.GetActiveScene().name;
            _soundManager.PlayOneshotSound(_soundManager.changeZone);
        }

        StartCoroutine(LoadNextZone(nextSceneName));
    }

    /// <summary>
    /// Unity holds async progress at 0.9 while allowSceneActivation is false. The new scene is
    /// therefore switched in only once both the fade-in and the load have finished.
    /// </summary>
    private IEnumerator LoadNextZone(string nextSceneName)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(nextSceneName);
        asyncLoad.allowSceneActivation = false;

        _fadeSystem.FadeInBlackScreen();
        while (_fadeSystem.IsBlackScreenInTransition)
        {
            yield return null;
        }

        while (asyncLoad.progress < 0.9f)
        {
            yield return null;
        }

        // Pause audio state is cleared before leaving, so the next scene does not inherit a paused
        // mix.
        _soundManager.SetPauseData(false, false, false);
        // Passing false kills all tweens without completing them before activation.
        DOTween.KillAll(false);
        asyncLoad.allowSceneActivation = true;
    }

    /// <summary>
    /// Toggles the portal cards. If they are showing they are hidden; otherwise they are shown with
    /// sound, but only when the current card is solved.
    /// </summary>
    public void OnBoschClicked(object sender, object args)
    {
        RunDataSO runData = _informationHolder.Run;

        if (_overworldUIHandler.AreCardsShowing)
        {
            _overworldUIHandler.HideCards();
        }
        else if(runData.IsCurrentCardSolved())
        {
            SetUpPileData(true);
        }
    }

    /// <summary>
    /// args must be an IntegerReference (the cast throws otherwise). A null reference is ignored.
    /// The value indexes ZoneCards directly.
    /// </summary>
    public void OnPortalCardSelected(object sender, object args)
    {
        IntegerReference index = (IntegerReference)args;
        if (index == null)
        {
            return;
        }

        int cardIndex = index.value;
        Card goingCard = _informationHolder.Run.CurrentZoneData.ZoneCards[cardIndex];
        _overworldUIHandler.HideCards();
        StartCoroutine(CardTransitioning(goingCard));
    }

    /// <summary>
    /// Moves the party to another room. It locks both rooms, shows and records the new room, moves
    /// the environment and characters while ramping the music, then unlocks the new room, hides the
    /// old one and updates the cards and audio for the new room.
    /// </summary>
    private IEnumerator CardTransitioning(Card travelToCard)
    {
        RunDataSO run = _informationHolder.Run;
        ZoneDataBaseSO zoneDB = run.CurrentZoneDB;
        // The transition ambience plays while the world moves. The room's own ambience is set at
        // the end.
        _soundManager.TrySetAmbienceState(zoneDB.TransitionAmbience);

        BaseRoomHandler oldRoom = run.GetCurrentRoomInstance();
        if (oldRoom != null)
        {
            oldRoom.LockRoom();
        }

        BaseRoomHandler newRoom = run.GetRoomInstance(travelToCard.CardID);
        newRoom.PrepareRoom();
        // The new room stays locked until the movement is done.
        newRoom.LockRoom();

        newRoom.ShowRoom();
        // The new card is recorded together with whether its room is already physically solved.
        run.UpdateAndSolveCurrentCardID(travelToCard.CardID, newRoom.IsPhisicallySolved);

        _OwEnvHandler.SetNextRoomPosition(newRoom.transform);
        _characterVisuals.MoveCharacters(true);

        _soundManager.PlayOneshotSound(_soundManager.movingWhoosh);
        // Incremented before the sign is chosen, so the first transition uses count 1.
        _roomsPassed++;

        // With _timesIncrease 3, counts 1, 2 and 3 give +_amountIncrease and count 4 onward gives
        // -_amountDecrease.
        float amount = _roomsPassed <= _timesIncrease ? _amountIncrease : -_amountDecrease;
        // Runs alongside MoveWorld and lasts WorldMoveTime, so the music ramp and the world motion
        // end together.
        StartCoroutine(ProcessZanguangoMusic(amount, _OwEnvHandler.WorldMoveTime));

        yield return _OwEnvHandler.MoveWorld();
        _characterVisuals.MoveCharacters(false);

        newRoom.UnlockRoom();
        if (oldRoom != null)
        {
            oldRoom.HideRoom();
        }

        if (run.IsCurrentCardSolved())
        {
            SetUpPileData(false);
        }

        AmbienceType roomAmbience = newRoom.HasRoomAmbience ? newRoom.AmbienceType : zoneDB.RestAmbience;
        _soundManager.TrySetAmbienceState(roomAmbience);
        _soundManager.SetOverworldMapState(newRoom.GetRoomState);
    }

    /// <summary>
    /// Interpolates the music parameter from its current value to current plus increase, once per
    /// frame over time seconds, then writes the exact end value. Example: start 0.2, increase 0.33
    /// and time 1 give 0.365 at 0.5 s and end at 0.53. If time is 0 or less, the loop is skipped
    /// and only the end value is set.
    /// </summary>
    private IEnumerator ProcessZanguangoMusic(float increase, float time)
    {
        float startValue = _soundManager.GetZanguangoParameter();
        float endValue = startValue + increase;
        for (float counter = 0; counter < time; counter += Time.deltaTime)
        {
            float currValue = Mathf.Lerp(startValue, endValue, counter / time);
            _soundManager.TreatZanguangoParameter(currValue);
            yield return null;
        }
        _soundManager.TreatZanguangoParameter(endValue);
    }
    #endregion

    #region Dialogue Control
    public void StartDialog(string dialoguePath)
    {
        // _inDialogue takes the start result, so a conversation that fails to start does not block
        // coroutines waiting on it.
        _inDialogue = _dialogueHandler.TryStartConversation(dialoguePath);
    }

    /// <summary>
    /// Observer version. A talking entity without data leads to an empty path being passed to
    /// TryStartConversation.
    /// </summary>
    public void StartDialog(object sender, object args)
    {
        int entityID = (args as IntegerReference).value;
        TalkingEntityContentData entityData =
            _informationHolder.Run.CurrentZoneData.GetTalkingEntityData(entityID);
        string dialoguePath = entityData != null ? entityData.dialogue : "";
        _inDialogue = _dialogueHandler.TryStartConversation(dialoguePath);
    }

    /// <summary>
    /// At the end of any conversation, the current card is re-checked against its room's physical
    /// state and the cards are offered if it is now solved. Clearing _inDialogue then releases
    /// waiting coroutines.
    /// </summary>
    public void EndDialog(object sender, object args)
    {
        RunDataSO run = _informationHolder.Run;

        BaseRoomHandler roomInstance = run.GetCurrentRoomInstance();
        if (roomInstance != null)
        {
            run.JustTrySolveCurrentCard(false, roomInstance.IsPhisicallySolved);
            if (run.IsCurrentCardSolved())
            {
                SetUpPileData(false);
            }
        }

        _inDialogue = false;
    }

    public void FirstDialogConversation()
    {
        // Set before the conversation starts, because StartConversation does not report whether it
        // started.
        _inDialogue = true;
        _dialogueHandler.StartConversation(_startDialog.dialog, _startDialog.startNode);
    }
    #endregion

    #region MainUI related
    public void UnequipAllItems(object sender, object args)
    {
        // The fail sound plays when UnequipAllItems returns false.
        string soundRef = _informationHolder.Run.playerData.UnequipAllItems() ? _soundManager.unequipAllItems : _soundManager.uiFail;
        _soundManager.PlayOneshotSound(soundRef);
    }

    public void UpdateCharacterVisuals(object sender, object args)
    {
        RunDataSO runData = _informationHolder.Run;
        _characterVisuals.SetPartyCharacters(runData.playerData.CharactersInParty);
    }

    public void UpdateCurrencyUI(object sender, object args)
    {
        _overworldUIHandler.UpdatePlayerCurrency(_informationHolder.Run.playerData.PlayerCurrency);
    }
    #endregion

    #region ExtraUIHandler
    /// <summary>
    /// Commits the exchange menu's working lists to player data. Clearing the flag afterwards lets
    /// ProcessCombatLoot finish.
    /// </summary>
    public void FinishExchangeItems(object sender, object args)
    {
        ExchangeItemData[] lootList = _extraUIHandler.CurrentLootList.ToArray();
        ExchangeItemData[] inventoryList = _extraUIHandler.CurrentInventoryList;
        _informationHolder.Run.playerData.UpdateItemList(lootList, inventoryList);

        _extraUIHandler.CloseMenu();
        _extraItemMenuIsOpen = false;
    }

    /// <summary>
    /// Same commit step for characters. No coroutine waits on this menu, so no flag is cleared.
    /// </summary>
    public void FinishExchangeCharacters(object sender, object args)
    {
        ExchangeCharacterData[] outsidersList = _extraUIHandler.CurrentOutsidersList.ToArray();
        ExchangeCharacterData[] membersList = _extraUIHandler.CurrentPartyMembersList;
        _informationHolder.Run.ExchangeCharacters(outsidersList, membersList);

        _extraUIHandler.CloseMenu();
    }
    #endregion

    #region Drag functions
    /// <summary>
    /// sender is the layout dropped on and args is the layout being dragged; both casts throw for
    /// other types. Each case accepts only certain drag types. Sound plays only on success, while
    /// the matching UI refresh always runs, so a rejected drop is redrawn as it was.
    /// </summary>
    private void HandleUIDrop(object sender, object args)
    {
        DraggableOWLayout dropSlot = (DraggableOWLayout)sender;
        DraggableOWLayout dragSlot = (DraggableOWLayout)args;

        PlayerInGameData playerData = _informationHolder.Run.playerData;

        switch (dropSlot.LayoutType)
        {
            case OWLayoutType.PartySlot:
            {
                bool changeSucceded = false;
                if (dragSlot.LayoutType == OWLayoutType.Character ||
                    dragSlot.LayoutType == OWLayoutType.PartySlot)
                {
                    // A character dragged from the roster or from another party slot is placed
                    // into this party slot by its ItemID.
                    changeSucceded = playerData.SetCharacterPartySlot(dragSlot.ItemID, dropSlot.UISlotID);
                    if (changeSucceded)
                    {
                        _soundManager.PlayOneshotSound(_soundManager.charToParty);
                    }
                }

                _mainUIHandler.TryUpdateUI();
                break;
            }
            case OWLayoutType.ItemSlot:
            {
                bool changeSucceded = false;
                if (dragSlot.LayoutType == OWLayoutType.ItemSlot)
                {
                    changeSucceded = playerData.SetItemSlot(dragSlot.UISlotID, dropSlot.UISlotID);
                    if (changeSucceded)
                    {
                        _soundManager.PlayOneshotSound(_soundManager.swapItems);
                    }
                }

                if (dragSlot.LayoutType == OWLayoutType.Character)
                {
                    // Dropping a character onto an item slot detaches that character's item.
                    changeSucceded = playerData.TryDettachItemFromCharacter(dragSlot.ItemID);
                    if (changeSucceded)
                    {
                        _soundManager.PlayOneshotSound(_soundManager.removeItemFromChar);
                    }
                }

                _mainUIHandler.TryUpdateUI();
                break;
            }
            case OWLayoutType.PartyMemberSlot:
            {
                bool changeSucceded = false;
                if (dragSlot.LayoutType == OWLayoutType.PartySlot)
                {
                    // -1 takes the character out of the party.
                    changeSucceded = playerData.SetCharacterPartySlot(dragSlot.ItemID, -1);
                    if(changeSucceded)
                    {
                        _soundManager.PlayOneshotSound(_soundManager.removeCharFromParty);
                    }

                }
                else if (dragSlot.LayoutType == OWLayoutType.ItemSlot)
                {
                    changeSucceded = playerData.TryAttachItemToCharacter(dragSlot.UISlotID,
                        dropSlot.UISlotID);
                    if (changeSucceded)
                    {
                        _soundManager.PlayOneshotSound(_soundManager.itemToChar);
                    }
                }
                else if (dragSlot.LayoutType == OWLayoutType.Character)
                {
                    changeSucceded = playerData.SetCharacterSlot(dragSlot.ItemID, dropSlot.UISlotID);
                    if (changeSucceded)
                    {
                        _soundManager.PlayOneshotSound(_soundManager.swapCharacters);
                    }
                }

                _mainUIHandler.TryUpdateUI();
                break;
            }
            case OWLayoutType.ExchangeItemSlot:
            {
                bool changeSucceded = false;
                if (dragSlot.LayoutType == OWLayoutType.ExchangeItemSlot)
                {
                    // The exchange cases edit only _extraUIHandler's working lists. Player data
                    // changes when FinishExchangeItems or FinishExchangeCharacters runs.
                    changeSucceded = _extraUIHandler.SwapInventoryItems(dragSlot.UISlotID, dropSlot.UISlotID);
                }
                else if(dragSlot.LayoutType == OWLayoutType.LootSlot)
                {
                    changeSucceded = _extraUIHandler.MoveLootToInventory(dragSlot.UISlotID, dropSlot.UISlotID);
                }
                
                if(changeSucceded)
                {
                    _soundManager.PlayOneshotSound(_soundManager.swapItems);
                }
                _extraUIHandler.TryUpdateItemMenuUI();
                break;
            }
            case OWLayoutType.LootSlot:
            {
                bool changeSucceded = false;
                if (dragSlot.LayoutType == OWLayoutType.ExchangeItemSlot)
                {
                    changeSucceded = _extraUIHandler.MoveInventoryToLoot(dragSlot.UISlotID);
                }
                
                if(changeSucceded)
                {
                    _soundManager.PlayOneshotSound(_soundManager.swapItems);
                }
                _extraUIHandler.TryUpdateItemMenuUI();
                break;
            }
            case OWLayoutType.ExchangeMemberSlot:
            {
                bool changeSucceded = false;
                if (dragSlot.LayoutType == OWLayoutType.ExchangeMemberSlot)
                {
                    changeSucceded = _extraUIHandler.SwapCharacterMembers(dragSlot.UISlotID, dropSlot.UISlotID);
                }
                else if (dragSlot.LayoutType == OWLayoutType.OutsiderSlot)
                {
                    changeSucceded = _extraUIHandler.TryMoveOutsiderToMembers(dragSlot.UISlotID, dropSlot.UISlotID);
                }

                if (changeSucceded)
                {
                    _soundManager.PlayOneshotSound(_soundManager.swapCharacters);
                }
                _extraUIHandler.TryUpdateCharacterMenuUI();
                break;
            }
            case OWLayoutType.OutsiderSlot:
            {
                bool changeSucceded = false;
                if (dragSlot.LayoutType == OWLayoutType.ExchangeMemberSlot)
                {
                    changeSucceded = _extraUIHandler.TryMoveMemberToOutsiders(dragSlot.UISlotID);
                }

                if (changeSucceded)
                {
                    _soundManager.PlayOneshotSound(_soundManager.swapCharacters);
                }
                _extraUIHandler.TryUpdateCharacterMenuUI();
                break;
            }
        }
    }

    /// <summary>
    /// Handles drops onto extra drop zones. Its two cases repeat the LootSlot and OutsiderSlot
    /// cases of HandleUIDrop, keyed by the zone's dropType.
    /// </summary>
    private void HandleUIExtraDrop(object sender, object args)
    {
        ExtraDropHandler extraDrop = (ExtraDropHandler)sender;
        DraggableOWLayout dragSlot = (DraggableOWLayout)args;

        switch (extraDrop.dropType)
        {
            case OWLayoutType.LootSlot:
            {
                bool changeSucceded = false;
                if (dragSlot.LayoutType == OWLayoutType.ExchangeItemSlot)
                {
                    changeSucceded = _extraUIHandler.MoveInventoryToLoot(dragSlot.UISlotID);
                }

                if (changeSucceded)
                {
                    _soundManager.PlayOneshotSound(_soundManager.swapItems);
                }
                _extraUIHandler.TryUpdateItemMenuUI();
                break;
            }
            case OWLayoutType.OutsiderSlot:
            {
                bool changeSucceded = false;
                if (dragSlot.LayoutType == OWLayoutType.ExchangeMemberSlot)
                {
                    changeSucceded = _extraUIHandler.TryMoveMemberToOutsiders(dragSlot.UISlotID);
                }

                if (changeSucceded)
                {
                    _soundManager.PlayOneshotSound(_soundManager.swapCharacters);
                }
                _extraUIHandler.TryUpdateCharacterMenuUI();
                break;
            }
        }
    }

    /// <summary>
    /// Observer for dragging an item or character off the UI. Other layout types and empty slots
    /// are ignored. Every case posts a confirm dialog. Only the discard and kick prompts lead to
    /// removal; the main-character and last-member prompts only inform.
    /// </summary>
    private void DitchDraggable(object sender, object args)
    {
        DraggableOWLayout dragSlot = (DraggableOWLayout)args;
        if (dragSlot.LayoutType != OWLayoutType.ItemSlot && dragSlot.LayoutType != OWLayoutType.Character)
        {
            return;
        }

        PlayerInGameData playerData = _informationHolder.Run.playerData;
        if (dragSlot.LayoutType == OWLayoutType.ItemSlot)
        {
            IMinimalItemInfo item = playerData.GetItem(dragSlot.UISlotID);
            if (item == null)
            {
                return;
            }

            _soundManager.PlayOneshotSound(_soundManager.uiSelect);
            ConfirmDialogReference dialogItemReference = new ConfirmDialogReference("Are you sure you want to discard "
                + item.Item.wearableName + "?", "Yes", "No", item.Item.wearableImage, "");

            NtfUtils.notifications.PostNotification(Tools.Utils.showConfirmDialogNtf, null, dialogItemReference);
            // Abort right after posting means the dialog did not take the request, so no coroutine
            // waits on it.
            if (dialogItemReference.result != DialogResult.Abort)
            {
                StartCoroutine(DitchDraggableOnConfirmation(dialogItemReference, dragSlot));
            }
        }
        else
        {
            IMinimalCharacterInfo character = playerData.GetCharacter(dragSlot.UISlotID);
            if (character == null)
            {
                return;
            }
            _soundManager.PlayOneshotSound(_soundManager.uiSelect);

            if (character.IsMainCharacter)
            {
                ConfirmDialogReference dialogCharacterReference =
                    new ConfirmDialogReference("You cannot kick " + character.Character.characterName + "!", "Resign",
                    "", character.Character.characterSprite, "");
                NtfUtils.notifications.PostNotification(Tools.Utils.showConfirmDialogNtf, null, dialogCharacterReference);
                if (dialogCharacterReference.result != DialogResult.Abort)
                {
                    StartCoroutine(WaitForConfirmation(dialogCharacterReference));
                }
            }
            else if(character.IsInParty && playerData.CharactersInPartyCount <= 1)
            {
                ConfirmDialogReference dialogCharacterReference =
                    new ConfirmDialogReference("You cannot kick the last character in your party!", "Back",
                    "", character.Character.characterSprite, "");
                NtfUtils.notifications.PostNotification(Tools.Utils.showConfirmDialogNtf, null, dialogCharacterReference);
                if (dialogCharacterReference.result != DialogResult.Abort)
                {
                    StartCoroutine(WaitForConfirmation(dialogCharacterReference));
                }
            }
            else
            {
                ConfirmDialogReference dialogCharacterReference =
                    new ConfirmDialogReference("Are you sure you want to kick " + character.Character.characterName + "?",
                    "Yes", "No", character.Character.characterSprite, "");

                NtfUtils.notifications.PostNotification(Tools.Utils.showConfirmDialogNtf, null, dialogCharacterReference);
                if (dialogCharacterReference.result != DialogResult.Abort)
                {
                    StartCoroutine(DitchDraggableOnConfirmation(dialogCharacterReference, dragSlot));
                }
            }
        }
    }

    /// <summary>
    /// Waits for the dialog to leave Wait, and acts only on Confirm. Items add 1 to the discard
    /// count and are removed; characters increment the abandoned-member counter, are removed, and
    /// their death sound plays after a delay.
    /// </summary>
    private IEnumerator DitchDraggableOnConfirmation(ConfirmDialogReference dialogReference,
        DraggableOWLayout dragSlot)
    {
        while (dialogReference.result == DialogResult.Wait)
        {
            yield return null;
        }

        if (dialogReference.result == DialogResult.Confirm)
        {
            if (dragSlot.LayoutType == OWLayoutType.ItemSlot)
            {
                _informationHolder.Run.inGameData.DiscardItems(1);
                _informationHolder.Run.playerData.TryRemoveItem(dragSlot.UISlotID);
                _soundManager.PlayOneshotSound(_soundManager.ditchItem);
                _mainUIHandler.TryUpdateUI();
            }
            else if (dragSlot.LayoutType == OWLayoutType.Character)
            {
                // The stored counter goes up by one, for example 2 becomes 3.
                int abandonedMembers = _informationHolder.Run.inGameData.GetIntData(Tools.DataUtils.abandonedMembersVar) + 1;
                _informationHolder.Run.inGameData.SetIntData(Tools.DataUtils.abandonedMembersVar, abandonedMembers);
                CharacterInGameData character = _informationHolder.Run.playerData.TryRemoveCharacter(dragSlot.UISlotID);
                _soundManager.PlayOneshotSound(_soundManager.ditchCharacter);
                _mainUIHandler.TryUpdateUI();
                yield return new WaitForSeconds(Tools.Utils.ditchCharacterDelay);
                // Uses the character returned by the removal, so the sound belongs to the member
                // that was kicked.
                _soundManager.PlayOneshotSound(character.Character.deathSound);
            }
        }
    }
    #endregion

    #region Occupied & Code locking
    public void StartOccupiedLock(object sender, object args)
    {
        _informationHolder.Run.StartOccupiedLock();
    }

    public void EndOccupiedLock(object sender, object args)
    {
        _informationHolder.Run.EndOccupiedLock();
    }
    #endregion

    #region Combat transitions
    /// <summary>
    /// args must be an IntegerReference holding the enemy bundle ID.
    /// </summary>
    public void EnterEnemyCombat(object sender, object args)
    {
        if(!_overworldInitialized)
        {
            return;
        }

        int combatID = (args as IntegerReference).value;
        StartCoroutine(HandlePreEnemyCombat(combatID));
    }

    /// <summary>
    /// Locks the current room, plays the bundle's pre-combat conversation if there is one and waits
    /// for it, then disables escape, saves and fills the shared combat data before loading the
    /// combat scene.
    /// </summary>
    public IEnumerator HandlePreEnemyCombat(int enemyBundleID)
    {
        RunDataSO run = _informationHolder.Run;

        BaseRoomHandler currentRoom = run.GetCurrentRoomInstance();
        if (currentRoom != null)
        {
            currentRoom.LockRoom();
        }

        EnemyCombatBundle enemyBundle = run.CurrentZoneData.GetEnemyCombatBundle(enemyBundleID);
        // An empty dialogue reference skips the conversation.
        if (enemyBundle.PreCombatDialogueReference != "")
        {
            StartDialog(enemyBundle.PreCombatDialogueReference);

            while (_inDialogue)
            {
                yield return null;
            }
        }

        _inputManager.SetEscapeToggle(false);
        SaveGameProgress();
        // Set after the save. When combat returns to this scene, Awake sees Combat and runs
        // LoadAfterCombat.
        run.zoneLoadingType = ZoneLoadingType.Combat;

        ZoneDataBaseSO zoneDB = _informationHolder.Run.CurrentZoneDB;

        OverworldCombatSharedDataSO combatData = _informationHolder.CombatData;
        combatData.playerCurrency = run.playerData.PlayerCurrency;
        // The active scene's name is stored so combat knows which overworld scene to return to.
        combatData.owSceneName = SceneManager.GetActiveScene().name;
        combatData.combatAmbienceType = zoneDB.CombatAmbience;
        combatData.combatEnvironmentPrefabName = zoneDB.CombatEnvironment;
        combatData.enemyBundle = enemyBundle;
        combatData.CharactersData = run.playerData.CharactersInParty;

        combatData.SetUpRunDataForCombat(false);
        yield return LoadCombatScene(false);
    }

    public void EnterBossCombat(object sender, object args)
    {
        if(!_overworldInitialized)
        {
            return;
        }

        int combatID = (args as IntegerReference).value;
        StartCoroutine(HandlePreBossCombat(combatID));
    }

    /// <summary>
    /// Same sequence as HandlePreEnemyCombat, with a boss bundle and the VS screen turned on.
    /// </summary>
    public IEnumerator HandlePreBossCombat(int bossBundleID)
    {
        RunDataSO run = _informationHolder.Run;

        BaseRoomHandler currentRoom = run.GetCurrentRoomInstance();
        if (currentRoom != null)
        {
            currentRoom.LockRoom();
        }

        EnemyCombatBundle bossBundle = run.CurrentZoneData.GetBossCombatBundle(bossBundleID);
        if (bossBundle.PreCombatDialogueReference != "")
        {
            StartDialog(bossBundle.PreCombatDialogueReference);

            while (_inDialogue)
            {
                yield return null;
            }
        }

        _inputManager.SetEscapeToggle(false);
        SaveGameProgress();
        run.zoneLoadingType = ZoneLoadingType.Combat;

        ZoneDataBaseSO zoneDB = _informationHolder.Run.CurrentZoneDB;

        OverworldCombatSharedDataSO combatData = _informationHolder.CombatData;
        combatData.playerCurrency = run.playerData.PlayerCurrency;
        combatData.owSceneName = SceneManager.GetActiveScene().name;
        combatData.combatAmbienceType = zoneDB.CombatAmbience;
        combatData.combatEnvironmentPrefabName = zoneDB.CombatEnvironment;
        combatData.enemyBundle = bossBundle;
        combatData.CharactersData = run.playerData.CharactersInParty;

        combatData.SetUpRunDataForCombat(false);
        yield return LoadCombatScene(true);
    }

    /// <summary>
    /// Starts loading the combat scene and pauses overworld music, then plays the bundle's roar.
    /// When requested, it awaits the boss VS animation before the fade. After that it uses the same
    /// hold-and-activate pattern as LoadNextZone.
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
            yield return _bossVSHandler.PlayBossAnimation(combatData.enemyBundle.BossType);
        }

        _fadeSystem.FadeInBlackScreen();
        while (_fadeSystem.IsBlackScreenInTransition)
        {
            yield return null;
        }

        while (asyncLoad.progress < 0.9f)
        {
            yield return null;
        }

        _soundManager.SetPauseData(false, false, false);
        DOTween.KillAll(false);
        asyncLoad.allowSceneActivation = true;
    }
    #endregion

    #region Shop Interaction
    public void BuyShopItem(object sender, object args)
    {
        // The spend sound plays before the purchase, whatever its outcome.
        _soundManager.PlayOneshotSound(_soundManager.moneySpend);
        ShopDataNtf shopInfo = (ShopDataNtf)args;
        _informationHolder.Run.BuyShopItem(shopInfo.shopID, shopInfo.shopSlot);
    }
    #endregion

    #region Scene Menus
    public void OpenShop(object sender, object args)
    {
        int tableID = (args as IntegerReference).value;
        _mainUIHandler.OpenMenu(OverworldMainUIType.Shop, tableID);
    }
    #endregion

    #region Fool - Character Buying
    public void BuyFoolCharacter(object sender, object args)
    {
        ShopDataNtf shopInfo = (ShopDataNtf)args;
        CharacterSO characterToAdd = _informationHolder.Run.BuyFoolCharacter(shopInfo.shopID, shopInfo.shopSlot);

        // A null result from the purchase gives an empty reference, so only the generic bought
        // sound plays.
        string characterSoundRef = characterToAdd != null ? characterToAdd.dxSound : "";
        StartCoroutine(PlayFoolsSounds(characterSoundRef));
    }

    /// <summary>
    /// Plays the purchase sound, then after Tools.Utils.foolsSoundDelay plays the character's sound
    /// if one was given.
    /// </summary>
    private IEnumerator PlayFoolsSounds(string charactersound)
    {
        _soundManager.PlayOneshotSound(_soundManager.foolsBought);
        yield return new WaitForSeconds(Tools.Utils.foolsSoundDelay);
        if (charactersound != "")
        {
            _soundManager.PlayOneshotSound(charactersound);
        }
    }

    public void OpenFools(object sender, object args)
    {
        int tableID = (args as IntegerReference).value;
        _mainUIHandler.OpenMenu(OverworldMainUIType.Fools, tableID);
    }
    #endregion

    #region Character Rank up
    public void RankUpCharacter(object sender, object args)
    {
        _soundManager.PlayOneshotSound(_soundManager.moneySpend);
        _soundManager.PlayOneshotSound(_soundManager.rankUp);
        // The two sounds play before the rank-up is applied to the slot at the given price.
        RankUpDataNtf rankUpDataNtf = (RankUpDataNtf)args;
        _informationHolder.Run.playerData.RankUpCharacter(rankUpDataNtf.characterSlot, rankUpDataNtf.price);
    }

    public void OpenRankMenu(object sender, object args)
    {
        _mainUIHandler.OpenMenu(OverworldMainUIType.RankUp, 0);
    }
    #endregion

    #region Context Zone Interaction
    /// <summary>
    /// Shows the chest prize. If the dialog takes the request, the item is granted at once when
    /// there is space, or else the exchange menu opens once the dialog closes. If the dialog does
    /// not take it, the sending room item is enabled again so it can be used later.
    /// </summary>
    public void TryOpenPrizeChest(object sender, object args)
    {
        int chestID = (args as IntegerReference).value;
        PrizeContentData prizeData = _informationHolder.Run.CurrentZoneData.GetPrizeData(chestID);
        // A missing prize entry or one that compares equal to null leaves the chest as it is.
        if(prizeData == null || prizeData.Equals(null))
        {
            return;
        }

        // Space is read before the dialog, so the text, the sound and the chosen branch all agree.
        bool hasSpace = _informationHolder.Run.playerData.HasItemSpace;

        string toNotify = "You have obtained\n " + prizeData.prize.wearableName + "!";
        if(!hasSpace)
        {
            toNotify += "\n ...but you don't have space.";
        }
        ConfirmDialogReference dialogReference = new ConfirmDialogReference(toNotify, "Continue", "",
            prizeData.prize.wearableImage, prizeData.prize.description);
        NtfUtils.notifications.PostNotification(Tools.Utils.showConfirmDialogNtf, null, dialogReference);

        if (dialogReference.result != DialogResult.Abort)
        {
            _soundManager.PlayOneshotSound(_soundManager.itemGet);
            if (hasSpace)
            {
                _informationHolder.Run.GetPrizeItem(chestID);
                StartCoroutine(WaitForConfirmation(dialogReference));
            }
            else
            {
                // The menu opens with the single prize as loot, without setting
                // _extraItemMenuIsOpen.
                StartCoroutine(OpenExchangeItemsOnConfirmation(dialogReference, new BaseWearableSO[] { prizeData.prize }));
            }
        }
        else
        {
            // sender must be a BaseRoomItem for this cast.
            BaseRoomItem item = (BaseRoomItem)sender;
            if (item != null)
            {
                item.EnableItem();
            }
        }
    }

    /// <summary>
    /// Same flow as TryOpenPrizeChest for coins. The icon is picked by amount, and the money is
    /// granted as soon as the dialog takes the request.
    /// </summary>
    public void TryOpenMoneyChest(object sender, object args)
    {
        int chestID = (args as IntegerReference).value;
        MoneyChestContentData moneyData = _informationHolder.Run.CurrentZoneData.GetMoneyChestData(chestID);

        string theText = string.Format("You have obtained\n {0} coins!", moneyData.money);

        Sprite icon = _spritesDB.GetCoinSprite(moneyData.money);
        ConfirmDialogReference dialogReference = new ConfirmDialogReference(theText, "Continue", "", icon, "");
        NtfUtils.notifications.PostNotification(Tools.Utils.showConfirmDialogNtf, null, dialogReference);

        if (dialogReference.result != DialogResult.Abort)
        {
            _soundManager.PlayOneshotSound(_soundManager.moneySpend);
            _informationHolder.Run.GetPrizeMoney(chestID);
            StartCoroutine(WaitForConfirmation(dialogReference));
        }
        else
        {
            BaseRoomItem item = (BaseRoomItem)sender;
            if (item != null)
            {
                item.EnableItem();
            }
        }
    }

    private IEnumerator WaitForConfirmation(ConfirmDialogReference dialogReference)
    {
        // Ends once the dialog leaves the Wait state.
        while (dialogReference.result == DialogResult.Wait)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Waits for the notice to close, then opens the item exchange with the given loot.
    /// </summary>
    private IEnumerator OpenExchangeItemsOnConfirmation(ConfirmDialogReference dialogReference,
        BaseWearableSO[] loot)
    {
        while (dialogReference.result == DialogResult.Wait)
        {
            yield return null;
        }

        _extraUIHandler.OpenItemExchangeMenu(loot);
    }
    #endregion

    #region File Managment
    private void SaveGameProgress()
    {
        SaveManager.FullSaveGameData(_informationHolder.Game);
    }
    #endregion

    #region Dialogue related
    /// <summary>
    /// A null runner is ignored. Each entry links a command name from Tools.DataUtils to a method
    /// of this class. The zero-argument function returns the number of completed achievements.
    /// </summary>
    public void InitializeDialogueFunctions(DialogueRunner dialogueRunner)
    {
        if (dialogueRunner == null)
        {
            return;
        }

        dialogueRunner.AddCommandHandler(Tools.DataUtils.saveProgressCommand, SaveProgressByDialogue);
        dialogueRunner.AddCommandHandler(Tools.DataUtils.UnlockContentCommand, UnlockContentByDialogue);
        dialogueRunner.AddCommandHandler(Tools.DataUtils.LoadNextProperSceneCommand, LoadProperRunDialogue);
        
        // Funcs
        dialogueRunner.AddFunction(DataUtils.achievementUnlockedFunction, 0, delegate
        {
            return _informationHolder.UnlockableManager.CompletedAchievementsCount;
        });
    }

    public void SaveProgressByDialogue(string[] info)
    {
        SaveGameProgress();
    }

    public void UnlockContentByDialogue(string[] info)
    {
        // info[0] must match an UnlockableID name; text that does not parse unlocks nothing.
        if (Enum.TryParse(info[0], out UnlockableID id))
        {
            _informationHolder.UnlockableManager.TryUnlockContentFromID(id);
        }
    }

    /// <summary>
    /// Clears the good-easy ending state and deletes the run save, then saves game data before
    /// returning to the main menu.
    /// </summary>
    public void LoadProperRunDialogue(string[] info)
    {
        SaveManager.SaveGoodEasyEndingState(GoodEasyEndingState.NoState);
        SaveManager.DeleteRunSaveData();
        SaveGameProgress();
        StartCoroutine(LoadMainMenu());
    }

    /// <summary>
    /// Same hold-and-activate load as LoadNextZone, with the main menu as the target.
    /// </summary>
    public IEnumerator LoadMainMenu()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(_mainMenuSceneName);
        asyncLoad.allowSceneActivation = false;

        _fadeSystem.FadeInBlackScreen();
        while (_fadeSystem.IsBlackScreenInTransition)
        {
            yield return null;
        }

        while (asyncLoad.progress < 0.9f)
        {
            yield return null;
        }

        _soundManager.SetPauseData(false, false, false);
        DOTween.KillAll(false);
        asyncLoad.allowSceneActivation = true;
    }
    #endregion

    #region Observers
    private void FullSaveProgress(object sender, object args)
    {
        SaveManager.FullSaveGameData(_informationHolder.Game);
    }

    private void OnSteamOverlayActive(object sender, object args)
    {
        // Opens the pause menu only when a pause handler is assigned.
        _pauseHandler?.OpenPauseMenu();
    }

    private void OnPauseTriggered(object sender, object args)
    {
        // args other than a BooleanReference are ignored. The second SetPauseData argument is
        // always false here.
        BooleanReference stateInfo = args as BooleanReference;
        if (stateInfo == null)
        {
            return;
        }

        _pauseMenuIsOpen = stateInfo.value;
        _soundManager.SetPauseData(_pauseMenuIsOpen, false, _settingsMenuIsOpen);
    }

    private void OnSettingsTriggered(object sender, object args)
    {
        BooleanReference stateInfo = args as BooleanReference;
        if (stateInfo == null)
        {
            return;
        }

        _settingsMenuIsOpen = stateInfo.value;
        _soundManager.SetPauseData(_pauseMenuIsOpen, false, _settingsMenuIsOpen);
    }
    #endregion
}
