/*
 * Applies Linked of amount entryVariable to each target slot that holds a unit, creating one
 * instance per unit. exitAmount sums entryVariable for every accepted application, so 1 on three
 * accepting units yields 3. A non-positive amount returns false before any target is touched.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "ApplyLinked_Effect", 
    menuName = "ScriptableObjects/Data/Effects/ApplyLinked_Effect", order = 1)]
public class ApplyLinkedEffect : EffectSO
{
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        if (entryVariable <= 0)
            return false;

        Linked_StatusEffect se = null;
        stats.statusEffectDataBase.TryGetValue(StatusEffectType.Linked, out StatusEffectInfoSO info);

        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                se = new Linked_StatusEffect(entryVariable, 0);
                se.SetEffectInformation(info);
                if (targets[i].Unit.ApplyStatusEffect(se, entryVariable))
                    exitAmount += entryVariable;
            }
        }

        return (exitAmount > 0);
    }
}
