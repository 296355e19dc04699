/*
 * Holds a mana bar ID and a slot ID; Execute makes no change to the combat stats.
 */
using UnityEngine;

public class OnManaBarItemSelectedAction : IImmediateAction
{
    private int _manaBarID;
    private int _slotID;

    public OnManaBarItemSelectedAction(int manaBarID, int slotID)
    {
        _manaBarID = manaBarID;
        _slotID = slotID;
    }

    public void Execute(CombatStats stats)
    {

    }
}
