/*
 * Applies Ruptured of amount entryVariable to each unit-holding target that passes its own
 * independent percentage roll. exitAmount adds entryVariable per accepted application, and a
 * non-positive amount returns false before any roll.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "ApplyRuptured_Perc_new_Effect", 
    menuName = "ScriptableObjects/Data/Effects/ApplyRuptured by percentage", order = 1)]
public class ApplyRupturedByPercentageEffect : EffectSO
{
    /// <summary>
    /// Chance per target, from 0 to 100.
    /// </summary>
    [SerializeField, Range(0, 100)] private int _percentage = 100;
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        if (entryVariable <= 0)
            return false;

        Ruptured_StatusEffect se = null;
        stats.statusEffectDataBase.TryGetValue(StatusEffectType.Ruptured, out StatusEffectInfoSO info);

        for (int i = 0; i < targets.Length; i++)
        {
            // Random.Range with int arguments excludes its upper bound and yields 0 to 99. So 100
            // always passes, 0 never does, and 25 passes for rolls 0 to 24.
            if (targets[i].HasUnit && Random.Range(0, 100) < _percentage)
            {
                se = new Ruptured_StatusEffect(entryVariable, 0);
                se.SetEffectInformation(info);
                if (targets[i].Unit.ApplyStatusEffect(se, entryVariable))
                    exitAmount += entryVariable;
            }
        }

        return (exitAmount > 0);
    }
}
