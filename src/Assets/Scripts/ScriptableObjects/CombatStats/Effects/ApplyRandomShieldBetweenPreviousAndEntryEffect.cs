/*
 * Adds a shield to each targeted slot with a strength rolled per slot between PreviousExitValue
 * and entryVariable inclusive. It uses the combat slots, so slots without units are shielded too.
 * exitAmount sums the accepted strengths.
 */
using UnityEngine;
[CreateAssetMenu(
    fileName = "ApplyShieldRandomBetweenPrevious_SSE_Effect",
    menuName = "ScriptableObjects/Data/Effects/Apply Random Shield Between Previous", order = 1)]
public class ApplyRandomShieldBetweenPreviousAndEntryEffect : EffectSO
{
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        Shield_SlotStatusEffect se = null;
        stats.slotStatusEffectDataBase.TryGetValue(SlotStatusEffectType.Shield, out SlotStatusEffectInfoSO info);

        for (int i = 0; i < targets.Length; i++)
        {
            // The upper bound is exclusive, hence entryVariable + 1. With previous 2 and entry 4,
            // each slot gets 2, 3 or 4 independently.
            int appliedValue = Random.Range(PreviousExitValue, entryVariable + 1);

            if (appliedValue <= 0)
                continue;

            // The same slot id and character-side flag go into both the status and
            // ApplySlotStatusEffect.
            se = new Shield_SlotStatusEffect(targets[i].SlotID, appliedValue, targets[i].IsTargetCharacterSlot, 0);
            se.SetEffectInformation(info);
            if (stats.combatSlots.ApplySlotStatusEffect(targets[i].SlotID, targets[i].IsTargetCharacterSlot, appliedValue, se, 1))
                exitAmount += appliedValue;
        }

        return (exitAmount > 0);
    }
}
