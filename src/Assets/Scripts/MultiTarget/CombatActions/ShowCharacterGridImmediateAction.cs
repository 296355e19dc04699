/*
 * Immediate action that asks the combat UI to show the grid of the character with the given ID, if
 * it can.
 */
using UnityEngine;

public class ShowCharacterGridImmediateAction : IImmediateAction
{
    private int _characterID;

    public ShowCharacterGridImmediateAction(int characterID)
    {
        _characterID = characterID;
    }

    public void Execute(CombatStats stats)
    {
        stats.combatUI.TryShowCharacterGrid(_characterID);
    }
}
