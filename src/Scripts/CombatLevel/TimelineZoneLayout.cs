/*
 * Lays out the combat timeline: a fixed player slot followed by a row of enemy turn slots, a
 * matching row of intent lists, a background and a turn pointer. Slot and intent list are created
 * in pairs as TimelineSlotGroup objects. They are kept in an in-use list whose index is each
 * slot's ID, and recycled through a queue. Row widths are set by tweening AspectRatioFitter ratios
 * to the slot count plus one for the player slot, and the coroutines wait on the background tween
 * so callers can yield until a resize ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FMODUnity;

public class TimelineZoneLayout : MonoBehaviour
{
    [Header("Templates")]
    [SerializeField] private TimelineSlotLayout _slotTemplate = null;
    [SerializeField] private TimelineIntentListLayout _intentTemplate = null;

    [Header("References")]
    [SerializeField] private AspectRatioFitter _backgrounAspect = null;
    [SerializeField] private AspectRatioFitter _contentAspect = null;
    [SerializeField] private AspectRatioFitter _intentContentAspect = null;
    [SerializeField] private RectTransform _contentRect = null;
    [SerializeField] private RectTransform _intentContentRect = null;
    [SerializeField] private RectTransform _pointerRect = null;
    [SerializeField] private TimelineSlotLayout _playerSlot = null;

    [Header("Data")]
    [SerializeField] private Sprite _blindTimelineIcon = null;
    [SerializeField] private float _pointerMoveTime = 0.5f;
    [SerializeField] private float _timelineMoveTime = 0.5f;
    [SerializeField] private int _slotLimit = 15;

    [Header("Sound Events")]
    [EventRef]
    [SerializeField] private string _timelineEvent = "";

    private List<TimelineSlotGroup> _slotsInUse = new List<TimelineSlotGroup>();
    private Queue<TimelineSlotGroup> _unusedSlots = new Queue<TimelineSlotGroup>();
    /// <summary>
    /// -1 means the pointer sits at the player slot. Values of 0 and up count enemy slots, with 0
    /// one slot-width past the player.
    /// </summary>
    private int _pointerIndex = -1;
    /// <summary>
    /// Shared with MovePointerToSlot: it is true while that coroutine runs, and setting it false
    /// ends the coroutine without the final snap.
    /// </summary>
    private bool _pointerMoving = false;
    private float _pointerMoveCounter = 0f;

    public IntentHandlerSO IntentHandler { get; set; } = null;

    public IEnumerator PopulateTimeline(Sprite[] turnSprites, AbilitySO[] abilities)
    {
        RuntimeManager.PlayOneShot(_timelineEvent);
        // Old slots shrink while the rows narrow to a ratio of 0.2. Only after the background
        // tween ends are the pointer reset and the slots recycled, so the old row vanishes before
        // the new one is built.
        foreach (var oldSlot in _slotsInUse)
        {
            oldSlot.GenerateTweenScale(false, _timelineMoveTime);
        }
        UpdateTimelineContentSize(0.2f);
        yield return UpdateTimelineBackgroundSize(0.2f);
        ResetTurnPointer();
        ClearUsedSlots();
        for (int i = 0; i < turnSprites.Length; i++)
        {
            Sprite icon;
            Sprite[] intents;
            Color[] intentColors;
            // A null turn sprite marks a hidden turn. It gets the blind icon and no intents, and
            // its ability entry is never read.
            if (turnSprites[i] == null)
            {
                icon = _blindTimelineIcon;
                intents = new Sprite[0];
                intentColors = new Color[0];
            }
            else
            {
                icon = turnSprites[i];
                intents = IntentHandler.GenerateSpritesFromAbility(abilities[i], false, out intentColors);
            }
            PrepareUnusedSlot(icon, intents, intentColors);
        }
        // One extra unit of width goes to the player slot, so five turns give a ratio of 6.
        UpdateTimelineContentSize(_slotsInUse.Count + 1);
        yield return UpdateTimelineBackgroundSize(_slotsInUse.Count + 1);
    }

    public IEnumerator AddTimelineSlots(Sprite[] turnSprites, AbilitySO[] abilities)
    {
        var oldSlotCounter = _slotsInUse.Count;
        for (int i = 0; i < turnSprites.Length; i++)
        {
            Sprite icon;
            Sprite[] intents;
            Color[] intentColors;
            if (turnSprites[i] == null)
            {
                icon = _blindTimelineIcon;
                intents = new Sprite[0];
                intentColors = new Color[0];
            }
            else
            {
                icon = turnSprites[i];
                intents = IntentHandler.GenerateSpritesFromAbility(abilities[i], false, out intentColors);
            }
            var newSlot = PrepareUnusedSlot(icon, intents, intentColors);
            // New slots start hidden at zero scale so the next loop can grow them from nothing.
            newSlot.SetSlotScale(false);
            newSlot.SetActivation(false);
        }
        for (int i = oldSlotCounter; i < _slotsInUse.Count; i++)
        {
            _slotsInUse[i].GenerateTweenScale(true, _timelineMoveTime);
            _slotsInUse[i].SetActivation(true);
        }
        UpdateTimelineContentSize(_slotsInUse.Count + 1);
        yield return UpdateTimelineBackgroundSize(_slotsInUse.Count + 1);
    }

    public IEnumerator RemoveSlotsFromEndToStart(int[] sortedSlotIndexList)
    {
        // Indices must be sorted from highest to lowest, because RemoveAt shifts later entries
        // down. With six slots, [4, 1] removes the intended two, but [1, 4] would remove slot 1
        // and then what had been slot 5.
        foreach (int slotIndex in sortedSlotIndexList)
        {
            _slotsInUse[slotIndex].GenerateTweenScale(false, _timelineMoveTime);
        }
        // Width after removal, counting the player slot: six slots with two removed give 6 + 1 - 2
        // = 5.
        var newTimelineLength = _slotsInUse.Count + 1 - sortedSlotIndexList.Length;
        UpdateTimelineContentSize(newTimelineLength);
        yield return UpdateTimelineBackgroundSize(newTimelineLength);
        foreach (int slotIndex in sortedSlotIndexList)
        {
            var slot = _slotsInUse[slotIndex];
            _unusedSlots.Enqueue(slot);
            _slotsInUse.RemoveAt(slotIndex);
            slot.SetActivation(false);
            slot.SetSlotScale(true);
        }
        // Renumbers every remaining slot so each ID again equals its list index.
        for (int i = 0; i < _slotsInUse.Count; i++) { _slotsInUse[i].UpdateSlotID(i); }
    }

    public IEnumerator UpdateReRolledSlotsFromUnit(int[] slotIndexList, Sprite[] turnSprites, AbilitySO[] newAbilities)
    {
        // Rerolled slots stay in place. They shrink while the rows narrow as if they were gone,
        // then get a new icon and intents and grow back as the width returns to the full count
        // plus one.
        foreach (int slotIndex in slotIndexList)
        {
            _slotsInUse[slotIndex].GenerateTweenScale(false, _timelineMoveTime);
        }
        var oldTimelineLength = _slotsInUse.Count + 1 - slotIndexList.Length;
        UpdateTimelineContentSize(oldTimelineLength);
        yield return UpdateTimelineBackgroundSize(oldTimelineLength);
        for (int i = 0; i < slotIndexList.Length; i++)
        {
            // turnSprites and newAbilities line up with slotIndexList, not with slot positions, so
            // entry i describes slot slotIndexList[i].
            var affectedIndex = slotIndexList[i];
            Sprite icon;
            Sprite[] intents;
            Color[] intentColors;
            if (turnSprites[i] == null)
            {
                icon = _blindTimelineIcon;
                intents = new Sprite[0];
                intentColors = new Color[0];
            }
            else
            {
                icon = turnSprites[i];
                intents = IntentHandler.GenerateSpritesFromAbility(newAbilities[i], false, out intentColors);
            }
            _slotsInUse[affectedIndex].SetInformation(affectedIndex, icon, intents, intentColors);
            _slotsInUse[affectedIndex].GenerateTweenScale(true, _timelineMoveTime);
        }
        var updatedTimelineLength = _slotsInUse.Count + 1;
        UpdateTimelineContentSize(updatedTimelineLength);
        yield return UpdateTimelineBackgroundSize(updatedTimelineLength);
    }

    public void UpdateTimeline(Sprite[] turnSprites, AbilitySO[] abilities)
    {
        // Rebuilds the slots at once, without tweens, resizing or moving the pointer. Recycled
        // slots come back at full scale.
        ClearUsedSlots();
        for (int i = 0; i < turnSprites.Length; i++)
        {
            Sprite icon;
            Sprite[] intents;
            Color[] intentColors;
            if (turnSprites[i] == null)
            {
                icon = _blindTimelineIcon;
                intents = new Sprite[0];
                intentColors = new Color[0];
            }
            else
            {
                icon = turnSprites[i];
                intents = IntentHandler.GenerateSpritesFromAbility(abilities[i], false, out intentColors);
            }
            PrepareUnusedSlot(icon, intents, intentColors);
        }
    }

    private void ResetTurnPointer()
    {
        // Returns the pointer to the player slot: the index becomes -1, any running move stops,
        // and x is set to the negative of the player slot's width.
        _pointerIndex = -1;
        _pointerMoving = false;
        var currentAnchor = _pointerRect.anchoredPosition;
        currentAnchor.x = -_playerSlot.SlotWidth;
        _pointerRect.anchoredPosition = currentAnchor;
    }

    public void UpdateTurnPointer(int index)
    {
        _pointerIndex = index;
        // A running move picks up the new index on its next frame and gets its timer restarted.
        // Otherwise a new move coroutine starts.
        if (!_pointerMoving) { StartCoroutine(MovePointerToSlot()); }
        else { _pointerMoveCounter = 0f; }
    }

    private IEnumerator MovePointerToSlot()
    {
        _pointerMoving = true;
        Vector2 currentAnchor = _pointerRect.anchoredPosition;
        _pointerMoveCounter = 0f;
        while (_pointerMoving && _pointerMoveCounter < _pointerMoveTime)
        {
            float xTarget = _playerSlot.SlotXPosition;
            // The target is the player slot's x plus one player-slot width per step, so index 2
            // lands three widths right. With index -1 or no slots, the pointer goes to the player
            // slot.
            if (_pointerIndex >= 0 && _slotsInUse.Count > 0) { xTarget += _playerSlot.SlotWidth * (_pointerIndex + 1); }
            // Each step is the remaining distance over the remaining time, scaled by frame time,
            // so the pointer arrives as time runs out. With 100 units and 0.5 s left, a 0.02 s
            // frame moves it 4 units.
            float lerpingAmount = Mathf.Abs(xTarget - currentAnchor.x) / (_pointerMoveTime - _pointerMoveCounter) * Time.deltaTime;
            currentAnchor.x = Mathf.MoveTowards(currentAnchor.x, xTarget, lerpingAmount);
            _pointerRect.anchoredPosition = currentAnchor;
            yield return null;
            _pointerMoveCounter += Time.deltaTime;
        }
        // Snaps to the exact target once time is used up, unless ResetTurnPointer cleared the flag
        // in the meantime.
        if (_pointerMoving)
        {
            float xTarget = _playerSlot.SlotXPosition;
            if (_pointerIndex >= 0 && _slotsInUse.Count > 0) { xTarget += _playerSlot.SlotWidth * (_pointerIndex + 1); }
            currentAnchor.x = xTarget;
            _pointerRect.anchoredPosition = currentAnchor;
        }
        _pointerMoving = false;
    }

    private TimelineSlotGroup PrepareUnusedSlot(Sprite enemy, Sprite[] intents, Color[] intentColors)
    {
        if (_unusedSlots.Count <= 0) { GenerateUnusedSlot(); }
        var slot = _unusedSlots.Dequeue();
        slot.MoveToLast();
        // The ID is the count before adding, so it equals the slot's index in the in-use list.
        slot.SetInformation(_slotsInUse.Count, enemy, intents, intentColors);
        slot.SetActivation(true);
        _slotsInUse.Add(slot);
        return slot;
    }

    private void ClearUsedSlots()
    {
        // Walking backwards means RemoveAt never shifts an entry that has not been visited yet.
        for (int i = _slotsInUse.Count - 1; i >= 0; i--)
        {
            var usedSlot = _slotsInUse[i];
            _slotsInUse.RemoveAt(i);
            _unusedSlots.Enqueue(usedSlot);
            usedSlot.SetActivation(false);
            // Restores full scale so recycled slots, which may have been shrunk by a tween, come
            // back at normal size.
            usedSlot.SetSlotScale(true);
        }
    }

    private void GenerateUnusedSlot()
    {
        var slot = Instantiate(_slotTemplate, _contentRect);
        var intent = Instantiate(_intentTemplate, _intentContentRect);
        var slotGroup = new TimelineSlotGroup(slot, intent);
        _unusedSlots.Enqueue(slotGroup);
        _pointerRect.SetAsLastSibling();
    }

    private void UpdateTimelineContentSize(float slots)
    {
        // AspectRatioFitter's ratio is width over height, so a ratio equal to the slot count makes
        // each row that many heights wide. Both rows get the same target and time, so they stay in
        // step.
        DOTween.To(() => _contentAspect.aspectRatio, 
            x => _contentAspect.aspectRatio = x, slots, _timelineMoveTime);
        DOTween.To(() => _intentContentAspect.aspectRatio,
            x => _intentContentAspect.aspectRatio = x, slots, _timelineMoveTime);
    }

    private IEnumerator UpdateTimelineBackgroundSize(float slots)
    {
        // The background stops growing at the slot limit. With a limit of 15, 21 slots give a
        // ratio of 15, while the content rows keep their full width.
        slots = Mathf.Min(slots, _slotLimit);
        var backgroundTween = DOTween.To(() => _backgrounAspect.aspectRatio,
            x => _backgrounAspect.aspectRatio = x, slots, _timelineMoveTime);
        yield return backgroundTween.WaitForCompletion();
    }

    /// <summary>
    /// Copies the slot row's position to the intent row so both scroll together.
    /// </summary>
    public void OnScrollValueChanged(Vector2 value) { _intentContentRect.anchoredPosition = _contentRect.anchoredPosition; }
}

/// <summary>
/// Pairs one timeline slot with its intent list and forwards each call to both, except the slot ID,
/// which only the slot keeps.
/// </summary>
public class TimelineSlotGroup
{
    public TimelineSlotLayout slot;
    public TimelineIntentListLayout intent;

    public TimelineSlotGroup(TimelineSlotLayout slot, TimelineIntentListLayout intent)
    {
        this.slot = slot; this.intent = intent;
    }

    public void GenerateTweenScale(bool grow, float tweenTime)
    {
        slot.GenerateTweenScale(grow, tweenTime);
        intent.GenerateTweenScale(grow, tweenTime);
    }

    public void SetActivation(bool enable)
    {
        slot.SetActivation(enable);
        intent.SetActivation(enable);
    }

    public void SetSlotScale(bool grow)
    {
        slot.SetSlotScale(grow);
        intent.SetSlotScale(grow);
    }

    public void MoveToLast()
    {
        slot.MoveToLast();
        intent.MoveToLast();
    }

    public void UpdateSlotID(int timelineSlotID)
    {
        slot.UpdateSlotID(timelineSlotID);
    }

    public void SetInformation(int timelineSlotID, Sprite enemy, Sprite[] intents, Color[] intentColors)
    {
        slot.SetInformation(timelineSlotID, enemy);
        intent.SetInformation(intents, intentColors);
    }
}
