/*
 * Shows one icon, with optional text, in a combat info list and opens or closes a tooltip on
 * hover. The tooltip is described by three values: a tooltip type, an info-from ID and a slot ID.
 * The owning list sets the list type, tooltip type and slot ID once through SetInnerInformation.
 * Later SetInformation calls update the info-from ID and sprite, and one overload also replaces
 * the slot ID.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CombatInfoIconLayout : MonoBehaviour, ITooltipable
{
    [Header("References")]
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private Image _iconImage;
    [SerializeField] private TMP_Text _iconText;

    public InfoListType ListType { get; private set; }
    public TooltipType TooltipType { get; private set; }
    public int TooltipInfoFromID { get; private set; }
    public int TooltipSlotID { get; private set; }


    #region Setting Information

    /// <summary>
    /// Called once, when the owning list creates this icon; the slot ID is the icon's index in that
    /// list.
    /// </summary>
    public void SetInnerInformation(int slotID, InfoListType type, TooltipType tooltipType)
    {
        TooltipSlotID = slotID;
        ListType = type;
        TooltipType = tooltipType;
    }

    public void SetInformation(int infoFromID, Sprite sprite, string text, bool showText)
    {
        TooltipInfoFromID = infoFromID;

        _iconImage.sprite = sprite;
        _iconImage.enabled = true;

        // The text is optional. When showText is false, or there is no text component, the text
        // keeps whatever content and visibility it had before.
        if (showText && _iconText != null)
        {
            _iconText.text = text;
            _iconText.enabled = true;
        }
    }

    /// <summary>
    /// This overload also replaces the slot ID assigned at creation with slotID.
    /// </summary>
    public void SetInformation(int infoFromID, int slotID, Sprite sprite, string text, bool showText)
    {
        TooltipInfoFromID = infoFromID;
        TooltipSlotID = slotID;

        _iconImage.sprite = sprite;
        _iconImage.enabled = true;

        if (showText && _iconText != null) 
        {
            _iconText.text = text;
            _iconText.enabled = true;
        }
    }

    /// <summary>
    /// Hides the image and the text but keeps the object active; SetActivation is what removes it.
    /// </summary>
    public void HideInformation()
    {
        _iconImage.enabled = false;
        if(_iconText != null)
            _iconText.enabled = false;
    }

    public void SetActivation(bool enable)
    {
        gameObject.SetActive(enable);
    }

    #endregion

    #region Tooltip Interface
    public void OnTooltipShow()
    {
        // The icon's own rect is passed for both rect arguments.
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

    #region PointerEvent Interfaces

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnTooltipShow();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnTooltipHide();
    }

    #endregion

    #endregion
}
