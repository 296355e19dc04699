/*
 * Drives a row of attack slot widgets and a description panel for the current list of combat
 * abilities, and tracks which ability is selected. SetUp fills one slot per ability, marks the
 * starting selection and shows or hides the switch-input icons. Clean undoes all of that and marks
 * the handler unavailable. Click and left/right switch calls move the mark within the valid range
 * and return the new index, or -1 when switching is refused. Hover events preview a slot's
 * description without changing the selection.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackInfoHandler : MonoBehaviour {
    public bool IsAvailable { get; private set; }
    public bool CanSwitch { get; private set; }
    public bool InCostPanel { get; private set; }
    // Variables
    [Header("UI Data")]
    [SerializeField] private AttackSlotUIMarkable[] _attackSlots;
    [SerializeField] private GameObject[] switchInputIcons;
    [SerializeField] private AttackDescriptionPanelUI _descriptor;

    private int _numberOfAttacks;
    private int _currentSelected;
    private bool _isCharacter;

    private List<CombatAbility> _currentAttacks;

    #region Start
    // config
    public void SetUp (List<CombatAbility> attacks, int selectedAttack, bool isCharacter, bool canSwitch, bool showDescription) {
        _isCharacter = isCharacter;
        _currentAttacks = attacks;
        _numberOfAttacks = _currentAttacks.Count;
        for (int i = 0; i < _currentAttacks.Count; i++) {
            // The slot array must hold at least as many entries as there are attacks; a null entry
            // or null ability passes a null name through the null-conditional chain.
            _attackSlots[i].ActivateSlot(_currentAttacks[i]?.ability?.abilityName);
        }

        // OnMarkAttack checks neither CanSwitch nor IsAvailable, so the starting mark is set
        // whatever the switch flag will be.
        OnMarkAttack(selectedAttack, showDescription);

        CanSwitch = canSwitch;
        foreach (GameObject obj in switchInputIcons) { obj.SetActive(CanSwitch); }

        IsAvailable = true;
    }
    #endregion

    #region End
    public void Clean () {
        // Only the slots activated by the last SetUp are deactivated, using the stored count.
        for (int i = 0; i < _numberOfAttacks; i++) {
            _attackSlots[i].DeactivateSlot();
        }
        _numberOfAttacks = 0;

        // This runs after the count is zeroed, but OnUnmarkAttack only checks _currentSelected, so
        // the previously marked slot is still unmarked.
        OnUnmarkAttack();
        CanSwitch = false;
        foreach (GameObject obj in switchInputIcons) { obj.SetActive(CanSwitch); }

        _descriptor.ClearDescriptor();

        IsAvailable = false;
    }
    #endregion

    public void SetCostPanelState (bool inCostPanel) {
        InCostPanel = inCostPanel;
        // Entering the cost panel hides an open description; leaving it does not bring one back.
        if (InCostPanel && _descriptor.IsDescriptionActive) { _descriptor.ClearDescriptor(); }
    }

    #region Events
    public void OnStartHover (int index) {
        if (!CanSwitch) { return; }
        if (index >= _numberOfAttacks) { return; }

        _attackSlots[index].OnHover();
        _descriptor.SetDescriptor(_currentAttacks[index], _attackSlots[index].AnchoredXPosition, _isCharacter);
    }
    public void OnEndHover (int index) {
        if (!CanSwitch) { return; }
        if (index >= _numberOfAttacks) { return; }

        // Undoes the hover look by restoring the marked or unmarked state that matches the current
        // selection.
        if (index == _currentSelected) { _attackSlots[index].OnMark(); } else { _attackSlots[index].OnUnMark(); }
        _descriptor.ClearDescriptor();
    }

    private void OnMarkAttack (int index, bool setDescriptor) {
        // With 3 attacks, index 3 clamps to 2 and index -1 to 0, so switching never wraps. With no
        // attacks the range is empty, and the count check below returns before any slot is
        // touched.
        _currentSelected = Mathf.Clamp(index, 0, _numberOfAttacks - 1);
        if (_currentSelected < 0 || _numberOfAttacks <= 0) { return; }
        _attackSlots[_currentSelected].OnMark();

        if (setDescriptor && !InCostPanel) { _descriptor.SetDescriptor(_currentAttacks[_currentSelected], _attackSlots[_currentSelected].AnchoredXPosition, _isCharacter); }
    }

    private void OnUnmarkAttack () {
        if (_currentSelected < 0) { return; }
        _attackSlots[_currentSelected].OnUnMark();
    }

    public int OnAttackClick (int index) {
        // When a clamp holds the selection at an end, the returned index can equal the previous
        // one.
        if (!IsAvailable || !CanSwitch) { return -1; }
        OnUnmarkAttack();
        OnMarkAttack(index, false);
        return _currentSelected;
    }

    public int OnAttackSwitchRight () {
        if (!IsAvailable || !CanSwitch) { return -1; }
        OnUnmarkAttack();
        int index = _currentSelected + 1;
        OnMarkAttack(index, true);
        return _currentSelected;
    }

    public int OnAttackSwitchLeft () {
        if (!IsAvailable || !CanSwitch) { return -1; }
        OnUnmarkAttack();
        int index = _currentSelected - 1;
        OnMarkAttack(index, true);
        return _currentSelected;
    }
    #endregion

    private void Awake () {
        // UI
        for (int i = 0; i < _attackSlots.Length; i++) {
            // Binds each slot to this handler and to its position in the array, which is the index
            // the hover and click methods use.
            _attackSlots[i].InitializeSlot(this, i);
        }
    }
}
