/*
 * Adds a Shield slot status of amount entryVariable to each target slot, occupied or not,
 * addressing it through stats.combatSlots. exitAmount adds the amount for each accepting slot.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "ApplyShield_SlotEffect", 
    menuName = "ScriptableObjects/Data/Effects/ApplyShield_SlotEffect", order = 1)]
public class ApplyShieldSlotEffect : EffectSO
{
    /// <summary>
    /// When set, the amount is derived from the inherited PreviousExitValue rather than taken from
    /// entryVariable alone.
    /// </summary>
    [SerializeField] private bool _usePreviousExitValue;
    [SerializeField] private int _previousExtraAddition;
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        if(_usePreviousExitValue)
        {
            // This runs before the non-positive check, so the derived amount is what gets tested.
            // Example: an extra addition of 1, entryVariable 2 and PreviousExitValue 3 give 1 + 2
            // * 3 = 7.
            entryVariable = _previousExtraAddition + (entryVariable * PreviousExitValue);
        }
        exitAmount = 0;
        if (entryVariable <= 0)
            return false;

        Shield_SlotStatusEffect se = null;
        stats.slotStatusEffectDataBase.TryGetValue(SlotStatusEffectType.Shield, out SlotStatusEffectInfoSO info);

        for (int i = 0; i < targets.Length; i++)
        {
            se = new Shield_SlotStatusEffect(targets[i].SlotID, entryVariable, targets[i].IsTargetCharacterSlot, 0);
            se.SetEffectInformation(info);
            if (stats.combatSlots.ApplySlotStatusEffect(targets[i].SlotID, targets[i].IsTargetCharacterSlot, entryVariable, se, 1))
                exitAmount += entryVariable;
        }

        return (exitAmount > 0);
    }
}
