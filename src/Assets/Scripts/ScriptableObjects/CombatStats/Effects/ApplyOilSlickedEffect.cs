/*
 * Applies Oil Slicked of amount entryVariable to each target slot that holds a unit, alive or not.
 * Each unit gets its own instance, and exitAmount adds entryVariable per accepted application, so
 * 2 on two units gives 4. The method returns false at once for a non-positive amount.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "ApplyOilSlicked_SE_Effect", 
    menuName = "ScriptableObjects/Data/Effects/Apply Oil Slicked", order = 1)]
public class ApplyOilSlickedEffect : EffectSO
{
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        if (entryVariable <= 0)
            return false;

        OilSlicked_StatusEffect se = null;
        stats.statusEffectDataBase.TryGetValue(StatusEffectType.OilSlicked, out StatusEffectInfoSO info);

        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                se = new OilSlicked_StatusEffect(entryVariable, 0);
                se.SetEffectInformation(info);
                if (targets[i].Unit.ApplyStatusEffect(se, entryVariable))
                    exitAmount += entryVariable;
            }
        }

        return (exitAmount > 0);
    }
}
