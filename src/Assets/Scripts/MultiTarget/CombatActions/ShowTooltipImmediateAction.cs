/*
 * Passes the tooltip type, the ID its information comes from, a tooltip slot ID, and the item's
 * Transform and RectTransform to the combat UI. The tooltip is shown at once rather than waiting
 * in the action queue.
 */
using UnityEngine;

public class ShowTooltipImmediateAction : IImmediateAction
{
    TooltipType _type;
    private int _infoFromID;
    private int _tooltipSlotID;

    Transform _item;
    RectTransform _rectItem;
    public ShowTooltipImmediateAction(TooltipType type, int infoFromID, int tooltipSlotID ,Transform item, RectTransform rectItem)
    {
        _type = type;
        _infoFromID = infoFromID;
        _tooltipSlotID = tooltipSlotID;

        _item = item;
        _rectItem = rectItem;
    }

    public void Execute(CombatStats stats)
    {
        stats.combatUI.ShowTooltip(_type, _infoFromID, _tooltipSlotID, _item, _rectItem);
    }
}
