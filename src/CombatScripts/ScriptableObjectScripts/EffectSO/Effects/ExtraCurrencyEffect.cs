/*
 * Adds entryVariable to the combat's currency, either as a multiplier or as a flat bonus. It then
 * queues a currency UI action on the caster whose last flag tells which kind was used.
 */
using UnityEngine;

/// <summary>
/// Give extra currency.
/// </summary>
[CreateAssetMenu(fileName = "ExtraCurrency_new_Effect", menuName = "ScriptableObjects/Data/Effects/Extra Currency", order = 1)]
public class ExtraCurrencyEffect : EffectSO
{
    [SerializeField] private bool _isMultiplier;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        // Set to the input in both modes, so any positive entryVariable counts as success.
        exitAmount = entryVariable;
        if(_isMultiplier)
        {
            stats.AddCurrencyMultiplier(entryVariable);
            CombatManager.Instance.AddUIAction(new PlayCurrencyEffectUIAction(caster.ID, caster.IsUnitCharacter, entryVariable, true));
        }
        else
        {
            stats.AddExtraCurrency(entryVariable);
            CombatManager.Instance.AddUIAction(new PlayCurrencyEffectUIAction(caster.ID, caster.IsUnitCharacter, entryVariable, false));
        }

        return exitAmount > 0;
    }
}
