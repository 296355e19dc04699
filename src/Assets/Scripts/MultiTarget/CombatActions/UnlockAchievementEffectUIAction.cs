/*
 * Queued action that unlocks the given achievement through CombatStats and completes at once, so
 * the queue decides when the unlock happens among other actions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnlockAchievementEffectUIAction : CombatAction
{
    private UnlockableID _unlockID;

    public UnlockAchievementEffectUIAction(UnlockableID unlockID)
    {
        _unlockID = unlockID;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        stats.UnlockAchievement(_unlockID);
        yield break;
    }
}
