/*
 * Three health bar styles: basic, or a combat character with or without an ability.
 */
using UnityEngine;

public enum HealthBarType
{
    Basic,
    CombatCharacterWithAbility,
    CombatCharacterNoAbility,
}
