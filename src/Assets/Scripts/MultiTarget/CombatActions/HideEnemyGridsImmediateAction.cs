/*
 * Immediate action asking the combat UI to hide the given enemy's grid.
 */
using UnityEngine;

public class HideEnemyGridsImmediateAction : IImmediateAction
{
    private int _enemyID;

    public HideEnemyGridsImmediateAction(int enemyID)
    {
        _enemyID = enemyID;
    }

    public void Execute(CombatStats stats)
    {
       stats.combatUI.TryHideEnemyGrid(_enemyID);
    }
}
