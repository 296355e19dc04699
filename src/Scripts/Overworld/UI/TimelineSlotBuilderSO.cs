// Builds the turn slots of the combat timeline from a prefab.
using UnityEngine;

[CreateAssetMenu(fileName = "new_TimelineSlotBuilder", menuName = "ScriptableObjects/UI/TimelineSlotBuilder", order = 1)]
public class TimelineSlotBuilderSO : ScriptableObject
{
    [SerializeField] private TimelineSlotUI _timelineSlotPrefab;

    public TimelineSlotUI GenerateSlot(Transform parent)
    {
        TimelineSlotUI slot = Instantiate(_timelineSlotPrefab, parent);
        slot.MoveToLast();
        slot.Enable();
        return slot;
    }
}
