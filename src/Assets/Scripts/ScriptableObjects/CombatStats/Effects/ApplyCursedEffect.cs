/*
 * Applies Cursed to every target slot that holds a unit, without checking whether the unit is
 * alive. Each unit gets a new Cursed instance, and exitAmount counts the units whose
 * ApplyStatusEffect call returned true. The method returns true when at least one did.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "ApplyCursed_Effect",
    menuName = "ScriptableObjects/Data/Effects/ApplyCursed_Effect", order = 1)]
public class ApplyCursedEffect : EffectSO
{
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
      
        Cursed_StatusEffect se = null;
        stats.statusEffectDataBase.TryGetValue(StatusEffectType.Cursed, out StatusEffectInfoSO info);

        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                se = new Cursed_StatusEffect(0);
                se.SetEffectInformation(info);
                if (targets[i].Unit.ApplyStatusEffect(se, 0))
                    exitAmount += 1;
            }
        }

        return (exitAmount > 0);
    }
}
