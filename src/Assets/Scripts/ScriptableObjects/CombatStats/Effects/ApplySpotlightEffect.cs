/*
 * Applies Spotlight to one unit-holding target. It uses the first such slot when _applyToFirstUnit
 * is true and a random one from all of them otherwise. No amount is used, and exitAmount is 1 when
 * the unit accepts the effect and 0 otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(
    fileName = "ApplySpotlight_SE_Effect", 
    menuName = "ScriptableObjects/Data/Effects/ApplySpotlight_Effect", order = 1)]
public class ApplySpotlightEffect : EffectSO
{
    [SerializeField] private bool _applyToFirstUnit = true;
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        List<TargetSlotInfo> gatheredTargets = new List<TargetSlotInfo>();
        foreach (TargetSlotInfo targetSlotInfo in targets)
        {
            if(targetSlotInfo.HasUnit)
            {
                gatheredTargets.Add(targetSlotInfo);

                // Stopping here leaves exactly one entry, so the random pick below always returns
                // index 0.
                if(_applyToFirstUnit)
                    break;
            }
        }
        // With no unit among the targets there is nothing to spotlight, so the method fails.
        if (gatheredTargets.Count <= 0)
            return false;

        int randomIndex = Random.Range(0, gatheredTargets.Count);
        TargetSlotInfo chosenTarget =  gatheredTargets[randomIndex];

        
        Spotlight_StatusEffect se = new Spotlight_StatusEffect();
        stats.statusEffectDataBase.TryGetValue(StatusEffectType.Spotlight, out StatusEffectInfoSO info);
        se.SetEffectInformation(info);

        if (chosenTarget.Unit.ApplyStatusEffect(se, 0))
            exitAmount += 1;

        return (exitAmount > 0);
    }
}
