/*
 * Drives the two mana bars shown in combat: the main bar (id 0) and the yellow bar (any other id).
 * It forwards fill, removal, use and grab changes to individual slot widgets and returns slot
 * positions. The coroutine methods play an FMOD one-shot and then yield on WaitForSeconds objects
 * built in Awake, so callers that run them in sequence get paced animations. The class is also a
 * keyboard navigator: PerformNavigatorSelection decides which bar is active, and OnSelect and the
 * move methods read _onMainBar and CurrentSelectionIndex. Unity UI navigation links between slot
 * selectables pick the neighbour, and submit or cancel hand control back to the mana cost
 * navigator.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ManaBarInfoSelectorHandler : PointerSelectableHandler , IOldManaBarUIJumpInfo
{
    /// <summary>
    /// Slots of bar 0. Awake tags each with bar id 0 and its array index, so a slot's index here is
    /// the slot number callers pass in.
    /// </summary>
    [Header("Mana Bar References")]
    [SerializeField]
    private ManaBarSlotUI[] _manaBarSlots;
    /// <summary>
    /// Slots of the second bar, reached by any manaBar value other than 0 and tagged with bar id 1
    /// in Awake.
    /// </summary>
    [SerializeField]
    private ManaBarSlotUI[] _yellowManaBarSlots;
    [Header("Navigation Connections")]
    [SerializeField]
    private ManaCostInfoSelectorHandler CostNavigator;
    [Header("Mana Bar Sprites")]
    [SerializeField]
    private Sprite _manaSlotSprite;
    [SerializeField]
    private Sprite _manaSlotSelectedSprite;

    [SerializeField]
    private Sprite _yellowManaSlotSprite;
    [SerializeField]
    private Sprite _yellowManaSlotSelectedSprite;

    [Header("Legend Data")]
    [SerializeField]
    private LegendActionDataSO _legendData;

    [Header("Placeholde Timings Data")]
    [EventRef][SerializeField] private string _manaBarFillEvent = "";
    [EventRef][SerializeField] private string _luckyManaEvent = "";
    [EventRef][SerializeField] private string _manaRandomizedEvent = "";


    // Private
    private bool _onMainBar;

    /// <summary>
    /// Both waits are created once in Awake and reused by every yield below. The misc wait paces
    /// fills and removals, and the randomization wait follows OnManaModified.
    /// </summary>
    private WaitForSeconds _waitForMiscTimer;
    private WaitForSeconds _waitForManaRandomizationTimer;

    public int ManaBarSlotCount { get { return _manaBarSlots.Length; } }
    public int YellowManaBarSlotCount { get { return _yellowManaBarSlots.Length; } }

    public override LegendActionDataSO LegendData { get { return _legendData; } }

    /// <summary>
    /// These wrappers index the arrays directly, so a slot outside 0..Length-1 throws
    /// IndexOutOfRangeException.
    /// </summary>
    private void SetManaActivity(int index, bool enabled) { _manaBarSlots[index].SetManaActivity(enabled); }
    private void SetManaUsability(int index, bool used) { _manaBarSlots[index].SetManaUsability(used); }
    private void SetManaGrab(int index, bool grabbed) { _manaBarSlots[index].SetManaGrab(grabbed); }
    private void SetMana(int index, ManaColorSO mana) { _manaBarSlots[index].SetMana(mana); }

    private Vector3 GetManaSlotPosition(int index) { return _manaBarSlots[index].Position; }

    private void SetYellowManaActivity(int index, bool enabled) { _yellowManaBarSlots[index].SetManaActivity(enabled); }
    private void SetYellowManaUsability(int index, bool used) { _yellowManaBarSlots[index].SetManaUsability(used); }
    private void SetYellowManaGrab(int index, bool grabbed) { _yellowManaBarSlots[index].SetManaGrab(grabbed); }
    private void SetYellowMana(int index, ManaColorSO mana) { _yellowManaBarSlots[index].SetMana(mana); }

    private Vector3 GetYellowManaSlotPosition(int index) { return _yellowManaBarSlots[index].Position; }

    /// <summary>
    /// Fills one slot, then holds the caller's coroutine for the misc wait so consecutive additions
    /// are spaced out.
    /// </summary>
    public IEnumerator SimpleAddToManaBar(int manaBar, int slot, ManaColorSO mana)
    {
        AddManaToManaBar(manaBar, slot, mana);
        yield return _waitForMiscTimer;
    }

    public IEnumerator WaitForManaTime()
    {
        yield return _waitForMiscTimer;
    }

    /// <summary>
    /// The fill sound plays before the slot changes; the color is set first and then the slot is
    /// shown as active.
    /// </summary>
    public void AddManaToManaBar(int manaBar, int slot, ManaColorSO mana)
    {
        RuntimeManager.PlayOneShot(_manaBarFillEvent, Vector3.zero);
        if (manaBar == 0)
        {
            SetMana(slot, mana);
            SetManaActivity(slot, true);
        }
        else
        {
            SetYellowMana(slot, mana);
            SetYellowManaActivity(slot, true);
        }
    }

    public Vector3 GetPositionFromSlotInManaBar(int manaBar, int slot)
    {
        if (manaBar == 0) { return GetManaSlotPosition(slot); }
        return GetYellowManaSlotPosition(slot);
    }

    /// <summary>
    /// slots and mana are parallel arrays: mana[k] goes into slots[k], with one sound and one misc
    /// wait per entry, so three entries take three waits. An empty slots array finishes with no
    /// sound and no wait.
    /// </summary>
    public IEnumerator AddStoredMana(int manaBar, int[] slots, ManaColorSO[] mana)
    {
        for (int slot = 0; slot < slots.Length; slot++)
        {
            RuntimeManager.PlayOneShot(_manaBarFillEvent, Vector3.zero);
            if (manaBar == 0)
            {
                SetMana(slots[slot], mana[slot]);
                SetManaActivity(slots[slot], true);
            }
            else
            {
                SetYellowMana(slots[slot], mana[slot]);
                SetYellowManaActivity(slots[slot], true);
            }

            yield return _waitForMiscTimer;
        }
    }

    /// <summary>
    /// Unlike AddStoredMana, the sound plays once for the whole batch, every slot changes in the
    /// same frame, and a single randomization wait follows. With no slots, the sound and the wait
    /// still happen.
    /// </summary>
    public IEnumerator OnManaModified(int manaBar, int[] slots, ManaColorSO[] mana)
    {
        RuntimeManager.PlayOneShot(_manaRandomizedEvent, Vector3.zero);
        for (int i = 0; i < slots.Length; i++)
        {
            if (manaBar == 0)
            {
                SetMana(slots[i], mana[i]);
                SetManaActivity(slots[i], true);
            }
            else
            {
                SetYellowMana(slots[i], mana[i]);
                SetYellowManaActivity(slots[i], true);
            }
        }
        yield return _waitForManaRandomizationTimer;
    }

    public void PlayLuckyManaAdditionSound()
    {
        RuntimeManager.PlayOneShot(_luckyManaEvent, Vector3.zero);
    }

    /// <summary>
    /// Only deactivates the slot; its assigned color stays as it was until the next fill overwrites
    /// it.
    /// </summary>
    public void OnSlotRemove(int manaBar, int slot)
    {
        if (manaBar == 0) { SetManaActivity(slot, false); }
        else { SetYellowManaActivity(slot, false); }
    }

    /// <summary>
    /// All listed slots go inactive at once and one misc wait follows, even when slots is empty.
    /// </summary>
    public IEnumerator OnVariousSlotsRemove(int manaBar, int[] slots)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (manaBar == 0) { SetManaActivity(slots[i], false); }
            else { SetYellowManaActivity(slots[i], false); }
        }

        yield return _waitForMiscTimer;
    }

    public void OnSlotUse(int manaBar, int slot, bool inUse)
    {
        if (manaBar == 0) { SetManaUsability(slot, inUse); }
        else { SetYellowManaUsability(slot, inUse); }
    }

    public void OnSlotGrab(int manaBar, int slot, bool isGrabbed)
    {
        if (manaBar == 0) { SetManaGrab(slot, isGrabbed); }
        else { SetYellowManaGrab(slot, isGrabbed); }
    }

    /// <summary>
    /// Records which bar and slot are current without touching slot visuals; the move handlers read
    /// both values.
    /// </summary>
    public void UpdateSelectionAndManaBar(int manaBarID, int slotID)
    {
        _onMainBar = manaBarID == 0;

        UpdateCurrentSelection(slotID);
    }

    public override void UpdateCurrentSelection(int index) { CurrentSelectionIndex = index; }

    /// <summary>
    /// Maps the incoming flat index onto a bar. A negative index means main-bar slot 2, 10 and
    /// above means yellow slot index-10, and anything else is a main-bar slot. For example, -1
    /// selects main slot 2, 12 selects yellow slot 2, and 4 selects main slot 4.
    /// </summary>
    protected override void PerformNavigatorSelection(PointerSelectableHandler previousNavigator, int index)
    {
        int localIndex;
        if (index < 0) { _onMainBar = true; localIndex = 2; }
        else if (index >= 10) { _onMainBar = false; localIndex = index - 10; }
        else { _onMainBar = true; localIndex = index; }

        OnSelect(localIndex);
    }

    protected override void PerformNavigatorDeselection()
    { }

    /// <summary>
    /// Picks the array from _onMainBar, so that flag must be set before the call, as
    /// PerformNavigatorSelection does.
    /// </summary>
    public override void OnSelect(int index)
    {
        if (_onMainBar) { _manaBarSlots[index].SelectManaSlot(); }
        else { _yellowManaBarSlots[index].SelectManaSlot(); }
    }

    /// <summary>
    /// The neighbour comes from the Unity UI navigation links on the current slot's selectable.
    /// Positive goes right and negative goes left; zero or a missing link does nothing.
    /// </summary>
    public override void OnHorizontalMove(int direction)
    {
        UnityEngine.UI.Selectable currentNav = _onMainBar ? _manaBarSlots[CurrentSelectionIndex].SlotSelectable : _yellowManaBarSlots[CurrentSelectionIndex].SlotSelectable;
        UnityEngine.UI.Selectable nextNav = direction > 0 ? currentNav.navigation.selectOnRight : direction < 0 ? currentNav.navigation.selectOnLeft : null;

        if (nextNav != null)
        {
            nextNav.Select();
        }
    }

    /// <summary>
    /// Same as the horizontal case, with positive meaning up and negative meaning down.
    /// </summary>
    public override void OnVerticalMove(int direction)
    {
        UnityEngine.UI.Selectable currentNav = _onMainBar ? _manaBarSlots[CurrentSelectionIndex].SlotSelectable : _yellowManaBarSlots[CurrentSelectionIndex].SlotSelectable;
        UnityEngine.UI.Selectable nextNav = direction > 0 ? currentNav.navigation.selectOnUp : direction < 0 ? currentNav.navigation.selectOnDown : null;

        if (nextNav != null)
        {
            nextNav.Select();
        }
    }
    /// <summary>
    /// Returns control to the cost navigator with index -1. OnCancel does the same, so submit and
    /// cancel behave alike.
    /// </summary>
    public override void OnSubmit()
    {
        CombatManager.Instance.ProcessImmediateAction(new OnSetNewNavigatorAction(CostNavigator, -1, false));
    }
    public override void OnAction1()
    {

    }

    public override void OnCancel()
    {
        CombatManager.Instance.ProcessImmediateAction(new OnSetNewNavigatorAction(CostNavigator, -1, false));
    }

    /// <summary>
    /// Tags slots with bar id 0 or 1 and their index, matching the manaBar convention used by the
    /// public methods, and gives each slot its selected and normal sprites.
    /// </summary>
    private void Awake()
    {
        _waitForMiscTimer = new WaitForSeconds(Tools.Utils.miscTimer);
        _waitForManaRandomizationTimer = new WaitForSeconds(Tools.UtilsUI.manaRandomizationTimer);


        for (int i = 0; i < _manaBarSlots.Length; i++)
        {
            _manaBarSlots[i].SetManaSlotIDs(0, i);
            _manaBarSlots[i].SetManaSlotSprites(_manaSlotSelectedSprite, _manaSlotSprite);
        }

        for (int i = 0; i < _yellowManaBarSlots.Length; i++)
        {
            _yellowManaBarSlots[i].SetManaSlotIDs(1, i);
            _yellowManaBarSlots[i].SetManaSlotSprites(_yellowManaSlotSelectedSprite, _yellowManaSlotSprite);
        }
    }
}
