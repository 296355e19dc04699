/*
 * Trigger names numbered implicitly from CanSwap 0 to OnMiscCombatStartWithBigEnemies 46; Count is
 * set to 1000, not to the member total.
 */
using UnityEngine;

public enum TriggerCalls
{
    CanSwap, CanUseAbility, CanPassiveTrigger, CanWearableTrigger, IsAlive,
    OnDamaged, OnBeingDamaged, OnTurnFinished, OnMoved, CanHeal, OnDeath,
    OnWillBeHealed, OnDirectDamaged, OnDirectHealed, OnAbilityUsed, CanBeSwapped,
    OnWillApplyDamage, OnApplySpotlight, CanChangeHealthColor, CanTurnShowInTimeline,
    CanApplyStatusEffect, OnTurnStart, OnSwapTo, OnSwappedTo, OnKill, OnCombatStart,
    AttacksPerTurn, ExtraAdditionalAttacks, OnHealed, OnDidApplyDamage, OnAbilityWillBeUsed,
    OnCombatEnd, OnFirstTurnStart, CanDie, TimelineEndReached, CanRemoveCharacter,
    CanOverflowTrigger, ShouldAbsorbOverflow, OnWillReceiveCostDamage, OnFleeting,
    OnBeingHealed, OnStatusEffectApplied, OnFieldEffectApplied, OnMaxHealthChanged,
    /// <summary>
    /// Add new names at the end: inserting one earlier renumbers every later member, and Unity
    /// serializes enum fields by their integer value.
    /// </summary>
    OnOverflowAdded, OnMiscPlayerTurnStart, OnMiscCombatStartWithBigEnemies,
    Count = 1000
}
