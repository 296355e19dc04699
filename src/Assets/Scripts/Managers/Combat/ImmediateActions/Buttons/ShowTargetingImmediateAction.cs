/*
 * Shows targeting for a slot. A request from the timeline takes the timeline route and any other
 * takes the attack route; both get the combat slots to resolve targets.
 */
using UnityEngine;

public class ShowTargetingImmediateAction : IImmediateAction
{
    private int _slotID;
    private bool _comesFromTimeline;
    public ShowTargetingImmediateAction(int slotID, bool comesFromTimeline)
    {
        _slotID = slotID;
        _comesFromTimeline = comesFromTimeline;
    }

    public void Execute(CombatStats stats)
    {
        if (_comesFromTimeline)
        {
            stats.combatUI.TryShowTargetingFromTimeline(_slotID, stats.combatSlots);
        }
        else
        {
            stats.combatUI.TryShowTargetingFromAttack(_slotID, stats.combatSlots);
        }
    }
}
