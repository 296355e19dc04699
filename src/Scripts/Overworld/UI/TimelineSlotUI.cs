// One turn slot of the combat timeline (TimelineUI): the turn's icon, selectable by the navigator and the pointer.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TimelineSlotUI : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerClickHandler
{
    [Header("References")]
    [SerializeField] private Selectable _selectable;
    [SerializeField] private Image _turnIcon;
    [SerializeField] private GameObject _slotSelector;

    /// <summary>
    /// Sent with every combat action this slot raises. UpdateTimelineSlotID changes it and leaves
    /// the icon as it was.
    /// </summary>
    public int TimelineSlotID { get; private set; }
    public Vector3 Position => transform.position;

    #region Layout
    public void SetTimelineInfo(int slotID, Sprite turnIcon)
    {
        TimelineSlotID = slotID;
        _turnIcon.sprite = turnIcon;
    }

    public void UpdateTimelineSlotID(int slotID)
    {
        TimelineSlotID = slotID;
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The selector is cleared before the object is deactivated, so a slot enabled again later
    /// comes back unmarked.
    /// </summary>
    public void Disable()
    {
        SetSelector(false);
        gameObject.SetActive(false);
    }

    public void MoveToLast()
    {
        transform.SetAsLastSibling();
    }

    private void SetSelector(bool selected)
    {
        if (_slotSelector != null) { _slotSelector.SetActive(selected); }
    }
    #endregion

    #region Selection
    /// <summary>
    /// Selecting through the Selectable has the EventSystem send OnSelect to the selected object,
    /// so feedback and combat actions follow the same path as navigator selection.
    /// </summary>
    public void OnSlotSelect()
    {
        _selectable.Select();
    }

    public void OnSelect(BaseEventData eventData)
    {
        SetSelector(true);
        // GetComponentInParent returns null when no TimelineUI is above this slot. In that case,
        // only the combat manager is told.
        GetComponentInParent<TimelineUI>()?.UpdateCurrentSelection(TimelineSlotID);
        CombatManager.Instance.ProcessImmediateAction(new OnTimelineSlotSelectedAction(TimelineSlotID));
    }

    public void OnDeselect(BaseEventData eventData)
    {
        SetSelector(false);
        CombatManager.Instance.ProcessImmediateAction(new OnTimelineSlotDeselectedAction(TimelineSlotID));
    }

    /// <summary>
    /// A click only posts the clicked action with the slot's ID; it does not change the selector.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        CombatManager.Instance.ProcessImmediateAction(new OnTimelineSlotClickedImmediateAction(TimelineSlotID));
    }
    #endregion
}
