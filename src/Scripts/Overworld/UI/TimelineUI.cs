/*
 * Shows the current round of the timeline as a row of slot widgets, with a pointer over the active
 * turn. OccupiedSlots holds the visible slots in round order, and EmptySlots pools disabled slots,
 * so new ones are generated from the template only when the pool is empty. UpdateTimeline rebuilds
 * the whole row, while the other coroutines remove, append or re-sprite slots in place. Each
 * change hides the pointer, and only UpdateTurnPointer shows it again. As a navigator, it wraps
 * horizontally across slots and passes control down to DownConnection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using UnityEngine;

public class TimelineUI : PointerSelectableHandler
{
    public Timeline timeline;

    [Header("UI Data")]
    public Sprite blindTimelineIcon;
    public TimelineSlotBuilderSO timelineSlotTemplate;

    [Header("Timeline UI Locations")]
    public Transform timelineSlotZone;
    public Transform timelinePointer;

    [Header("Components")]
    public Animation anim;

    [Header("Navigation Connections")]
    public PointerSelectableHandler DownConnection;

    [Header("Legend Data")]
    [SerializeField]
    private LegendActionDataSO _legendData;

    [Header("Placeholde Timings Data")]
    [EventRef][SerializeField] private string _timelineEvent = "";
    /// <summary>
    /// Position k in OccupiedSlots matches entry k of timeline.Round and the id given to that slot.
    /// </summary>
    public List<TimelineSlotUI> OccupiedSlots { get; private set; } = new List<TimelineSlotUI>();
    public Queue<TimelineSlotUI> EmptySlots { get; private set; } = new Queue<TimelineSlotUI>();

    public int SlotCount { get { return OccupiedSlots.Count; } }

    public override LegendActionDataSO LegendData { get { return _legendData; } }

    /// <summary>
    /// Walks from the end so each RemoveAt leaves the entries not yet visited at their indices.
    /// Slots are disabled and pooled, not destroyed.
    /// </summary>
    private void ClearTimeline()
    {
        for (int i = OccupiedSlots.Count - 1; i >= 0; i--)
        {
            TimelineSlotUI slot = OccupiedSlots[i];
            OccupiedSlots.RemoveAt(i);
            slot.Disable();
            EmptySlots.Enqueue(slot);
        }
    }

    private void FillTimeline()
    {
        for (int i = 0; i < timeline.Round.Count; i++)
        {
            TimelineSlotUI slot;
            // Reused slots are moved to the last sibling position so the layout order follows
            // round order.
            if (EmptySlots.Count <= 0) { slot = timelineSlotTemplate.GenerateSlot(timelineSlotZone); }
            else
            {
                slot = EmptySlots.Dequeue();
                slot.MoveToLast();
                slot.Enable();
            }

            // Player turns show their unit's sprite. Other turns show the blind icon when the
            // timeline is confused or the unit cannot show in the timeline.
            Sprite newTurnIcon = (!timeline.Round[i].isPlayer && (timeline.IsConfused || !timeline.Round[i].turnUnit.CanTurnShowInTimeline)) ? blindTimelineIcon : timeline.Round[i].turnUnit.UnitTurnSprite;
            slot.SetTimelineInfo(i, newTurnIcon);
            OccupiedSlots.Add(slot);
        }

        // Keeps the pointer after every slot in sibling order.
        timelinePointer.SetAsLastSibling();
    }

    /// <summary>
    /// The indices must be sorted from high to low. From six slots, removing 4 then 1 takes those
    /// two, whereas 1 then 4 would take the original slot 5. Remaining slots are then renumbered
    /// and the selection is refreshed.
    /// </summary>
    public IEnumerator RemoveSlotsFromEndToStart(int[] sortedSlotIndexList)
    {
        timelinePointer.gameObject.SetActive(false);

        for (int i = 0; i < sortedSlotIndexList.Length; i++)
        {
            TimelineSlotUI slot = OccupiedSlots[sortedSlotIndexList[i]];
            OccupiedSlots.RemoveAt(sortedSlotIndexList[i]);
            slot.Disable();
            EmptySlots.Enqueue(slot);
        }

        for (int i = 0;i < OccupiedSlots.Count; i++)
        {
            OccupiedSlots[i].UpdateTimelineSlotID(i);
        }

        OnTrySelect();

        yield return null;
    }

    public IEnumerator UpdateReRolledSlots(int[] slotIndexList)
    {
        yield return null;
    }

    /// <summary>
    /// Appends slots only for round entries beyond the current count, one per frame, with the same
    /// icon rule as FillTimeline; the selection is not refreshed here.
    /// </summary>
    public IEnumerator UpdateAddedSlots()
    {
        timelinePointer.gameObject.SetActive(false);

        for (int i = OccupiedSlots.Count; i < timeline.Round.Count; i++)
        {
            TimelineSlotUI slot;
            if (EmptySlots.Count <= 0) { slot = timelineSlotTemplate.GenerateSlot(timelineSlotZone); }
            else
            {
                slot = EmptySlots.Dequeue();
                slot.MoveToLast();
                slot.Enable();
            }

            Sprite newTurnIcon = (!timeline.Round[i].isPlayer && (timeline.IsConfused || !timeline.Round[i].turnUnit.CanTurnShowInTimeline)) ? blindTimelineIcon : timeline.Round[i].turnUnit.UnitTurnSprite;
            slot.SetTimelineInfo(i, newTurnIcon);
            OccupiedSlots.Add(slot);

            yield return null;
        }
    }

    /// <summary>
    /// Refreshes icons only for indices present in both lists, one per frame, without adding or
    /// removing slots.
    /// </summary>
    public IEnumerator UpdateSprites()
    {
        for (int i = 0; i < timeline.Round.Count && i < OccupiedSlots.Count; i++)
        {
            TimelineSlotUI slot = OccupiedSlots[i];
            Sprite newTurnIcon = (!timeline.Round[i].isPlayer && (timeline.IsConfused || !timeline.Round[i].turnUnit.CanTurnShowInTimeline)) ? blindTimelineIcon : timeline.Round[i].turnUnit.UnitTurnSprite;
            slot.SetTimelineInfo(i, newTurnIcon);

            yield return null;
        }
    }

    /// <summary>
    /// Plays the sound, rebuilds from scratch and reselects, then holds the caller until the
    /// animation stops.
    /// </summary>
    public IEnumerator UpdateTimeline()
    {
        RuntimeManager.PlayOneShot(_timelineEvent, Vector3.zero);
        timelinePointer.gameObject.SetActive(false);
        ClearTimeline();
        FillTimeline();
        OnTrySelect();
        anim.Play();
        while (anim.isPlaying) { yield return null; }
    }

    /// <summary>
    /// timeline.CurrentTurn must be a valid index into OccupiedSlots. Only the pointer's x changes;
    /// y and z are kept.
    /// </summary>
    public IEnumerator UpdateTurnPointer()
    {
        float slotPositionX = OccupiedSlots[timeline.CurrentTurn].Position.x;
        Vector3 timelinePointerNewPosition = timelinePointer.position;
        timelinePointerNewPosition.x = slotPositionX;
        timelinePointer.position = timelinePointerNewPosition;
        timelinePointer.gameObject.SetActive(true);
        yield return null;
    }

    public override void UpdateCurrentSelection(int index) { CurrentSelectionIndex = index; }

    /// <summary>
    /// Reselects only while this panel is the active navigator, for example after slots are removed
    /// or rebuilt.
    /// </summary>
    public void OnTrySelect()
    {
        if (!IsNavigatorSelected) { return; }

        OnSelect(CurrentSelectionIndex);
    }
    protected override void PerformNavigatorSelection(PointerSelectableHandler previousNavigator, int index)
    {
        OnSelect(index);
    }
    protected override void PerformNavigatorDeselection()
    { }

    /// <summary>
    /// Clamps to the visible range, so index 7 with five slots selects slot 4.
    /// </summary>
    public override void OnSelect(int index)
    {
        index = Mathf.Clamp(index, 0, OccupiedSlots.Count - 1);
        OccupiedSlots[index].OnSlotSelect();
    }

    /// <summary>
    /// Wraps at both ends: left from slot 0 goes to the last slot, and right from the last slot
    /// goes to 0.
    /// </summary>
    public override void OnHorizontalMove(int direction)
    {
        int nextSelection = CurrentSelectionIndex + direction;

        if (nextSelection < 0) { nextSelection = OccupiedSlots.Count - 1; }
        else if (nextSelection >= OccupiedSlots.Count) { nextSelection = 0; }

        OnSelect(nextSelection);
    }
    /// <summary>
    /// Only a downward move does anything, handing control to DownConnection with the current
    /// index; upward input is ignored.
    /// </summary>
    public override void OnVerticalMove(int direction)
    {
        if (direction < 0) { CombatManager.Instance.ProcessImmediateAction(new OnSetNewNavigatorAction(DownConnection, CurrentSelectionIndex, false)); }
    }
    public override void OnSubmit()
    { }

    public override void OnAction1()
    {

    }

    public override void OnCancel()
    {

    }
}
