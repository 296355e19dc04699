/*
 * Immediate action that holds a selection flag; its Execute leaves the combat state unchanged.
 */
using UnityEngine;

public class ManaCostSelectorSelectionAction : IImmediateAction
{
    private bool _isSelected;

    public ManaCostSelectorSelectionAction(bool isSelected)
    {
        _isSelected = isSelected;
    }

    public void Execute(CombatStats stats)
    {

    }
}
