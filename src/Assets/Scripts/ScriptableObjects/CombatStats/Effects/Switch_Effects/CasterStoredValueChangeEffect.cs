/*
 * Moves the caster's stored value up or down by entryVariable and keeps it at or above
 * _minimumValue. It writes the value back, reports the new value as exitAmount and always
 * succeeds.
 */
using UnityEngine;
[CreateAssetMenu(
    fileName = "CasterStoredValueChange_new_Effect",
    menuName = "ScriptableObjects/Data/Effects/Caster Stored Value Change", order = 1)]
public class CasterStoredValueChangeEffect : EffectSO
{
    [SerializeField] private bool _increase = true;
    [SerializeField] private UnitStoredValueNames _valueName = UnitStoredValueNames.PunchA;
    [SerializeField] private int _minimumValue = 1;

    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = caster.GetStoredValue(_valueName);
        exitAmount += _increase ? entryVariable : -entryVariable;
        // The clamp runs before the write. Stored 2, decreased by 3, gives −1, which becomes 1
        // with the default minimum.
        exitAmount = Mathf.Max(_minimumValue, exitAmount);

        caster.SetStoredValue(_valueName, exitAmount);
        return true;
    }
}
