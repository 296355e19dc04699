/*
 * Immediate action that asks the combat UI to hide the grid of the character with the given ID, if
 * it can.
 */
using UnityEngine;

public class HideCharacterGridImmediateAction : IImmediateAction
{
    private int _characterID;

    public HideCharacterGridImmediateAction(int characterID)
    {
        _characterID = characterID;
    }

    public void Execute(CombatStats stats)
    {
        stats.combatUI.TryHideCharacterGrid(_characterID);
    }
}
