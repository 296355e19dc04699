/*
 * Sets fire on each targeted slot with a strength rolled separately per slot between
 * PreviousExitValue and entryVariable. The value for PreviousExitValue comes from whoever set it
 * on this asset. exitAmount sums the strengths actually accepted.
 */
using UnityEngine;
[CreateAssetMenu(
    fileName = "ApplyFireRandomBetweenPrevious_SSE_Effect",
    menuName = "ScriptableObjects/Data/Effects/Apply Random Fire Between Previous", order = 1)]
public class ApplyRandomFireBetweenPreviousAndEntryEffect : EffectSO
{
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        OnFire_SlotStatusEffect se = null;
        stats.slotStatusEffectDataBase.TryGetValue(SlotStatusEffectType.OnFire, out SlotStatusEffectInfoSO info);

        for (int i = 0; i < targets.Length; i++)
        {
            // The int Random.Range excludes its upper bound, so the +1 makes entryVariable
            // reachable. With previous 1 and entry 3, the roll is 1, 2 or 3.
            int appliedValue = Random.Range(PreviousExitValue, entryVariable + 1);

            // A roll of 0 or less places no fire on that slot, which can happen when
            // PreviousExitValue is 0 or negative.
            if (appliedValue <= 0)
                continue;

            se = new OnFire_SlotStatusEffect(targets[i].SlotID, appliedValue, 0);
            se.SetEffectInformation(info);
            if (stats.combatSlots.ApplySlotStatusEffect(targets[i].SlotID, targets[i].IsTargetCharacterSlot, appliedValue, se, 1))
                exitAmount += appliedValue;
        }

        return (exitAmount > 0);
    }
}
