/*
 * Applies Focused to each target slot that holds a unit, alive or not, creating a separate
 * instance per unit and passing 0 as the amount. exitAmount counts the units whose
 * ApplyStatusEffect returned true, and the method reports success when that count is above zero.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "ApplyFocused_Effect", 
    menuName = "ScriptableObjects/Data/Effects/Apply Focused", order = 1)]
public class ApplyFocusedEffect : EffectSO
{
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        
        Focused_StatusEffect se = null;
        stats.statusEffectDataBase.TryGetValue(StatusEffectType.Focused, out StatusEffectInfoSO info);

        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                se = new Focused_StatusEffect(0);
                se.SetEffectInformation(info);
                if (targets[i].Unit.ApplyStatusEffect(se, 0))
                    exitAmount += 1;
            }
        }

        return (exitAmount > 0);
    }
}
