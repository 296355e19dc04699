/*
 * Immediate action asking the combat UI to show the given enemy's grid.
 */
using UnityEngine;

public class ShowEnemyGridsImmediateAction : IImmediateAction
{
    private int _enemyID;

    public ShowEnemyGridsImmediateAction(int enemyID)
    {
        _enemyID = enemyID;
    }

    public void Execute(CombatStats stats)
    {
        stats.combatUI.TryShowEnemyGrid(_enemyID);
    }
}
