/*
 * One enemy turn slot on the combat timeline. Hovering sets the mouse selection and sends tooltip,
 * targeting and hover-sound actions to the CombatManager. Leaving undoes everything but the sound,
 * and a click sends the slot's ID as a clicked action. A separate hand selection also drives the
 * highlight. The slot ID is the slot's index in the timeline, so it is renumbered when slots
 * shift.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class TimelineSlotLayout : MonoBehaviour, IClickable, IMouseSelectable, ITooltipable
{
    [Header("References")]
    [SerializeField] private RectTransform _slotRect = null;
    [SerializeField] private GameObject _slotSelector = null;
    [SerializeField] private Image _enemyIcon = null;

    public int TimelineSlotID { get; set; }
    /// <summary>
    /// The timeline zone reads the player slot's position and width to place its turn pointer.
    /// </summary>
    public float SlotXPosition => _slotRect.anchoredPosition.x;
    public float SlotWidth => _slotRect.sizeDelta.x;
    public bool MouseSelected { get; private set; } = false;
    public bool HandSelected { get; private set; } = false;
    public TooltipType TooltipType => TooltipType.Timeline;
    public int TooltipInfoFromID => -1;
    public int TooltipSlotID => TimelineSlotID;

    public void SetInformation(int slotID, Sprite enemy)
    {
        TimelineSlotID = slotID;
        _enemyIcon.sprite = enemy;
    }

    public void UpdateSlotID(int slotID)
    {
        TimelineSlotID = slotID;
    }

    public void SetActivation(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void MoveToLast()
    {
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Sets the scale instantly, unlike GenerateTweenScale, which animates to the same full or zero
    /// scale over the given time.
    /// </summary>
    public void SetSlotScale(bool grown)
    {
        Vector3 transformSize = grown ? Vector3.one : Vector3.zero;
        _slotRect.localScale = transformSize;
    }

    public void GenerateTweenScale(bool grow, float tweenTime)
    {
        var endSize = grow ? Vector3.one : Vector3.zero;
        _slotRect.DOScale(endSize, tweenTime);
    }

    public void OnSlotClicked()
    {
        CombatManager.Instance.ProcessImmediateAction(new OnTimelineSlotClickedImmediateAction(TimelineSlotID));
    }

    public void ResetMouseSelection()
    {
        MouseSelected = false;
        UpdateSlotSelection();
    }

    public void HandSelectSlot()
    {
        HandSelected = true;
        UpdateSlotSelection();
    }

    public void HandDeselectSlot()
    {
        HandSelected = false;
        UpdateSlotSelection();
    }

    /// <summary>
    /// The highlight stays on while either selection holds, so clearing the mouse selection does
    /// not hide a hand-selected slot.
    /// </summary>
    private void UpdateSlotSelection()
    {
        _slotSelector.SetActive(MouseSelected || HandSelected);
    }

    public void OnTooltipShow()
    {
        // The slot's own rect is passed for both rect arguments of the tooltip action.
        CombatManager.Instance.ProcessImmediateAction(new ShowTooltipImmediateAction
        (this.TooltipType, this.TooltipInfoFromID, this.TooltipSlotID, _slotRect, _slotRect));
    }

    public void OnTooltipHide()
    {
        CombatManager.Instance.ProcessImmediateAction(new HideTooltipImmediateAction());
    }

    public void OnTargetShow()
    {
        CombatManager.Instance.ProcessImmediateAction(new ShowTargetingImmediateAction(TimelineSlotID, true));
    }

    public void OnTargetHide()
    {
        CombatManager.Instance.ProcessImmediateAction(new HideTargetingImmediateAction());
    }

    public void OnHoverSound()
    {
        CombatManager.Instance.ProcessImmediateAction(new PlayUIHoverSoundImmediateAction());
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        MouseSelected = true; 
        UpdateSlotSelection();
        OnTooltipShow(); 
        OnTargetShow();
        OnHoverSound();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MouseSelected = false;
        UpdateSlotSelection();
        OnTooltipHide(); 
        OnTargetHide();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnSlotClicked();
    }
}
