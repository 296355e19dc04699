/*
 * Queued action that tries to unbox the enemy with the given ID through CombatStats, finishing in
 * the same frame because it yields nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TryUnboxEnemyAction : CombatAction
{
    private int _unboxID;

    public TryUnboxEnemyAction(int unboxID)
    {
        _unboxID = unboxID;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        stats.TryUnboxEnemy(_unboxID);
        yield break;
    }
}
