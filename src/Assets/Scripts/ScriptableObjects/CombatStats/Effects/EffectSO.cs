/*
 * Abstract base for effect assets. PreviousExitValue is an external input that some effects read.
 */
using UnityEngine;

public abstract class EffectSO : ScriptableObject
{
    public int PreviousExitValue { get; set; }

    public abstract bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount);
}
