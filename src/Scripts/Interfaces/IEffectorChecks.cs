/*
 * Read-only checks on a unit: its IDs and name, health, whether it is a character or the main
 * character, and whether it manually swapped or used an ability this turn. It also reports whether
 * it holds a given status effect, field effect or passive ability.
 */
using UnityEngine;

public interface IEffectorChecks
{
    // Getters //

    int ID { get; }
    int SlotID { get; }
    int FieldID { get; }
    string Name { get; }
    bool IsUnitCharacter { get; }
    bool IsMainCharacter { get; }
    int MaximumHealth { get; }
    int CurrentHealth { get; }
    bool IsAlive { get; }

    bool HasManuallySwappedThisTurn { get; }
    bool HasManuallyUsedAbilityThisTurn { get; }

    // Status Effect Checks //

    bool ContainsStatusEffect(StatusEffectType type);
    bool ContainsFieldEffect(SlotStatusEffectType type);
    bool ContainsPassiveAbility(PassiveAbilityTypes type);
}
