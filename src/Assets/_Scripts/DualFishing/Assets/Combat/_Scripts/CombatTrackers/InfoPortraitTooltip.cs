/*
 * Opens the portrait tooltip when the pointer enters the portrait and hides it when the pointer
 * leaves. Both requests go to CombatManager as immediate actions.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InfoPortraitTooltip : MonoBehaviour, ITooltipable
{
    [Header("References")]
    [SerializeField] private RectTransform _portraitRect;

    public TooltipType TooltipType { get { return TooltipType.InfoPortrait; } }
    /// <summary>
    /// Both IDs are -1; the tooltip is identified by its InfoPortrait type alone.
    /// </summary>
    public int TooltipInfoFromID { get { return -1; } }
    public int TooltipSlotID { get { return -1; } }


    #region Tooltip Interface

    public void OnTooltipShow()
    {
        // The portrait rect is passed for both rect arguments.
        CombatManager.Instance.ProcessImmediateAction(new ShowTooltipImmediateAction
                                                        (TooltipType,
                                                        TooltipInfoFromID,
                                                        TooltipSlotID,
                                                        _portraitRect,
                                                        _portraitRect));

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
