/*
 * Holds a button flag and an index; Execute makes no change to the combat stats.
 */
using UnityEngine;

public class OnManaCostItemSelectedAction : IImmediateAction
{
    private bool _isButton;
    private int _index;

    public OnManaCostItemSelectedAction(bool isButton, int index)
    {
        _isButton = isButton;
        _index = index;
    }

    public void Execute(CombatStats stats)
    {

    }
}
