/*
 * Starts combat. It triggers the UI's start, starts each living character and every enemy, posts a
 * big-enemy notification when any enemy spans more than one slot, and then waits one second.
 */
using Tools;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CombatStartAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        stats.combatUI.TriggerStartCombat();

        foreach (CharacterCombat character in stats.CharactersOnField.Values)
        {
            if (character.IsAlive) 
            {
                character.StartCombat();
            }
        }

        bool hasBigEnemies = false;
        foreach (EnemyCombat enemy in stats.EnemiesOnField.Values)
        {
            // The OR accumulates across the loop, so a single enemy of size 2 or more is enough to
            // set the flag.
            hasBigEnemies |= enemy.Size > 1;
            enemy.StartCombat();
        }

        if (hasBigEnemies)
            CombatManager.Instance.PostNotification(TriggerCalls.OnMiscCombatStartWithBigEnemies.ToString(), null);

        yield return new WaitForSeconds(1);
    }
}
