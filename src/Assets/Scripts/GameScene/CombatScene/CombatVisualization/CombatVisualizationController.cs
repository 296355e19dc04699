/*
 * Runs the combat scene's visual layer. Combat logic calls its public methods, and many of them
 * are coroutines that return only after the matching animation or pop-up ends. It copies unit,
 * slot, mana and timeline state into UI-info objects and pushes that state to the layout
 * components set in the inspector. Units live in dictionaries keyed by unit ID and move to
 * finalized or boxed dictionaries when they leave the field. Mana bar slots and attack-cost slots
 * are linked in pairs, and most mana changes then refresh the cost panel, the lucky-mana display
 * and the next-turn panel. One selected unit, held in _unitInfoID and _isInfoFromCharacter, drives
 * the info panel, the attack tooltips and the target previews. The initialization methods must run
 * first, because they allocate the arrays that the mana, slot and unit methods index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Tools;
using FMODUnity;

/// <summary>
/// MonoBehaviour that holds scene references to every combat layout. It also holds the UI-side copy
/// of combat state that those layouts are drawn from.
/// </summary>
public class CombatVisualizationController : MonoBehaviour {

    [Header("Unit References")]
    [SerializeField] private CharacterZoneHandler _characterZone;
    [SerializeField] private EnemyZoneHandler _enemyZone;

    [Header("Mana Bar References")]
    [SerializeField] private ManaBarLayout _mainManaBar;
    [SerializeField] private ManaBarLayout _yellowManaBar;
    [SerializeField] private ManaOverflowLayout _manaOverflow;

    [Header("Unit Info References")]
    [SerializeField] private InformationZoneLayout _infoZone;
    [SerializeField] private AttackCostLayout _characterCost;
    [SerializeField] private LuckyManaLayout _luckyMana;
    [SerializeField] private AttackListLayout _characterAttackList;
    [SerializeField] private AttackListLayout _enemyAttackList;

    [Header("Timeline References")]
    [SerializeField] private TimelineZoneLayout _timeline;

    [Header("Next Turn References")]
    [SerializeField] private NextTurnLayout _nextTurnLayout;

    [Header("Drag Pointer")]
    [SerializeField] private CombatPointerLayout _pointer;

    [Header("Animation References")]
    [SerializeField] private Transform _fullScreenAttackLocator;
    [SerializeField] private CombatAnimationHandler _animations;

    [Header("2D PopUp Info")]
    [SerializeField] private ActionInformationUI _actionInformationUI;

    [Header("3D PopUp Info")]
    [SerializeField] private PopUpHandler3D _popUpHandler3D;

    [Header("Tooltip Info")]
    [SerializeField] private TooltipLayout _tooltip;
    [SerializeField] private TooltipTextHandlerSO _tooltipData;

    [Header("Intent Info")]
    [SerializeField] private IntentHandlerSO _intentHandler;

    [Header("Fade Info")]
    [SerializeField] private BlackScreenHandler _fadeHandler;

    [Header("Timer References")]
    [SerializeField] private TimerUILayout _timerLayout;

    #region Saved Private Variables
    /// <summary>
    /// UI info for each slot, indexed by slot ID. Both arrays stay null until InitializeZone runs.
    /// An enemy always reads a run of consecutive entries that starts at its SlotID and is
    /// EnemyBase.size long.
    /// </summary>
    private SlotCombatUIInfo[] _characterSlots = null;
    private SlotCombatUIInfo[] _enemySlots = null;
    /// <summary>
    /// _charactersInCombat and _enemiesInCombat hold units now on the field. The finalized
    /// dictionaries keep units that left, along with their last position, so late pop-ups can still
    /// be placed. The boxed dictionary holds enemies that UnboxEnemy can return to the field.
    /// </summary>
    private Dictionary<int, CharacterCombatUIInfo> _charactersInCombat = new Dictionary<int, CharacterCombatUIInfo>();
    private Dictionary<int, CharacterCombatUIInfo> _finalizedCharacters = new Dictionary<int, CharacterCombatUIInfo>();
    private Dictionary<int, EnemyCombatUIInfo> _enemiesInCombat = new Dictionary<int, EnemyCombatUIInfo>();
    private Dictionary<int, EnemyCombatUIInfo> _finalizedEnemies = new Dictionary<int, EnemyCombatUIInfo>();
    private Dictionary<int, EnemyCombatUIInfo> _boxedEnemies = new Dictionary<int, EnemyCombatUIInfo>();
    /// <summary>
    /// Timeline entries in display order. A list index is the timeline slot ID used by the tooltip,
    /// targeting and enemy-info methods.
    /// </summary>
    private List<TimelineInfo> _timelineSlotInfo = new List<TimelineInfo>();

    /// <summary>
    /// In each of these four fields, -1 means nothing: no swapping slot, no selected unit, no enemy
    /// grid shown, no character grid shown.
    /// </summary>
    private int _swappingSlot = -1;
    private int _unitInfoID = -1;
    private int _enemyIDGridShowing = -1;
    private int _characterIDGridShowing = -1;

    /// <summary>
    /// The bar arrays hold one entry per slot of each mana bar layout. The cost array holds one
    /// entry per slot of the cost layout. ManaInitialization creates all three.
    /// </summary>
    private ManaSlotUIInfo[] _mainManaBarInfo;
    private ManaSlotUIInfo[] _yellowManaBarInfo;
    private CostSlotUIInfo[] _costBarInfo;

    /// <summary>
    /// Cached so that UpdateLuckyManaUI and the lucky-mana tooltip can redraw without being passed
    /// the values again.
    /// </summary>
    private int _luckyManaPercentage;
    private ManaColorSO _luckyManaColor;

    /// <summary>
    /// Target-preview state. ShowTargeting sets it and HideTargeting clears it. TargetShowingID
    /// lets the finalize methods drop the preview when its caster leaves the field.
    /// </summary>
    private int TargetShowingID { get; set; } = -1;
    private int TargetShowingFieldID { get; set; } = -1;
    private bool TargetIsCharacter { get; set; } = true;
    private bool _inSwapMode;
    private bool _isInfoFromCharacter;
    /// <summary>
    /// OnPlayerTurn gates the next-turn panel updates and the target previews. ShowingTargets makes
    /// HideTargeting do nothing when no preview is up.
    /// </summary>
    private bool OnPlayerTurn { get; set; }
    private bool ShowingTargets { get; set; }
    #endregion

    public int CharacterSlotCount => _characterZone.SlotCount;
    public int EnemySlotCount => _enemyZone.SlotCount;
    public Transform[] CharacterAttackLocations => _characterZone.AttackLocations;
    public Transform[] EnemyAttackLocations => _enemyZone.AttackLocations;
    public int UnitInInfoID => _unitInfoID;
    public bool IsInfoFromCharacter => _isInfoFromCharacter;
    public bool IsPointerDragging => _pointer.IsDragging;

    /// <summary>
    /// Walks the cost slots from the start and stops at the first slot with no required mana, so
    /// only the leading run is returned. For example, slots that require Red, Blue and then nothing
    /// give two entries. Each entry is built from whatever mana slot is linked to that cost slot.
    /// </summary>
    public FilledManaCost[] CurrentCostArray {
        get {
            List<FilledManaCost> temporary = new List<FilledManaCost>();
            for (int i = 0; i < _costBarInfo.Length; i++) {
                if (!_costBarInfo[i].HasManaSlot) {
                    break;
                }
                temporary.Add(new FilledManaCost(_costBarInfo[i].ConnectedSlot));
            }

            return temporary.ToArray();
        }
    }

    /// <summary>
    /// True only when no main-bar slot is empty. A bar with zero slots also counts as full. Feeds
    /// the lucky-mana display and its tooltip.
    /// </summary>
    public bool IsMainManaBarUIFull {
        get {
            foreach (ManaSlotUIInfo info in _mainManaBarInfo) {
                if (info.IsEmpty) {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Counts filled main-bar slots whether or not they are linked or grabbed. The next-turn checks
    /// add this to YellowManaBarCount.
    /// </summary>
    public int MainManaBarCount {
        get {
            int count = 0;
            foreach (ManaSlotUIInfo info in _mainManaBarInfo) {
                if (!info.IsEmpty) {
                    count++;
                }
            }
            return count;
        }
    }

    public int YellowManaBarCount {
        get {
            int count = 0;
            foreach (ManaSlotUIInfo info in _yellowManaBarInfo) {
                if (!info.IsEmpty) {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// The position of the Lucky Mana UI
    /// </summary>
    public Vector3 LuckyManaPosition => _luckyMana.LayoutPosition;

    /// <summary>
    /// The position of the attack button
    /// </summary>
    public Vector3 PerformAttackPosition => _characterCost.PerformAttackButtonLayoutPosition;

    #region FORMAL METHOD GROUPS
    #region Initialization of Systems
    /// <summary>
    /// The intent handler is initialized before the timeline receives it, so the timeline never
    /// gets a handler that is not yet set up.
    /// </summary>
    public void FirstInitialization() {
        _intentHandler.Initialize();
        _timeline.IntentHandler = _intentHandler;
    }

    /// <summary>
    /// Array sizes come from the layouts' slot counts, so the layouts must already be configured.
    /// Each mana slot info stores its index and bar type. The grab and release methods later use
    /// SlotID and SlotType to find the right layout again.
    /// </summary>
    public void ManaInitialization() {
        _mainManaBarInfo = new ManaSlotUIInfo[ManaBarSlotCount(ManaBarType.Main)];
        _yellowManaBarInfo = new ManaSlotUIInfo[ManaBarSlotCount(ManaBarType.Yellow)];
        _costBarInfo = new CostSlotUIInfo[_characterCost.SlotCount];

        for (int i = 0; i < _mainManaBarInfo.Length; i++) {
            _mainManaBarInfo[i] = new ManaSlotUIInfo(i, ManaBarType.Main);
        }

        for (int i = 0; i < _yellowManaBarInfo.Length; i++) {
            _yellowManaBarInfo[i] = new ManaSlotUIInfo(i, ManaBarType.Yellow);
        }

        for (int i = 0; i < _costBarInfo.Length; i++) {
            _costBarInfo[i] = new CostSlotUIInfo();
        }
    }

    /// <summary>
    /// Only stores the values. Nothing is redrawn until the next UpdateLuckyManaUI call.
    /// </summary>
    public void LuckyManaInitialization(int luckyManaPerc, ManaColorSO luckyManaColor) {
        _luckyManaPercentage = luckyManaPerc;
        _luckyManaColor = luckyManaColor;
    }

    /// <summary>
    /// Reads the attack locations from both zones, so the zones must already hold their locators.
    /// </summary>
    public void AnimationHandlerInitialization() {
        _animations.SetAttackLocations(CharacterAttackLocations, EnemyAttackLocations, _fullScreenAttackLocator);
    }

    /// <summary>
    /// Wraps every logic slot in a UI info object. Each zone is initialized only after its own
    /// array is filled.
    /// </summary>
    public void InitializeZone(CombatSlot[] characterSlots, CombatSlot[] enemySlots) {
        _characterSlots = new SlotCombatUIInfo[characterSlots.Length];
        for (int i = 0; i < _characterSlots.Length; i++) {
            _characterSlots[i] = new SlotCombatUIInfo(characterSlots[i]);
        }
        _characterZone.ZoneInitialization();

        _enemySlots = new SlotCombatUIInfo[enemySlots.Length];
        for (int i = 0; i < _enemySlots.Length; i++) {
            _enemySlots[i] = new SlotCombatUIInfo(enemySlots[i]);
        }
        _enemyZone.ZoneInitialization();
    }

    /// <summary>
    /// Dictionary.Add throws if a unit with the same ID is already active.
    /// </summary>
    public void CharacterInitialization(CharacterCombat startingCharacter) {
        CharacterCombatUIInfo charactersInfo = new CharacterCombatUIInfo(startingCharacter);
        _charactersInCombat.Add(startingCharacter.ID, charactersInfo);
        _characterZone.InitializeCharacter(charactersInfo);
    }

    /// <summary>
    /// Acts only when the ID is in the finalized dictionary; otherwise nothing happens. The info
    /// object is moved back to the active dictionary and re-initialized in the zone, then its
    /// combat start is triggered. No animation is waited on.
    /// </summary>
    public IEnumerator ResurrectCharacter(CharacterCombat resurrectedCharacter) {
        if(_finalizedCharacters.TryGetValue(resurrectedCharacter.ID, out CharacterCombatUIInfo characterInfo)) {
            characterInfo.Resurrect(resurrectedCharacter);
            _finalizedCharacters.Remove(characterInfo.ID);
            _charactersInCombat.Add(characterInfo.ID, characterInfo);
            _characterZone.InitializeCharacter(characterInfo);
            _characterZone.StartCombatForCharacter(characterInfo.FieldID);
        }
        yield break;
    }

    /// <summary>
    /// The character is registered before the spawn animation, so lookups by ID work while the zone
    /// is still spawning it.
    /// </summary>
    public IEnumerator SpawnCharacter(CharacterCombat spawnedCharacter) {
        CharacterCombatUIInfo charactersInfo = new CharacterCombatUIInfo(spawnedCharacter);
        _charactersInCombat.Add(spawnedCharacter.ID, charactersInfo);
        yield return _characterZone.SpawnCharacter(charactersInfo);
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate enemy ID.
    /// </summary>
    public void EnemyInitialization(EnemyCombat startingEnemy) {
        EnemyCombatUIInfo enemyInfo = new EnemyCombatUIInfo(startingEnemy);
        _enemiesInCombat.Add(startingEnemy.ID, enemyInfo);
        _enemyZone.InitializeEnemy(enemyInfo);
    }

    /// <summary>
    /// Registered before the zone's spawn animation, as with characters. spawnType is passed to the
    /// zone unchanged.
    /// </summary>
    public IEnumerator SpawnEnemy(EnemyCombat spawnedEnemy, SpawnType spawnType) {
        EnemyCombatUIInfo enemyInfo = new EnemyCombatUIInfo(spawnedEnemy);
        _enemiesInCombat.Add(spawnedEnemy.ID, enemyInfo);
        yield return _enemyZone.SpawnEnemy(enemyInfo, spawnType);
    }

    /// <summary>
    /// Starts combat visuals for every active character, using each one's field ID. Enemies are not
    /// touched here.
    /// </summary>
    public void TriggerStartCombat() {
        foreach (CharacterCombatUIInfo info in _charactersInCombat.Values) {
            _characterZone.StartCombatForCharacter(info.FieldID);
        }
    }
    #endregion

    #region Mana Bar UI
    //MANA BAR
    private ManaBarLayout GetManaBar(ManaBarType type) {
        // Any type other than Yellow maps to the main bar. GetManaBarInfo follows the same rule,
        // so a layout and its info array always match.
        if (type == ManaBarType.Yellow) {
            return _yellowManaBar;
        }
        return _mainManaBar;
    }

    private ManaSlotUIInfo[] GetManaBarInfo(ManaBarType type) {
        if (type == ManaBarType.Yellow) {
            return _yellowManaBarInfo;
        }
        return _mainManaBarInfo;
    }

    /// <summary>
    /// Reads the count from the layout, not the info array, which is why ManaInitialization can
    /// call it before the arrays exist.
    /// </summary>
    public int ManaBarSlotCount(ManaBarType type) {
        ManaBarLayout manaBar = GetManaBar(type);
        return manaBar.SlotCount;
    }

    /// <summary>
    /// The slot data is set before any animation, so the counts and the cost logic already see the
    /// new mana. Without jumpInfo the layout plays a simple fill. With it, a 3D pop-up flies the
    /// mana to the slot while this waits the bar's mana time. The lucky-mana and next-turn panels
    /// are refreshed only after the wait.
    /// </summary>
    public IEnumerator AddManaToManaBar(ManaBarType manaBarType, int slot, ManaColorSO mana, JumpAnimationInformation jumpInfo) {
        // An empty event name means no sound.
        if (mana.manaSoundEvent != "") {
            RuntimeManager.PlayOneShot(mana.manaSoundEvent);
        }

        ManaBarLayout manaBar = GetManaBar(manaBarType);
        ManaSlotUIInfo[] manaBarInfo = GetManaBarInfo(manaBarType);

        manaBarInfo[slot].SetMana(mana);

        if (jumpInfo == null) {
            yield return manaBar.SimpleAddToManaBar(slot, mana);
        } else {
            _popUpHandler3D.ProcessManaJump(jumpInfo, slot, manaBar, manaBarInfo[slot]);
            yield return manaBar.WaitForManaTime();
        }

        UpdateLuckyManaUI();
        TryUpdateNextTurnPanelStateFromMana();
    }

    /// <summary>
    /// The sound plays once for the whole batch. All slots are set first, then animated one after
    /// another, so the total wait grows with the number of slots.
    /// </summary>
    public IEnumerator AddManaToManaBarVariousTimes(ManaBarType manaBarType, int[] slots, ManaColorSO mana, JumpAnimationInformation jumpInfo) {
        if (mana.manaSoundEvent != "") {
            RuntimeManager.PlayOneShot(mana.manaSoundEvent);
        }

        ManaBarLayout manaBar = GetManaBar(manaBarType);
        ManaSlotUIInfo[] manaBarInfo = GetManaBarInfo(manaBarType);

        foreach (int slot in slots) {
            manaBarInfo[slot].SetMana(mana);
        }

        if (jumpInfo == null) {
            foreach (int slot in slots) {
                yield return manaBar.SimpleAddToManaBar(slot, mana);
            }
        } else {
            foreach (int slot in slots) {
                _popUpHandler3D.ProcessManaJump(jumpInfo, slot, manaBar, manaBarInfo[slot]);
                yield return manaBar.WaitForManaTime();
            }
        }
        
        UpdateLuckyManaUI();
        TryUpdateNextTurnPanelStateFromMana();
    }

    /// <summary>
    /// slots and mana are parallel arrays: mana[i] goes into slots[i]. This variant plays no sound
    /// itself.
    /// </summary>
    public IEnumerator AddVariousManaToManaBar(ManaBarType manaBarType, int[] slots, ManaColorSO[] mana, JumpAnimationInformation jumpInfo) {
        ManaBarLayout manaBar = GetManaBar(manaBarType);
        ManaSlotUIInfo[] manaBarInfo = GetManaBarInfo(manaBarType);

        for (int i = 0; i < slots.Length; i++) {
            manaBarInfo[slots[i]].SetMana(mana[i]);
        }

        if (jumpInfo == null) {
            for (int i = 0; i < slots.Length; i++) {
                yield return manaBar.SimpleAddToManaBar(slots[i], mana[i]);
            }
        } else {
            for (int i = 0; i < slots.Length; i++) {
                _popUpHandler3D.ProcessManaJump(jumpInfo, slots[i], manaBar, manaBarInfo[slots[i]]);
                yield return manaBar.WaitForManaTime();
            }
        }

        UpdateLuckyManaUI();
        TryUpdateNextTurnPanelStateFromMana();
    }

    /// <summary>
    /// Sets the new colors, then records each slot's in-use, grabbed and jumping flags (read after
    /// SetMana). The layout can then redraw the new colors while keeping each slot's interaction
    /// look. The cost panel is refreshed before the animation, not after.
    /// </summary>
    public IEnumerator RandomizeManaSlots(ManaBarType manaBarType, int[] slots, ManaColorSO[] mana) {
        ManaBarLayout manaBar = GetManaBar(manaBarType);

        bool[] previousInUse = new bool[slots.Length];
        bool[] previousGrabState = new bool[slots.Length];
        bool[] previouslyJumping = new bool[slots.Length];
        ManaSlotUIInfo[] manaBarInfo = GetManaBarInfo(manaBarType);

        for (int i = 0; i < slots.Length; i++) {
            manaBarInfo[slots[i]].SetMana(mana[i]);

            previousInUse[i] = manaBarInfo[slots[i]].InUse;
            previousGrabState[i] = manaBarInfo[slots[i]].BeingGrabbed;
            previouslyJumping[i] = manaBarInfo[slots[i]].IsJumping;
        }

        TryUpdateInfoCost();
        yield return manaBar.OnManaRandomized(slots, mana, previousInUse, previousGrabState, previouslyJumping);
    }

    /// <summary>
    /// The consumption pop-up starts from the slot's position before the slot is cleared. With
    /// jumpInfo the coroutine waits for the consumption time at the end; without it the removal
    /// takes effect at once and nothing is waited on.
    /// </summary>
    public IEnumerator RemoveManaFromManaBar(ManaBarType manaBarType, int slot, JumpAnimationInformation jumpInfo = null, string manaSound = "") {
        ManaBarLayout manaBar = GetManaBar(manaBarType);
        ManaSlotUIInfo[] manaBarInfo = GetManaBarInfo(manaBarType);

        if (jumpInfo != null) {
            _popUpHandler3D.ProcessManaConsumption(jumpInfo, manaBarInfo[slot], manaBar.GetManaSlotPosition(slot));
        }

        if (manaSound != "") {
            RuntimeManager.PlayOneShot(manaSound);
        }

        manaBarInfo[slot].ConsumeMana();
        manaBar.OnSlotRemove(slot);
        TryUpdateInfoCost();
        UpdateLuckyManaUI();
        TryUpdateNextTurnPanelStateFromMana();

        if (jumpInfo != null) {
            yield return manaBar.WaitForManaConsumptionTime();
        }
    }

    /// <summary>
    /// Each slot is consumed in array order, and its pop-up starts at that point. The sound and all
    /// panel refreshes happen once after the loop, and one shared wait covers every pop-up.
    /// </summary>
    public IEnumerator RemoveVariousManaFromManaBar(ManaBarType manaBarType, int[] slots, JumpAnimationInformation jumpInfo = null, string manaSound = "") {
        ManaBarLayout manaBar = GetManaBar(manaBarType);
        ManaSlotUIInfo[] manaBarInfo = GetManaBarInfo(manaBarType);

        for (int i = 0; i < slots.Length; i++) {
            int slot = slots[i];
            if (jumpInfo != null) {
                _popUpHandler3D.ProcessManaConsumption(jumpInfo, manaBarInfo[slot], manaBar.GetManaSlotPosition(slot));
            }

            manaBarInfo[slot].ConsumeMana();
            manaBar.OnSlotRemove(slot);
        }

        if (manaSound != "") {
            RuntimeManager.PlayOneShot(manaSound);
        }

        TryUpdateInfoCost();
        UpdateLuckyManaUI();
        TryUpdateNextTurnPanelStateFromMana();

        if (jumpInfo != null) {
            yield return manaBar.WaitForManaConsumptionTime();
        }
    }

    /// <summary>
    /// Same data update as the coroutine variants but with no animation wait, for callers that
    /// cannot yield.
    /// </summary>
    public void DirectAddManaToManaBar(ManaBarType manaBarType, int slot, ManaColorSO mana, bool playSound) {
        ManaBarLayout manaBar = GetManaBar(manaBarType);
        ManaSlotUIInfo[] manaBarInfo = GetManaBarInfo(manaBarType);

        manaBarInfo[slot].SetMana(mana);
        manaBar.AddManaToManaBar(slot, mana, playSound);
        UpdateLuckyManaUI();
        TryUpdateNextTurnPanelStateFromMana();
    }

    /// <summary>
    /// Clears the slot immediately. The cost panel is refreshed as well, because the removed mana
    /// may have been linked to a cost slot.
    /// </summary>
    public void DirectRemoveManaFromManaBar(ManaBarType manaBarType, int slot) {
        ManaBarLayout manaBar = GetManaBar(manaBarType);
        ManaSlotUIInfo[] manaBarInfo = GetManaBarInfo(manaBarType);

        manaBarInfo[slot].ConsumeMana();
        manaBar.OnSlotRemove(slot);
        TryUpdateInfoCost();
        UpdateLuckyManaUI();
        TryUpdateNextTurnPanelStateFromMana();
    }

    /// <summary>
    /// Exchanges the colors and cost links of two slots. Both colors and links are copied into
    /// locals first, because the first branch overwrites the second slot before the second branch
    /// runs. An empty side empties the other slot; the Equals(null) check also catches a destroyed
    /// Unity object.
    /// </summary>
    public void DirectSwapManaFromManaBar(ManaBarType manaBarType, int slot1, int slot2, bool playSound) {
        ManaSlotUIInfo[] manaBarInfo = GetManaBarInfo(manaBarType);

        ManaSlotUIInfo firstSlot = manaBarInfo[slot1];
        ManaSlotUIInfo secondSlot = manaBarInfo[slot2];

        ManaColorSO firstMana = firstSlot.Mana;
        ManaColorSO secondMana = secondSlot.Mana;

        CostSlotUIInfo firstConnection = firstSlot.ConnectedSlot;
        CostSlotUIInfo secondConnection = secondSlot.ConnectedSlot;

        bool firstRequiresUpdate = false;
        bool secondRequiredUpdate = false;

        // A link moves together with its mana, so a cost slot keeps pointing at the same color
        // after the swap.
        if (firstMana == null || firstMana.Equals(null)) {
            secondSlot.ConsumeMana();
        } else {
            secondSlot.SetMana(firstMana);
            if (firstConnection != null) {
                firstConnection.DisconnectSlot();
                secondSlot.ConnectSlot(firstConnection);
            }
            secondRequiredUpdate = true;
        }

        if (secondMana == null || secondMana.Equals(null)) {
            firstSlot.ConsumeMana();
        } else {
            firstSlot.SetMana(secondMana);
            if (secondConnection != null) {
                secondConnection.DisconnectSlot();
                firstSlot.ConnectSlot(secondConnection);
            }
            firstRequiresUpdate = true;
        }

        ManaBarLayout manaBar = GetManaBar(manaBarType);
        // At most one of the two slots plays the sound. Slot1 plays it if it received mana;
        // otherwise slot2 plays it if it did. Example: slot1 empty and slot2 Red leaves slot2
        // empty and slot1 Red, so slot1 plays and slot2 stays silent.
        manaBar.FullUpdateSlot(manaBarInfo[slot1], playSound && firstRequiresUpdate);
        manaBar.FullUpdateSlot(manaBarInfo[slot2], playSound && !firstRequiresUpdate && secondRequiredUpdate);
    }

    /// <summary>
    /// Overwrites the main slot with the yellow slot's mana and carries over the yellow slot's cost
    /// link, if any. The yellow slot is then emptied. The yellow mana is not checked for being
    /// empty.
    /// </summary>
    public void DirectTransferFromYellowToManaBar(int yellowSlot, int mainSlot, bool playSound) {
        ManaSlotUIInfo yellowMana = _yellowManaBarInfo[yellowSlot];
        ManaSlotUIInfo mainMana = _mainManaBarInfo[mainSlot];

        CostSlotUIInfo yellowConnection = yellowMana.ConnectedSlot;
        ManaColorSO mana = yellowMana.Mana;

        mainMana.SetMana(mana);
        if (yellowConnection != null) {
            yellowConnection.DisconnectSlot();
            mainMana.ConnectSlot(yellowConnection);
        }

        yellowMana.ConsumeMana();
        _yellowManaBar.OnSlotRemove(yellowSlot);

        _mainManaBar.FullUpdateSlot(mainMana, playSound);
        UpdateLuckyManaUI();
        TryUpdateNextTurnPanelStateFromMana();
    }
    #endregion

    #region Mana CostUI
    /// <summary>
    /// Returns false only when either array is null; callers then skip or hide the cost panel.
    /// Otherwise each cost slot gets its required color, or null past the end of slotCost, and
    /// every existing link is dropped. The slots are then refilled.
    /// </summary>
    public bool TrySetUpCostInformation(ManaColorSO[] slotCost, ManaColorSO[] filledCost) {
        if (slotCost == null || filledCost == null) {
            return false;
        }

        //Set up the slots
        for (int i = 0; i < _costBarInfo.Length; i++) {
            // Cost slots past the ability's cost length get no requirement. CurrentCostArray stops
            // at the first of them.
            if (i < slotCost.Length) {
                _costBarInfo[i].ManaSlot = slotCost[i];
            } else {
                _costBarInfo[i].ManaSlot = null;
            }

            _costBarInfo[i].DisconnectSlot();
        }

        // Fill order: first restore the previous links by color from the main bar, then from the
        // yellow bar. After that, link any free mana of the matching color, main bar first, then
        // yellow. Each step runs only while some required cost slot is still unlinked.
        bool exactCostFill = TryReconnectCostSlots(ManaBarType.Main, filledCost);

        if (!exactCostFill) {
            exactCostFill = TryReconnectCostSlots(ManaBarType.Yellow, filledCost);
        }

        if (!exactCostFill) {
            exactCostFill = TryConnectCostSlots(ManaBarType.Main, true, out bool didConnectMain);
        }

        if (!exactCostFill) {
            TryConnectCostSlots(ManaBarType.Yellow, true, out bool didConnectYellow);
        }

        return true;
    }
    #endregion

    #region Game Input Observers
    /// <summary>
    /// Jumping or empty slots cannot be grabbed. The cost panel is refreshed because the grabbed
    /// mana may be linked to a cost slot. The pointer drag starts only after the state change.
    /// </summary>
    public void TryGrabManaBarSlot(DraggableCombatLayout dragSlot, ManaBarType type, string grabSound) {
        ManaSlotUIInfo info = GetManaBarInfo(type)[dragSlot.SlotID];
        if (info.IsJumping || info.IsEmpty) {
            return;
        }

        info.GrabMana();
        GetManaBar(type).SlotStatesUpdate(info.SlotID, info.InUse, info.BeingGrabbed);

        TryUpdateInfoCost();

        StartPointerDrag(dragSlot);

        if (grabSound != "") {
            RuntimeManager.PlayOneShot(grabSound);
        }
    }

    /// <summary>
    /// Releases without the empty or jumping checks that grabbing uses, so an interrupted drag can
    /// always be closed.
    /// </summary>
    public void TryReleaseManaBarSlot(DraggableCombatLayout dragSlot, ManaBarType type) {
        ManaSlotUIInfo info = GetManaBarInfo(type)[dragSlot.SlotID];

        info.ReleaseMana();
        GetManaBar(type).SlotStatesUpdate(info.SlotID, info.InUse, info.BeingGrabbed);

        TryUpdateInfoCost();

        FinalizePointerDrag(dragSlot);
    }

    /// <summary>
    /// Grabbing a cost slot actually grabs the mana slot linked to it. A cost slot with no link
    /// cannot start a drag.
    /// </summary>
    public void TryGrabManaCostSlot(DraggableCombatLayout dragSlot, string grabSound) {
        CostSlotUIInfo info = _costBarInfo[dragSlot.SlotID];
        if (!info.IsConnected) {
            return;
        }

        // The linked slot is checked again, because its mana may be empty or still in flight.
        ManaSlotUIInfo mana = info.ConnectedSlot;
        if (mana.IsJumping || mana.IsEmpty) {
            return;
        }

        mana.GrabMana();
        GetManaBar(mana.SlotType).SlotStatesUpdate(mana.SlotID, mana.InUse, mana.BeingGrabbed);

        TryUpdateInfoCost();

        StartPointerDrag(dragSlot);

        if (grabSound != "") {
            RuntimeManager.PlayOneShot(grabSound);
        }
    }

    public void TryReleaseManaCostSlot(DraggableCombatLayout dragSlot) {
        CostSlotUIInfo info = _costBarInfo[dragSlot.SlotID];
        if (!info.IsConnected) {
            return;
        }

        ManaSlotUIInfo mana = info.ConnectedSlot;

        mana.ReleaseMana();
        GetManaBar(mana.SlotType).SlotStatesUpdate(mana.SlotID, mana.InUse, mana.BeingGrabbed);

        TryUpdateInfoCost();

        FinalizePointerDrag(dragSlot);
    }

    /// <summary>
    /// Character slots can be dragged only in swap mode. The drag also selects the character
    /// standing in that slot for the info panel; the empty sound name means that selection plays no
    /// sound.
    /// </summary>
    public void TryGrabCharacterSlot(DraggableCombatLayout dragSlot) {
        if (!_inSwapMode) {
            return;
        }

        StartPointerDrag(dragSlot);
        foreach (CharacterCombatUIInfo info in _charactersInCombat.Values) {
            if (info.SlotID == dragSlot.SlotID) {
                TryShowCharacterIDInformation(info.ID, "");
                return;
            }
        }
    }

    public void TryReleaseCharacterSlot(DraggableCombatLayout dragSlot) {
        FinalizePointerDrag(dragSlot);
    }

    /// <summary>
    /// Links the dragged mana to the cost slot it was dropped on and replaces that cost slot's
    /// previous link. The previously linked mana slot is redrawn so it loses its in-use look. The
    /// pointer drag is not ended here.
    /// </summary>
    public void TryConnectCostToManaBarSlot(DraggableCombatLayout dragSlot, DraggableCombatLayout dropSlot, ManaBarType type, string dropSound) {
        ManaSlotUIInfo info = GetManaBarInfo(type)[dragSlot.SlotID];
        CostSlotUIInfo link = _costBarInfo[dropSlot.SlotID];
        ManaSlotUIInfo linkConnection = link.ConnectedSlot;

        if (info.IsJumping || info.IsEmpty) {
            return;
        }

        // The cost slot's old link is read before it is dropped, so that mana slot can still be
        // redrawn afterwards.
        link.DisconnectSlot();
        info.ConnectSlot(link);
        GetManaBar(type).SlotStatesUpdate(info.SlotID, info.InUse, info.BeingGrabbed);

        if (linkConnection != null) {
            GetManaBar(linkConnection.SlotType).SlotStatesUpdate(linkConnection.SlotID, linkConnection.InUse, linkConnection.BeingGrabbed);
        }

        TryUpdateInfoCost();

        if (dropSound != "") {
            RuntimeManager.PlayOneShot(dropSound);
        }
    }

    /// <summary>
    /// Drops a cost slot's link when it is dragged off. The freed mana is released and redrawn, and
    /// the drag ends.
    /// </summary>
    public void TryDisconnectCostSlot(DraggableCombatLayout dragSlot, string dropSound) {
        CostSlotUIInfo link = _costBarInfo[dragSlot.SlotID];
        if (!link.HasManaSlot || !link.IsConnected) {
            return;
        }

        ManaSlotUIInfo info = link.ConnectedSlot;
        link.DisconnectSlot();
        info.ReleaseMana();
        GetManaBar(info.SlotType).SlotStatesUpdate(info.SlotID, info.InUse, info.BeingGrabbed);

        TryUpdateInfoCost();
        FinalizePointerDrag(dragSlot);

        if (dropSound != "") {
            RuntimeManager.PlayOneShot(dropSound);
        }
    }

    /// <summary>
    /// Both cost slots must require mana, and the dragged one must be linked. Example: link1–A and
    /// link2–B become link1–B and link2–A. If link2 had no link, A moves to link2 and link1 is left
    /// empty.
    /// </summary>
    public void TrySwapCostConnections(DraggableCombatLayout dragSlot, DraggableCombatLayout dropSlot, string dropSound) {
        CostSlotUIInfo link1 = _costBarInfo[dragSlot.SlotID];
        CostSlotUIInfo link2 = _costBarInfo[dropSlot.SlotID];
        if (!link1.HasManaSlot || !link1.IsConnected) {
            return;
        }
        if (!link2.HasManaSlot) {
            return;
        }

        // Both linked mana slots are read before either link is dropped, because dropping clears
        // ConnectedSlot.
        ManaSlotUIInfo info1 = link1.ConnectedSlot;
        ManaSlotUIInfo info2 = link2.ConnectedSlot;

        link1.DisconnectSlot();
        link2.DisconnectSlot();
        info1.ConnectSlot(link2);
        if (info2 != null) {
            info2.ConnectSlot(link1);
        }

        // Only the dragged mana is released, since it was the one grabbed when the drag started.
        info1.ReleaseMana();
        GetManaBar(info1.SlotType).SlotStatesUpdate(info1.SlotID, info1.InUse, info1.BeingGrabbed);
        if (info2 != null) {
            GetManaBar(info2.SlotType).SlotStatesUpdate(info2.SlotID, info2.InUse, info2.BeingGrabbed);
        }

        TryUpdateInfoCost();
        FinalizePointerDrag(dragSlot);
        if (dropSound != "") {
            RuntimeManager.PlayOneShot(dropSound);
        }
    }

    /// <summary>
    /// Links the right-clicked mana to the best cost slot of the selected character. Score: +1 if
    /// the cost slot has no link, +2 if its required color matches this mana. Example: a slot
    /// wrongly linked but requiring this color scores 2; an unlinked wrong-color slot scores 1; an
    /// unlinked matching slot scores 3 and is chosen.
    /// </summary>
    public void TryRightClickManaBarSlot(int slotID, ManaBarType type, string dropSound) {
        if (!_isInfoFromCharacter || _unitInfoID == -1) {
            return;
        }

        ManaSlotUIInfo info = GetManaBarInfo(type)[slotID];
        if (info.IsJumping || info.IsEmpty) {
            return;
        }

        // -1 marks an ineligible cost slot. Eligible slots are given a score of 0 to 3 below.
        int[] scores = Helpers.Populate(new int[_costBarInfo.Length], -1);
        for (int i = 0; i < _costBarInfo.Length; i++) {
            CostSlotUIInfo link = _costBarInfo[i];
            if (link.HasManaSlot) {
                // Skips slots with no requirement, slots already properly linked, and slots
                // already holding the same color.
                if (!link.IsProperlyConnected) {
                    if (!link.IsConnected || link.Mana != info.Mana) {
                        int score = 0;
                        if (!link.IsConnected) {
                            score += 1;
                        }
                        if (link.ManaSlot == info.Mana) {
                            score += 2;
                        }
                        scores[i] = score;
                    }
                }
            }
        }

        int maxIndex = -1;
        int maxValue = -1;

        for(int i = 0; i < scores.Length; i++) {
            if (scores[i] < 0) {
                continue;
            }
            // The comparison is strict, so on a tie the lowest index wins.
            if (maxIndex < 0 || scores[i] > maxValue) {
                maxIndex = i;
                maxValue = scores[i];
            }
        }

        // Nothing happens when no cost slot is eligible.
        if (maxIndex < 0) {
            return;
        }

        CostSlotUIInfo chosenLink = _costBarInfo[maxIndex];
        ManaSlotUIInfo chosenLinkConnection = chosenLink.ConnectedSlot;
        chosenLink.DisconnectSlot();
        info.ConnectSlot(chosenLink);
        GetManaBar(type).SlotStatesUpdate(info.SlotID, info.InUse, info.BeingGrabbed);

        if (chosenLinkConnection != null) {
            GetManaBar(chosenLinkConnection.SlotType).SlotStatesUpdate(chosenLinkConnection.SlotID, chosenLinkConnection.InUse, chosenLinkConnection.BeingGrabbed);
        }

        TryUpdateInfoCost();
        if (dropSound != "") {
            RuntimeManager.PlayOneShot(dropSound);
        }
    }

    /// <summary>
    /// Right-clicking a cost slot drops its link and releases the mana. Acts only while a character
    /// is selected and the slot both requires and holds mana.
    /// </summary>
    public void TryRightClickManaCostSlot(int slotID, string dropSound) {
        if (!_isInfoFromCharacter || _unitInfoID == -1) {
            return;
        }

        CostSlotUIInfo link = _costBarInfo[slotID];
        if (!link.HasManaSlot || !link.IsConnected) {
            return;
        }

        ManaSlotUIInfo info = link.ConnectedSlot;
        link.DisconnectSlot();
        info.ReleaseMana();
        GetManaBar(info.SlotType).SlotStatesUpdate(info.SlotID, info.InUse, info.BeingGrabbed);

        TryUpdateInfoCost();

        if (dropSound != "") {
            RuntimeManager.PlayOneShot(dropSound);
        }
    }

    /// <summary>
    /// Drops every cost link, then redraws every slot of both bars so none still looks linked. It
    /// does not refresh the cost panel itself.
    /// </summary>
    public void TryCleanCostConnections() {
        foreach (CostSlotUIInfo info in _costBarInfo) {
            info.DisconnectSlot();
        }

        for (int i = 0; i < _mainManaBarInfo.Length; i++) {
            _mainManaBar.SlotStatesUpdate(i, _mainManaBarInfo[i].InUse, _mainManaBarInfo[i].BeingGrabbed);
        }

        for (int i = 0;i < _yellowManaBarInfo.Length; i++ ) {
            _yellowManaBar.SlotStatesUpdate(i, _yellowManaBarInfo[i].InUse, _yellowManaBarInfo[i].BeingGrabbed);
        }
    }

    /// <summary>
    /// Clears all links, then fills in four passes: main bar matching color, yellow bar matching
    /// color, main bar any color, yellow bar any color. Filling stops as soon as every required
    /// slot is linked. Example: cost Red and Blue, main holds only Green, yellow holds Red. Pass
    /// two links the yellow Red and pass three links Green to Blue.
    /// </summary>
    public void TryFillAllCostBarButtonAction() {
        if (!_isInfoFromCharacter || _unitInfoID == -1) {
            return;
        }

        TryCleanCostConnections();

        bool happenedAnything = false;
        bool connectedSome;
        //Main
        bool exactCostFill = TryConnectCostSlots(ManaBarType.Main, true, out connectedSome);
        happenedAnything |= connectedSome;

        if (!exactCostFill) {
            exactCostFill = TryConnectCostSlots(ManaBarType.Yellow, true, out connectedSome);
            happenedAnything |= connectedSome;
        }

        if (!exactCostFill) {
            exactCostFill = TryConnectCostSlots(ManaBarType.Main, false, out connectedSome);
            happenedAnything |= connectedSome;
        }

        if (!exactCostFill) {
            TryConnectCostSlots(ManaBarType.Yellow, false, out connectedSome);
            happenedAnything |= connectedSome;
        }

        // The sound reports whether any link was made, not whether the cost is fully paid.
        if (happenedAnything) {
            _characterCost.PlayFilledCostSound();
        } else {
            _characterCost.PlayFailedFilledCostSound();
        }

        TryUpdateInfoCost();
    }

    /// <summary>
    /// For each cost position without a link, looks for the free mana slot holding the remembered
    /// color, searching from the highest index. Positions past the end of oldConnections are left
    /// alone. An unlinked position whose remembered color is null makes the result false. The
    /// result is true only when every unlinked position examined got a link.
    /// </summary>
    public bool TryReconnectCostSlots(ManaBarType type, ManaColorSO[] oldConnections) {
        bool succesful = true;
        ManaSlotUIInfo[] manaUI = GetManaBarInfo(type);
        ManaBarLayout manaBar = GetManaBar(type);

        for (int i = 0; i < _costBarInfo.Length; i++) {
            if (i >= oldConnections.Length) {
                break;
            }

            CostSlotUIInfo costSlot = _costBarInfo[i];
            if (!costSlot.IsConnected) {
                if (oldConnections[i] == null) {
                    succesful = false;
                    continue;
                }
                bool localConnection = false;

                // Searching from the end means the rightmost matching slot is used first.
                for (int j = manaUI.Length - 1; j >= 0; j--) {
                    ManaSlotUIInfo manaSlot = manaUI[j];
                    if (manaSlot.IsEmpty || manaSlot.IsJumping || manaSlot.InUse || manaSlot.BeingGrabbed ||
                        manaSlot.Mana != oldConnections[i]) {
                        continue;
                    }

                    localConnection = true;
                    manaSlot.ConnectSlot(costSlot);
                    manaBar.SlotStatesUpdate(j, manaSlot.InUse, manaSlot.BeingGrabbed);
                    break;
                }

                succesful &= localConnection;
            }
        }
        return succesful;
    }

    /// <summary>
    /// With matchColor false, any free filled slot qualifies. Returns true when every required,
    /// unlinked cost slot got a link; didConnectAny reports whether at least one link was made.
    /// </summary>
    public bool TryConnectCostSlots(ManaBarType type, bool matchColor, out bool didConnectAny) {
        didConnectAny = false;
        bool succesful = true;
        ManaSlotUIInfo[] manaUI = GetManaBarInfo(type);
        ManaBarLayout manaBar = GetManaBar(type);

        foreach (CostSlotUIInfo costSlot in _costBarInfo) {
            if (costSlot.HasManaSlot && !costSlot.IsConnected) {
                bool localConnection = false;

                // A mana slot counts as free only when it is filled, not jumping, not linked and
                // not grabbed.
                for (int i = manaUI.Length - 1; i >= 0; i--) {
                    ManaSlotUIInfo manaSlot = manaUI[i];
                    if (!manaSlot.IsEmpty && !manaSlot.IsJumping && !manaSlot.InUse && !manaSlot.BeingGrabbed) {

                        if (!matchColor || manaSlot.Mana == costSlot.ManaSlot) {
                            localConnection = true;
                            didConnectAny = true;
                            manaSlot.ConnectSlot(costSlot);
                            manaBar.SlotStatesUpdate(i, manaSlot.InUse, manaSlot.BeingGrabbed);
                            break;
                        }
                    }
                }

                succesful &= localConnection;
            }
        }
        return succesful;
    }
    #endregion

    #region Overflow Mana UI
    /// <summary>
    /// Overflow mana does not touch the bar arrays, so no cost, lucky-mana or next-turn refresh
    /// follows.
    /// </summary>
    public IEnumerator AddManaToOverflow(ManaColorSO mana, JumpAnimationInformation jumpInfo) {
        if (mana.manaSoundEvent != "") {
            RuntimeManager.PlayOneShot(mana.manaSoundEvent);
        }

        if (jumpInfo == null) {
            yield return _manaOverflow.SimpleAddToOverflow(mana);
        } else {
            _popUpHandler3D.ProcessOverflowManaJump(jumpInfo, mana, _manaOverflow);
            yield return _manaOverflow.WaitForManaOverflowTime();
        }
    }

    /// <summary>
    /// One sound for the batch. amount pop-ups or simple adds play one after another; zero or a
    /// negative amount adds nothing.
    /// </summary>
    public IEnumerator AddVariousManaToOverflow(ManaColorSO mana, int amount, JumpAnimationInformation jumpInfo) {
        if (mana.manaSoundEvent != "") {
            RuntimeManager.PlayOneShot(mana.manaSoundEvent);
        }

        if (jumpInfo == null) {
            for (int i = 0; i < amount; i++) {
                yield return _manaOverflow.SimpleAddToOverflow(mana);
            }
        } else {
            for (int i = 0; i < amount; i++) {
                _popUpHandler3D.ProcessOverflowManaJump(jumpInfo, mana, _manaOverflow);
                yield return _manaOverflow.WaitForManaOverflowTime();
            }
        }
    }

    /// <summary>
    /// Both overflow removals are handed to the overflow layout, and the coroutine waits for it.
    /// </summary>
    public IEnumerator RemoveOverflowMana(int amount) {
        yield return _manaOverflow.OnOverflowManaRemoveCoroutine(amount);
    }

    public IEnumerator DepleteOverflowMana() {
        yield return _manaOverflow.OnStoredManaDeplete();
    }
    #endregion

    #region Lucky Mana UI
    /// <summary>
    /// Redraws only when the percentage actually changes.
    /// </summary>
    public void TryUpdateLuckyManaPercentage(int percentage) {
        int currPerc = _luckyManaPercentage;
        _luckyManaPercentage = percentage;
        if (currPerc != _luckyManaPercentage) {
            UpdateLuckyManaUI();
        }
    }

    /// <summary>
    /// Redraws only when a different color asset is given.
    /// </summary>
    public void TryUpdateLuckyManaColor(ManaColorSO color) {
        ManaColorSO currColor = _luckyManaColor;
        _luckyManaColor = color;
        if (currColor != _luckyManaColor) {
            UpdateLuckyManaUI();
        }
    }

    /// <summary>
    /// Combines the main-bar fullness with the cached percentage and color.
    /// </summary>
    private void UpdateLuckyManaUI() {
        _luckyMana.SetInformation(IsMainManaBarUIFull, _luckyManaPercentage, _luckyManaColor);
    }

    /// <summary>
    /// Plays an audio Source to indicate a trigger for the Lunky Mana.
    /// </summary>
    public void PlayLuckyMana() {
        _luckyMana.PlayLuckyManaSound();
    }
    #endregion

    #region Timeline Zone UI
    /// <summary>
    /// Rebuilds the timeline from scratch: the list and every enemy's timeline turns are cleared
    /// first. Indexing the dictionary throws if a turn names an enemy that is not active. Secret
    /// turns get a null portrait, but their ability is still passed to the layout.
    /// </summary>
    public IEnumerator PopulateTimeline(TurnUIInfo[] enemyTurns) {
        _timelineSlotInfo.Clear();
        foreach (EnemyCombatUIInfo enemy in _enemiesInCombat.Values) {
            enemy.ClearTimelineSlots();
        }

        Sprite[] enemySprites = new Sprite[enemyTurns.Length];
        AbilitySO[] abilities = new AbilitySO[enemyTurns.Length];
        for (int i = 0; i < enemyTurns.Length; i++) {
            TurnUIInfo t = enemyTurns[i];
            _timelineSlotInfo.Add(new TimelineInfo(t));
            EnemyCombatUIInfo enemy = _enemiesInCombat[t.enemyID];
            enemy.AddTimelineTurn(t);
            // The ability comes from the enemy's Abilities list indexed by the turn's ability
            // slot.
            enemySprites[i] = t.isSecret ? null : enemy.Portrait;
            abilities[i] = enemy.Abilities[t.abilitySlotID].ability;
        }

        yield return _timeline.PopulateTimeline(enemySprites, abilities);

        // A selected enemy's panel is refreshed so its list of timeline slots matches the new
        // timeline.
        if (!_isInfoFromCharacter && _unitInfoID != -1) {
            TryUpdateEnemyIDInformation(_unitInfoID);
        }
    }

    /// <summary>
    /// Appends turns after the existing ones, so the new timeline slot IDs continue from the
    /// current count.
    /// </summary>
    public IEnumerator AddTimelineSlots(TurnUIInfo[] enemyTurns) {
        Sprite[] enemySprites = new Sprite[enemyTurns.Length];
        AbilitySO[] abilities = new AbilitySO[enemyTurns.Length];
        for (int i = 0; i < enemyTurns.Length; i++) {
            TurnUIInfo t = enemyTurns[i];
            _timelineSlotInfo.Add(new TimelineInfo(t));
            EnemyCombatUIInfo enemy = _enemiesInCombat[t.enemyID];
            enemy.AddTimelineTurn(t);
            enemySprites[i] = t.isSecret ? null : enemy.Portrait;
            abilities[i] = enemy.Abilities[t.abilitySlotID].ability;
        }

        yield return _timeline.AddTimelineSlots(enemySprites, abilities);

        if (!_isInfoFromCharacter && _unitInfoID != -1) {
            TryUpdateEnemyIDInformation(_unitInfoID);
        }
    }

    /// <summary>
    /// The UI data is rebuilt from the full list of remaining turns, while the layout removes only
    /// the listed slots. TryReAddTimelineTurn is used instead of AddTimelineTurn.
    /// </summary>
    public IEnumerator RemoveTimelineSlotsFromEndToStart(TurnUIInfo[] allEnemyTurns, int[] sortedRemovedSlots) {
        _timelineSlotInfo.Clear();

        foreach (EnemyCombatUIInfo enemy in _enemiesInCombat.Values) {
            enemy.ClearTimelineSlots();
        }

        for (int i = 0; i < allEnemyTurns.Length; i++) {
            TurnUIInfo t = allEnemyTurns[i];
            _timelineSlotInfo.Add(new TimelineInfo(t));
            EnemyCombatUIInfo enemy = _enemiesInCombat[t.enemyID];
            enemy.TryReAddTimelineTurn(t);

        }

        // The layout gets sortedRemovedSlots exactly as given; their order is the caller's
        // responsibility.
        yield return _timeline.RemoveSlotsFromEndToStart(sortedRemovedSlots);

        if (!_isInfoFromCharacter && _unitInfoID != -1) {
            TryUpdateEnemyIDInformation(_unitInfoID);
        }
    }

    /// <summary>
    /// Each listed timeline slot gets its new ability slot. The entry is copied out, edited and
    /// stored back, which keeps the change when TimelineInfo is a value type. Secret slots get a
    /// null portrait and a null ability, and the enemy's own timeline record is not rerolled for
    /// them.
    /// </summary>
    public IEnumerator UpdateTimelineReRolledSlots(int id, int[] modifiedTimeSlots, int[] previousAbilitySlots, int[] newAbilitySlots) {
        EnemyCombatUIInfo enemy = _enemiesInCombat[id];

        Sprite[] newEnemyPortraits = new Sprite[modifiedTimeSlots.Length];
        AbilitySO[] newSlotAbilities = new AbilitySO[modifiedTimeSlots.Length];
        for (int i = 0; i < modifiedTimeSlots.Length; i++) {
            TimelineInfo timelineSlotInfo = _timelineSlotInfo[modifiedTimeSlots[i]];
            timelineSlotInfo.abilitySlotID = newAbilitySlots[i];
            _timelineSlotInfo[modifiedTimeSlots[i]] = timelineSlotInfo;

            if (!timelineSlotInfo.isSecret) {
                newEnemyPortraits[i] = enemy.Portrait;
                enemy.ReRollTimelineSlot(modifiedTimeSlots[i], previousAbilitySlots[i], newAbilitySlots[i]);
                newSlotAbilities[i] = enemy.GetAbilityBySlotID(timelineSlotInfo.abilitySlotID);
            } else {
                newEnemyPortraits[i] = null;
            }
        }

        yield return _timeline.UpdateReRolledSlotsFromUnit(modifiedTimeSlots, newEnemyPortraits, newSlotAbilities);

        if (!_isInfoFromCharacter && _unitInfoID != -1) {
            TryUpdateEnemyIDInformation(_unitInfoID);
        }
    }

    /// <summary>
    /// Passes the turn number minus one to the layout: turn 3 becomes 2.
    /// </summary>
    public void UpdateTimelinePointer(int currentTimelineTurn) {
        _timeline.UpdateTurnPointer(currentTimelineTurn - 1);
    }
    #endregion

    #region Drag Pointer Records
    /// <summary>
    /// Both drag calls only forward to the pointer layout. The mana and cost state changes happen
    /// in the Try methods that call them.
    /// </summary>
    public void StartPointerDrag(DraggableCombatLayout dragItem) {
        _pointer.OnStartDrag(dragItem);
    }
    public void FinalizePointerDrag(DraggableCombatLayout dragItem) {
        _pointer.OnFinalizeDrag(dragItem);
    }

    /// <summary>
    /// Checks if there is a drag to be interrupted, and if there is, interrupts it
    /// </summary>
    public void TryInterruptManaPointerDrag() {
        // Only drags that began on a main or yellow bar slot are released. Cost-slot and character
        // drags stay as they are.
        if (!_pointer.IsDragging) {
            return;
        }
        DraggableCombatLayout dragItem = _pointer.CurrentDragItem;

        if (dragItem.LayoutType == DraggableCombatLayoutType.MainSlot) {
            TryReleaseManaBarSlot(dragItem, ManaBarType.Main);
        }

        if (dragItem.LayoutType == DraggableCombatLayoutType.YellowSlot) {
            TryReleaseManaBarSlot(dragItem, ManaBarType.Yellow);
        }
    }
    #endregion

    #region Info Player/Enemy Information
    /// <summary>
    /// Nothing changes if the ID is not an active character. Otherwise any current selection is
    /// hidden, the character is selected and highlighted in its zone, and the info panel, attack
    /// list and cost panel are rebuilt for its selected ability.
    /// </summary>
    public void TryShowCharacterIDInformation(int id, string unitSelectSound) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo character)) {
            // Both hides receive the old ID, and only the one matching the current selection's
            // kind acts.
            TryHideEnemyIDInformation(_unitInfoID);
            TryHideCharacterIDInformation(_unitInfoID);

            if (unitSelectSound != "") {
                RuntimeManager.PlayOneShot(unitSelectSound);
            }

            _unitInfoID = id;
            _isInfoFromCharacter = true;

            _characterZone.SetInformationSelection(character.FieldID, true);
            SlotCombatUIInfo slot = _characterSlots[character.SlotID];

            _infoZone.SetCharacterInformation(character, slot);
            _infoZone.SetActivation(true);

            _characterAttackList.SetInformation(character.AbilityList);
            _characterAttackList.SelectAttack(character.SelectedAbility, false);

            // The cost panel is filled only when both cost arrays of the selected ability exist.
            if (TrySetUpCostInformation(character.SelectedAbilityCost, character.SelectedAbilityFilledCost)) {
                _characterCost.SetInformation(character.CanUseAbilities, _costBarInfo);
            }
        }
    }

    /// <summary>
    /// Refreshes the info panel, attack list and ability-use flag of the selected character. Cost
    /// links and the selected attack are left alone.
    /// </summary>
    public void TryUpdateCharacterIDInformation(int id) {
        if (!_isInfoFromCharacter || id != _unitInfoID) {
            return;
        }

        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            SlotCombatUIInfo slot = _characterSlots[info.SlotID];

            _infoZone.SetCharacterInformation(info, slot);
            _infoZone.SetActivation(true);

            _characterAttackList.SetInformation(info.AbilityList);
            _characterCost.UpdateUseAbility(info.CanUseAbilities);
        }
    }

    /// <summary>
    /// Rebuilds the attack selection and the cost links for the selected character, for use when
    /// its ability list changes.
    /// </summary>
    public void TryUpdateCharacterIDAttackAndCosts(int id) {
        if (!_isInfoFromCharacter || id != _unitInfoID) {
            return;
        }

        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            _characterAttackList.SetInformation(info.AbilityList);
            _characterAttackList.SelectAttack(info.SelectedAbility, false);

            if (TrySetUpCostInformation(info.SelectedAbilityCost, info.SelectedAbilityFilledCost)) {
                _characterCost.SetInformation(info.CanUseAbilities, _costBarInfo);
            }
        }
    }

    /// <summary>
    /// Acts only when this character is the current selection.
    /// </summary>
    public void TryHideCharacterIDInformation(int id) {
        if (!_isInfoFromCharacter || id != _unitInfoID) {
            return;
        }

        _unitInfoID = -1;

        _infoZone.SetActivation(false);

        _characterAttackList.HideInformation();
        _characterCost.HideLayout();

        // The current links are saved into the character's filled-cost memory before
        // TryCleanCostConnections erases them. TrySetUpCostInformation later restores them from
        // that memory.
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            info.UpdateSelectedAbilityFilledCosts(_costBarInfo);
            _characterZone.SetInformationSelection(info.FieldID, false);
        }

        TryCleanCostConnections();
    }

    /// <summary>
    /// Out-of-range or secret timeline slots are ignored. Only a selected character has to be
    /// hidden; a previously selected enemy's panel is simply overwritten.
    /// </summary>
    public void TryShowEnemyIDInformationFromTimeline(int timelineSlotID, string unitSelectSound) {
        if (timelineSlotID < 0 || timelineSlotID >= _timelineSlotInfo.Count) {
            return;
        }
        TimelineInfo timelineInfo = _timelineSlotInfo[timelineSlotID];

        if (timelineInfo.isSecret) {
            return;
        }
        int enemyID = timelineInfo.enemyID;

        if (_enemiesInCombat.TryGetValue(enemyID, out EnemyCombatUIInfo info)) {
            TryHideCharacterIDInformation(_unitInfoID);

            if (unitSelectSound != "") {
                RuntimeManager.PlayOneShot(unitSelectSound);
            }

            _unitInfoID = enemyID;
            _isInfoFromCharacter = false;

            // The enemy's selected ability becomes the one this timeline slot will use, so the
            // attack list highlights it.
            info.SetSelectedAbility(timelineInfo.abilitySlotID);
            // An enemy covers size consecutive slots from its SlotID. Example: SlotID 2 and size 2
            // give slots 2 and 3.
            SlotCombatUIInfo[] enemySlots = new SlotCombatUIInfo[info.EnemyBase.size];
            for (int j = 0; j < enemySlots.Length; j++) {
                enemySlots[j] = _enemySlots[info.SlotID + j];
            }
            _infoZone.SetEnemyInformation(info, enemySlots);
            _infoZone.SetActivation(true);

            _enemyAttackList.SetInformation(info.AbilityList, info.AbilityTimelineSlots);
            _enemyAttackList.SelectAttack(info.SelectedAbility, false);
        }
    }

    /// <summary>
    /// Same as the timeline version, except the enemy's selected ability is kept.
    /// </summary>
    public void TryShowEnemyIDInformation(int id, string unitSelectSound) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            TryHideCharacterIDInformation(_unitInfoID);

            if (unitSelectSound != "") {
                RuntimeManager.PlayOneShot(unitSelectSound);
            }

            _unitInfoID = id;
            _isInfoFromCharacter = false;
            
            SlotCombatUIInfo[] enemySlots = new SlotCombatUIInfo[info.EnemyBase.size];
            for(int j = 0; j < enemySlots.Length; j++) {
                enemySlots[j] = _enemySlots[info.SlotID + j];
            }
            _infoZone.SetEnemyInformation(info, enemySlots);
            _infoZone.SetActivation(true);

            _enemyAttackList.SetInformation(info.AbilityList, info.AbilityTimelineSlots);
            _enemyAttackList.SelectAttack(info.SelectedAbility, false);
        }
    }

    /// <summary>
    /// Acts only when this enemy is the current selection. It rebuilds the info panel and attack
    /// list from current data.
    /// </summary>
    public void TryUpdateEnemyIDInformation(int id) {
        if (_isInfoFromCharacter || id != _unitInfoID) {
            return;
        }

        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            SlotCombatUIInfo[] enemySlots = new SlotCombatUIInfo[info.EnemyBase.size];
            for (int j = 0; j < enemySlots.Length; j++) {
                enemySlots[j] = _enemySlots[info.SlotID + j];
            }
            _infoZone.SetEnemyInformation(info, enemySlots);
            _infoZone.SetActivation(true);

            _enemyAttackList.SetInformation(info.AbilityList, info.AbilityTimelineSlots);
            _enemyAttackList.SelectAttack(info.SelectedAbility, false);
        }
    }

    /// <summary>
    /// Unlike the character hide, this changes no zone highlight and no cost state.
    /// </summary>
    public void TryHideEnemyIDInformation(int id) {
        if (_isInfoFromCharacter || id != _unitInfoID) {
            return;
        }

        _unitInfoID = -1;

        _infoZone.SetActivation(false);

        _enemyAttackList.HideInformation();
    }

    /// <summary>
    /// For a character, the links of the old ability are saved before switching, then the cost
    /// panel is rebuilt for the new ability, or hidden if the new ability's cost arrays are
    /// missing. For an enemy, only the selection changes.
    /// </summary>
    public void TrySelectAttackButtonAction(int attackID, bool playSound) {
        if(_unitInfoID == -1) {
            return;
        }

        if (_isInfoFromCharacter) {
            if(_charactersInCombat.TryGetValue(_unitInfoID, out CharacterCombatUIInfo infoChar)) {
                // The links must be saved before SetSelectedAbility, or they would be stored under
                // the new ability.
                infoChar.UpdateSelectedAbilityFilledCosts(_costBarInfo);
                infoChar.SetSelectedAbility(attackID);

                TryCleanCostConnections();

                if (TrySetUpCostInformation(infoChar.SelectedAbilityCost, infoChar.SelectedAbilityFilledCost)) {
                    _characterCost.SetInformation(infoChar.CanUseAbilities, _costBarInfo);
                } else {
                    _characterCost.HideLayout();
                }

                _characterAttackList.SelectAttack(infoChar.SelectedAbility, playSound);
            }
        } else {
            if (_enemiesInCombat.TryGetValue(_unitInfoID, out EnemyCombatUIInfo infoEnemy)) {
                infoEnemy.SetSelectedAbility(attackID);

                _enemyAttackList.SelectAttack(infoEnemy.SelectedAbility, playSound);
            }
        }
    }

    /// <summary>
    /// Acts only while a character is selected. If that ID is no longer active, the panel is drawn
    /// with canUse false.
    /// </summary>
    public void TryUpdateInfoCost() {
        if (!_isInfoFromCharacter || _unitInfoID == -1) {
            return;
        }

        bool canUse = false;
        if (_charactersInCombat.TryGetValue(_unitInfoID, out CharacterCombatUIInfo char_info)) {
            canUse = char_info.CanUseAbilities;
        }

        _characterCost.SetInformation(canUse, _costBarInfo);
    }
    #endregion

    #region Character Slot Interactions
    public Vector3 GetCharacterSlotPosition(int slotID) {
        return _characterZone.GetSlotPosition(slotID);
    }

    /// <summary>
    /// The slot data is updated before the pop-up. The zone's effect list changes only after the
    /// pop-up ends. The panel refresh targets whichever character is selected, not only one
    /// standing on this slot.
    /// </summary>
    public IEnumerator AddCharacterSlotFieldEffect(int slotID, SlotStatusEffectInfoSO effectInfo, string effectText, int amount, StatusFieldEffectPopUpType popUpType) {
        SlotCombatUIInfo slot = _characterSlots[slotID];
        slot.AddFieldEffect(effectInfo, effectText);

        Vector3 position = _characterZone.GetSlotPosition(slotID);
        PlaySoundOnPosition(effectInfo.AppliedSoundEvent, position);
        yield return _popUpHandler3D.StartStatusFieldShowcase(false, position, popUpType, amount, effectInfo.icon);

        _characterZone.ApplySlotFieldEffect(slot);
        if (_isInfoFromCharacter && _unitInfoID != -1) {
            TryUpdateCharacterIDInformation(_unitInfoID);
        }
    }

    /// <summary>
    /// statusID indexes the slot's field-effect list. The special sound replaces the update sound
    /// when requested. justWaitPopUpTime waits the same time without showing a pop-up.
    /// </summary>
    public IEnumerator UpdateCharacterSlotFieldEffect(int slotID, int statusID, string effectText, bool useSpecialSound, int amount, StatusFieldEffectPopUpType popUpType, bool justWaitPopUpTime) {
        SlotCombatUIInfo slot = _characterSlots[slotID];
        SlotStatusEffectInfoSO slotEffect = slot.FieldEffects[statusID];
        slot.UpdateFieldEffect(statusID, effectText);

        string updateSound = useSpecialSound ? slotEffect.SpecialSoundEvent : slotEffect.UpdatedSoundEvent;
        Vector3 position = _characterZone.GetSlotPosition(slotID);
        PlaySoundOnPosition(updateSound, position);
        if (justWaitPopUpTime) {
            yield return _popUpHandler3D.JustWaitForPopUpTime();
        } else {
            yield return _popUpHandler3D.StartStatusFieldShowcase(false, position, popUpType, amount, slotEffect.icon);
        }

        _characterZone.UpdateSlotFieldEffectList(slot);
        if (_isInfoFromCharacter && _unitInfoID != -1) {
            TryUpdateCharacterIDInformation(_unitInfoID);
        }
    }

    /// <summary>
    /// The sound comes from the first effect. The pop-up has no icon and plays only when at least
    /// one text is given.
    /// </summary>
    public IEnumerator UpdateAllCharacterSlotFieldEffect(int slotID, string[] effectTexts, int amount, StatusFieldEffectPopUpType popUpType) {
        SlotCombatUIInfo slot = _characterSlots[slotID];
        slot.UpdateAllFieldEffects(effectTexts);

        if (effectTexts.Length > 0) {
            Vector3 position = _characterZone.GetSlotPosition(slotID);
            SlotStatusEffectInfoSO firstSlotEffect = slot.FieldEffects[0];
            PlaySoundOnPosition(firstSlotEffect.UpdatedSoundEvent, position);
            yield return _popUpHandler3D.StartStatusFieldShowcase(false, position, popUpType, amount, null);
        }

        _characterZone.UpdateSlotFieldEffectList(slot);
        if (_isInfoFromCharacter && _unitInfoID != -1) {
            TryUpdateCharacterIDInformation(_unitInfoID);
        }
    }

    /// <summary>
    /// The sound and icon are read before removal, because removal changes the list. An
    /// out-of-range statusID gives no sound and no pop-up, but RemoveFieldEffect is still called
    /// with it.
    /// </summary>
    public IEnumerator RemoveCharacterSlotFieldEffect(int slotID, int statusID) {
        SlotCombatUIInfo slot = _characterSlots[slotID];
        string removeSound = "";
        Sprite effectSprite = null;
        if (statusID >= 0 && statusID < slot.FieldEffects.Count) {
            removeSound = slot.FieldEffects[statusID].RemovedSoundEvent;
            effectSprite = slot.FieldEffects[statusID].icon;
        }
        
        slot.RemoveFieldEffect(statusID);
        if (removeSound != "") {
            Vector3 position = _characterZone.GetSlotPosition(slotID);
            PlaySoundOnPosition(removeSound, position);
            yield return _popUpHandler3D.StartStatusFieldShowcase(false, position, StatusFieldEffectPopUpType.Removed, 0, effectSprite);
        }

        _characterZone.UpdateSlotFieldEffectList(slot);
        if (_isInfoFromCharacter && _unitInfoID != -1) {
            TryUpdateCharacterIDInformation(_unitInfoID);
        }
    }

    /// <summary>
    /// Stores the swap mode and the swapping slot, then redraws every character slot's swap state.
    /// </summary>
    public void UpdateSlotSwapState(bool inSwapState, int swappingSlot) {
        _inSwapMode = inSwapState;
        _swappingSlot = swappingSlot;
        UpdateCharacterSwapStates();
    }

    /// <summary>
    /// The pop-up's first argument is true for enemies, hence the inverted flag. Position comes
    /// from the matching zone's slot.
    /// </summary>
    public void TryShieldUnit(bool isUnitCharacter, int slotID, int totalDamage) {
        Vector3 position = isUnitCharacter ? _characterZone.GetSlotPosition(slotID) : _enemyZone.GetSlotPosition(slotID);
        _popUpHandler3D.StartShieldShowcase(!isUnitCharacter, position, totalDamage);
    }

    /// <summary>
    /// Builds per-slot arrays from active characters: an occupied flag and that character's
    /// CanSwap. Empty slots stay false in both arrays.
    /// </summary>
    private void UpdateCharacterSwapStates() {
        bool[] inUse = Helpers.Populate(new bool[_characterSlots.Length], false);
        bool[] swapInformation = Helpers.Populate(new bool[_characterSlots.Length], false);
        foreach (CharacterCombatUIInfo info in _charactersInCombat.Values) {
            inUse[info.SlotID] = true;
            swapInformation[info.SlotID] = info.CanSwap;
        }

        _characterZone.UpdateSwapState(_inSwapMode, inUse, swapInformation, _swappingSlot);
    }
    #endregion

    #region Enemy Slot Interactions
    public Vector3 GetEnemySlotPosition(int slotID) {
        return _enemyZone.GetSlotPosition(slotID);
    }

    public IEnumerator AddEnemySlotFieldEffect(int slotID, SlotStatusEffectInfoSO effectInfo, string effectText, int amount, StatusFieldEffectPopUpType popUpType) {
        SlotCombatUIInfo slot = _enemySlots[slotID];
        slot.AddFieldEffect(effectInfo, effectText);

        Vector3 position = _enemyZone.GetSlotPosition(slotID);
        PlaySoundOnPosition(effectInfo.AppliedSoundEvent, position);
        yield return _popUpHandler3D.StartStatusFieldShowcase(true, position, popUpType, amount, effectInfo.icon);

        _enemyZone.ApplySlotFieldEffect(slot);
        if (!_isInfoFromCharacter && _unitInfoID != -1) {
            TryUpdateEnemyIDInformation(_unitInfoID);
        }
    }

    public IEnumerator UpdateEnemySlotFieldEffect(int slotID, int statusID, string effectText, bool useSpecialSound, int amount, StatusFieldEffectPopUpType popUpType, bool justWaitPopUpTime) {
        SlotCombatUIInfo slot = _enemySlots[slotID];
        SlotStatusEffectInfoSO slotEffect = slot.FieldEffects[statusID];
        slot.UpdateFieldEffect(statusID, effectText);

        string updateSound = useSpecialSound ? slotEffect.SpecialSoundEvent : slotEffect.UpdatedSoundEvent;
        Vector3 position = _enemyZone.GetSlotPosition(slotID);
        PlaySoundOnPosition(updateSound, position);
        if (justWaitPopUpTime) {
            yield return _popUpHandler3D.JustWaitForPopUpTime();
        } else {
            yield return _popUpHandler3D.StartStatusFieldShowcase(true, position, popUpType, amount, slotEffect.icon);
        }

        _enemyZone.UpdateSlotFieldEffectList(slot);
        if (!_isInfoFromCharacter && _unitInfoID != -1) {
            TryUpdateEnemyIDInformation(_unitInfoID);
        }
    }

    public IEnumerator UpdateAllEnemySlotFieldEffect(int slotID, string[] effectTexts, int amount, StatusFieldEffectPopUpType popUpType) {
        SlotCombatUIInfo slot = _enemySlots[slotID];
        slot.UpdateAllFieldEffects(effectTexts);

        if (effectTexts.Length > 0) {
            Vector3 position = _enemyZone.GetSlotPosition(slotID);
            SlotStatusEffectInfoSO firstSlotEffect = slot.FieldEffects[0];
            PlaySoundOnPosition(firstSlotEffect.UpdatedSoundEvent, position);
            yield return _popUpHandler3D.StartStatusFieldShowcase(true, position, popUpType, amount, null);
        }

        _enemyZone.UpdateSlotFieldEffectList(slot);
        if (!_isInfoFromCharacter && _unitInfoID != -1) {
            TryUpdateEnemyIDInformation(_unitInfoID);
        }
    }

    public IEnumerator RemoveEnemySlotFieldEffect(int slotID, int statusID) {
        SlotCombatUIInfo slot = _enemySlots[slotID];
        string removeSound = "";
        Sprite effectSprite = null;
        if (statusID >= 0 && statusID < slot.FieldEffects.Count) {
            removeSound = slot.FieldEffects[statusID].RemovedSoundEvent;
            effectSprite = slot.FieldEffects[statusID].icon;
        }
        

        slot.RemoveFieldEffect(statusID);
        if (removeSound != "") {
            Vector3 position = _enemyZone.GetSlotPosition(slotID);
            PlaySoundOnPosition(removeSound, position);
            yield return _popUpHandler3D.StartStatusFieldShowcase(true, position, StatusFieldEffectPopUpType.Removed, 0, effectSprite);
        }

        _enemyZone.UpdateSlotFieldEffectList(slot);
        if (!_isInfoFromCharacter && _unitInfoID != -1) {
            TryUpdateEnemyIDInformation(_unitInfoID);
        }
    }
    #endregion

    #region Character Interaction
    /// <summary>
    /// Gets the information of a character.
    /// </summary>
    public CharacterCombatUIInfo TryGetCharacterInfo(int id) {
        // Returns the out default, null for a reference type, when the ID is not an active
        // character.
        _charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info);
        return info;
    }

    /// <summary>
    /// Active and not yet finalized: live zone position. Finalized flag set, or found in the
    /// finalized dictionary: the last stored position. Unknown ID: Vector3.zero.
    /// </summary>
    public Vector3 TryGetCharacterFieldPosition(int id) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            if (info.IsFinalized) {
                return info.LastFieldPosition;
            }
            return _characterZone.GetCharacterPosition(info.FieldID);
        } 
        if (_finalizedCharacters.TryGetValue(id, out info)) {
            return info.LastFieldPosition;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// The grid is hidden first, while the character is still active, because TryHideCharacterGrid
    /// looks only in the active dictionary.
    /// </summary>
    public void TryFinalizeCharacter(int id) {
        if (id == _characterIDGridShowing) {
            TryHideCharacterGrid(id);
        }

        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            info.IsFinalized = true;
            // The position is stored before the zone finalizes the character, so later pop-ups can
            // still be placed there.
            info.LastFieldPosition = _characterZone.GetCharacterPosition(info.FieldID);
            _characterZone.FinalizeCharacter(info);
            // The info panel is hidden before the character leaves the active dictionary, so the
            // hide can still find it and save its cost links.
            TryHideCharacterIDInformation(id);
            _charactersInCombat.Remove(id);
            _finalizedCharacters.Add(id, info);

            // A target preview cast by this character is removed, since its caster is gone.
            if (ShowingTargets) {
                if (TargetShowingID == id) {
                    HideTargeting();
                }
            }
        }
    }

    /// <summary>
    /// Acts only on an active character with the same ID. Data, zone visuals and panel are updated
    /// in that order.
    /// </summary>
    public void TryTransformCharacter(CharacterCombat newCharInfo, ManaColorSO newHealthColor, int newCurrentHealth, int newMaxHealth) {
        if (_charactersInCombat.TryGetValue(newCharInfo.ID, out CharacterCombatUIInfo info)) {
            info.Transform(newCharInfo, newHealthColor, newCurrentHealth, newMaxHealth);
            _characterZone.TransformCharacter(info);
            TryUpdateCharacterIDInformation(newCharInfo.ID);
        }
    }

    /// <summary>
    /// IDs and newSlotIDs are parallel. The grid is hidden before SlotID changes, because the hide
    /// uses the current SlotID. IDs that are not active are skipped.
    /// </summary>
    public IEnumerator SwapCharacters(int[] IDs, int[] newSlotIDs, SwapType swapType) {
        List<CharacterCombatUIInfo> swappingChars = new List<CharacterCombatUIInfo>();
        for (int i = 0; i < IDs.Length; i++) {
            if (IDs[i] == _characterIDGridShowing) {
                TryHideCharacterGrid(IDs[i]);
            }

            if (_charactersInCombat.TryGetValue(IDs[i], out CharacterCombatUIInfo info)) {
                info.SlotID = newSlotIDs[i];
                swappingChars.Add(info);
            }
        }

        // Swap states are redrawn before the movement animation, using the new slot IDs.
        UpdateCharacterSwapStates();

        yield return _characterZone.UpdateAllSlotsSwapped(swappingChars.ToArray(), swapType);
    }

    /// <summary>
    /// Forwards an animator bool to the character's field object, only for active characters.
    /// </summary>
    public void TrySetCharacterAnimatorParameter(int id, string parameterName, bool parameter) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            _characterZone.SetCharacterAnimatorParameter(info.FieldID, parameterName, parameter);
        }
    }

    /// <summary>
    /// Passing playDeathSound false sends an empty sound name to the zone.
    /// </summary>
    public IEnumerator TrySetCharacterDeathStatus(int id, bool playDeathSound) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            string deathSound = playDeathSound ? info.CharacterBase.deathSound : "";
            yield return _characterZone.UpdateCharacterDeathStatus(info.FieldID, deathSound);
        }
    }

    /// <summary>
    /// Flee animation with the character's dx sound, waited on.
    /// </summary>
    public IEnumerator TryPlayCharacterFleeting(int id) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            yield return _characterZone.PlayCharacterFleetingAnimation(info.FieldID, info.CharacterBase.dxSound);
        }
    }

    /// <summary>
    /// Health is stored before the pop-up and panel refresh, so both show the new numbers. The
    /// pop-up is not waited on; only the zone's damage animation is.
    /// </summary>
    public IEnumerator TryDamageCharacter(int id, int currentHealth, int maxHealth, DamageType damageType, int totalDamage) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            info.CurrentHealth = currentHealth;
            info.MaxHealth = maxHealth;

            Vector3 position = _characterZone.GetCharacterPosition(info.FieldID);

            // The 3D pop-up's first argument is false for characters and true for enemies.
            _popUpHandler3D.StartDamageShowcase(false, position, totalDamage, damageType);
            TryUpdateCharacterIDInformation(id);

            yield return _characterZone.DamageCharacter(info, damageType);
        }
    }

    /// <summary>
    /// Shows a zero-damage pop-up of the given type and plays the zone's no-damage reaction.
    /// </summary>
    public IEnumerator TryNotDamageCharacter(int id, DamageType type) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {

            Vector3 position = _characterZone.GetCharacterPosition(info.FieldID);

            _popUpHandler3D.StartDamageShowcase(false, position, 0, type);
            yield return _characterZone.NotDamageCharacter(info, type);
        }
    }

    /// <summary>
    /// Tries to heal the Character
    /// </summary>
    /// <param name="id">The id of the Character</param>
    /// <param name="currentHealth">the new health of the Character</param>
    /// <param name="maxHealth">the new Max Health of the Character</param>
    public IEnumerator TryHealCharacter(int id, int currentHealth, int maxHealth, HealType healType, int totalHeal) {
        // Same order as damage: store health, start the pop-up, refresh the panel, then wait on
        // the zone's heal animation.
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            info.CurrentHealth = currentHealth;
            info.MaxHealth = maxHealth;

            Vector3 position = _characterZone.GetCharacterPosition(info.FieldID);

            _popUpHandler3D.StartHealShowcase(false, position, totalHeal, healType);
            TryUpdateCharacterIDInformation(id);

            yield return _characterZone.HealCharacter(info, healType);
        }
    }

    /// <summary>
    /// Shows the heal pop-up with totalHeal but leaves stored health as it is.
    /// </summary>
    public IEnumerator TryNotHealCharacter(int id, HealType healType, int totalHeal) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            Vector3 position = _characterZone.GetCharacterPosition(info.FieldID);
            _popUpHandler3D.StartHealShowcase(false, position, totalHeal, healType);
            yield return _characterZone.NotHealCharacter(healType);
        }
    }

    /// <summary>
    /// The zone is updated first, then a sound and text pop-up play, and the panel is refreshed
    /// only after the pop-up.
    /// </summary>
    public IEnumerator TryChangeCharacterMaxHealth(int id, int currentHealth, int maxHealth, int amount) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            info.CurrentHealth = currentHealth;
            info.MaxHealth = maxHealth;

            _characterZone.ChangeCharacterMaxHealth(info);

            Vector3 position = _characterZone.GetCharacterPosition(info.FieldID);
            // The sign is always shown: amount 5 gives "Max health\n+5", -3 gives "Max
            // health\n-3", 0 gives "+0".
            string text = "Max health\n" + (amount >= 0 ? $"+{amount}" : $"{amount}");
            IntentInfo maxHealthInfo = _intentHandler.TryGetIntentInfo(IntentType.Other_MaxHealth);
            PlaySoundOnPosition(maxHealthInfo.Sound, position);
            yield return _popUpHandler3D.StartExtraTextShowcase(false, position, text);
            TryUpdateCharacterIDInformation(id);
        }
    }

    /// <summary>
    /// Also works for finalized characters, using their last stored position. Unknown IDs show
    /// nothing.
    /// </summary>
    public IEnumerator TryShowCurrencyFromCharacter(int id, int amount, bool isMultiplier) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            Vector3 position = _characterZone.GetCharacterPosition(info.FieldID);
            _popUpHandler3D.StartCurrencyShowcase(false, position, amount, isMultiplier);
            yield return _characterZone.CurrencyShieldCharacter();
        } else if(_finalizedCharacters.TryGetValue(id, out info)) {
            Vector3 position = info.LastFieldPosition;
            _popUpHandler3D.StartCurrencyShowcase(false, position, amount, isMultiplier);
            yield return _characterZone.CurrencyShieldCharacter();
        }
    }

    /// <summary>
    /// Data and panel are updated before the zone animation.
    /// </summary>
    public IEnumerator TryChangeCharacterHealthColor(int id, ManaColorSO healthColor) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            info.HealthColor = healthColor;
            TryUpdateCharacterIDInformation(id);
            yield return _characterZone.ChangeCharacterHealthColor(info);
        }
    }

    /// <summary>
    /// The effect is added before the pop-up, but the zone's status icons are updated only after
    /// it.
    /// </summary>
    public IEnumerator TryAddCharacterStatusEffect(int id, StatusEffectInfoSO effectInfo, string effectText, int amount, StatusFieldEffectPopUpType popUpType) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo character)) {
            character.AddStatusEffect(effectInfo, effectText);

            Vector3 position = _characterZone.GetCharacterPosition(character.FieldID);
            PlaySoundOnPosition(effectInfo.AppliedSoundEvent, position);
            yield return _popUpHandler3D.StartStatusFieldShowcase(false, position, popUpType, amount, effectInfo.icon);

            _characterZone.ApplyCharacterStatusEffect(character);
            TryUpdateCharacterIDInformation(id);
        }
    }

    /// <summary>
    /// Without playUpdateSound there is neither sound nor pop-up, but the list and panel are still
    /// refreshed.
    /// </summary>
    public IEnumerator TryUpdateCharacterStatusEffect(int id, int statusID, string effectText, bool playUpdateSound, int amount, StatusFieldEffectPopUpType popUpType) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo character)) {
            character.UpdateStatusEffect(statusID, effectText);

            if (playUpdateSound) {
                Vector3 position = _characterZone.GetCharacterPosition(character.FieldID);
                StatusEffectInfoSO effect = character.StatusEffects[statusID];
                PlaySoundOnPosition(effect.UpdatedSoundEvent, position);
                yield return _popUpHandler3D.StartStatusFieldShowcase(false, position, popUpType, amount, effect.icon);
            }

            _characterZone.UpdateCharacterStatusEffectList(character);
            TryUpdateCharacterIDInformation(id);
        }
    }

    /// <summary>
    /// With no texts there is no sound or pop-up. Otherwise the first effect's sound plays with an
    /// icon-less pop-up.
    /// </summary>
    public IEnumerator TryUpdateAllCharacterStatusEffect(int id, string[] effectTexts, int amount, StatusFieldEffectPopUpType popUpType) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo character)) {
            character.UpdateAllStatusEffects(effectTexts);

            if (effectTexts.Length > 0) {
                Vector3 position = _characterZone.GetCharacterPosition(character.FieldID);
                StatusEffectInfoSO effect = character.StatusEffects[0];
                PlaySoundOnPosition(effect.UpdatedSoundEvent, position);
                yield return _popUpHandler3D.StartStatusFieldShowcase(false, position, popUpType, amount, null);
            }

            _characterZone.UpdateCharacterStatusEffectList(character);
            TryUpdateCharacterIDInformation(id);
        }
    }

    /// <summary>
    /// The sound and icon are read before removal, as removal changes the list. An out-of-range
    /// statusID only skips the sound and pop-up.
    /// </summary>
    public IEnumerator TryRemoveCharacterStatusEffect(int id, int statusID) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo character)) {
            string removeSound = "";
            Sprite effectSprite = null;
            if (statusID >= 0 && statusID < character.StatusEffects.Count) {
                removeSound = character.StatusEffects[statusID].RemovedSoundEvent;
                effectSprite = character.StatusEffects[statusID].icon;
            }
            
            character.RemoveStatusEffect(statusID);

            if( removeSound != "") {
                Vector3 position = _characterZone.GetCharacterPosition(character.FieldID);
                PlaySoundOnPosition(removeSound, position);
                yield return _popUpHandler3D.StartStatusFieldShowcase(false, position, StatusFieldEffectPopUpType.Removed, 0, effectSprite);
            }

            _characterZone.UpdateCharacterStatusEffectList(character);
            TryUpdateCharacterIDInformation(id);
        }
    }

    /// <summary>
    /// The first effect's sound is read before the change, because the change may remove that
    /// effect. With no effects there is no sound and no pop-up. showInfo gates only the pop-up, not
    /// the sound.
    /// </summary>
    public IEnumerator TryRemoveAndUpdateAllCharacterStatusEffects(int id, int[] updatedIDs, string[] updatedTexts, int[] sortedRemovedIDs, bool showInfo) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo character)) {
            string soundToPlay = "";
            if(character.StatusEffects.Count > 0) {
                soundToPlay = character.StatusEffects[0].UpdatedSoundEvent;
            }

            character.RemoveAndUpdateAllStatusEffects(updatedIDs, updatedTexts, sortedRemovedIDs);

            if (soundToPlay != "") {
                Vector3 position = _characterZone.GetCharacterPosition(character.FieldID);
                PlaySoundOnPosition(soundToPlay, position);
                if (showInfo) {
                    yield return _popUpHandler3D.StartStatusFieldShowcase(false, position, StatusFieldEffectPopUpType.AllStatusRemoved, 0, null);
                }
            }

            _characterZone.UpdateCharacterStatusEffectList(character);
            TryUpdateCharacterIDInformation(id);
        }
    }

    /// <summary>
    /// Stores the item and its consumed flag for the info panel and the portrait tooltip.
    /// </summary>
    public void TryUpdateCharacterItemList(int id, BaseWearableSO item, bool isConsumed) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            info.Item = item;
            info.ItemConsumed = isConsumed;
            TryUpdateCharacterIDInformation(id);
        }
    }

    public void TryUpdateCharacterPassiveList(int id, BasePassiveAbilitySO[] passives) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            info.UpdatePassives(passives);
            TryUpdateCharacterIDInformation(id);
        }
    }

    /// <summary>
    /// Adding only refreshes the info panel. Removing or replacing attacks uses
    /// TryUpdateCharacterIDAttackAndCosts, which also rebuilds the selected attack and its cost
    /// links.
    /// </summary>
    public void TryAddCharacterAttack(int id, CombatAbility attack) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            info.AddAttack(attack);
            TryUpdateCharacterIDInformation(id);
        }
    }

    public void TryRemoveCharacterAttack(int id, int attackID) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            info.RemoveAttack(attackID);
            TryUpdateCharacterIDAttackAndCosts(id);
        }
    }

    public void TryUpdateAllCharacterAttacks(int id, CombatAbility[] attacks) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            info.UpdateAttacks(attacks);
            TryUpdateCharacterIDAttackAndCosts(id);
        }
    }

    /// <summary>
    /// The old flags are kept so that changes can be detected. For the next-turn panel an
    /// ability-use change takes precedence; swap is checked only when ability use did not change.
    /// Pop-ups, if requested, show the ability change first and then the movement change, each
    /// waited on.
    /// </summary>
    public IEnumerator TryUpdateCharacterVolatiles(int id, bool canSwap, bool canUseAbilities, bool shouldPopUp) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo character)) {
            bool oldCanUseAbilities = character.CanUseAbilities;
            bool oldCanSwap = character.CanSwap;
            
            character.CanSwap = canSwap;
            character.CanUseAbilities = canUseAbilities;
            TryUpdateCharacterIDInformation(id);
            _characterZone.UpdateCharacterAbilityUse(character);
            UpdateCharacterSwapStates();

            if (oldCanUseAbilities != character.CanUseAbilities) {
                TryUpdateNextTurnPanelStateFromAbilityUse();
            } else if (oldCanSwap != character.CanSwap) {
                TryUpdateNextTurnPanelStateFromSwap();
            }

            if (shouldPopUp) {
                Vector3 characterPosition = _characterZone.GetCharacterPosition(character.FieldID);

                if (oldCanUseAbilities != character.CanUseAbilities) {
                    string text = character.CanUseAbilities ? "Refreshed" : "Exhausted";
                    IntentType type = character.CanUseAbilities ? IntentType.Other_CharRecover : IntentType.Other_CharExhausted;
                    IntentInfo intentInfo = _intentHandler.TryGetIntentInfo(type);
                    PlaySoundOnPosition(intentInfo.Sound, characterPosition);
                    yield return _popUpHandler3D.StartExtraTextShowcase(false, characterPosition, text);
                }

                if(oldCanSwap != character.CanSwap) {
                    string text = character.CanSwap ? "Movement\nRestored" : "Movement\nExhausted";
                    IntentType type = character.CanSwap ? IntentType.Other_CharSwapRecover : IntentType.Other_CharSwapExhausted;
                    IntentInfo intentInfo = _intentHandler.TryGetIntentInfo(type);
                    PlaySoundOnPosition(intentInfo.Sound, characterPosition);
                    yield return _popUpHandler3D.StartExtraTextShowcase(false, characterPosition, text);
                }
            }
        }
    }

    /// <summary>
    /// The zone and panel are updated only when the character reports that its sprites changed.
    /// </summary>
    public void TrySetCharacterExtraSprites(int id, ExtraSpriteType spriteType) {
        if(_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo character)) {
            bool spritesChanged = character.TrySetExtraSprites(spriteType);

            if (spritesChanged)  {
                _characterZone.SetCharacterSprites(character.FieldID, character.Portrait, character.BackPortrait);
                TryUpdateCharacterIDInformation(id);
            }
        }
    }
    #endregion

    #region Enemy Interactions
    /// <summary>
    /// Same lookup order as for characters: live position, then stored position, then Vector3.zero.
    /// </summary>
    public Vector3 TryGetEnemyFieldPosition(int id) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            if (info.IsFinalized) {
                return info.LastFieldPosition;
            }

            return _enemyZone.GetEnemyPosition(info.FieldID);
        }
        if (_finalizedEnemies.TryGetValue(id, out info)) {
            return info.LastFieldPosition;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Same order as character finalize: hide the grid while still active, store the position, hide
    /// the panel while still findable, move the enemy to the finalized dictionary, drop its target
    /// preview.
    /// </summary>
    public void TryFinalizeEnemy(int id) {
        if (id == _enemyIDGridShowing) {
            TryHideEnemyGrid(id);
        }

        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            info.IsFinalized = true;
            info.LastFieldPosition = _enemyZone.GetEnemyPosition(info.FieldID);
            _enemyZone.FinalizeEnemy(info);
            TryHideEnemyIDInformation(id);
            _enemiesInCombat.Remove(id);
            _finalizedEnemies.Add(id, info);

            if (ShowingTargets) {
                if(TargetShowingID == id) {
                    HideTargeting();
                }
            }
        }
    }

    public void TryTransformEnemy(EnemyCombat newEnemInfo, ManaColorSO newHealthColor, int newCurrentHealth, int newMaxHealth) {
        if (_enemiesInCombat.TryGetValue(newEnemInfo.ID, out EnemyCombatUIInfo info)) {
            info.Transform(newEnemInfo, newHealthColor, newCurrentHealth, newMaxHealth);
            _enemyZone.TransformEnemy(info);
            TryUpdateEnemyIDInformation(newEnemInfo.ID);
        }
    }


    /// <summary>
    /// Removes the enemy from the field like finalize, but leaves IsFinalized unset and stores it
    /// in _boxedEnemies for UnboxEnemy.
    /// </summary>
    public void TryBoxEnemy(int id) {
        if (id == _enemyIDGridShowing) {
            TryHideEnemyGrid(id);
        }

        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            info.LastFieldPosition = _enemyZone.GetEnemyPosition(info.FieldID);
            _enemyZone.FinalizeEnemy(info);
            TryHideEnemyIDInformation(id);
            _enemiesInCombat.Remove(id);
            _boxedEnemies.Add(id, info);
        }
    }

    /// <summary>
    /// The indexer throws if the ID was not boxed. Add throws if the ID is already active.
    /// </summary>
    public IEnumerator UnboxEnemy(int id) {
        EnemyCombatUIInfo info = _boxedEnemies[id];
        _boxedEnemies.Remove(id);
        _enemiesInCombat.Add(id, info);
        yield return _enemyZone.UnboxEnemy(info);
    }

    /// <summary>
    /// Reuses the flee animation with the Boxing exit type and the enemy's damage sound.
    /// </summary>
    public IEnumerator TryPlayEnemyBoxing(int id) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            yield return _enemyZone.PlayEnemyFleetingAnimation(info.FieldID, info.EnemyBase.damageSound, UnitExitType.Boxing);
        }
    }

    /// <summary>
    /// Same as the character swap, but without a swap-state redraw.
    /// </summary>
    public IEnumerator SwapEnemies(int[] IDs, int[] newSlotIDs, SwapType swapType) {
        List<EnemyCombatUIInfo> swappingEnems = new List<EnemyCombatUIInfo>();
        for(int i = 0; i < IDs.Length; i++) {
            if(IDs[i] == _enemyIDGridShowing) {
                TryHideEnemyGrid(IDs[i]);
            }

            if(_enemiesInCombat.TryGetValue(IDs[i], out EnemyCombatUIInfo info)) {
                info.SlotID = newSlotIDs[i];
                swappingEnems.Add(info);
            }
        }

        yield return _enemyZone.UpdateAllSlotsSwapped(swappingEnems.ToArray(), swapType);
    }

    public void TrySetEnemyAnimatorParameter(int id, string parameterName, bool parameter) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            _enemyZone.SetEnemyAnimatorParameter(info.FieldID, parameterName, parameter);
        }
    }

    /// <summary>
    /// Passing playDeathSound false sends an empty sound name.
    /// </summary>
    public IEnumerator TryPlayEnemyDeathAnimation(int id, bool playDeathSound) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            string deathSound = playDeathSound ? info.EnemyBase.deathSound : "";
            yield return _enemyZone.PlayEnemyDeathAnimation(info.FieldID, deathSound);
        }
    }

    /// <summary>
    /// Not a coroutine; the gibs are spawned without waiting.
    /// </summary>
    public void TrySpawnEnemyGibs(int id) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            _enemyZone.TrySpawnEnemyGibs(info.FieldID);
        }
    }

    public IEnumerator TryPlayEnemyFleeting(int id) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            yield return _enemyZone.PlayEnemyFleetingAnimation(info.FieldID, info.EnemyBase.damageSound, UnitExitType.Fleeting);
        }
    }

    /// <summary>
    /// Health is stored before the pop-up and panel refresh; only the zone's damage animation is
    /// waited on.
    /// </summary>
    public IEnumerator TryDamageEnemy(int id, int currentHealth, int maxHealth, DamageType damageType, int totalDamage) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            info.CurrentHealth = currentHealth;
            info.MaxHealth = maxHealth;

            Vector3 position = _enemyZone.GetEnemyPosition(info.FieldID);

            _popUpHandler3D.StartDamageShowcase(true, position, totalDamage, damageType);
            TryUpdateEnemyIDInformation(id);

            yield return _enemyZone.DamageEnemy(info, damageType);
        }
    }

    /// <summary>
    /// Always shows the zero-damage pop-up and reaction with DamageType.Weak.
    /// </summary>
    public IEnumerator TryNotDamageEnemy(int id) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {

            Vector3 position = _enemyZone.GetEnemyPosition(info.FieldID);

            _popUpHandler3D.StartDamageShowcase(true, position, 0, DamageType.Weak);
            yield return _enemyZone.NotDamageEnemy(info, DamageType.Weak);
        }
    }

    /// <summary>
    /// Tries to heal the Enemy
    /// </summary>
    /// <param name="id">The id of the Enemy</param>
    /// <param name="currentHealth">the new health of the Enemy</param>
    /// <param name="maxHealth">the new Max Health of the Enemy</param>
    public IEnumerator TryHealEnemy(int id, int currentHealth, int maxHealth, HealType healType, int totalHeal) {
        // Same order as damage: store health, start the pop-up, refresh the panel, then wait on
        // the zone's heal animation.
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            info.CurrentHealth = currentHealth;
            info.MaxHealth = maxHealth;

            Vector3 position = _enemyZone.GetEnemyPosition(info.FieldID);

            _popUpHandler3D.StartHealShowcase(true, position, totalHeal, healType);
            TryUpdateEnemyIDInformation(id);

            yield return _enemyZone.HealEnemy(info, healType);
        }
    }

    /// <summary>
    /// Shows the heal pop-up with totalHeal but leaves stored health as it is.
    /// </summary>
    public IEnumerator TryNotHealEnemy(int id, HealType healType, int totalHeal) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {

            Vector3 position = _enemyZone.GetEnemyPosition(info.FieldID);

            _popUpHandler3D.StartHealShowcase(true, position, totalHeal, healType);

            yield return _enemyZone.NotHealEnemy(healType);
        }
    }

    /// <summary>
    /// Finalized enemies still get the pop-up at their last stored position.
    /// </summary>
    public IEnumerator TryShowCurrencyFromEnemy(int id, int amount, bool isMultiplier) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            Vector3 position = _enemyZone.GetEnemyPosition(info.FieldID);
            _popUpHandler3D.StartCurrencyShowcase(true, position, amount, isMultiplier);
            yield return _enemyZone.CurrencyShieldEnemy();
        }
        else if (_finalizedEnemies.TryGetValue(id, out info)) {
            Vector3 position = info.LastFieldPosition;
            _popUpHandler3D.StartCurrencyShowcase(true, position, amount, isMultiplier);
            yield return _enemyZone.CurrencyShieldEnemy();
        }
    }

    /// <summary>
    /// Unlike the character version, no intent sound is played before the text pop-up.
    /// </summary>
    public IEnumerator TryChangeEnemyMaxHealth(int id, int currentHealth, int maxHealth, int amount) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            info.CurrentHealth = currentHealth;
            info.MaxHealth = maxHealth;

            _enemyZone.ChangeEnemyMaxHealth(info);

            Vector3 position = _enemyZone.GetEnemyPosition(info.FieldID);

            // Same sign rule as for characters: 4 gives "+4", -2 gives "-2".
            string text = "Max health\n" + (amount >= 0 ? $"+{amount}" : $"{amount}");

            yield return _popUpHandler3D.StartExtraTextShowcase(true, position, text);
            TryUpdateEnemyIDInformation(id);
        }
    }

    /// <summary>
    /// Data and panel are updated before the zone animation.
    /// </summary>
    public IEnumerator TryChangeEnemyHealthColor(int id, ManaColorSO healthColor) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            info.HealthColor = healthColor;
            TryUpdateEnemyIDInformation(id);
            yield return _enemyZone.ChangeEnemyHealthColor(info);
        }
    }

    /// <summary>
    /// The effect is added first, then sound and pop-up, then the zone's status icons are updated.
    /// </summary>
    public IEnumerator TryAddEnemyStatusEffect(int id, StatusEffectInfoSO effectInfo, string effectText, int amount, StatusFieldEffectPopUpType popUpType) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo enemy)) {
            enemy.AddStatusEffect(effectInfo, effectText);

            Vector3 position = _enemyZone.GetEnemyPosition(enemy.FieldID);
            PlaySoundOnPosition(effectInfo.AppliedSoundEvent, position);
            yield return _popUpHandler3D.StartStatusFieldShowcase(true, position, popUpType, amount, effectInfo.icon);

            _enemyZone.ApplyEnemyStatusEffect(enemy);
            TryUpdateEnemyIDInformation(id);
        }
    }

    /// <summary>
    /// Without playUpdateSound there is neither sound nor pop-up; the list and panel are still
    /// refreshed.
    /// </summary>
    public IEnumerator TryUpdateEnemyStatusEffect(int id, int statusID, string effectText, bool playUpdateSound, int amount, StatusFieldEffectPopUpType popUpType) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo enemy)) {
            enemy.UpdateStatusEffect(statusID, effectText);

            if (playUpdateSound) {
                Vector3 position = _enemyZone.GetEnemyPosition(enemy.FieldID);
                StatusEffectInfoSO effect = enemy.StatusEffects[statusID];
                PlaySoundOnPosition(effect.UpdatedSoundEvent, position);
                yield return _popUpHandler3D.StartStatusFieldShowcase(true, position, popUpType, amount, effect.icon);
            }

            _enemyZone.UpdateEnemyStatusEffectList(enemy);
            TryUpdateEnemyIDInformation(id);
        }
    }

    /// <summary>
    /// With no texts there is no sound or pop-up. Otherwise the first effect's sound plays with an
    /// icon-less pop-up.
    /// </summary>
    public IEnumerator TryUpdateAllEnemyStatusEffect(int id, string[] effectTexts, int amount, StatusFieldEffectPopUpType popUpType) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo enemy)) {
            enemy.UpdateAllStatusEffects(effectTexts);

            if (effectTexts.Length > 0) {
                Vector3 position = _enemyZone.GetEnemyPosition(enemy.FieldID);
                StatusEffectInfoSO effect = enemy.StatusEffects[0];
                PlaySoundOnPosition(effect.UpdatedSoundEvent, position);
                yield return _popUpHandler3D.StartStatusFieldShowcase(true, position, popUpType, amount, null);
            }

            _enemyZone.UpdateEnemyStatusEffectList(enemy);
            TryUpdateEnemyIDInformation(id);
        }
    }

    /// <summary>
    /// The sound and icon are read before removal, because removal changes the list.
    /// </summary>
    public IEnumerator TryRemoveEnemyStatusEffect(int id, int statusID) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo enemy)) {
            string removeSound = "";
            Sprite effectSprite = null;
            if (statusID >= 0 && statusID < enemy.StatusEffects.Count) {
                removeSound = enemy.StatusEffects[statusID].RemovedSoundEvent;
                effectSprite = enemy.StatusEffects[statusID].icon;
            }

            enemy.RemoveStatusEffect(statusID);

            if (removeSound != "") {
                Vector3 position = _enemyZone.GetEnemyPosition(enemy.FieldID);
                PlaySoundOnPosition(removeSound, position);
                yield return _popUpHandler3D.StartStatusFieldShowcase(true, position, StatusFieldEffectPopUpType.Removed, 0, effectSprite);
            }

            _enemyZone.UpdateEnemyStatusEffectList(enemy);
            TryUpdateEnemyIDInformation(id);
        }
    }

    /// <summary>
    /// The first effect's sound is read before the change, which may remove it. showInfo gates only
    /// the pop-up.
    /// </summary>
    public IEnumerator TryRemoveAndUpdateAllEnemyStatusEffects(int id, int[] updatedIDs, string[] updatedTexts, int[] sortedRemovedIDs, bool showInfo) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo enemy)) {
            string soundToPlay = "";
            if (enemy.StatusEffects.Count > 0) {
                soundToPlay = enemy.StatusEffects[0].UpdatedSoundEvent;
            }

            enemy.RemoveAndUpdateAllStatusEffects(updatedIDs, updatedTexts, sortedRemovedIDs);

            if (soundToPlay != "") {
                Vector3 position = _enemyZone.GetEnemyPosition(enemy.FieldID);
                PlaySoundOnPosition(soundToPlay, position);
                if (showInfo) {
                    yield return _popUpHandler3D.StartStatusFieldShowcase(true, position, StatusFieldEffectPopUpType.AllStatusRemoved, 0, null);
                }
            }

            _enemyZone.UpdateEnemyStatusEffectList(enemy);
            TryUpdateEnemyIDInformation(id);
        }
    }

    /// <summary>
    /// The passive, attack add, remove and replace methods below each refresh the enemy panel only
    /// when that enemy is selected.
    /// </summary>
    public void TryUpdateEnemyPassiveList(int id, BasePassiveAbilitySO[] passives) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            info.UpdatePassives(passives);
            TryUpdateEnemyIDInformation(id);
        }
    }

    public void TryAddEnemyAttack(int id, CombatAbility attack) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            info.AddAttack(attack);
            TryUpdateEnemyIDInformation(id);
        }
    }

    public void TryRemoveEnemyAttack(int id, int attackID) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            info.RemoveAttack(attackID);
            TryUpdateEnemyIDInformation(id);
        }
    }

    public void TryUpdateAllEnemyAttacks(int id, CombatAbility[] attacks) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            info.UpdateAttacks(attacks);
            TryUpdateEnemyIDInformation(id);
        }
    }
    #endregion

    #region Attack Animations
    /// <summary>
    /// The full-screen path needs non-null visuals with the full-screen flag. Null visuals, or a
    /// destroyed visuals asset, go to the in-slot path.
    /// </summary>
    public IEnumerator PlayAbilityAnimation(AttackVisualsSO visuals, TargetSlotInfo[] targets, bool areTargetSlots) {
        if (visuals != null && !visuals.Equals(null) && visuals.isAnimationFullScreen) {
            yield return _animations.PlayFullScreenAttackAnimations(visuals);
        } else {
            yield return _animations.PlayInSlotAttackAnimations(visuals, targets, areTargetSlots);
        }
    }
    /// <summary>
    /// Shows or hides the attack animation layer.
    /// </summary>
    public void AttackAnimationsActivation(bool enabled) {
        _animations.SetActivation(enabled);
    }
    #endregion

    #region 2D Action Information
    /// <summary>
    /// Waits until the 2D information banner finishes.
    /// </summary>
    public IEnumerator Showcase2DInformation(string title, string description) {
        yield return _actionInformationUI.ShowcaseInformation(title, description);
    }
    #endregion

    #region 3D Action Information
    /// <summary>
    /// Position comes from TryGetCharacterFieldPosition, so an unknown ID places the pop-up at
    /// Vector3.zero.
    /// </summary>
    public IEnumerator ShowItemInformation(int id, string itemName, bool itemConsumed, string itemSound) {
        Vector3 position = TryGetCharacterFieldPosition(id);
        PlaySoundOnPosition(itemSound, position);
        yield return _popUpHandler3D.StartItemShowcase(position, itemName, itemConsumed);
    }

    /// <summary>
    /// The pop-up flag is true for enemies. Finalized units still resolve to their last position.
    /// </summary>
    public IEnumerator ShowPassiveInformation(int id, bool isUnitCharacter, string passiveName, string passiveSound) {
        Vector3 position;

        if (isUnitCharacter) {
            position = TryGetCharacterFieldPosition(id);
        } else {
            position = TryGetEnemyFieldPosition(id);
        }
        PlaySoundOnPosition(passiveSound, position);
        yield return _popUpHandler3D.StartPassiveShowcase(!isUnitCharacter, position, passiveName);
    }

    /// <summary>
    /// The three arrays are parallel, and their length is taken from isUnitCharacter. The sound
    /// plays once and is not positioned.
    /// </summary>
    public IEnumerator ShowMultiplePassiveInformation(int[] id, bool[] isUnitCharacter, string[] passiveName, string passiveSound) {
        Vector3[] targetPos = new Vector3[isUnitCharacter.Length];

        for (int i = 0; i < targetPos.Length; i++) {
            if (isUnitCharacter[i]) {
                targetPos[i] = TryGetCharacterFieldPosition(id[i]);
            } else {
                targetPos[i] = TryGetEnemyFieldPosition(id[i]);
            }
        }
        PlayOneshotSound(passiveSound);

        yield return _popUpHandler3D.StartMultiplePassiveShowcase(isUnitCharacter, targetPos, passiveName);
    }

    /// <summary>
    /// Same position lookup as passives; the pop-up flag is true for enemies.
    /// </summary>
    public IEnumerator ShowAttackInformation(int id, bool isUnitCharacter, string attackName, string attackSound) {
        Vector3 position;

        if (isUnitCharacter) {
            position = TryGetCharacterFieldPosition(id);
        } else {
            position = TryGetEnemyFieldPosition(id);
        }
        PlaySoundOnPosition(attackSound, position);
        yield return _popUpHandler3D.StartAttackShowcase(!isUnitCharacter, position, attackName);
    }
    #endregion

    #region Next Turn UI
    /// <summary>
    /// Updates the layout depending on the current turn of battle
    /// </summary>
    /// <param name="isPlayerTurn">Whether or not is the player's turn</param>
    public void OnPlayerTurnUpdate(bool isPlayerTurn) {
        // Stores the flag that gates the next-turn updates and the target previews. The panel
        // states themselves are not recomputed here.
        OnPlayerTurn = isPlayerTurn;
        _nextTurnLayout.SetPlayerTurnState(OnPlayerTurn);
    }

    /// <summary>
    /// Updates the Enemy's turn information
    /// </summary>
    /// <param name="enemyID">The id of the Enemy</param>
    /// <param name="isEnemyTurn">Whether or not is the Enemy's turn</param>
    public void OnEnemyTurnUpdate(int enemyID, bool isEnemyTurn) {
        // Highlights an active enemy's field object for its turn; unknown IDs are ignored.
        if (_enemiesInCombat.TryGetValue(enemyID, out EnemyCombatUIInfo info)) {
            _enemyZone.EnemyTurnUpdate(info.FieldID, isEnemyTurn);
        }
    }

    /// <summary>
    /// Turns the mana auto-open off when an active character that can use abilities has an ability
    /// with no more cost entries than the mana held on both bars. Only counts are compared, not
    /// colors. Example: 3 mana and an ability costing 2 turns it off. With no mana at all it is
    /// turned on.
    /// </summary>
    public void TryUpdateNextTurnPanelStateFromMana() {
        if (!OnPlayerTurn) {
            return;
        }

        // Grabbed or linked mana still counts, because both counts include every filled slot.
        int totalMana = MainManaBarCount + YellowManaBarCount;
        if (totalMana > 0) {
            foreach(CharacterCombatUIInfo info in _charactersInCombat.Values) {
                if (info.CanUseAbilities) {
                    foreach(CombatAbility ability in info.Abilities) {
                        if(ability.cost.Length <= totalMana) {
                            _nextTurnLayout.SetManaAutoOpenState(false);
                            return;
                        }
                    }
                }
            }
        }

        _nextTurnLayout.SetManaAutoOpenState(true);
    }

    /// <summary>
    /// Auto-open is turned off as soon as any active character can still use abilities.
    /// </summary>
    public void TryUpdateNextTurnPanelStateFromAbilityUse() {
        if (!OnPlayerTurn) {
            return;
        }

        foreach (CharacterCombatUIInfo info in _charactersInCombat.Values) {
            if (info.CanUseAbilities) {
                _nextTurnLayout.SetAbilityAutoOpenState(false);
                return;
            }
        }

        _nextTurnLayout.SetAbilityAutoOpenState(true);
    }

    /// <summary>
    /// The loop returns at the first character that can swap, which turns the swap auto-open off.
    /// Before that, a character with an affordable ability sets the mana state off and returns,
    /// leaving the swap state unchanged. The swap auto-open is turned on only when neither case
    /// occurs.
    /// </summary>
    public void TryUpdateNextTurnPanelStateFromSwap() {
        if (!OnPlayerTurn) {
            return;
        }

        int totalMana = MainManaBarCount + YellowManaBarCount;
        foreach (CharacterCombatUIInfo info in _charactersInCombat.Values) {
            if (info.CanSwap) {
                _nextTurnLayout.SetSwapAutoOpenState(false);
                return;
            }
            if (info.CanUseAbilities && totalMana > 0) {
                foreach (CombatAbility ability in info.Abilities) {
                    if (ability.cost.Length <= totalMana) {
                        _nextTurnLayout.SetManaAutoOpenState(false);
                        return;
                    }
                }
            }
        }

        _nextTurnLayout.SetSwapAutoOpenState(true);
    }
    #endregion

    #region UI Input Locking
    /// <summary>
    /// Registers the lock and unlock handlers under the two input notifications named in Utils.
    /// </summary>
    public void SetUpNotifications(Notifications notifications) {
        notifications.AddObserver(LockPlayerInput, Utils.playerInputLockNtf);
        notifications.AddObserver(UnlockPlayerInput, Utils.playerInputUnlockNtf);
    }

    /// <summary>
    /// Locks the cost panel's input and puts the next-turn layout into its locked-input state.
    /// </summary>
    private void LockPlayerInput(object sender, object args) {
        _characterCost.LockPlayerInput();
        _nextTurnLayout.SetPlayerInputState(true);
    }

    /// <summary>
    /// Unlocks the cost panel's input and puts the next-turn layout back into its unlocked state.
    /// </summary>
    private void UnlockPlayerInput(object sender, object args) {
        _characterCost.UnLockPlayerInput();
        _nextTurnLayout.SetPlayerInputState(false);
    }
    #endregion

    #region Tooltip Auxiliar
    /// <summary>
    /// Updates the UI Pointer position
    /// </summary>
    /// <param name="input">The UI Position</param>
    public void OnPointerChanged(Vector2 input) {
        // The pointer and the tooltip both follow the same screen position.
        _pointer.OnPointerChanged(input);
        _tooltip.UpdatePointerPosition(input);
    }

    /// <summary>
    /// The tooltip's anchor is set before the switch, even for types that then show nothing.
    /// infoFromID is a unit ID for unit types and a slot ID for field types.
    /// </summary>
    public void ShowTooltip(TooltipType type, int infoFromID, int tooltipSlotID, Transform item, RectTransform rectItem) {
        _tooltip.SetItemTransform(item, rectItem);
        switch (type) {
            default: return;
            case TooltipType.Character: ShowcaseCharacterTooltip(infoFromID); return;
            case TooltipType.ChStatus: ShowcaseCharacterStatusTooltip(infoFromID, tooltipSlotID); return;
            case TooltipType.ChField: ShowcaseCharacterFieldTooltip(infoFromID, tooltipSlotID); return;
            case TooltipType.Enemy: ShowcaseEnemyTooltip(infoFromID); return;
            case TooltipType.EnStatus: ShowcaseEnemyStatusTooltip(infoFromID, tooltipSlotID); return;
            case TooltipType.EnField: ShowcaseEnemyFieldTooltip(infoFromID, tooltipSlotID); return;
            case TooltipType.Timeline: ShowcaseTimelineTooltip(tooltipSlotID); return;

            case TooltipType.InfoPortrait: ShowcaseInfoPortraitTooltip(); return;
            case TooltipType.InfoPassive: ShowcaseInfoPassiveTooltip(tooltipSlotID); return;
            case TooltipType.InfoStatus: ShowcaseInfoStatusTooltip(tooltipSlotID); return;
            // The field tooltip uses the current selection's kind to choose the character or enemy
            // slot array.
            case TooltipType.InfoField: 
                if (_isInfoFromCharacter) {
                    ShowcaseCharacterFieldTooltip(infoFromID, tooltipSlotID);
                } else {
                    ShowcaseEnemyFieldTooltip(infoFromID, tooltipSlotID);
                }
                return;
            case TooltipType.InfoAttack: ShowcaseInfoAttackTooltip(tooltipSlotID); return;

            case TooltipType.LuckyBlue: ShowcaseLuckyBlueTooltip(); return;
            case TooltipType.ManaBar: ShowcaseMainManaBarTooltip(); return;
            case TooltipType.YellowBar: ShowcaseYellowManaBarTooltip(); return;
            // Overflow and any unlisted type show no tooltip.
            case TooltipType.Overflow: return;
        }
    }

    /// <summary>
    /// Forwards to the tooltip layout.
    /// </summary>
    public void HideTooltip() {
        _tooltip.Hide();
    }
    
    /// <summary>
    /// The remark is built from swap, ability-use and stored values; the header is the character's
    /// name.
    /// </summary>
    private void ShowcaseCharacterTooltip(int id) {
        if(_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            string remark = _tooltipData.GetCharacterContent(info.CanSwap, info.CanUseAbilities, info.StoredValues);

            _tooltip.DelayShow(remark, info.Name);
        }
    }
    /// <summary>
    /// statusID indexes both the effect list and the text list.
    /// </summary>
    private void ShowcaseCharacterStatusTooltip(int id, int statusID) {
        if (_charactersInCombat.TryGetValue(id, out CharacterCombatUIInfo info)) {
            StatusEffectInfoSO infoSO = info.StatusEffects[statusID];
            string amountText = info.StatusEffectTexts[statusID];
            string heading = _tooltipData.GenerateStatusEffectHeader(infoSO.statusEffectName, amountText);

            _tooltip.DelayShow(infoSO.description, heading);
        }
    }
    /// <summary>
    /// The slot ID indexes the slot array directly and is also passed into the heading.
    /// </summary>
    private void ShowcaseCharacterFieldTooltip(int slotID, int fieldID) {
        SlotCombatUIInfo info = _characterSlots[slotID];
        SlotStatusEffectInfoSO infoSO = info.FieldEffects[fieldID];
        string amountText = info.FieldEffectTexts[fieldID];

        string heading = _tooltipData.GenerateFieldEffectHeader(infoSO.slotStatusEffectName, slotID, amountText);
        _tooltip.DelayShow(infoSO.description, heading);
    }

    /// <summary>
    /// The enemy remark uses passives and stored values instead of swap and ability flags.
    /// </summary>
    private void ShowcaseEnemyTooltip(int id) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            string remark = _tooltipData.GetEnemyContent(info.Passives, info.StoredValues);
            _tooltip.DelayShow(remark, info.Name);
        }
    }
    /// <summary>
    /// statusID indexes the effect list and the text list of an active enemy.
    /// </summary>
    private void ShowcaseEnemyStatusTooltip(int id, int statusID) {
        if (_enemiesInCombat.TryGetValue(id, out EnemyCombatUIInfo info)) {
            StatusEffectInfoSO infoSO = info.StatusEffects[statusID];
            string amountText = info.StatusEffectTexts[statusID];
            string heading = _tooltipData.GenerateStatusEffectHeader(infoSO.statusEffectName, amountText);

            _tooltip.DelayShow(infoSO.description, heading);
        }
    }
    /// <summary>
    /// Same as the character field tooltip, but reads the enemy slot array.
    /// </summary>
    private void ShowcaseEnemyFieldTooltip(int slotID, int fieldID) {
        SlotCombatUIInfo info = _enemySlots[slotID];
        SlotStatusEffectInfoSO infoSO = info.FieldEffects[fieldID];
        string amountText = info.FieldEffectTexts[fieldID];

        string heading = _tooltipData.GenerateFieldEffectHeader(infoSO.slotStatusEffectName, slotID, amountText);
        _tooltip.DelayShow(infoSO.description, heading);
    }

    /// <summary>
    /// Out-of-range IDs show nothing.
    /// </summary>
    private void ShowcaseTimelineTooltip(int timelineID) {
        if (timelineID < 0 || timelineID >= _timelineSlotInfo.Count) {
            return;
        }
        TimelineInfo timelineInfo = _timelineSlotInfo[timelineID];

        // Secret slots, inactive enemies and missing abilities all show "?" with an empty
        // description.
        string headding = "?";
        string description = "";
        if (!timelineInfo.isSecret) {
            int enemyID = timelineInfo.enemyID;

            if (_enemiesInCombat.TryGetValue(enemyID, out EnemyCombatUIInfo info)) {
                AbilitySO ability = info.GetAbilityBySlotID(timelineInfo.abilitySlotID);

                if (ability != null && !ability.Equals(null)) {
                    headding = ability.abilityName;
                    description = ability.description;
                }
            }
        }

        _tooltip.DelayShow(description, headding);
    }
    /// <summary>
    /// Uses the same main-bar fullness and percentage that the lucky-mana display uses.
    /// </summary>
    private void ShowcaseLuckyBlueTooltip() {
        _tooltip.DelayShow(_tooltipData.GetLuckyManaContent(IsMainManaBarUIFull, _luckyManaPercentage), _tooltipData.GetLuckyManaHeader());
    }

    /// <summary>
    /// Both bar tooltips show fixed content from the tooltip data asset.
    /// </summary>
    private void ShowcaseMainManaBarTooltip() {
        _tooltip.DelayShow(_tooltipData.GetMainManaBarContent(), _tooltipData.GetMainManaBarHeader());
    }
    private void ShowcaseYellowManaBarTooltip() {
        _tooltip.DelayShow(_tooltipData.GetYellowManaBarContent(), _tooltipData.GetYellowManaBarHeader());
    }

    /// <summary>
    /// Only a selected character that holds an item gets a portrait tooltip.
    /// </summary>
    private void ShowcaseInfoPortraitTooltip() {
        if(_unitInfoID == -1) {
            return;
        }

        if(!_isInfoFromCharacter) {
            return;
        }

        if (_charactersInCombat.TryGetValue(_unitInfoID, out CharacterCombatUIInfo info)) {
            BaseWearableSO item = info.Item;

            if(item != null && !item.Equals(null)) {
                _tooltip.DelayShow(item.description, _tooltipData.GetCharacterItemHeader(item.wearableName, info.ItemConsumed));
            }
        }
    }
    /// <summary>
    /// passiveID indexes the selected unit's passive list. The description is asked for from the
    /// character or enemy perspective.
    /// </summary>
    private void ShowcaseInfoPassiveTooltip(int passiveID) {
        if (_unitInfoID == -1) {
            return;
        }

        BasePassiveAbilitySO passive = null;
        if (_isInfoFromCharacter) {
            if (_charactersInCombat.TryGetValue(_unitInfoID, out CharacterCombatUIInfo info)) {
                passive = info.Passives[passiveID];
            }
        } else {
            if (_enemiesInCombat.TryGetValue(_unitInfoID, out EnemyCombatUIInfo info)) {
                passive = info.Passives[passiveID];
            }
        }

        // Nothing is shown when the selected unit is no longer active.
        if(passive == null) {
            return;
        }

        _tooltip.DelayShow(passive.GetDescription(_isInfoFromCharacter), passive.passiveAbilityName);
    }

    /// <summary>
    /// statusID indexes both lists of the selected unit; nothing is shown if it is no longer
    /// active.
    /// </summary>
    private void ShowcaseInfoStatusTooltip(int statusID) {
        if (_unitInfoID == -1) {
            return;
        }

        StatusEffectInfoSO status = null;
        string amountText = "";
        if (_isInfoFromCharacter) {
            if (_charactersInCombat.TryGetValue(_unitInfoID, out CharacterCombatUIInfo info)) {
                status = info.StatusEffects[statusID];
                amountText = info.StatusEffectTexts[statusID];
            }
        } else {
            if (_enemiesInCombat.TryGetValue(_unitInfoID, out EnemyCombatUIInfo info)) {
                status = info.StatusEffects[statusID];
                amountText = info.StatusEffectTexts[statusID];
            }
        }

        if(status == null) {
            return;
        }

        string heading = _tooltipData.GenerateStatusEffectHeader(status.statusEffectName, amountText);

        _tooltip.DelayShow(status.description, heading);
    }

    /// <summary>
    /// attackID indexes the Abilities list directly for either unit kind.
    /// </summary>
    private void ShowcaseInfoAttackTooltip(int attackID) {
        if (_unitInfoID == -1) {
            return;
        }

        AbilitySO attack = null;
        if (_isInfoFromCharacter) {
            if (_charactersInCombat.TryGetValue(_unitInfoID, out CharacterCombatUIInfo info)) {
                attack = info.Abilities[attackID].ability;
            }
        } else {
            if (_enemiesInCombat.TryGetValue(_unitInfoID, out EnemyCombatUIInfo info)) {
                attack = info.Abilities[attackID].ability;
            }
        }

        if (attack == null) {
            return;
        }

        _tooltip.DelayShow(attack.description, attack.abilityName);
    }
    #endregion

    #region Target Showing
    /// <summary>
    /// Previews are only shown on the player's turn. Secret or out-of-range timeline slots show
    /// nothing.
    /// </summary>
    public void TryShowTargetingFromTimeline(int timelineID, SlotsCombat slotsLogic) {
        if (!OnPlayerTurn) {
            return;
        }

        if (timelineID < 0 || timelineID >= _timelineSlotInfo.Count) {
            return;
        }

        TimelineInfo timelineInfo = _timelineSlotInfo[timelineID];

        if (timelineInfo.isSecret) {
            return;
        }

        int enemyID = timelineInfo.enemyID;
        if (_enemiesInCombat.TryGetValue(enemyID, out EnemyCombatUIInfo info)) {
            AbilitySO ability = info.GetAbilityBySlotID(timelineInfo.abilitySlotID);

            if (ability == null || ability.Equals(null)) {
                return;
            }

            ShowTargeting(ability, slotsLogic, info.ID, info.SlotID, false, info.FieldID);
        }
    }

    /// <summary>
    /// A character's attack list index reads Abilities directly. An enemy's index is looked up as
    /// an ability slot ID and may give no ability.
    /// </summary>
    public void TryShowTargetingFromAttack(int attackID, SlotsCombat slotsLogic) {
        if (!OnPlayerTurn) {
            return;
        }

        if (_unitInfoID == -1) {
            return;
        }

        if (_isInfoFromCharacter) {
            if (_charactersInCombat.TryGetValue(_unitInfoID, out CharacterCombatUIInfo info)) {

                AbilitySO ability = info.Abilities[attackID].ability;
                ShowTargeting(ability, slotsLogic, info.ID, info.SlotID, true, info.FieldID);
            }
        } else {
            if (_enemiesInCombat.TryGetValue(_unitInfoID, out EnemyCombatUIInfo info)) {

                AbilitySO ability = info.GetAbilityBySlotID(attackID);

                if (ability == null || ability.Equals(null)) {
                    return;
                }

                ShowTargeting(ability, slotsLogic, info.ID, info.SlotID, false, info.FieldID);
            }
        }
    }

    /// <summary>
    /// Each intent of the ability is resolved against the live slot logic from the caster's slot.
    /// Targets on the character side are always sent as slot IDs. Targets on the enemy side are
    /// sent as slot IDs or unit field IDs, depending on the intent.
    /// </summary>
    private void ShowTargeting(AbilitySO ability, SlotsCombat slotsLogic, int castID, int castSlot, bool castIsCharacter, int castField) {
        IntentTargetInfo[] intents = ability.intents;
        List<IntentTargetsUIInfo> enemyTargetInfo = new List<IntentTargetsUIInfo>();
        List<IntentTargetsUIInfo> characterTargetInfo = new List<IntentTargetsUIInfo>();
        foreach (IntentTargetInfo intent in intents) {
            Color[] colors;
            // Sprites and colors depend on the caster's side. The colors come back through the out
            // parameter.
            UnityEngine.Sprite[] sprites = _intentHandler.GenerateSpritesFromIntentTargetInfo(intent, castIsCharacter, out colors);

            TargetSlotInfo[] targets = intent.targets.GetTargets(slotsLogic, castSlot, castIsCharacter);
            // Equal sides mean the character zone: a character targeting allies, or an enemy
            // targeting opponents.
            if (castIsCharacter == intent.targets.AreTargetAllies) {
                int[] characterTargetedIDs = new int[targets.Length];
                for (int i = 0; i < characterTargetedIDs.Length; i++) {
                    characterTargetedIDs[i] = targets[i].SlotID;
                }
                    
                characterTargetInfo.Add(new IntentTargetsUIInfo(characterTargetedIDs, false, sprites, colors));
            } else {
                bool areTargetSlots = intent.targets.AreTargetSlots;
                int[] enemyTargetedIDs = new int[targets.Length];
                for (int i = 0; i < enemyTargetedIDs.Length; i++) {
                    // When the intent targets units rather than slots, each unit's FieldID is
                    // used, and the flag passed on marks the IDs as field IDs.
                    enemyTargetedIDs[i] = areTargetSlots ? targets[i].SlotID : targets[i].Unit.FieldID;
                }

                enemyTargetInfo.Add(new IntentTargetsUIInfo(enemyTargetedIDs, !areTargetSlots, sprites, colors));
            }
        }

        // The caster's field ID goes only to its own zone; the other zone gets -1.
        _characterZone.ShowTargeting(characterTargetInfo, castIsCharacter ? castField : -1);
        _enemyZone.ShowTargeting(enemyTargetInfo, castIsCharacter ? -1 : castField);

        ShowingTargets = true;
        TargetShowingID = castID;
        TargetShowingFieldID = castField;
        TargetIsCharacter = castIsCharacter;
    }

    /// <summary>
    /// TargetIsCharacter is left as it was; it is read only while ShowingTargets is true.
    /// </summary>
    public void HideTargeting() {
        if (!ShowingTargets) {
            return;
        }

        _characterZone.HideTargeting(TargetIsCharacter ? TargetShowingFieldID : -1);
        _enemyZone.HideTargeting(TargetIsCharacter ? -1 : TargetShowingFieldID);

        ShowingTargets = false;
        TargetShowingFieldID = -1;
        TargetShowingID = -1;
    }
    #endregion

    #region Grid Showing (Enemy/Character)
    /// <summary>
    /// Turns on the grid for every slot the enemy covers, from SlotID over size slots.
    /// </summary>
    public void TryShowEnemyGrid(int enemyID) {
        if (_enemiesInCombat.TryGetValue(enemyID, out EnemyCombatUIInfo info)) {
            int slotID = info.SlotID;
            int size = info.EnemyBase.size;

            _enemyIDGridShowing = enemyID;
            for (int i = 0; i < size; i++) {
                _enemyZone.SetSlotGridAcivity(_enemySlots[slotID + i], true);
            }
        }
    }

    /// <summary>
    /// Works only while the enemy is active, which is why the finalize, box and swap methods call
    /// it first.
    /// </summary>
    public void TryHideEnemyGrid(int enemyID) {
        if (_enemiesInCombat.TryGetValue(enemyID, out EnemyCombatUIInfo info)) {
            int slotID = info.SlotID;
            int size = info.EnemyBase.size;

            _enemyIDGridShowing = -1;
            for (int i = 0; i < size; i++) {
                _enemyZone.SetSlotGridAcivity(_enemySlots[slotID + i], false);
            }
        }
    }

    /// <summary>
    /// Characters cover one slot, so only that slot's grid is shown.
    /// </summary>
    public void TryShowCharacterGrid(int characterID) {
        if (_charactersInCombat.TryGetValue(characterID, out CharacterCombatUIInfo info)) {
            int slotID = info.SlotID;

            _characterIDGridShowing = characterID;
            _characterZone.SetSlotCharGridAcivity(_characterSlots[slotID], true);
        }
    }

    /// <summary>
    /// Works only while the character is active; finalize and swap call it before removal or slot
    /// changes.
    /// </summary>
    public void TryHideCharacterGrid(int characterID) {
        if (_charactersInCombat.TryGetValue(characterID, out CharacterCombatUIInfo info)) {
            int slotID = info.SlotID;

            _characterIDGridShowing = -1;
            _characterZone.SetSlotCharGridAcivity(_characterSlots[slotID], false);
        }
    }
    #endregion

    #region Fade out/in
    /// <summary>
    /// Returns at once when the black screen is already in the requested state, so repeated calls
    /// do not restart the fade.
    /// </summary>
    public IEnumerator TriggerFade(bool fadeToBlack, float fadeTime) {
        if(_fadeHandler.IsFadeActive == fadeToBlack) {
            yield break;
        }

        Tween fade;
        if (fadeToBlack) {
            fade = _fadeHandler.FadeInBlackScreen(fadeTime);
        } else {
            fade = _fadeHandler.FadeOutBlackScreen(fadeTime);
        }
        // Waits on the DOTween tween until it completes.
        yield return fade.WaitForCompletion();
    }
    #endregion

    #region Auxiliar
    /// <summary>
    /// Plays a non-positioned sound; an empty name plays nothing.
    /// </summary>
    private void PlayOneshotSound(string soundEvent) {
        if (soundEvent == "") {
            return;
        }
        RuntimeManager.PlayOneShot(soundEvent);
    }

    /// <summary>
    /// Plays the sound at a world position; an empty name plays nothing.
    /// </summary>
    private void PlaySoundOnPosition(string soundEvent, Vector3 soundPosition) {
        if(soundEvent == "") {
            return;
        }

        RuntimeManager.PlayOneShot(soundEvent, soundPosition);
    }
    #endregion

    #region Timer
    /// <summary>
    /// Shows or hides the player timer.
    /// </summary>
    public void TimerActivation(bool enabled) {
        _timerLayout.SetActivation(enabled);
    }

    /// <summary>
    /// Forwards the remaining time to the timer layout for display.
    /// </summary>
    public void UpdatePlayerTimer(float timer) {
        _timerLayout.SetInformation(timer);
    }
    #endregion
    #endregion
}
