/*
 * Combat unit contract covering identity and slot, health and death, stored int values keyed by
 * UnitStoredValueNames, swapping, damage and healing, status and field effects, wearables, and
 * ability and passive management. Most mutators return a bool or an int, which callers can read as
 * the outcome or the amount handled.
 */
using DG.Tweening;
using UnityEngine;

public interface IUnit
{    
    int ID { get; }
    int SlotID { get; }
    int FieldID { get; }
    string Name { get; }

    bool IsUnitCharacter { get; } 

    int MaximumHealth { get; }
    int CurrentHealth { get; }
    int Size { get; }
    bool IsAlive { get; }
    DeathType DeathBy { get; }
    bool HasFled { get; }

    ManaColorSO HealthColor { get; }


    bool HasUsableItem { get; }
    BaseWearableSO HeldItem { get; }

    bool HasManuallySwappedThisTurn { get; }
    bool HasManuallyUsedAbilityThisTurn { get; }

    // Stored values which is useful for safer internal stuff
    bool ContainsStoredValue(UnitStoredValueNames valueName);
    /// <summary>
    /// The int result can't show whether a name is present; ContainsStoredValue answers that.
    /// </summary>
    int GetStoredValue(UnitStoredValueNames valueName);
    void SetStoredValue(UnitStoredValueNames valueName, int newValue); 

    // Basic Movements
    bool CanSwap { get; }
    bool CanBeSwapped { get; }
    /// <summary>
    /// SwapTo and SwappedTo both take the destination slot, and CanSwap and CanBeSwapped are
    /// separate flags, one for each side.
    /// </summary>
    void SwapTo(int slotID); 
    void SwappedTo(int slotID);

    void InitializeSlot(int slotID);

    // Use item usage
    bool RestoreSwapUse();



    // Death stuffss
    bool CanUnitDie { get; }

    void UnitWillFlee();



    // Damage stuffs
    int CalculatePercentualAmount(int percentage);

    int WillApplyDamage(int amount, IUnit targetUnit);
    void DidApplyDamage(int amount);

    /// <summary>
    /// Only amount, killer, deathType and targetSlotOffset are required; the omitted arguments
    /// default to addHealthMana true, directDamage true, ignoresShield false and DamageType.None.
    /// </summary>
    int Damage(int amount, IUnit killer, DeathType deathType, int targetSlotOffset, bool addHealthMana = true, bool directDamage = true, bool ignoresShield = false, DamageType specialDamage = DamageType.None);

    // This damage is for enemies that has mana cost workings
    int ManaDamage(int amount, bool useManaSound, DeathType deathType);

    // Health stuffs
    int Heal(int amount, HealType healType, bool directHeal);
    bool SetHealthTo(int newHealth);
    int ReduceHealthTo(int newHealth);
    bool MaximizeHealth(int newMaxHealth);
    void GenerateHealthMana(int amount);
    bool ChangeHealthColor(ManaColorSO manaColor);

    // Status Effect stuffs
    int IncreaseStatusEffects(int amount, bool increasePositives);
    bool ApplyStatusEffect(IStatusEffect statusEffect, int amount);
    int TryRemoveStatusEffect(StatusEffectType type);
    int TryRemoveAllStatusEffects();
    bool ContainsStatusEffect(StatusEffectType type);
    bool DettachStatusRestrictor(StatusEffectType type);
    bool DirectDeath(IUnit killer);



    // Misc
    bool RefreshAbilityUse();
    bool ExhaustAbilityUse();
    bool TryPerformRandomAbility();


    // Item Management
    bool TrySetUpNewItem(BaseWearableSO newItem);
    bool TryConsumeWearable();


    // Ability Management
    void SetUpDefaultAbilities(bool updateUI);
    bool ResetToDefaultPassives();
    bool SwapWithExternalPassives(BasePassiveAbilitySO[] extras);
    bool ContainsPassiveAbility(PassiveAbilityTypes type);
    bool AddPassiveAbility(BasePassiveAbilitySO passiveAbility);
    void ForgetAbility(string abilityName);
    void UnforgetAbilities();

    void AddExtraAbility(ExtraAbilityInfo extra);
    void TryRemoveExtraAbility(ExtraAbilityInfo extra);
    bool SwapWithExtraAbilities(ExtraAbilityInfo[] extras);

    // Slot Status Effect
    void AddFieldEffect(SlotStatusEffectType fieldEffect);
    void RemoveFieldEffect(SlotStatusEffectType fieldEffect);

    // Other
    void SetVolatileUpdateUIAction(bool shouldPopUp = false);
}
