/*
 * Sets the OnFire slot status on each target slot, whether or not a unit stands in it, using
 * SlotID and IsTargetCharacterSlot to address the slot through stats.combatSlots. exitAmount adds
 * entryVariable for each slot that accepted the effect, so an amount of 2 landing on three slots
 * yields 6.
 */
using UnityEngine;


[CreateAssetMenu(
    fileName = "ApplyFire_SlotEffect", 
    menuName = "ScriptableObjects/Data/Effects/ApplyFire_SlotEffect", order = 1)]
public class ApplyFireSlotEffect : EffectSO
{
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        if (entryVariable <= 0)
            return false;

        OnFire_SlotStatusEffect se = null;
        stats.slotStatusEffectDataBase.TryGetValue(SlotStatusEffectType.OnFire, out SlotStatusEffectInfoSO info);

        for (int i = 0; i < targets.Length; i++)
        {
            se = new OnFire_SlotStatusEffect(targets[i].SlotID, entryVariable, 0);
            se.SetEffectInformation(info);
            if(stats.combatSlots.ApplySlotStatusEffect(targets[i].SlotID, targets[i].IsTargetCharacterSlot, entryVariable, se, 1))
                exitAmount += entryVariable;
        }

        return (exitAmount > 0);
    }
}
