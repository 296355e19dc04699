/*
 * Takes entryVariable currency through TryLoseCurrency. When anything was lost, it queues a UI
 * action on the caster showing the loss as a negative amount.
 */
using UnityEngine;

/// <summary>
/// Target loses player currency.
/// </summary>
[CreateAssetMenu(fileName = "LosePlayerCurrency_Effect", menuName = "ScriptableObjects/Data/Effects/Lose Player Currency", order = 1)]
public class LosePlayerCurrencyEffect : EffectSO
{
    [SerializeField] private bool _loseFromPlayer = true;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        // The returned amount, not entryVariable, drives both the UI and the result.
        exitAmount = stats.TryLoseCurrency(entryVariable, _loseFromPlayer);

        if (exitAmount > 0)
        {
            CombatManager.Instance.AddUIAction(new PlayCurrencyEffectUIAction(caster.ID, caster.IsUnitCharacter, -exitAmount, false));
        }

        return exitAmount > 0;
    }
}
