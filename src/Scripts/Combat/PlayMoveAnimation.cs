/*
 * Plays an ability's attack visuals. When targetting is given, target slots are resolved at
 * execution time from the caster's current slot and side, so a caster that has moved since queuing
 * is aimed from its new slot. The UI animation coroutine is then yielded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayAbilityAnimationAction : CombatAction
{
    BaseCombatTargettingSO _targetting;
    AttackVisualsSO _visuals;
    public IUnit _caster;

    public PlayAbilityAnimationAction(AttackVisualsSO visuals,
        BaseCombatTargettingSO targetting, IUnit caster)
    {
        _visuals = visuals;
        _targetting = targetting;
        _caster = caster;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        TargetSlotInfo[] targetSlots = null;
        // Without targetting, the UI receives null targets and areTargetSlots stays true.
        bool areTargetSlots = true;
        if(_targetting != null)
        {
            targetSlots = _targetting.GetTargets(stats.combatSlots, 
                _caster.SlotID, _caster.IsUnitCharacter);
            areTargetSlots = _targetting.AreTargetSlots;
        } 

        yield return stats.combatUI.PlayAbilityAnimation(_visuals, 
            targetSlots, areTargetSlots);
    }
}
