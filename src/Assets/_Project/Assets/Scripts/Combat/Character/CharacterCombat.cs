using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Character game script
/// Stores everything a character needs to know/store
/// </summary>
[Serializable]
public class CharacterCombat : IUnit, IStatusEffector, IPassiveEffector, IEffectorChecks, IWearableEffector
{
    //Character components
    [Header("Character Variables")]
    [SerializeField]
    private string _currentName; //The way the character is displayed
    [SerializeField]
    private int _maximumHealth; //Total health of the character
    [SerializeField]
    private ManaColorSO _healthColor; // The color of the character
    [SerializeField]
    private BaseWearableSO _heldItem;
    [SerializeField]
    private List<BasePassiveAbilitySO> _passiveAbilities = new List<BasePassiveAbilitySO>();
    [SerializeField]
    private List<CombatAbility> _combatAbilities; //The ccurrent array of battle abilities the character has
    [SerializeField]
    private int _rank; //Rank of the character (integer)
    [SerializeField]
    private int _firstAbility; //Index of the first ability the character has
    [SerializeField]
    private int _secondAbility; //Index of the second ability the character has
    [SerializeField]
    private List<ExtraAbilityInfo> _extraAbilities = new List<ExtraAbilityInfo>(); //List of the ids of the extra, special abilities the character has access to
    [SerializeField]
    private List<BasePassiveAbilitySO> _itemExtraPassives = new List<BasePassiveAbilitySO>();

    //Game-based varaibles
    [Header("Game Variables")]
    [SerializeField]
    private int _currentHealth; //Health the character has this battle (0 equals dead)
    [SerializeField]
    private int _size; //Size of the character, which means how many character slot it takes up
    [SerializeField]
    private bool _didGetHit = false;

    //Accessors
    public CharacterSO Character { get; private set; }
    public WearableStaticModifiers CharacterWearableModifiers { get; private set; }
    public string Name { get => _currentName; private set => _currentName = value; }
    public int MaximumHealth { get => _maximumHealth; private set => _maximumHealth = value; }
    public ManaColorSO HealthColor { get => _healthColor; private set => _healthColor = value; }
    public List<BasePassiveAbilitySO> PassiveAbilities => _passiveAbilities;
    public BaseWearableSO HeldItem { get => _heldItem; private set => _heldItem = value; }
    /// <summary>
    /// If the item is a Unity object, Equals(null) is also true once it has been destroyed.
    /// </summary>
    public bool HasUsableItem => !IsWearableConsumed && HeldItem != null && !HeldItem.Equals(null);
    public List<CombatAbility> CombatAbilities { get => _combatAbilities; private set => _combatAbilities = value; }
    public int Rank { get => _rank; private set => _rank = value; }
    public int FirstAbility { get => _firstAbility; private set => _firstAbility = value; }
    public int SecondAbility { get => _secondAbility; private set => _secondAbility = value; }
    public List<ExtraAbilityInfo> ExtraAbilities { get => _extraAbilities; private set => _extraAbilities = value; }
    public List<BasePassiveAbilitySO> ItemExtraPassives { get => _itemExtraPassives; private set => _itemExtraPassives = value; }
    public List<BasePassiveAbilitySO> ExternalPassives { get; private set; }
    public bool FirstTurnStarted { get; private set; } = false;
    public int ClampedRank { get; private set; } = 0;
    public bool HasFled { get; private set; } = false;
    public int LastCalculatedWrongMana { get; private set; } = 0;
    public int CurrentHealth { get => _currentHealth; private set => _currentHealth = value; }
    public int Size { get => _size; private set => _size = value; }
    public int CurrencyMultiplier { get; private set; } = 0;
    /// <summary>
    /// Value to know whether the character can swap spots or not
    /// </summary>
    public bool CanSwap
    {
        get
        {
            // Listeners may override the stored flag. The second argument is true here and false
            // in CanSwapNoTrigger, which posts the same notification.
            BooleanWithTriggerReference canSwap = new BooleanWithTriggerReference(_canSwap, true);
            CombatManager.Instance.PostNotification(TriggerCalls.CanSwap.ToString(), this, canSwap);

            return canSwap.value;
        }
        private set => _canSwap = value;
    }
    public bool CanSwapNoTrigger
    {
        get
        {
            // The UI and the before/after comparisons in RestoreSwapUse and RefreshAbilityUse read
            // this variant.
            BooleanWithTriggerReference canSwap = new BooleanWithTriggerReference(_canSwap, false);
            CombatManager.Instance.PostNotification(TriggerCalls.CanSwap.ToString(), this, canSwap);

            return canSwap.value;
        }
        private set => _canSwap = value;
    }
    public bool CanBeSwapped
    {
        get
        {
            BooleanWithTriggerReference canSwap = new BooleanWithTriggerReference(_canBeSwapped, true);
            CombatManager.Instance.PostNotification(TriggerCalls.CanBeSwapped.ToString(), this, canSwap);

            return canSwap.value;
        }
        private set => _canBeSwapped = value;
    }
    public bool CanRefreshAbilities { get; set; }
    public bool CanRestoreSwap { get; set; }
    /// <summary>
    /// Value to know whether the character ability can be used or not
    /// </summary>
    public bool CanUseAbilities
    {
        get
        {
            BooleanWithTriggerReference canUseAbility = new BooleanWithTriggerReference(_canUseAbilities, true);
            CombatManager.Instance.PostNotification(TriggerCalls.CanUseAbility.ToString(), this, canUseAbility);

            return canUseAbility.value;
        }
        private set => _canUseAbilities = value;
    }
    public bool CanUseAbilitiesNoTrigger
    {
        get 
        {
            BooleanWithTriggerReference canUseAbility = new BooleanWithTriggerReference(_canUseAbilities, false);
            CombatManager.Instance.PostNotification(TriggerCalls.CanUseAbility.ToString(), this, canUseAbility);

            return canUseAbility.value;
        }
        private set => _canUseAbilities = value;
    }
    public bool CanUnitDie
    {
        get
        {
            BooleanReference canUnitDie = new BooleanReference(true);
            CombatManager.Instance.PostNotification(TriggerCalls.CanDie.ToString(), this, canUnitDie);

            return canUnitDie.value;
        }
    }
    public bool IsAlive
    {
        get
        {
            // The result may differ from _isAlive, because listeners can change it.
            BooleanReference isAlive = new BooleanReference(_isAlive);
            CombatManager.Instance.PostNotification(TriggerCalls.IsAlive.ToString(), this, isAlive);

            return isAlive.value;
        }
        private set => _isAlive = value;
    }
    public DeathType DeathBy { get; private set; }
    public bool IsWearableConsumed { get; set; } = false;
    public bool CanWearableTrigger
    {
        get
        {
            // A consumed item short-circuits before the notification, so listeners cannot
            // re-enable it.
            if (IsWearableConsumed)
            {
                return false;
            }

            BooleanReference canWearableTrigger = new BooleanReference(_canWearableTrigger);
            CombatManager.Instance.PostNotification(TriggerCalls.CanWearableTrigger.ToString(), this, canWearableTrigger);

            return canWearableTrigger.value;
        }
        private set => _canWearableTrigger = value;
    }
    /// <summary>
    /// Boolean of whether the passive can trigger, that other effects can edit
    /// </summary>
    public bool CanPassiveTrigger
    {
        get
        {
            BooleanReference canPassiveTrigger = new BooleanReference(_canPassiveTrigger);
            CombatManager.Instance.PostNotification(TriggerCalls.CanPassiveTrigger.ToString(), this, canPassiveTrigger);

            return canPassiveTrigger.value;
        }
        private set => _canPassiveTrigger = value;
    }
    public bool DidGetHit => _didGetHit;
    public bool HasManuallySwappedThisTurn { get; private set; } = false;
    public bool HasManuallyUsedAbilityThisTurn { get; private set; } = false;
    public bool CanOverflowTrigger
    {
        get
        {
            // This defaults to true, and listeners may veto it.
            BooleanReference canOverflowTrigger = new BooleanReference(true);

            CombatManager.Instance.PostNotification(TriggerCalls.CanOverflowTrigger.ToString(), this, canOverflowTrigger);

            return canOverflowTrigger.value;
        }
    }
    public bool ShouldAbsorbOverflow
    {
        get
        {
            // This defaults to false, and listeners must opt in.
            BooleanReference shouldAbsorb = new BooleanReference(false);

            CombatManager.Instance.PostNotification(TriggerCalls.ShouldAbsorbOverflow.ToString(), this, shouldAbsorb);

            return shouldAbsorb.value;
        }
    }
    private bool CanRemoveCharacter
    {
        get
        {
            BooleanReference canRemove = new BooleanReference(true);
            CombatManager.Instance.PostNotification(TriggerCalls.CanRemoveCharacter.ToString(), this, canRemove);

            return canRemove.value;
        }
    }

    //Interface accessors
    public int ID { get; private set; }
    /// <summary>
    /// The slot ID this unit's battle object is with. Only use for actions specific to this unit and the slot.
    /// </summary>
    public int SlotID { get; private set; }
    /// <summary>
    /// The slot ID where the unit will be at the end of the cycle
    /// </summary>
    public int FieldID { get; private set; }
    public bool IsUnitCharacter => true;
    public bool IsMainCharacter { get; private set; }
    public int StatusEffectorID => ID;
    public bool IsStatusEffectorCharacter => IsUnitCharacter;
    public IReadOnlyDictionary<UnitStoredValueNames, int> ReadOnlyStoredValues => StoredValues;
    public List<IStatusEffect> StatusEffects { get; private set; } = new List<IStatusEffect>();
    /// <summary>
    /// List of special individual slot status effects of this character
    /// </summary>
    public List<SlotStatusEffectType> CurrentFieldEffects { get; private set; } = new List<SlotStatusEffectType>();

    //Component Values
    [SerializeField]
    private bool _canSwap = true;
    [SerializeField]
    private bool _canBeSwapped = true;
    [SerializeField]
    private bool _canUseAbilities = true;
    [SerializeField]
    private bool _isAlive = true;
    [SerializeField]
    private bool _canWearableTrigger = true;
    [SerializeField]
    private bool _canPassiveTrigger = true;
    private Dictionary<UnitStoredValueNames, int> StoredValues = new Dictionary<UnitStoredValueNames, int>();

    /// <summary>
    /// Constructor of the character
    /// Store the ID, the character scriptable object, the starting stats and info and the wearable chosen
    /// </summary>
    /// <param name="fieldID"></param>
    /// <param name="character"></param>
    /// <param name="rank"></param>
    /// <param name="firstAbility"></param>
    /// <param name="secondAbility"></param>
    /// <param name="currentHealth"></param>
    public CharacterCombat(int combatID, int fieldID, CharacterSO character, bool isMainCharacter, int rank, int firstAbility, int secondAbility, int currentHealth, BaseWearableSO wearable, WearableStaticModifiers wearableModifiers, string nameAdditive = "")
    {
        ID = combatID;
        FieldID = fieldID;
        Character = character;
        // A new modifiers object is built, so item changes write into this character's instance
        // and not the caller's.
        CharacterWearableModifiers = new WearableStaticModifiers(wearableModifiers);
        IsMainCharacter = isMainCharacter;

        if (nameAdditive != "")
        {
            Name = nameAdditive + " " + Character.characterName;
        }
        else
        {
            Name = Character.characterName;
        }
        
        Rank = rank;
        // Rank and the item modifier are summed before clamping. ClampedRank, not Rank, picks max
        // health and rank abilities.
        ClampedRank = Character.ClampRank(Rank + CharacterWearableModifiers.RankModifier);
        FirstAbility = firstAbility;
        SecondAbility = secondAbility;
        HasFled = false;

        CurrencyMultiplier = CharacterWearableModifiers.CurrencyMultiplierModifier;
        MaximumHealth = Character.GetMaxHealth(ClampedRank);

        //Read the max health modifier
        MaximumHealth = Mathf.Max(1, CharacterWearableModifiers.MaximumHealthModifier + MaximumHealth);

        //Read the health color modifier
        if (CharacterWearableModifiers.HasHealthColorModifier)
        {
            HealthColor = CharacterWearableModifiers.HealthColorModifier;
        }
        else
        {
            HealthColor = Character.healthColor;
        }

        // Current health is capped at the maximum but never raised. Example: 12 requested with max
        // 10 gives 10.
        CurrentHealth = Mathf.Min(currentHealth, MaximumHealth);

        // This needs ClampedRank, the modifiers and the chosen ability indexes already set. No UI
        // is sent during construction.
        SetUpDefaultAbilities(false);

        //Set up size
        Size = 1;

        //Add the extra item abilities
        if (CharacterWearableModifiers.ExtraPassiveAbilities != null)
        {
            foreach (BasePassiveAbilitySO extraPassive in CharacterWearableModifiers.ExtraPassiveAbilities)
            {
                if (extraPassive != null && !extraPassive.Equals(null))
                {
                    ItemExtraPassives.Add(extraPassive);
                }
            }
        }

        // This runs after ItemExtraPassives is filled so item passives get attached too. Nothing
        // here connects passives.
        DefaultPassiveAbilityInitialization();

        //Initialize wearable
        if (wearable != null)
        {
            InitializeWearable(wearable);
        }
    }

    public bool ContainsStoredValue(UnitStoredValueNames valueName)
    {
        return StoredValues.ContainsKey(valueName);
    }

    public int GetStoredValue(UnitStoredValueNames valueName)
    {
        // A missing key reads as 0. Use ContainsStoredValue to tell it apart from a stored 0.
        if (StoredValues.TryGetValue(valueName, out int storedValue))
        {
            return storedValue;
        }
        else
        {
            return 0;
        }
    }

    public void SetStoredValue(UnitStoredValueNames valueName, int newValue)
    {
        if (StoredValues.ContainsKey(valueName))
        {
            StoredValues[valueName] = newValue;
        }
        else
        {
            StoredValues.Add(valueName, newValue);
        }
    }

    /// <summary>
    /// Method that happens when the combat starts
    /// </summary>
    public void StartCombat()
    {
        CombatManager.Instance.PostNotification(TriggerCalls.OnCombatStart.ToString(), this);
    }

    /// <summary>
    /// Method that happens when the combat ends
    /// </summary>
    public void EndCombat()
    {
        CombatManager.Instance.PostNotification(TriggerCalls.OnCombatEnd.ToString(), this);
    }

    /// <summary>
    /// Trigger method for when the turn start
    /// </summary>
    public void PlayerTurnStart()
    {
        // Flags are reset before the turn notifications, so OnTurnStart listeners can restrict
        // them again.
        CanRefreshAbilities = true;
        CanRestoreSwap = true;
        CanSwap = true;
        CanUseAbilities = true;
        HasManuallySwappedThisTurn = false;
        HasManuallyUsedAbilityThisTurn = false;
        SetVolatileUpdateUIAction();

        // The first-turn notification fires once per instance, before OnTurnStart. The flag is set
        // afterwards, so its listeners still see it false.
        if (!FirstTurnStarted)
        {
            CombatManager.Instance.PostNotification(TriggerCalls.OnFirstTurnStart.ToString(), this);
            FirstTurnStarted = true;
        }
        CombatManager.Instance.PostNotification(TriggerCalls.OnTurnStart.ToString(), this);
    }

    /// <summary>
    /// Method for when the player turn ends
    /// </summary>
    public void PlayerTurnEnd()
    {
        CanRefreshAbilities = false;
        CanRestoreSwap = false;
        CanSwap = false;
        CanUseAbilities = false;
        SetVolatileUpdateUIAction();

        TurnFinishedReference triggerSwapReference = new TurnFinishedReference(HasManuallySwappedThisTurn);
        CombatManager.Instance.PostNotification(TriggerCalls.OnTurnFinished.ToString(), this, triggerSwapReference);
    }

    public bool MaximizeHealth(int newMaxHealth)
    {
        int lastMaxHealth = MaximumHealth;
        int lastCurrentHealth = CurrentHealth;

        // Returns true only when the maximum changed. UI and OnMaxHealthChanged fire if either
        // value changed. Example: 8/10 set to 5 gives 5/5, a delta of -5, and counts as a hit.
        MaximumHealth = Mathf.Max(1, newMaxHealth);
        CurrentHealth = Mathf.Min(CurrentHealth, MaximumHealth);

        if (lastMaxHealth != MaximumHealth || CurrentHealth != lastCurrentHealth)
        {
            CombatManager.Instance.AddUIAction(new CharacterMaximumHealthChangeUIAction(ID, CurrentHealth, MaximumHealth, MaximumHealth - lastMaxHealth));
            CombatManager.Instance.PostNotification(TriggerCalls.OnMaxHealthChanged.ToString(), this);
        }

        if (CurrentHealth < lastCurrentHealth)
        {
            GetHit();
        }

        return lastMaxHealth != MaximumHealth;
    }

    public bool ChangeHealthColor(ManaColorSO manaColor)
    {
        //Run a trigger, so anything that prevents it keeps it
        BooleanReference canChange = new BooleanReference(true);
        CombatManager.Instance.PostNotification(TriggerCalls.CanChangeHealthColor.ToString(), this, canChange);

        if (!canChange.value)
        {
            return false;
        }
        
        HealthColor = manaColor;
        CombatManager.Instance.AddUIAction(new CharacterHealthColorChangeUIAction(ID, HealthColor));

        return true;
    }

    /// <summary>
    /// Scriptable Object transformation to another character
    /// </summary>
    public void TransformCharacter(CharacterSO character, bool fullyHeal, bool maintainMaxHealth, bool currentToMaxHealth)
    {
        // Passives are removed while Character still holds the old data. New ones are added from
        // the new data at the end, attached but not connected.
        RemoveAndDisconnectAllPassiveAbilities(true);

        //Getting
        Character = character;
        Name = Character.characterName;
        ClampedRank = Character.ClampRank(Rank + CharacterWearableModifiers.RankModifier);
        CurrencyMultiplier = CharacterWearableModifiers.CurrencyMultiplierModifier;

        //Omit maximum health
        if (!maintainMaxHealth)
        {
            MaximumHealth = Character.GetMaxHealth(ClampedRank);
        }
        
        //Set current to max health, if needed
        if (currentToMaxHealth)
        {
            // currentToMaxHealth overrides both choices above. The item modifier is then added to
            // whichever maximum was chosen, including a kept one.
            MaximumHealth = Mathf.Max(CurrentHealth, 1);
        }

        //Add modifier
        MaximumHealth = Mathf.Max(1, CharacterWearableModifiers.MaximumHealthModifier + MaximumHealth);

        //Read the health color modifier
        if (CharacterWearableModifiers.HasHealthColorModifier)
        {
            HealthColor = CharacterWearableModifiers.HealthColorModifier;
        }
        else
        {
            HealthColor = Character.healthColor;
        }

        CurrentHealth = fullyHeal ? MaximumHealth : Mathf.Min(CurrentHealth, MaximumHealth);
        SetUpDefaultAbilities(true);

        //Set up size
        Size = 1;

        DefaultPassiveAbilityInitialization();
    }

    /// <summary>
    /// Setting up resurrected characters
    /// </summary>
    /// <param name="fieldID"></param>
    /// <param name="slotID"></param>
    public void ResurrectCharacterStart(int fieldID, int slotID, int startingHealth)
    {
        FieldID = fieldID;
        SlotID = slotID;
        IsAlive = true;
        FieldID = fieldID;
        LastCalculatedWrongMana = 0;

        CurrentHealth = Mathf.Min(startingHealth, MaximumHealth);

        DefaultPassiveAbilityInitialization();
        // Passives kept from before death are attached again here, since death only detached them.
        AttachAllPassives();

        // A consumed item is not reinitialized, so it stays consumed after resurrection.
        if (HeldItem != null && !IsWearableConsumed)
        {
            InitializeWearable(HeldItem);
        }
    }

    /// <summary>
    /// Method for when a unit will flee
    /// </summary>
    public void UnitWillFlee()
    {
        CombatManager.Instance.PostNotification(TriggerCalls.OnFleeting.ToString(), this);
    }

    /// <summary>
    /// Method to mark the character as fled
    /// </summary>
    public void FleeCharacter()
    {
        HasFled = true;
    }

    public int CalculatePercentualAmount(int percentage)
    {
        // The result is floored with a minimum of 1. Example: 25% of 30 gives 7, and 1% of 10
        // gives 1.
        float convertedPercentImport = percentage * 1.0f * MaximumHealth / 100;
        return Mathf.Max(1, Mathf.FloorToInt(convertedPercentImport));
    }

    public bool CanHeal(bool directHeal)
    {
        // Other-mana healing is only flagged while a wrong-mana count from the last cost
        // calculation is stored. It is cleared in FinalizeAbilityActions and on resurrection.
        bool canBeHealedByOtherMana = LastCalculatedWrongMana > 0;
        CanHealReference canHeal = new CanHealReference(true, directHeal, canBeHealedByOtherMana);
        CombatManager.Instance.PostNotification(TriggerCalls.CanHeal.ToString(), this, canHeal);

        return canHeal.value;
    }

    public int Heal(int amount, HealType healType, bool directHeal)
    {
        if (!CanHeal(directHeal))
        {
            return 0;
        }


        //First run the character heal trigger for things that stays the same
        IntValueChangeException healedAmount = new IntValueChangeException(amount);
        CombatManager.Instance.PostNotification(TriggerCalls.OnBeingHealed.ToString(), this, healedAmount);
        int finalHealtAmount = healedAmount.GetModifiedValue();

        //Then run the other trigger for things that could be changed, it does not edit the final heal amount
        IntegerReference willHealamount = new IntegerReference(finalHealtAmount);
        CombatManager.Instance.PostNotification(TriggerCalls.OnWillBeHealed.ToString(), this, willHealamount);

        //Then calculate the final heal
        int addedHealth = Mathf.Min(CurrentHealth + finalHealtAmount, MaximumHealth);
        int healAmount = addedHealth - CurrentHealth;

        //Cover for currently dead characters
        if (!IsAlive)
        {
            healAmount = 0;
        }

        //Check if the heal really happened
        if (healAmount != 0)
        {
            CurrentHealth = addedHealth;
            // The UI receives the requested amount, while OnHealed listeners receive the health
            // actually gained. In the 8/10 example these are 5 and 2.
            CombatManager.Instance.AddUIAction(new CharacterHealedUIAction(ID, CurrentHealth, MaximumHealth, finalHealtAmount, healType));
            IntegerReference healedReference = new IntegerReference(healAmount);
            CombatManager.Instance.PostNotification(TriggerCalls.OnHealed.ToString(), this, healedReference);

            if (directHeal)
            {
                CombatManager.Instance.PostNotification(TriggerCalls.OnDirectHealed.ToString(), this, healedReference);
            }
        }
        else
        {
            CombatManager.Instance.AddUIAction(new CharacterNotHealedUIAction(ID, finalHealtAmount, healType));
        }

        return healAmount;
    }

    /// <summary>
    /// Method for being attacked by the character
    /// </summary>
    /// <param name="amount"></param>
    /// <returns></returns>
    public int WillApplyDamage(int amount, IUnit targetUnit)
    {
        int targetHealth = targetUnit.CurrentHealth;
        // finalStrike compares this character's own health with the target's.
        bool finalStrike = CurrentHealth <= targetHealth;

        //Create exception and run trigger
        DamageDealtValueChangeException ddvce = new DamageDealtValueChangeException(amount, finalStrike, targetUnit.Size);
        CombatManager.Instance.PostNotification(TriggerCalls.OnWillApplyDamage.ToString(), this, ddvce);

        //Check if the trigger changed anything
        int damageAmount = ddvce.GetModifiedValue();
        return damageAmount;
    }

    public void DidApplyDamage(int amount)
    {
        IntegerReference reference = new IntegerReference(amount);
        CombatManager.Instance.PostNotification(TriggerCalls.OnDidApplyDamage.ToString(), this, reference);
    }

    /// <summary>
    /// Action for when damage will be taken by the character
    /// </summary>
    public int Damage(int amount,
        IUnit killer,
        DeathType deathType,
        int targetSlotOffset = -1,
        bool addHealthMana = true,
        bool directDamage = true,
        bool ignoresShield = false,
        DamageType specialDamage = DamageType.None)
    {
        int firstTargetSlot = SlotID;
        // The range is inclusive, so Size 1 gives first and last both equal to SlotID.
        int lastTargetSlot = SlotID + Size - 1; //-1 because slots are inclusive

        //Adjust first and target slot based on the offset
        if (targetSlotOffset >= 0)
        {
            targetSlotOffset = Mathf.Clamp(SlotID + targetSlotOffset, firstTargetSlot, lastTargetSlot);
            firstTargetSlot = targetSlotOffset;
            lastTargetSlot = targetSlotOffset;
        }

        //Create exception and run trigger
        DamageReceivedValueChangeException drvce = new DamageReceivedValueChangeException(amount, directDamage, ignoresShield, firstTargetSlot, lastTargetSlot);
        CombatManager.Instance.PostNotification(TriggerCalls.OnBeingDamaged.ToString(), this, drvce);

        //Check if the trigger changed anything
        int numberAfterTrigger = drvce.GetModifiedValue();

        // damageAmount is the health actually lost, while numberAfterTrigger is what the UI shows
        // and what picks the damage type. Example: 4 health and 10 incoming gives finalHealth 0,
        // damageAmount 4, and the UI shows 10.
        int finalHealth = Mathf.Max(CurrentHealth - numberAfterTrigger, 0);
        int damageAmount = CurrentHealth - finalHealth;

        //Check if the damage really happened
        if (damageAmount != 0)
        {
            GetHit();
            CurrentHealth = finalHealth;

            if (specialDamage == DamageType.None)
            {
                specialDamage = Tools.Utils.GetBasicDamageTypeFromAmount(numberAfterTrigger);
            }

            CombatManager.Instance.AddUIAction(new CharacterDamagedUIAction(ID, CurrentHealth, MaximumHealth, numberAfterTrigger, specialDamage));

            if (addHealthMana)
            {
                // IsAlive is still true at 0 health, because death only happens when the queued
                // CharacterDeathAction runs. A killing hit therefore still generates health mana;
                // only characters that are already dead are skipped.
                if (IsAlive)
                {
                    CombatManager.Instance.ProcessImmediateAction(new AddManaToManaBarAction(HealthColor, Tools.Utils.characterManaAmount, IsUnitCharacter, ID));
                }
            }

            CombatManager.Instance.PostNotification(TriggerCalls.OnDamaged.ToString(), this);
            
            if (directDamage)
            {
                CombatManager.Instance.PostNotification(TriggerCalls.OnDirectDamaged.ToString(), this, new IntegerReference(damageAmount));
            }
        }
        else if (!drvce.ShouldIgnoreUI)
        {
            CombatManager.Instance.AddUIAction(new CharacterNotDamagedUIAction(ID, DamageType.Weak));
        }

        //Check if the character died, by checking if it was alive, had 0 health and damage amount was at least 1
        if (IsAlive && CurrentHealth == 0 && damageAmount != 0)
        {
            CombatManager.Instance.AddSubAction(new CharacterDeathAction(ID, killer, deathType));
        }

        return damageAmount;
    }

    /// <summary>
    /// Action for when mana damage will be taken by the character
    /// </summary>
    public int ManaDamage(int amount, bool useManaSound, DeathType deathType)
    {
        int firstTargetSlot = SlotID;
        int lastTargetSlot = SlotID + Size - 1; //-1 because slots are inclusive

        //Create exception and run trigger
        DamageReceivedValueChangeException drvce = new DamageReceivedValueChangeException(amount, false, true, firstTargetSlot, lastTargetSlot);
        CombatManager.Instance.PostNotification(TriggerCalls.OnBeingDamaged.ToString(), this, drvce);

        //Check if the trigger changed anything
        int numberAfterTrigger = drvce.GetModifiedValue();

        int finalHealth = Mathf.Max(CurrentHealth - numberAfterTrigger, 0);
        int damageAmount = CurrentHealth - finalHealth;

        //Check if the damage really happened
        if (damageAmount != 0)
        {
            GetHit();
            CurrentHealth = finalHealth;

            CombatManager.Instance.AddUIAction(new CharacterDamagedUIAction(ID, CurrentHealth, MaximumHealth, numberAfterTrigger, useManaSound ? DamageType.Mana : DamageType.None));
            CombatManager.Instance.PostNotification(TriggerCalls.OnDamaged.ToString(), this);
        }
        else
        {
            CombatManager.Instance.AddUIAction(new CharacterNotDamagedUIAction(ID, useManaSound ? DamageType.Mana : DamageType.None));
        }

        //Check if the character died, by checking if it was alive, had 0 health and damage amount was at least 1
        if (IsAlive && CurrentHealth == 0 && damageAmount != 0)
        {
            CombatManager.Instance.AddSubAction(new CharacterDeathAction(ID, null, deathType));
        }

        return damageAmount;
    }

    public bool SetHealthTo(int newHealth)
    {
        if (!IsAlive)
        {
            return false;
        }

        int lastCurrentHealth = CurrentHealth;
        int difference = CurrentHealth - newHealth;

        // Health is not clamped here. Reaching 0 through this method does not queue a death.
        CurrentHealth = newHealth;

        CombatManager.Instance.AddUIAction(new CharacterDamagedUIAction(ID, CurrentHealth, MaximumHealth, difference, DamageType.Weak));

        if (CurrentHealth < lastCurrentHealth)
        {
            GetHit();
        }

        return true;
    }

    public int ReduceHealthTo(int newHealth)
    {
        int difference = CurrentHealth - newHealth;

        // Health is only ever lowered. Example: 9 down to 4 returns 5. This works on dead
        // characters too and never queues a death.
        if (CurrentHealth <= newHealth)
        {
            return 0;
        }

        CurrentHealth = newHealth;

        CombatManager.Instance.AddUIAction(new CharacterDamagedUIAction(ID, CurrentHealth, MaximumHealth, difference, DamageType.Weak));
        GetHit();

        return difference;
    }

    /// <summary>
    /// Method to force kill character
    /// </summary>
    /// <returns></returns>
    public bool DirectDeath(IUnit killer)
    {
        if (!IsAlive)
        {
            return false;
        }

        // This bypasses CanUnitDie and the damage triggers.
        GetHit();

        int difference = CurrentHealth;

        CurrentHealth = 0;
        CombatManager.Instance.AddUIAction(new CharacterDamagedUIAction(ID, CurrentHealth, MaximumHealth, difference, DamageType.Weak));

        CombatManager.Instance.AddSubAction(new CharacterDeathAction(ID, killer, DeathType.DirectDeath));

        return true;
    }

    /// <summary>
    /// Generates mana for the character, using their health color at their slot
    /// </summary>
    /// <param name="amount"></param>
    public void GenerateHealthMana(int amount)
    {
        CombatManager.Instance.ProcessImmediateAction(new AddManaToManaBarAction(HealthColor, amount, IsUnitCharacter, ID));
    }

    /// <summary>
    /// Method to refresh the ability use
    /// </summary>
    /// <returns></returns>
    public bool RefreshAbilityUse()
    {
        if (!CanRefreshAbilities)
        {
            return false;
        }

        //Make sure refreshes can actually happen before updating things
        bool couldNotUseAbility = !CanUseAbilitiesNoTrigger;
        CanUseAbilities = true;
        SetVolatileUpdateUIAction(true);

        // Returns true only when abilities were blocked before and are usable after, with listener
        // overrides included.
        return couldNotUseAbility && CanUseAbilitiesNoTrigger;
    }

    /// <summary>
    /// Method to prevent ability use for the current turn
    /// </summary>
    /// <returns></returns>
    public bool ExhaustAbilityUse()
    {
        //If can use ability without trigger and prevent use right afterwards, it means there was an actual change in the value
        bool canUseAbility = CanUseAbilitiesNoTrigger;
        // Unlike refreshing, this is not gated by CanRefreshAbilities.
        CanUseAbilities = false;
        SetVolatileUpdateUIAction(true);

        return canUseAbility && !CanUseAbilitiesNoTrigger;
    }

    /// <summary>
    /// Method to perform a random ability
    /// </summary>
    public bool TryPerformRandomAbility()
    {
        if (CombatAbilities == null || CombatAbilities.Count <= 0)
        {
            return false;
        }

        // The max of Random.Range is exclusive for ints, so any ability can be chosen, including
        // extras. No cost is paid, and ability-use flags are left unchanged.
        int randomIndex = UnityEngine.Random.Range(0, CombatAbilities.Count);
        AbilitySO ability = CombatAbilities[randomIndex].ability;

        //Show attack info
        CombatManager.Instance.AddUIAction(new ShowAttackInformationUIAction(ID, IsUnitCharacter, ability.abilityName));

        //Setup visuals
        CombatManager.Instance.AddSubAction(new PlayAbilityAnimationAction(ability.visuals, ability.animationTarget, this));

        //Use ability
        CombatManager.Instance.AddSubAction(new EffectAction(ability.effects, this));

        SetVolatileUpdateUIAction();

        return true;
    }

    /// <summary>
    /// Sets the slot of the character when it starts the battle
    /// </summary>
    public void InitializeSlot(int slotID)
    {
        SlotID = slotID;
    }

    /// <summary>
    /// Method to move the character to a slot by its own swap
    /// </summary>
    public void SwapTo(int slotID)
    {
        int oldSlot = SlotID;
        SlotID = slotID;
        // An own swap uses up the turn's swap. SwappedTo, used when moved by another unit, does
        // not.
        CanSwap = false;
        HasManuallySwappedThisTurn = true;
        SetVolatileUpdateUIAction();

        CombatManager.Instance.PostNotification(TriggerCalls.OnSwapTo.ToString(), this, new IntegerReference(oldSlot));
        CombatManager.Instance.PostNotification(TriggerCalls.OnMoved.ToString(), this, new IntegerReference(oldSlot));
    }

    public void SwappedTo(int slotID)
    {
        int oldSlot = SlotID;
        SlotID = slotID;

        CombatManager.Instance.PostNotification(TriggerCalls.OnSwappedTo.ToString(), this, new IntegerReference(oldSlot));
        CombatManager.Instance.PostNotification(TriggerCalls.OnMoved.ToString(), this, new IntegerReference(oldSlot));
    }

    /// <summary>
    /// Method to restore the swap
    /// </summary>
    /// <returns></returns>
    public bool RestoreSwapUse()
    {
        if (!CanRestoreSwap)
        {
            return false;
        }

        //Make sure refreshes can actually happen before updating things
        bool couldNotSwap = !CanSwapNoTrigger;
        CanSwap = true;
        // The popup is shown only when the swap was actually restored.
        SetVolatileUpdateUIAction(couldNotSwap && CanSwapNoTrigger);

        return couldNotSwap && CanSwapNoTrigger;
    }

    /// <summary>
    /// Method to set up the abilities of a character
    /// </summary>
    /// <param name="updateUI"></param>
    public void SetUpDefaultAbilities(bool updateUI)
    {
        CombatAbilities = new List<CombatAbility>();

        //Add basic ability
        if (CharacterWearableModifiers.UsesBasicBool ? CharacterWearableModifiers.UsesBasicAbilityModifier : Character.usesBasicAbility)
        {
            if (CharacterWearableModifiers.HasBasicAbilityModifier)
            {
                CombatAbilities.Add(new CombatAbility(CharacterWearableModifiers.BasicAbilityModifier));
            }
            else
            {
                CombatAbilities.Add(new CombatAbility(Character.basicCharAbility));
            }
        }

        if (Character.HasRankedData)
        {
            bool usesAllAbilities = CharacterWearableModifiers.UsesAllAbilitiesBool ? CharacterWearableModifiers.UsesAllAbilitiesModifier : Character.usesAllAbilities;
            // The rank abilities come from ClampedRank, not Rank.
            CharacterAbility[] rankAbilities = Character.rankedData[ClampedRank].rankAbilities;

            //Add rank abilities
            if (usesAllAbilities)
            {
                foreach (CharacterAbility characterAbility in rankAbilities)
                {
                    CombatAbilities.Add(new CombatAbility(characterAbility));
                }
            }
            else
            {
                //Get both abilities, avoiding outbounds
                int firstIndex = Mathf.Clamp(FirstAbility, 0, rankAbilities.Length - 1);
                int secondIndex = Mathf.Clamp(SecondAbility, 0, rankAbilities.Length - 1);

                //Add abilities only if the array has them, so if duplicates are set, for example
                if (rankAbilities.Length != 0)
                {
                    CombatAbilities.Add(new CombatAbility(rankAbilities[firstIndex]));

                    // Equal indexes add the ability once, leaving a single rank ability.
                    if (firstIndex != secondIndex)
                    {
                        CombatAbilities.Add(new CombatAbility(rankAbilities[secondIndex]));
                    }
                }
            }
        }

        //Add extra abilities
        foreach (ExtraAbilityInfo extra in ExtraAbilities)
        {
            CombatAbilities.Add(new CombatAbility(extra.ability, extra.cost));
        }

        if (updateUI)
        {
            CombatManager.Instance.AddUIAction(new CharacterUpdateAllAttacksUIAction(ID, CombatAbilities.ToArray()));
        }
    }

    /// <summary>
    /// Method to use the ability of the character
    /// </summary>
    /// <param name="ability"></param>
    public void UseAbility(int abilityID, FilledManaCost[] filledCost)
    {
        // abilityID indexes CombatAbilities in the order built by SetUpDefaultAbilities: basic,
        // then rank, then extras.
        AbilitySO ability = CombatAbilities[abilityID].ability;

        StringReference abilityName = new StringReference(ability.abilityName);
        CombatManager.Instance.PostNotification(TriggerCalls.OnAbilityWillBeUsed.ToString(), this, abilityName);

        //Ability cost action
        CombatManager.Instance.AddRootAction(new StartAbilityCostAction(ID, filledCost));

        //Visuals
        CombatManager.Instance.AddRootAction(new PlayAbilityAnimationAction(ability.visuals, ability.animationTarget, this));

        //Ability actions
        CombatManager.Instance.AddRootAction(new EffectAction(ability.effects, this));

        CombatManager.Instance.AddRootAction(new AddLuckyManaAction());

        //End current action automatically
        CombatManager.Instance.AddRootAction(new EndAbilityAction(ID, IsUnitCharacter));

        //Prevent the character from using more abilities on this turn
        CanUseAbilities = false;
        HasManuallyUsedAbilityThisTurn = true;
        SetVolatileUpdateUIAction();
    }

    public void AbilityHasFinished()
    {
        // The wrong-mana count set by CalculateAbilityCostsDamage lives until
        // FinalizeAbilityActions. OnAbilityUsed listeners therefore still see it here.
        IntegerReference manaCostDamageReference = new IntegerReference(LastCalculatedWrongMana);
        CombatManager.Instance.PostNotification(TriggerCalls.OnAbilityUsed.ToString(), this, manaCostDamageReference);
    }

    public void FinalizeAbilityActions()
    {
        LastCalculatedWrongMana = 0;
    }

    /// <summary>
    /// Calculate the total damage for ability costs
    /// </summary>
    /// <param name="abilityID"></param>
    /// <returns></returns>
    public int CalculateAbilityCostsDamage(int abilityID, FilledManaCost[] filledCost)
    {
        int totalManaCostDamage = 0;
        LastCalculatedWrongMana = 0;

        //Check if ability is invalid
        if (abilityID == -1)
        {
            return totalManaCostDamage;
        }

        ManaColorSO[] unfilledCost = CombatAbilities[abilityID].cost;

        // The loop runs over filledCost and indexes the ability's cost with the same i, so
        // filledCost must not be longer than that cost array.
        for (int i = 0; i < filledCost.Length; i++)
        {
            if (unfilledCost[i].DealsCostDamage(filledCost[i].Mana))
            {
                LastCalculatedWrongMana++;
            }
        }

        if (LastCalculatedWrongMana != 0)
        {
            // Each wrong mana adds a fixed percentage of maximum health, floored, with a minimum
            // of 1. With a per-cost percentage of 10, two wrong mana on 20 maximum health give
            // floor(4.0) = 4.
            float convertedPercentImport = LastCalculatedWrongMana * Tools.Utils.characterDamagePercentagePerManaCost * MaximumHealth / 100f;
            totalManaCostDamage = Mathf.Max(1, Mathf.FloorToInt(convertedPercentImport)); 
        }

        return totalManaCostDamage;
    }

    /// <summary>
    /// Calculate the damage and trigger any modifier
    /// </summary>
    /// <param name="damageAmount"></param>
    /// <returns></returns>
    public int FinalizeCostDamage(int damageAmount)
    {
        //Run trigger
        IntValueChangeException costDamageException = new IntValueChangeException(damageAmount);
        CombatManager.Instance.PostNotification(TriggerCalls.OnWillReceiveCostDamage.ToString(), this, costDamageException);

        // This only runs listeners over the amount. Applying the damage is left to the caller.
        return costDamageException.GetModifiedValue();
    }

    #region Abilities Handlers
    public void ForgetAbility(string abilityName)
    {
        Debug.Log("Locked abilities not yet implemented for character");
    }

    public void UnforgetAbilities()
    {
        Debug.Log("Locked abilities not yet implemented for character");
    }

    public void AddExtraAbility(ExtraAbilityInfo extra)
    {
        // The extra is stored in ExtraAbilities as well, so it survives later rebuilds. Duplicates
        // are not checked.
        ExtraAbilities.Add(extra);
        CombatAbility newAbility = new CombatAbility(extra.ability, extra.cost);
        CombatAbilities.Add(newAbility);

        CombatManager.Instance.AddUIAction(new CharacterAddAttackUIAction(ID, newAbility));
    }
    
    public void TryRemoveExtraAbility(ExtraAbilityInfo extra)
    {
        if (!ExtraAbilities.Contains(extra))
        {
            return;
        }

        ExtraAbilities.Remove(extra);

        // The search runs from the end and removes only the last ability with the same AbilitySO.
        for (int i = CombatAbilities.Count - 1; i >= 0; i--)
        {
            if (CombatAbilities[i].ability == extra.ability)
            {
                CombatAbilities.RemoveAt(i);
                CombatManager.Instance.AddUIAction(new CharacterRemoveAttackUIAction(ID, i));

                break;
            }
        }
    }

    public bool SwapWithExtraAbilities(ExtraAbilityInfo[] extras)
    {
        // Basic and rank abilities are dropped here. The passed extras are not stored, so the next
        // SetUpDefaultAbilities discards them.
        CombatAbilities.Clear();

        //Extras add to beginning of list
        foreach (ExtraAbilityInfo extra in extras)
        {
            CombatAbilities.Add(new CombatAbility(extra.ability, extra.cost));
        }

        //Then add passive abilities
        foreach (ExtraAbilityInfo extra in ExtraAbilities)
        {
            CombatAbilities.Add(new CombatAbility(extra.ability, extra.cost));
        }

        //Update icons
        CombatManager.Instance.AddUIAction(new CharacterUpdateAllAttacksUIAction(ID, CombatAbilities.ToArray()));

        //Return that this worked
        return true;
    }
    #endregion

    #region Passive Handlers
    public bool ResetToDefaultPassives()
    {
        //Remove external passives
        ExternalPassives?.Clear();
        // ExternalPassives must be null before reinitializing, or
        // DefaultPassiveAbilityInitialization would not fall back to Character.passiveAbilities.
        ExternalPassives = null;

        //Remove and disconnect current ones
        RemoveAndDisconnectAllPassiveAbilities(true);

        //Reset back to original passive
        DefaultPassiveAbilityInitialization();

        //Update icons
        CombatManager.Instance.AddUIAction(new CharacterPassiveAbilityChangeUIAction(ID, PassiveAbilities.ToArray(), CanSwapNoTrigger, CanUseAbilitiesNoTrigger));

        //Then connect
        ConnectPassives();

        return true;
    }

    public bool SwapWithExternalPassives(BasePassiveAbilitySO[] extras)
    {
        //First remove and disconnect current ones
        RemoveAndDisconnectAllPassiveAbilities(true);

        //Then assign and setup the new passives
        ExternalPassives = new List<BasePassiveAbilitySO>(extras);
        DefaultPassiveAbilityInitialization();
        
        //Update icons
        CombatManager.Instance.AddUIAction(new CharacterPassiveAbilityChangeUIAction(ID, PassiveAbilities.ToArray(), CanSwapNoTrigger, CanUseAbilitiesNoTrigger));

        //Then connect
        ConnectPassives();

        return true;
    }
    #endregion

    #region Status Effector Stuff
    /// <summary>
    /// Method to add a status effect into the character
    /// </summary>
    /// <param name="statusEffect"></param>
    public bool ApplyStatusEffect(IStatusEffect statusEffect, int amount)
    {
        //Run the trigger for application
        StatusEffectApplication sea = new StatusEffectApplication(statusEffect);
        CombatManager.Instance.PostNotification(TriggerCalls.CanApplyStatusEffect.ToString(), this, sea);

        //Check status, if it can 
        if (!sea.value)
        {
            return false;
        }

        //Variable checks
        bool found = false;
        bool returnValue = true;

        //Go in order of what it has
        for (int i = 0; i < StatusEffects.Count; i++)
        {
            IStatusEffect currentStatus = StatusEffects[i];

            //Sum the values into the effects
            if (currentStatus.EffectType == statusEffect.EffectType)
            {
                returnValue = currentStatus.AddContent(statusEffect);
                found = true;

                // The UI popup is only shown when amount is 0.
                bool showAction = amount == 0;
                CombatManager.Instance.AddUIAction(new CharacterStatusEffectUpdatedUIAction(ID, i, currentStatus.DisplayText, true, amount, showAction));
                break;
            }
        }

        //Check if it was found
        if (!found)
        {
            //Add the effect and attach any necessary triggers
            StatusEffects.Add(statusEffect);
            // OnStatusEffectApplied is posted only when a new effect is added, not when content
            // merges into an existing one.
            statusEffect.OnTriggerAttached(this);

            bool showAction = amount == 0;
            CombatManager.Instance.AddUIAction(new CharacterStatusEffectAppliedUIAction(ID, statusEffect.EffectInfo, statusEffect.DisplayText, amount, showAction));
            SetVolatileUpdateUIAction();

            //Call trigger
            CombatManager.Instance.PostNotification(TriggerCalls.OnStatusEffectApplied.ToString(), this, sea);
        }

        return returnValue;
    }

    /// <summary>
    /// Method to check if the status effect is present and if it is, it removes it
    /// </summary>
    /// <param name="statusEffect"></param>
    /// <returns></returns>
    public int TryRemoveStatusEffect(StatusEffectType type)
    {
        int removedAmount = 0;

        //Use for loops so if there is a list removal, it's still safe
        for (int i = StatusEffects.Count - 1; i >= 0; i--)
        {
            //Check the type
            if (StatusEffects[i].EffectType == type)
            {
                //Get amount before running any triggers, if it can run
                removedAmount = StatusEffects[i].JustRemoveAllContent();

                //Show action, even if it failed because it can't be removed by rules of the effect
                if (!StatusEffects[i].CanBeRemoved)
                {
                    if (removedAmount > 0)
                    {
                        CombatManager.Instance.AddUIAction(new CharacterStatusEffectUpdatedUIAction(ID, i, StatusEffects[i].DisplayText, true, -removedAmount, false));
                    }
                    
                    break;
                }

                //Trigger effect changes
                StatusEffects[i].OnTriggerDettached(this);
                StatusEffects.RemoveAt(i);

                CombatManager.Instance.AddUIAction(new CharacterStatusEffectRemovedUIAction(ID, i));
                SetVolatileUpdateUIAction();

                //Make sure to return at least 1
                removedAmount = Mathf.Max(1, removedAmount);

                break;
            }
        }

        return removedAmount;
    }

    /// <summary>
    /// Method to remove all status effects from the character
    /// </summary>
    /// <returns></returns>
    public int TryRemoveAllStatusEffects()
    {
        int amount = 0;

        // Indexes are recorded in descending order, as positions in the list at the moment each
        // one is visited. Removing from the end keeps the lower positions valid during the loop.
        List<int> toDestroyAction = new List<int>();
        List<int> toUpdateIndexes = new List<int>();
        List<string> toUpdateTexts = new List<string>();

        //Use for loops so if there is a list removal, it doesn't throw errors
        for (int i = StatusEffects.Count - 1; i >= 0; i--)
        {
            //Get the amount before anything
            if (StatusEffects[i].EffectType != StatusEffectType.None)
            {
                int newAmount = StatusEffects[i].JustRemoveAllContent();
                amount += newAmount;

                //Check if it should be removed
                if (!StatusEffects[i].CanBeRemoved)
                {
                    if (newAmount > 0)
                    {
                        toUpdateIndexes.Add(i);
                        toUpdateTexts.Add(StatusEffects[i].DisplayText);
                    }
                    
                    continue;
                }

                //Add to destroy list
                toDestroyAction.Add(i);

                StatusEffects[i].OnTriggerDettached(this);
                StatusEffects.RemoveAt(i);
            }
        }

        CombatManager.Instance.AddUIAction(new CharacterStatusEffectRemovedAndUpdatedAllUIAction(ID, toUpdateIndexes.ToArray(), toUpdateTexts.ToArray(), toDestroyAction.ToArray(), true));
        SetVolatileUpdateUIAction();

        return amount;
    }

    /// <summary>
    /// Method reserver for triggered increase
    /// </summary>
    /// <param name="amount"></param>
    /// <param name="increasePositives"></param>
    /// <returns></returns>
    public int IncreaseStatusEffects(int amount, bool increasePositives)
    {
        // The sign is dropped, so a negative amount still increases.
        amount = Mathf.Abs(amount);
        int outputValue = 0;

        //Check for whether an increase was added at all
        string[] allUpdatedStatusEffects = new string[StatusEffects.Count];
        for (int i = 0; i < StatusEffects.Count; i++)
        {
            IStatusEffect effect = StatusEffects[i];

            //Get text, regardless of changes
            allUpdatedStatusEffects[i] = effect.DisplayText;

            //Valid if the the status effect is increased, basically it matches what type of status is increased
            if (effect.IsPositive == increasePositives)
            {
                //Try adding an amount and add it to the total
                if (effect.TryAddContent(amount))
                {
                    // The total counts the requested amount once per effect that accepted it.
                    // Example: amount 2 with two accepting effects gives 4. An amount of 0
                    // produces no UI.
                    outputValue += amount;
                }
            }
        }

        //Update visuals
        if (outputValue > 0)
        {
            CombatManager.Instance.AddUIAction(new CharacterStatusEffectUpdatedAllUIAction(ID, allUpdatedStatusEffects, amount, increasePositives));
        }

        return outputValue;
    }

    /// <summary>
    /// Method reserved for removes without triggering amounts
    /// </summary>
    /// <param name="type"></param>
    public bool RemoveStatusEffect(StatusEffectType type)
    {
        bool removed = false;

        //Use for loops so if there is a list removal, it doesn't throw errors
        for (int i = StatusEffects.Count - 1; i >= 0; i--)
        {
            //Check the type
            if (StatusEffects[i].EffectType == type)
            {
                //Trigger effect changes
                StatusEffects[i].OnTriggerDettached(this);
                StatusEffects.RemoveAt(i);
                removed = true;

                //Visual updates
                CombatManager.Instance.AddUIAction(new CharacterStatusEffectRemovedUIAction(ID, i));
                SetVolatileUpdateUIAction();

                break;
            }
        }

        return removed;
    }


    /// <summary>
    /// Method reserver for when a big removal of status effects happens
    /// </summary>
    public bool RemoveAllStatusEffects(bool showInfo)
    {
        List<int> toDestroyAction = new List<int>();
        for (int i = StatusEffects.Count - 1; i >= 0; i--)
        {
            //Check if it can really be removed
            if (StatusEffects[i].CanBeRemoved)
            {
                //Add to destroy list
                toDestroyAction.Add(i);

                StatusEffects[i].OnTriggerDettached(this);
                StatusEffects.RemoveAt(i);
            }
        }

        CombatManager.Instance.AddUIAction(new CharacterStatusEffectRemovedAndUpdatedAllUIAction(ID, null, null, toDestroyAction.ToArray(), showInfo));
        SetVolatileUpdateUIAction();

        return true;
    }

    /// <summary>
    /// Method for whenever the number of a status effect changes
    /// </summary>
    public void StatusEffectValuesChanged(StatusEffectType type, int amount)
    {
        for (int i = 0; i < StatusEffects.Count; i++)
        {
            if (StatusEffects[i].EffectType == type)
            {
                CombatManager.Instance.AddUIAction(new CharacterStatusEffectUpdatedUIAction(ID, i, StatusEffects[i].DisplayText, false, amount, false));

                break;
            }
            
        }
    }

    /// <summary>
    /// Method to remove the restrictions attached to freeze/petrify/magnetize/mimic effects
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool DettachStatusRestrictor(StatusEffectType type)
    {
        bool found = false;

        //Use for loops so if there is a list removal, it doesn't throw errors
        for (int i = StatusEffects.Count - 1; i >= 0; i--)
        {
            //Check the type
            if (StatusEffects[i].EffectType == type)
            {
                //Dettach the restriction from this character
                StatusEffects[i].DettachRestrictor(this);
                found = true;

                break;
            }
        }

        return found;
    }

    /// <summary>
    /// Method to check if the character contains the status effect type
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool ContainsStatusEffect(StatusEffectType type)
    {
        for (int i = 0; i < StatusEffects.Count; i++)
        {
            if (StatusEffects[i].EffectType == type)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Detaches all status effects
    /// </summary>
    public void DisconnectAllStatusEffects()
    {
        foreach (IStatusEffect statusEffect in StatusEffects)
        {
            statusEffect.OnTriggerDettached(this);
        }
    }

    /// <summary>
    /// Attaches all status effects
    /// </summary>
    public void ReconnectAllStatusEffects()
    {
        foreach (IStatusEffect statusEffect in StatusEffects)
        {
            statusEffect.OnTriggerAttached(this);
        }
    }
    #endregion

    #region Field Effector Stuff
    /// <summary>
    /// Method to add field effects
    /// </summary>
    /// <param name="fieldEffect"></param>
    public void AddFieldEffect(SlotStatusEffectType fieldEffect)
    {
        // Duplicates are allowed, and Remove drops one occurrence, so an effect added twice must
        // be removed twice.
        CurrentFieldEffects.Add(fieldEffect);
    }
    /// <summary>
    /// Method to remove field effects
    /// </summary>
    /// <param name="fieldEffect"></param>
    public void RemoveFieldEffect(SlotStatusEffectType fieldEffect)
    {
        CurrentFieldEffects.Remove(fieldEffect);
    }
    public bool ContainsFieldEffect(SlotStatusEffectType fieldEffect)
    {
        return CurrentFieldEffects.Contains(fieldEffect);
    }
    #endregion

    #region Passive Stuff
    /// <summary>
    /// Method to add and attach the default passive abilities of the character
    /// </summary>
    public void DefaultPassiveAbilityInitialization()
    {
        // A non-null ExternalPassives list replaces the character's own passives, even when it is
        // empty. Item passives are added after either source.
        if (ExternalPassives != null)
        {
            foreach (BasePassiveAbilitySO charPassive in ExternalPassives)
            {
                // Passives are deduplicated by type and the first one added wins. This method only
                // attaches triggers; OnPassiveConnected is left to ConnectPassives or the caller.
                if (!ContainsPassiveAbility(charPassive.type))
                {
                    PassiveAbilities.Add(charPassive);
                    charPassive.OnTriggerAttached(this);
                }
            }
        }
        else if (Character.passiveAbilities != null)
        {
            foreach (BasePassiveAbilitySO charPassive in Character.passiveAbilities)
            {
                if (!ContainsPassiveAbility(charPassive.type))
                {
                    PassiveAbilities.Add(charPassive);
                    charPassive.OnTriggerAttached(this);
                }
            }
        }

        //Check item abilities
        if (ItemExtraPassives != null)
        {
            foreach (BasePassiveAbilitySO charPassive in ItemExtraPassives)
            {
                if (!ContainsPassiveAbility(charPassive.type))
                {
                    PassiveAbilities.Add(charPassive);
                    charPassive.OnTriggerAttached(this);
                }
            }
        }
    }

    public bool AddPassiveAbility(BasePassiveAbilitySO passiveAbility)
    {
        if (ContainsPassiveAbility(passiveAbility.type))
        {
            return false;
        }

        PassiveAbilities.Add(passiveAbility);
        passiveAbility.OnTriggerAttached(this);
        // Unlike the initialization path, a single added passive is connected immediately.
        passiveAbility.OnPassiveConnected(this);
        CombatManager.Instance.AddUIAction(new CharacterPassiveAbilityChangeUIAction(ID, PassiveAbilities.ToArray(), CanSwapNoTrigger, CanUseAbilitiesNoTrigger));

        return true;
    }

    public bool RemoveAndDisconnectAllPassiveAbilities(bool disconnectPassives = true)
    {
        foreach (BasePassiveAbilitySO charPassive in PassiveAbilities)
        {
            charPassive.OnTriggerDettached(this);

            //Allow opposite condition where the passive won't be disconnected, for character state changes
            if (disconnectPassives)
            {
                charPassive.OnPassiveDisconnected(this);
            }
        }

        PassiveAbilities.Clear();
        
        CombatManager.Instance.AddUIAction(new CharacterPassiveAbilityChangeUIAction(ID, PassiveAbilities.ToArray(), CanSwapNoTrigger, CanUseAbilitiesNoTrigger));
        return true;
    }

    /// <summary>
    /// Removes the item passives that are not part of the original passives
    /// </summary>
    private void RemoveAndDisconnectAllItemExtraAbilities()
    {
        foreach (BasePassiveAbilitySO charPassive in ItemExtraPassives)
        {
            //Check if it was originally in the "normal" character
            if (ExternalPassives != null)
            {
                //If it's not in the external, it wasn't original
                if (!ExternalPassives.Contains(charPassive))
                {
                    PassiveAbilities.Remove(charPassive);
                    charPassive.OnTriggerDettached(this);
                    charPassive.OnPassiveDisconnected(this);
                }
            }
            else if (Character.passiveAbilities != null)
            {
                //If it's not in the character's passive database, it wasn't original
                bool isOriginal = false;
                foreach (BasePassiveAbilitySO passive in Character.passiveAbilities)
                {
                    if (passive == charPassive)
                    {
                        isOriginal = true;
                        break;
                    }
                }

                if (!isOriginal)
                {
                    PassiveAbilities.Remove(charPassive);
                    charPassive.OnTriggerDettached(this);
                    charPassive.OnPassiveDisconnected(this);
                }
            }
        }
    }

    public bool ContainsPassiveAbility(PassiveAbilityTypes type)
    {
        foreach (BasePassiveAbilitySO passiveAbility in PassiveAbilities)
        {
            if (passiveAbility.type == type)
            {
                return true;
            }
        }

        return false;
    }

    private void AttachAllPassives()
    {
        foreach (BasePassiveAbilitySO charPassive in PassiveAbilities)
        {
            charPassive.OnTriggerAttached(this);
        }
    }

    public void ConnectPassives()
    {
        foreach (BasePassiveAbilitySO charPassive in PassiveAbilities)
        {
            charPassive.OnPassiveConnected(this);
        }
    }

    public void DisconnectPassives()
    {
        foreach (BasePassiveAbilitySO charPassive in PassiveAbilities)
        {
            charPassive.OnPassiveDisconnected(this);
        }
    }

    private void DettachPassives()
    {
        foreach (BasePassiveAbilitySO charPassive in PassiveAbilities)
        {
            charPassive.OnTriggerDettached(this);
        }
    }
    #endregion

    #region Wearable Stuff
    /// <summary>
    /// Attaches the wearable to the character, not the effector
    /// </summary>
    /// <param name="wearable"></param>
    public void InitializeWearable(BaseWearableSO wearable)
    {
        HeldItem = wearable;
        HeldItem.InitializeAttachedWearable(this);
        IsWearableConsumed = false;
    }

    public bool TrySetUpNewItem(BaseWearableSO wearable)
    {
        if (wearable == null || wearable.Equals(null))
        {
            return false;
        }

        //Dettach the previous wearable
        if (HeldItem != null && !HeldItem.Equals(null))
        {
            HeldItem.OnTriggerDettached(this);
            HeldItem.OnCharacterDettached(CharacterWearableModifiers);
            RemoveAndDisconnectAllItemExtraAbilities();
        }

        //Omit any extra abilities and last passive ability
        ItemExtraPassives.Clear();

        // The new item writes into this character's own modifiers. Rank, currency and health below
        // are then recomputed from them.
        wearable.OnCharacterAttached(CharacterWearableModifiers, Character, Rank);
        ClampedRank = Character.ClampRank(Rank + CharacterWearableModifiers.RankModifier);
        CurrencyMultiplier = CharacterWearableModifiers.CurrencyMultiplierModifier;

        //Recalculate Max health
        int previousMaxHealth = MaximumHealth;
        // Maximum health is rebuilt from the character data and the item. Any value set earlier
        // through MaximizeHealth or TransformCharacter is replaced. Current health is lowered to
        // fit but never raised.
        MaximumHealth = Character.GetMaxHealth(ClampedRank);
        MaximumHealth = Mathf.Max(1, CharacterWearableModifiers.MaximumHealthModifier + MaximumHealth);

        if (CharacterWearableModifiers.HasHealthColorModifier)
        {
            HealthColor = CharacterWearableModifiers.HealthColorModifier;
        }
        else
        {
            HealthColor = Character.healthColor;
        }

        CurrentHealth = Mathf.Min(CurrentHealth, MaximumHealth);

        //Use default and extra abilities with new character data
        SetUpDefaultAbilities(true);

        //Add new extra abilities
        if (CharacterWearableModifiers.ExtraPassiveAbilities != null)
        {
            foreach (BasePassiveAbilitySO extraPassive in CharacterWearableModifiers.ExtraPassiveAbilities)
            {
                if (extraPassive != null && !extraPassive.Equals(null))
                {
                    ItemExtraPassives.Add(extraPassive);

                    //Add and connect as well
                    if (!ContainsPassiveAbility(extraPassive.type))
                    {
                        PassiveAbilities.Add(extraPassive);
                        extraPassive.OnTriggerAttached(this);
                        extraPassive.OnPassiveConnected(this);
                    }
                }
            }
        }

        // InitializeWearable runs last and resets IsWearableConsumed, so a new item is always
        // usable even if the old one was consumed.
        InitializeWearable(wearable);
        CombatManager.Instance.AddUIAction(new CharacterItemChangeUIAction(ID, HeldItem, IsWearableConsumed));
        CombatManager.Instance.AddUIAction(new CharacterPassiveAbilityChangeUIAction(ID, PassiveAbilities.ToArray(), CanSwapNoTrigger, CanUseAbilitiesNoTrigger));

        if (previousMaxHealth != MaximumHealth)
        {
            CombatManager.Instance.AddUIAction(new CharacterMaximumHealthChangeUIAction(ID, CurrentHealth, MaximumHealth, MaximumHealth - previousMaxHealth));
        }

        return true;
    }

    public bool TryConsumeWearable()
    {
        if (HeldItem == null || HeldItem.Equals(null))
        {
            return false;
        }

        if (IsWearableConsumed)
        {
            return false;
        }

        CombatManager.Instance.AddUIAction(new ShowItemInformationUIAction(ID, HeldItem.wearableName, true));
        // ConsumeWearable does not check anything itself, so callers go through this guard.
        ConsumeWearable();
        return true;
    }

    /// <summary>
    /// Consumes the wearable
    /// </summary>
    public void ConsumeWearable()
    {
        IsWearableConsumed = true;
        HeldItem.OnTriggerDettached(this);
        CombatManager.Instance.AddUIAction(new CharacterItemChangeUIAction(ID, HeldItem, IsWearableConsumed));
    }

    /// <summary>
    /// method to reconnect wearable when a battle ends, in case it was consumed right at the end
    /// </summary>
    public void ReAttachWearable()
    {
        if (HeldItem == null || HeldItem.Equals(null))
        {
            return;
        }

        if (IsWearableConsumed)
        {
            return;
        }

        HeldItem.OnTriggerAttached(this);
    }

    public void DettachWearable()
    {
        if (HeldItem == null || HeldItem.Equals(null))
        {
            return;
        }

        HeldItem.OnTriggerDettached(this);
    }
    #endregion

    #region Death Handler
    /// <summary>
    /// Method for when the character dies
    /// </summary>
    public void CharacterDeath(DeathReference deathReference, DeathType deathType, out bool canBeRemoved)
    {
        // The stored flag is cleared before OnDeath, so its listeners see the character as dead
        // unless an IsAlive listener overrides it.
        IsAlive = false;
        DeathBy = deathType;

        // A character killed by another character always records FriendlyFire, whatever deathType
        // was passed.
        if (deathReference.HasKiller && deathReference.killer.IsUnitCharacter)
        {
            DeathBy = DeathType.FriendlyFire;
        }

        CombatManager.Instance.PostNotification(TriggerCalls.OnDeath.ToString(), this, deathReference);

        if (deathReference.HasKiller)
        {
            // OnKill is posted on the killer, with this character as the argument.
            CombatManager.Instance.PostNotification(TriggerCalls.OnKill.ToString(), deathReference.killer, this);
        }

        CombatManager.Instance.AddUIAction(new CharacterDeathUIAction(ID, true));

        //Check if it can actually be removed
        canBeRemoved = CanRemoveCharacter;
        if (canBeRemoved)
        {
            //Disconnect all passives
            DisconnectPassives();
            RemoveAllStatusEffects(false);

            FinalizeDeadConnections();
        }
    }

    public void FinalizeDeadConnections()
    {
        //Dettach wearable
        DettachWearable();

        //Dettach passives
        DettachPassives();
    }

    public void FinalizeCharacter()
    {
        CanSwap = false;
        CanUseAbilities = false;
        SetVolatileUpdateUIAction();
    }

    public void ReConnectResurrectedCharacter()
    {
        //Attach/reconnect passives
        foreach (BasePassiveAbilitySO charPassive in PassiveAbilities)
        {
            charPassive.OnTriggerAttached(this);
            charPassive.OnPassiveConnected(this);
        }

        ReAttachWearable();
    }
    #endregion

    public void SetVolatileUpdateUIAction(bool shouldPopUp = false)
    {
        // The NoTrigger reads send listener-adjusted values to the UI while passing false as the
        // second argument.
        CombatManager.Instance.AddUIAction(new CharacterUpdateVolatilesUIAction(ID, CanSwapNoTrigger, CanUseAbilitiesNoTrigger, shouldPopUp));
    }

    private void GetHit()
    {
        // This class only ever sets the flag to true.
        _didGetHit = true;
    }
}
