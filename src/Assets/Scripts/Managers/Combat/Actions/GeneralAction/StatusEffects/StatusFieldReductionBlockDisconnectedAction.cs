/*
 * Removes a status effect reduction block source from the combat stats and shows no UI feedback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatusFieldReductionBlockDisconnectedAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        stats.RemoveStatusEffectReductionBlockedSource();

        
        yield break;
    }
}
