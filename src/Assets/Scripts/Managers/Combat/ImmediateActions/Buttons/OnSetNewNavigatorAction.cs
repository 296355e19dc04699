/*
 * Holds a pointer navigator, an index and a skip-selection flag that defaults to false; Execute
 * makes no change to the combat stats.
 */
using UnityEngine;

public class OnSetNewNavigatorAction : IImmediateAction
{
    private PointerSelectableHandler _newNavigator;
    private int _useIndex;
    private bool _skipSelection;

    public OnSetNewNavigatorAction(PointerSelectableHandler newNavigator, int useIndex, bool skipSelection = false)
    {
        _newNavigator = newNavigator;
        _useIndex = useIndex;
        _skipSelection = skipSelection;
    }

    public void Execute(CombatStats stats)
    {
    }
}
