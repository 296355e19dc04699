/*
 * Increases status effects by entryVariable on each targeted slot and on the unit in it.
 * _increasePositives is passed to both calls, and their returned counts are summed.
 */
using UnityEngine;

/// <summary>
/// Increase all status effects on the target slot and unit.
/// </summary>
[CreateAssetMenu(fileName = "IncreaseSE_Effect", menuName = "ScriptableObjects/Data/Effects/Increase Status Effects", order = 1)]
public class IncreaseStatusEffectsEffect : EffectSO
{
    [SerializeField] private bool _increasePositives;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        // Zero or negative amounts fail before anything is touched.
        if(entryVariable <= 0)
        {
            return false;
        }

        for(int i=0; i<targets.Length; i++)
        {
            // The slot is processed even when empty, so slot effects can count without a unit.
            exitAmount += stats.combatSlots.IncreaseStatusEffects(targets[i].SlotID, targets[i].IsTargetCharacterSlot, entryVariable, _increasePositives);
            if(targets[i].HasUnit)
            {
                exitAmount += targets[i].Unit.IncreaseStatusEffects(entryVariable, _increasePositives);
            }
        }

        return exitAmount > 0;
    }
}
