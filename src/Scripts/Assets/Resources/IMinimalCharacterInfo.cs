/*
 * Read-only view of a roster character: identity, held wearable, rank and ability indexes, health
 * and health colour, roster and party slots, and figures for the next rank.
 */
using UnityEngine;

public interface IMinimalCharacterInfo
{
    bool IsMainCharacter { get; }
    CharacterSO Character { get; }
    BaseWearableSO AttachedItem { get; }
    int ItemSlot { get; }
    WearableStaticModifiers WearableModifiers { get; }

    int Rank { get; }
    int FirstAbility { get; }
    int SecondAbility { get; }
    int CurrentHealth { get; }
    /// <summary>
    /// CharacterSlot and PartySlot are separate indexes, and IsInParty is a separate flag.
    /// </summary>
    int CharacterSlot { get; }
    int PartySlot { get; }
    int MaxHealth { get; }
    ManaColorSO HealthColor { get; }


    bool HasWearable { get; }
    bool IsInParty { get; }

    bool HasNextRank { get; }
    int MaxRank { get; }
    int NextRank { get; }
    int NextRankMaxHealth { get; }
    int NextRankCurrentHealth { get; }
}
