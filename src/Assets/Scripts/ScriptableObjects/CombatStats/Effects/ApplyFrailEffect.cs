/*
 * Applies Frail of amount entryVariable to each target slot holding a unit. Rather than counting
 * units, exitAmount grows by entryVariable for each unit that accepted the effect, so an amount of
 * 3 on two units gives 6. A non-positive amount returns false without touching any target.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "new_EffectData", 
    menuName = "ScriptableObjects/Data/Effects/ApplyFrail_SE_Effect", order = 1)]
public class ApplyFrailEffect : EffectSO
{
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        if (entryVariable <= 0)
            return false;

        Frail_StatusEffect se = null;
        stats.statusEffectDataBase.TryGetValue(StatusEffectType.Frail, out StatusEffectInfoSO info);

        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                se = new Frail_StatusEffect(entryVariable, 0);
                se.SetEffectInformation(info);
                if (targets[i].Unit.ApplyStatusEffect(se, entryVariable))
                    exitAmount += entryVariable;
            }
        }

        return (exitAmount > 0);
    }
}
