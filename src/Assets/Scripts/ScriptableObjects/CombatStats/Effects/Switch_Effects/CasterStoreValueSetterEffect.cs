/*
 * Writes entryVariable into the caster's stored value named by _valueName. When _ignoreIfContains
 * is set, an existing value is left as it is. Returns whether a write happened, and exitAmount
 * stays 0.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "CasterStoredValueSetter_new_Effect",
    menuName = "ScriptableObjects/Data/Effects/Caster Stored Value Setter", order = 1)]
public class CasterStoreValueSetterEffect : EffectSO
{
    [SerializeField] private UnitStoredValueNames _valueName = UnitStoredValueNames.PunchA;
    [SerializeField] private bool _ignoreIfContains;

    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        // Writes when ignoring is off, or when the value is absent. It returns false only when
        // ignoring is on and the value already exists.
        if (!_ignoreIfContains || !caster.ContainsStoredValue(_valueName))
        {
            caster.SetStoredValue(_valueName, entryVariable);
            return true;
        }
        return false;
    }
}
