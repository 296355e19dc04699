/*
 * Runs the mana cost panel for the acting character: a grid of cost slots plus a perform attack
 * button (id 0) and a fill all button (id 1). _onButtons decides whether CurrentSelectionIndex
 * names a button or a cost slot, and the move handlers switch between the two. Submitting on a
 * cost slot stores it in ManuallySelectedCostIndex and hands navigation to the mana bar; coming
 * back from that bar reselects the same slot. Input lock notifications set PlayerInputLocked,
 * which Update applies to the buttons every frame while the panel is visible.
 */
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ManaCostInfoSelectorHandler : PointerSelectableHandler
{
    [Header("ManaCost References")]
    [SerializeField]
    private ManaCostSlotUI[] _manaCostSlots;
    [SerializeField]
    private ManaCostButtonPointerSelectable _performAttackButton;
    [SerializeField]
    private ManaCostButtonPointerSelectable _fillAllButton;
    [SerializeField]
    private Image _abilityLockImage;
    [Header("Navigation Connections")]
    [SerializeField]
    private ManaBarInfoSelectorHandler ManaBar;
    [SerializeField]
    private PointerSelectableHandler CharacterNavigator;
    [Header("Legend Data")]
    [SerializeField]
    private LegendActionDataSO _manaSelectedLegendData;
    [SerializeField]
    private LegendActionDataSO _buttonSelectedLegendData;

    [Header("Sounds")]
    [EventRef][SerializeField] private string _fillCostEvent = "";
    [EventRef][SerializeField] private string _failedFillCostEvent = "";
    [EventRef][SerializeField] private string _removeCostEvent = "";

    // Private
    private bool _onButtons = true;
    /// <summary>
    /// Count of cost slots enabled by SetUp. Clean disables exactly that many and resets it to 0.
    /// </summary>
    private int _numberOfMana;

    private CharacterCombat _currentCharacter;

    public bool IsAvailable { get { return gameObject.activeInHierarchy; } }
    public int ManuallySelectedCostIndex { get; private set; }
    /// <summary>
    /// Starts locked, so both buttons stay non-interactable until an unlock notification arrives.
    /// </summary>
    public bool PlayerInputLocked { get; private set; } = true;

    public override LegendActionDataSO LegendData { get { return _onButtons ? _buttonSelectedLegendData : _manaSelectedLegendData; } }

    public void SetManaGrab(int index, bool grabbed) { _manaCostSlots[index].SetManaGrab(grabbed); }

    /// <summary>
    /// Without this registration, PlayerInputLocked never changes from its initial true.
    /// </summary>
    public void SetUpNotifications(Notifications notifications)
    {
        notifications.AddObserver(LockPlayerInput, Tools.Utils.playerInputLockNtf);
        notifications.AddObserver(UnlockPlayerInput, Tools.Utils.playerInputUnlockNtf);
    }

    public void SetUp(CharacterCombat character)
    {
        _currentCharacter = character;

        ManaColorSO[] manaCost = null;
        FilledManaCost[] filledMana = null;
        _numberOfMana = manaCost.Length;

        for (int i = 0; i < manaCost.Length; i++) { _manaCostSlots[i].EnableCostSlot(manaCost[i], filledMana[i]); }

        // Keeps a cost-slot selection inside the new cost count; for example, index 4 with three
        // costs becomes 2. Button selections are left alone.
        if (!_onButtons && CurrentSelectionIndex >= _numberOfMana) { CurrentSelectionIndex = _numberOfMana - 1; }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Disables only the first _numberOfMana slots, the ones a previous SetUp enabled, before
    /// hiding the panel.
    /// </summary>
    public void Clean()
    {
        _currentCharacter = null;

        for (int i = 0; i < _numberOfMana; i++) { _manaCostSlots[i].DisableCostSlot(); }
        _numberOfMana = 0;
        gameObject.SetActive(false);
    }

    public void UpdateFilledCost()
    {
        // Skips the refresh while the panel is hidden, such as after Clean.
        if(!IsAvailable) { return; }

        FilledManaCost[] filledMana = null;

        for (int i = 0; i < filledMana.Length; i++) { _manaCostSlots[i].FillManacost(filledMana[i]); }
    }

    public void PlayFilledCostSound() {RuntimeManager.PlayOneShot(_fillCostEvent, Vector3.zero); }
    public void PlayFailedFilledCostSound() {RuntimeManager.PlayOneShot(_failedFillCostEvent, Vector3.zero); }
    public void PlayRemovedCostSound() {RuntimeManager.PlayOneShot(_removeCostEvent, Vector3.zero); }

    public void UpdateSelectionAndButton(bool isButton, int index)
    {
        _onButtons = isButton;

        UpdateCurrentSelection(index);
    }

    public override void UpdateCurrentSelection(int index) { CurrentSelectionIndex = index; }

    /// <summary>
    /// Announces the panel's selection first. A return from the mana bar resumes the remembered
    /// cost slot if it is still below the current count; otherwise selection lands on the fill all
    /// button. For example, a remembered index 3 with only three costs falls back to fill all.
    /// </summary>
    protected override void PerformNavigatorSelection(PointerSelectableHandler previousNavigator, int index)
    {
        CombatManager.Instance.ProcessImmediateAction(new ManaCostSelectorSelectionAction(true));

        if (previousNavigator == ManaBar && ManuallySelectedCostIndex < _numberOfMana)
        {
            _onButtons = false;
            OnSelect(ManuallySelectedCostIndex);
        }
        else
        {
            _onButtons = true;
            OnSelect(1);
        }
    }

    protected override void PerformNavigatorDeselection()
    {
        CombatManager.Instance.ProcessImmediateAction(new ManaCostSelectorSelectionAction(false));
    }
    
    /// <summary>
    /// For buttons, index 0 selects perform attack only when it is interactable, and index 1
    /// selects fill all. For cost slots, the index goes straight into the slot array.
    /// </summary>
    public override void OnSelect(int index)
    {
        if (_onButtons)
        {
            if (index == 0) { if (_performAttackButton.IsActive) { _performAttackButton.SelectButton(); } else { index = 2; } }
            if (index == 1) { _fillAllButton.SelectButton(); }
        }
        else { _manaCostSlots[index].SelectCost(); }
    }

    /// <summary>
    /// From the buttons, left goes to cost slot 0, right goes to min(2, count-1), and zero stays on
    /// the buttons; with two costs, right lands on slot 1. From the cost slots, right at slot 0 or
    /// 3, or left at slot 2 or the last slot, returns to fill all. Otherwise the index moves by
    /// minus direction, so right from slot 1 gives slot 0.
    /// </summary>
    public override void OnHorizontalMove(int direction)
    {
        int nextSelection;

        if (_onButtons)
        {
            nextSelection = CurrentSelectionIndex + direction;       
            _onButtons = direction == 0;
            if (direction < 0) { nextSelection = 0; }
            else if (direction > 0) { nextSelection = Mathf.Min(2, (_numberOfMana - 1)); }
        }
        else
        {
            if (direction > 0 && (CurrentSelectionIndex == 3 || CurrentSelectionIndex == 0)) { _onButtons = true; nextSelection = 1; }
            else if (direction < 0 && (CurrentSelectionIndex == 2 || CurrentSelectionIndex == (_numberOfMana - 1))) { _onButtons = true; nextSelection = 1; }
            else { nextSelection = CurrentSelectionIndex - direction; }
        }

        OnSelect(nextSelection);
    }

    /// <summary>
    /// On the buttons, vertical input toggles between them, going to perform attack only if it is
    /// interactable. On cost slots it acts only with more than three costs, treating them as rows
    /// of three: the top row moves down three, clamped to the last slot, and the bottom row moves
    /// up three. With five costs, slot 2 goes to 4 and slot 4 goes to 1.
    /// </summary>
    public override void OnVerticalMove(int direction)
    {
        if (_onButtons)
        {
            if (CurrentSelectionIndex == 0) { OnSelect(1); }
            else if(_performAttackButton.IsActive) { OnSelect(0); }
            return;
        }

        bool moreThanOneLine = _numberOfMana > 3;

        if (!_onButtons && moreThanOneLine)
        {
            int nextSelection;

            if (CurrentSelectionIndex < 3) { nextSelection = Mathf.Min((CurrentSelectionIndex + 3), (_numberOfMana - 1)); }
            else { nextSelection = CurrentSelectionIndex - 3; }

            OnSelect(nextSelection);
        }
    }
    /// <summary>
    /// Button 0 hands control to the character navigator at the acting character's slot, and button
    /// 1 requests fill all. On a cost slot, the index is saved before switching to the mana bar
    /// with -1, which that bar treats as main-bar slot 2.
    /// </summary>
    public override void OnSubmit()
    {
        if (_onButtons)
        {
            if (CurrentSelectionIndex == 0) { CombatManager.Instance.ProcessImmediateAction(new OnSetNewNavigatorAction(CharacterNavigator, _currentCharacter.SlotID, false)); }
            else if (CurrentSelectionIndex == 1) { CombatManager.Instance.ProcessImmediateAction(new FillAllPressedImmediateAction()); }
        }
        else
        {
            int slotID = -1;
            ManuallySelectedCostIndex = CurrentSelectionIndex;
            CombatManager.Instance.ProcessImmediateAction(new OnSetNewNavigatorAction(ManaBar, slotID, false));
        }
    }

    public override void OnAction1()
    {

    }

    /// <summary>
    /// Cancel leaves for the character navigator whatever is selected.
    /// </summary>
    public override void OnCancel()
    {
        CombatManager.Instance.ProcessImmediateAction(new OnSetNewNavigatorAction(CharacterNavigator, _currentCharacter.SlotID, false));
    }

    public void OnPerformAttackClick() 
    {
    }

    public void OnFillAllClick() { CombatManager.Instance.ProcessImmediateAction(new FillAllPressedImmediateAction()); }

    /// <summary>
    /// Gives cost slots their array index and the buttons ids 0 and 1, the same numbers OnSelect
    /// and OnSubmit use for buttons.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < _manaCostSlots.Length; i++) { _manaCostSlots[i].SetCostSlotID(i); }
        _performAttackButton.SetButtontID(0); _fillAllButton.SetButtontID(1);
    }

    /// <summary>
    /// Reapplied every frame while visible. Fill all follows the input lock, and the lock image
    /// shows when the current character cannot use abilities, so a character must have been set
    /// before the panel becomes active.
    /// </summary>
    private void Update()
    {
        if(!IsAvailable) { return;}

        bool isAbleToPerformAttack = false;

        _performAttackButton.SetActivation(isAbleToPerformAttack && !PlayerInputLocked);
        _fillAllButton.SetActivation(!PlayerInputLocked);
        _abilityLockImage.enabled = !_currentCharacter.CanUseAbilities;
    }

    /// <summary>
    /// Notification callbacks registered in SetUpNotifications; sender and arguments are ignored.
    /// </summary>
    private void LockPlayerInput(object sender, object args) { PlayerInputLocked = true; }
    private void UnlockPlayerInput(object sender, object args) { PlayerInputLocked = false; }
}
