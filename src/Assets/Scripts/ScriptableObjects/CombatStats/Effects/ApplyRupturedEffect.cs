/*
 * Applies Ruptured of amount entryVariable either to every unit-holding target or, when
 * _justOneTarget is set, to a single one picked at random among them. Both branches build a new
 * instance for each application and add entryVariable to exitAmount when the unit accepts it. A
 * non-positive amount returns false before either branch runs.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(
    fileName = "ApplyRuptured_SE_Effect", 
    menuName = "ScriptableObjects/Data/Effects/ApplyRuptured_SE_Effect", order = 1)]
public class ApplyRupturedEffect : EffectSO
{
    [SerializeField] private bool _justOneTarget;
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        if (entryVariable <= 0)
            return false;

        Ruptured_StatusEffect se = null;
        stats.statusEffectDataBase.TryGetValue(StatusEffectType.Ruptured, out StatusEffectInfoSO info);
        if(_justOneTarget)
        {
            // Copies the targets so empty slots can be dropped without altering the caller's
            // array.
            List<TargetSlotInfo> chosenTargets = new List<TargetSlotInfo>(targets);
            // Walks backward so each RemoveAt only shifts entries that have already been visited.
            for (int i = chosenTargets.Count - 1; i >= 0; i--)
            {
                if (!chosenTargets[i].HasUnit)
                    chosenTargets.RemoveAt(i);
            }

            if(chosenTargets.Count > 0)
            {
                // The upper bound is exclusive, so with three unit-holding slots the index is 0, 1
                // or 2.
                int randomIndex = Random.Range(0, chosenTargets.Count);
                se = new Ruptured_StatusEffect(entryVariable, 0);
                se.SetEffectInformation(info);
                if (chosenTargets[randomIndex].Unit.ApplyStatusEffect(se, entryVariable))
                    exitAmount += entryVariable;
            }
        }
        else
        {
            for (int i = 0; i < targets.Length; i++)
            {
                if (targets[i].HasUnit)
                {
                    se = new Ruptured_StatusEffect(entryVariable, 0);
                    se.SetEffectInformation(info);
                    if (targets[i].Unit.ApplyStatusEffect(se, entryVariable))
                        exitAmount += entryVariable;
                }
            }
        }

        

        return (exitAmount > 0);
    }
}
