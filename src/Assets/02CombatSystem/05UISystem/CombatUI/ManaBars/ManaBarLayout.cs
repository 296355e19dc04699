/*
 * Drives one mana bar made of a fixed array of ManaSlotLayout entries, addressed by slot index.
 * Awake tags each slot with the bar's type and its index, hands it the selected and deselected
 * frame sprites, and builds WaitForSeconds objects from Tools.UtilsUI timers that the coroutines
 * reuse. Callers change slots through the public methods, which may play FMOD one-shot sounds and
 * then forward to per-slot setters. The coroutine variants apply their change at once and then
 * wait, so callers can sequence animations. Hovering the bar sends tooltip show and hide requests
 * through CombatManager.
 */
using FMODUnity;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ManaBarLayout : MonoBehaviour, IManaBarUIJumpInfo, ITooltipable
{
    [Header("Mana Bar References")]
    [SerializeField] private ManaSlotLayout[] _slots;
    [SerializeField] private RectTransform _manaBarRect;
    [Header("Mana Bar Data")]
    [SerializeField] private ManaBarType _type;
    [SerializeField] private Sprite _manaSlotSprite;
    [SerializeField] private Sprite _manaSlotSelectedSprite;

    /// <summary>
    /// Built once in Awake and reused by every yield, instead of allocating a new wait per call.
    /// </summary>
    private WaitForSeconds _waitForManaTimer;
    private WaitForSeconds _waitForManaConsumptionTimer;
    private WaitForSeconds _waitForManaRandomizationTimer;

    #region Getters & Setters
    public int SlotCount
    {
        get => _slots.Length;
    }

    public TooltipType TooltipType => _tooltipType;

    /// <summary>
    /// Both tooltip IDs are -1 and are passed unchanged into ShowTooltipImmediateAction.
    /// </summary>
    public int TooltipInfoFromID => -1;

    public int TooltipSlotID => -1;
    #endregion

    /// <summary>
    /// Defaults to ManaBar, but the serialized value set in the Inspector takes precedence.
    /// </summary>
    [SerializeField] private TooltipType _tooltipType = TooltipType.ManaBar;

    [Header("Audio Events")]
    [EventRef]
    [SerializeField] private string _manaBarFillEvent = "";
    [EventRef]
    [SerializeField] private string _manaRandomizedEvent = "";

    #region External Animation Methods
    /// <summary>
    /// The mana is visible immediately, and the yield only holds the caller's coroutine for
    /// manaTimer.
    /// </summary>
    public IEnumerator SimpleAddToManaBar(int slot, ManaColorSO mana)
    {
        AddManaToManaBar(slot, mana, true);

        yield return _waitForManaTimer;
    }

    /// <summary>
    /// The sprite is set before the image is enabled. Passing playSound false lets bulk refreshes
    /// run silently. An out-of-range slot throws from the array access.
    /// </summary>
    public void AddManaToManaBar(int slot, ManaColorSO mana, bool playSound = true)
    {
        if (playSound)
        {
            RuntimeManager.PlayOneShot(_manaBarFillEvent);
        }

        SetMana(slot, mana);
        SetManaActivity(slot, true);
    }

    /// <summary>
    /// Only hides the mana image, and the slot's CurrentMana is left as it was.
    /// </summary>
    public void OnSlotRemove(int slot)
    {
        SetManaActivity(slot, false);
    }

    /// <summary>
    /// mana, used, grabbed and jumping are parallel to slots and must be at least slots.Length
    /// long. The randomize sound plays once for the whole batch.
    /// </summary>
    public IEnumerator OnManaRandomized(int[] slots, ManaColorSO[] mana, bool[] used, bool[] grabbed, bool[] jumping)
    {
        RuntimeManager.PlayOneShot(_manaRandomizedEvent);

        for (int i = 0; i < slots.Length; i++)
        {
            // Mana Jumpers animation will handle their own Mana Slot updates
            // This is because we don't want to create all slots at the same time for the animation
            if (!jumping[i])
            {
                SetMana(slots[i], mana[i]);
                SetManaActivity(slots[i], true);
                // States are applied after SetMana, because the slot's used sprite is taken from
                // the CurrentMana that SetMana just stored.
                SetManaStates(slots[i], used[i], grabbed[i]);
            }
        }

        yield return _waitForManaRandomizationTimer;
    }
    #endregion

    #region External Set Methods
    public void SlotStatesUpdate(int slot, bool inUse, bool isGrabbed)
    {
        SetManaStates(slot, inUse, isGrabbed);
    }

    /// <summary>
    /// An empty slot is only hidden, and its used and grabbed states are left untouched. Otherwise
    /// the mana is set and shown first, then the states are applied, and this order matters since
    /// SetManaUsability reads the newly set CurrentMana.
    /// </summary>
    public void FullUpdateSlot(ManaSlotUIInfo slotInfo, bool playSound)
    {
        if (slotInfo.IsEmpty)
        {
            OnSlotRemove(slotInfo.SlotID);
            return;
        }

        AddManaToManaBar(slotInfo.SlotID, slotInfo.Mana, playSound);
        SlotStatesUpdate(slotInfo.SlotID, slotInfo.InUse, slotInfo.BeingGrabbed);
    }
    #endregion

    #region External Get Methods
    /// <summary>
    /// Returns the slot's transform.position in world space.
    /// </summary>
    public Vector3 GetManaSlotPosition(int slot)
    {
        return _slots[slot].SlotPosition;
    }

    public IEnumerator WaitForManaTime()
    {
        yield return _waitForManaTimer;
    }

    /// <summary>
    /// This wait lasts manaConsumptionTimer plus manaConsumptionScaleTimer.
    /// </summary>
    public IEnumerator WaitForManaConsumptionTime()
    {
        yield return _waitForManaConsumptionTimer;
    }
    #endregion

    #region Internal Set Methods
    private void SetManaActivity(int index, bool enabled)
    {
        _slots[index].SetManaActivity(enabled);
    }

    private void SetManaStates(int index, bool used, bool isGrabbed)
    {
        _slots[index].SetManaUsability(used);
        _slots[index].SetManaGrab(isGrabbed);
    }

    private void SetMana(int index, ManaColorSO mana)
    {
        _slots[index].SetMana(mana);
    }
    #endregion

    private void Awake()
    {
        _waitForManaTimer = new WaitForSeconds(Tools.UtilsUI.manaTimer);
        _waitForManaConsumptionTimer = new WaitForSeconds(Tools.UtilsUI.manaConsumptionTimer + Tools.UtilsUI.manaConsumptionScaleTimer);
        _waitForManaRandomizationTimer = new WaitForSeconds(Tools.UtilsUI.manaRandomizationTimer);

        for (int i = 0; i < _slots.Length; i++)
        {
            // The array index becomes the slot's ID, so the order of _slots in the Inspector
            // defines the slot numbering every caller uses.
            _slots[i].SetManaSlotIDs(_type, i);
            _slots[i].SetManaSlotSprites(_manaSlotSelectedSprite, _manaSlotSprite);
        }
    }

    #region Tooltip Methods
    public void OnTooltipShow()
    {
        // The bar's rect is passed for both rect arguments of the tooltip action.
        CombatManager.Instance.ProcessImmediateAction(new ShowTooltipImmediateAction(TooltipType, TooltipInfoFromID, TooltipSlotID, _manaBarRect, _manaBarRect));
    }

    public void OnTooltipHide()
    {
        CombatManager.Instance.ProcessImmediateAction(new HideTooltipImmediateAction());
    }

    /// <summary>
    /// Pointer enter and exit map directly onto tooltip show and hide.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        OnTooltipShow();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnTooltipHide();
    }
    #endregion
}
