/*
 * Swaps the caster's abilities with the configured extra abilities. Success is the swap call's
 * result, and the exit amount stays 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CasterAbilitiesSwap_Effect", menuName = "ScriptableObjects/Data/Effects/Swap Caster Abilities", order = 1)]
public class SwapCasterAbilitiesEffect : EffectSO
{
    [Header("Abilities To Swap Data")]
    [SerializeField] private ExtraAbilityInfo[] _abilitiesToSwap;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        
        bool performedAction = caster.SwapWithExtraAbilities(_abilitiesToSwap);
        // For an enemy caster whose swap succeeded, TryRemoveAllNextEnemyTurns is called with its
        // ID; characters skip this step.
        if (performedAction && !caster.IsUnitCharacter)
        {
            stats.TryRemoveAllNextEnemyTurns(caster.ID);
        }

        return performedAction;
    }

}
