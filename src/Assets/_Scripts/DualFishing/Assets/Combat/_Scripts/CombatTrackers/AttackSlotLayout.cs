/*
 * Shows one ability in the attack list: its icon or its name, an optional timeline, and two
 * separate visual states. Selection swaps the fill sprite and mouse highlight swaps the panel
 * sprite. Pointer events set the highlight and trigger tooltip, targeting preview and hover sound.
 * Clicks, tooltips, targeting and sounds all go to CombatManager as immediate actions keyed by
 * AttackSlotID, which the owning list assigns once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AttackSlotLayout : MonoBehaviour, IClickable, IMouseSelectable, ITooltipable
{
    [Header("References")]
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private AttackTimelineLayout _attTimLayout;

    [Header("Attack UI")]
    [SerializeField] private Text _attackText;
    [SerializeField] private Image _attackImage;
    [SerializeField] private Image _attackPanelImage;
    [SerializeField] private Image _attackPanelFillImage;

    [Header("Panel Sprites")]
    [SerializeField] private Sprite _basicPanelSprite;
    [SerializeField] private Sprite _highlightedPanelSprite;
    [SerializeField] private Sprite _basicPanelFillprite;
    [SerializeField] private Sprite _selectedPanelFillprite;

    /// <summary>
    /// The index in the owning list, set by SetInnerInformation and sent with click, tooltip and
    /// targeting actions.
    /// </summary>
    public int AttackSlotID { get; private set; }
    public bool IsSelected { get; private set; }
    public bool IsHighlighted { get; private set; }


    /// <summary>
    /// An alias for IsHighlighted, so mouse hover and SetHighlight change the same flag and the
    /// same panel sprite.
    /// </summary>
    public bool MouseSelected { get { return IsHighlighted; } private set {  IsHighlighted = value; } }

    public TooltipType TooltipType { get { return global::TooltipType.InfoAttack; } }
    /// <summary>
    /// -1 here; the tooltip identifies the attack only by TooltipSlotID.
    /// </summary>
    public int TooltipInfoFromID { get { return -1; } }
    public int TooltipSlotID { get { return AttackSlotID; } }

    #region Setting Information

    public void SetInnerInformation(int slotID)
    {
        AttackSlotID = slotID;
    }

    /// <summary>
    /// Only one of image and text is enabled: the icon when a sprite is given, otherwise the name
    /// as text. Any timeline from an earlier call is hidden.
    /// </summary>
    public void SetAttackInformation(Sprite attackSprite, string attackName)
    {
        // Set Image
        _attackImage.enabled = attackSprite != null;
        _attackImage.sprite = attackSprite;

        // Set Text
        _attackText.enabled = attackSprite == null;
        _attackText.text = attackName;

        // Hide Timeline
        _attTimLayout.HideInformation();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// The same icon-or-name rule as the overload without a timeline, but it also fills the
    /// timeline with timelineSlots.
    /// </summary>
    public void SetAttackInformation(Sprite attackSprite, string attackName, List<int> timelineSlots)
    {
        // Set Image
        _attackImage.enabled = attackSprite != null;
        _attackImage.sprite = attackSprite;

        // Set Text
        _attackText.enabled = attackSprite == null;
        _attackText.text = attackName;

        // Set Timeline
        _attTimLayout.SetInformation(timelineSlots);

        gameObject.SetActive(true);
    }

    public void HideInformation()
    {
        gameObject.SetActive(false);

        _attTimLayout.HideInformation();
    }

    #endregion


    #region Setting Visual State

    public void SetSelection(bool selected)
    {
        IsSelected = selected;

        SetSelectionState();
    }

    public void SetHighlight(bool highlighted)
    {
        IsHighlighted = highlighted;

        SetSelectionState();
    }

    /// <summary>
    /// The two flags are independent, so a slot can look selected and highlighted at the same time.
    /// </summary>
    private void SetSelectionState()
    {
        // Set Fill Image Sprite
        _attackPanelFillImage.sprite = (IsSelected) ? _selectedPanelFillprite : _basicPanelFillprite;

        // Set Panel Image Sprite
        _attackPanelImage.sprite = (IsHighlighted) ? _highlightedPanelSprite : _basicPanelSprite;
    }

    /// <summary>
    /// Clears the hover highlight only; it sends no tooltip or targeting hide actions.
    /// </summary>
    public void ResetMouseSelection()
    {
        MouseSelected = false;

        SetSelectionState();
    }

    #endregion

    #region Interface Actions

    public void OnSlotClicked()
    {
        // Attack Slot was clicked
        CombatManager.Instance.ProcessImmediateAction(new OnAttackSlotClickedImmediateAction(AttackSlotID));
    }

    public void OnTooltipShow()
    {
        // The slot's own rect is passed for both rect arguments.
        CombatManager.Instance.ProcessImmediateAction(new ShowTooltipImmediateAction
                                                        (TooltipType,
                                                        TooltipInfoFromID,
                                                        TooltipSlotID,
                                                        _rectTransform,
                                                        _rectTransform));

    }

    public void OnTooltipHide()
    {
        CombatManager.Instance.ProcessImmediateAction(new HideTooltipImmediateAction());
    }

    public void OnTargetShow()
    {
        CombatManager.Instance.ProcessImmediateAction(new ShowTargetingImmediateAction(AttackSlotID, false));
    }

    public void OnTargetHide()
    {
        CombatManager.Instance.ProcessImmediateAction(new HideTargetingImmediateAction());
    }

    public void OnHoverSound()
    {
        CombatManager.Instance.ProcessImmediateAction(new PlayUIHoverSoundImmediateAction());
    }

    #region PointerEvent Interfaces

    /// <summary>
    /// Entering turns on the highlight and then asks for the tooltip, the targeting preview for
    /// this slot and a hover sound. Exiting undoes the first three and plays no sound.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        MouseSelected = true;

        SetSelectionState();

        OnTooltipShow();
        OnTargetShow();

        OnHoverSound();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MouseSelected = false;

        SetSelectionState();

        OnTooltipHide();
        OnTargetHide();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnSlotClicked();
    }

    #endregion

    #endregion
}
