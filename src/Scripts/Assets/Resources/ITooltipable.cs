/*
 * Pointer enter and exit target that gives a tooltip type, a source id and a slot id, with show
 * and hide callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface ITooltipable : IPointerEnterHandler, IPointerExitHandler
{
    TooltipType TooltipType { get; }
    int TooltipInfoFromID { get; }
    int TooltipSlotID { get; }
    void OnTooltipShow();
    void OnTooltipHide();
}
