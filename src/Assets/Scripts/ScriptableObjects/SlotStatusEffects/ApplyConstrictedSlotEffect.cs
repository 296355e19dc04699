/*
 * Places a Constricted status on every target slot. Each slot gets its own status object with
 * entryVariable as its amount, and all of them share the info looked up from the combat stats
 * database.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ApplyConstricted_SSE_Effect", menuName = "ScriptableObjects/Data/Effects/ApplyConstricted_SlotEffect", order = 1)]
public class ApplyConstrictedSlotEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        if (entryVariable <= 0) return false;

        Constricted_SlotStatusEffect newSlotStatusEffect;
        SlotStatusEffectInfoSO info;
        // The info is looked up once, before the loop, and every new status object receives the
        // same value.
        stats.slotStatusEffectDataBase.TryGetValue(SlotStatusEffectType.Constricted, out info);

        for (int i = 0; i < targets.Length; i++)
        {
            newSlotStatusEffect = new Constricted_SlotStatusEffect(targets[i].SlotID, entryVariable, 0);
            newSlotStatusEffect.SetEffectInformation(info);

            // exitAmount grows by entryVariable for each slot that accepts the status. For
            // example, entryVariable 2 over three slots where two accept gives exitAmount 4 and
            // true.
            if (stats.combatSlots.ApplySlotStatusEffect(targets[i].SlotID, targets[i].IsTargetCharacterSlot, entryVariable, newSlotStatusEffect, 1))
            {
                exitAmount += entryVariable;
            }
        }

        return exitAmount > 0;
    }
}
