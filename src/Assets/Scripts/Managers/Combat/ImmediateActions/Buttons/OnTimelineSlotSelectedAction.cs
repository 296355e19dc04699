/*
 * Reacts to selecting a timeline slot by playing the selection sound. For a visible enemy turn, it
 * also works out which slots each effect of that turn's ability would target from the caster's
 * slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnTimelineSlotSelectedAction : IImmediateAction
{
    private int _timelineID;

    public OnTimelineSlotSelectedAction(int timelineID)
    {
        _timelineID = timelineID;
    }

    public void Execute(CombatStats stats)
    {
        stats.audioController.PlayOneshotSound(stats.audioController.slotSelectCombat);

        // The sound plays before this check, so it is heard even for player turns, hidden turns or
        // a confused timeline.
        if (stats.timeline.IsConfused || !stats.timeline.Round[_timelineID].turnUnit.CanTurnShowInTimeline || stats.timeline.Round[_timelineID].isPlayer)
        {
            return;
        }

        int casterSlotID = stats.timeline.Round[_timelineID].turnUnit.SlotID;

        int casterID = stats.timeline.Round[_timelineID].turnUnit.ID;
        EnemyCombat enemy = stats.TryGetEnemyOnField(casterID);
        if(enemy == null)
        {
            Debug.Log("This should not be happening");
        }
        // The ability is taken from the turn's abilitySlot in the enemy's ability list, so that
        // index must be in range.
        EffectInfo[] effects = enemy.Abilities[stats.timeline.Round[_timelineID].abilitySlot].ability.effects;

        List<EffectTargetInfo> effectTargets = new List<EffectTargetInfo>();

        // Effects with no targets object, or whose targeting finds no slot, are skipped, so
        // effectTargets can hold fewer entries than effects.
        for (int i = 0; i < effects.Length; i++)
        {
            if (effects[i].targets == null)
            {
                continue;
            }

            TargetSlotInfo[] targets = effects[i].targets.GetTargets(stats.combatSlots, casterSlotID, false);
            if (targets.Length == 0)
            {
                continue;
            }
            effectTargets.Add(new EffectTargetInfo(targets, null));
        }


        for(int i = 0; i < effectTargets.Count; i++)
        {
            foreach(TargetSlotInfo currentTarget in effectTargets[i].targets)
            {
            }
        }
    }
}
