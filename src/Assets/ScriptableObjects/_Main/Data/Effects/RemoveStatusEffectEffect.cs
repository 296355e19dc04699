/*
 * Removes one configured status type from every occupied target and sums the values
 * TryRemoveStatusEffect returns.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RemoveCursed_Effect", menuName = "ScriptableObjects/Data/Effects/RemoveCursed_Effect", order = 1)]
public class RemoveStatusEffectEffect : EffectSO
{
    /// <summary>
    /// Defaults to Cursed, as the asset menu name suggests, but each asset can choose any
    /// StatusEffectType.
    /// </summary>
    [SerializeField] private StatusEffectType _statusToRemove = StatusEffectType.Cursed;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                exitAmount += targets[i].Unit.TryRemoveStatusEffect(_statusToRemove);
            }
        }

        return exitAmount > 0;
    }
}
