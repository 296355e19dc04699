/*
 * Gives Divine Protection of amount entryVariable to every target slot holding a unit, with no
 * alive or health filter. A non-positive amount returns false at once. Otherwise each unit gets
 * its own instance, and exitAmount counts the units that accepted it, one per unit regardless of
 * entryVariable.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "ApplyDivineProtection_Effect",
    menuName = "ScriptableObjects/Data/Effects/Apply Divine Protection", order = 1)]
public class ApplyDivineProtectionEffect : EffectSO
{
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        if (entryVariable <= 0)
            return false;

        DivineProtection_StatusEffect se = null;
        stats.statusEffectDataBase.TryGetValue(StatusEffectType.DivineProtection, out StatusEffectInfoSO info);

        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                se = new DivineProtection_StatusEffect(entryVariable, 0);
                se.SetEffectInformation(info);
                if (targets[i].Unit.ApplyStatusEffect(se, entryVariable))
                    exitAmount += 1;
            }
        }

        return (exitAmount > 0);
    }
}
