/*
 * Holds the runtime combat state of one enemy built from an EnemySO: health and health color, slot
 * position, abilities, status effects, field effects, passives and stored integers. Almost every
 * query or change goes through CombatManager.Instance. Capability getters and damage or heal
 * amounts post a trigger with a reference object and read its value back, so listeners can alter
 * the outcome, while visible changes are queued as UI actions and follow-up work as root, sub or
 * immediate actions. A turn runs StartTurn, which posts the turn triggers and calls UseAbility.
 * UseAbility queues animation, effects and an end-ability action, and AbilityHasFinished or an
 * early failure calls EndTurn to queue the turn end and the next turn. Passives are attached when
 * loaded from the enemy data or an external list, connected separately through ConnectPassives,
 * and detached on transform, reset or death.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Tools;

/// <summary>
/// The constructor copies the enemy data into these serialized fields, while flags such as _canSwap
/// and _attacksPerTurn keep their initializers.
/// </summary>
[Serializable]
public class EnemyCombat : IUnit, ITurn, IStatusEffector, IPassiveEffector, IEffectorChecks
{

    #region Enemy Variables

    /// <summary>
    /// Source data for this unit, replaced by TransformEnemy; SetUpDefaultAbilities and
    /// DefaultPassiveAbilityInitialization read it, so it must be set before either runs.
    /// </summary>
    public EnemySO Enemy { get; private set; }

    [Header("Enemy Variables")]

    [SerializeField] private string _currentName;
    public string Name
    {
        get { return _currentName; }
        private set { _currentName = value; }
    }
    [SerializeField] private RuntimeAnimatorController _enemyAnimator;
    public RuntimeAnimatorController EnemyAnimator
    {
        get { return _enemyAnimator; }
        private set { _enemyAnimator = value; }
    }
    /// <summary>
    /// Taken from the enemy data at creation and again on every transform.
    /// </summary>
    [SerializeField] private Sprite _currentTurnSprite;

    public Sprite UnitTurnSprite 
    { 
        get 
        { 
            return _currentTurnSprite; 
        } 
        private set 
        { 
            _currentTurnSprite = value;
        } 
    }

    /// <summary>
    /// MaximizeHealth and the currentToMaxHealth branch of TransformEnemy keep this at least 1,
    /// while the constructor copies the data value as is.
    /// </summary>
    [SerializeField] private int _maximumHealth;
    public int MaximumHealth
    {
        get { return _maximumHealth; }
        private set { _maximumHealth = value; }
    }

    /// <summary>
    /// Color of the mana produced when this enemy is damaged with addHealthMana set, or through
    /// GenerateHealthMana; ChangeHealthColor can be vetoed by listeners.
    /// </summary>
    [SerializeField] private ManaColorSO _healthColor;
    public ManaColorSO HealthColor
    {
        get { return _healthColor; }
        private set { _healthColor = value; }
    }

    /// <summary>
    /// The getter hands out the live list, so adding to it directly skips the duplicate-type check
    /// that AddPassiveAbility and DefaultPassiveAbilityInitialization apply.
    /// </summary>
    public List<BasePassiveAbilitySO> PassiveAbilities { get { return _passiveAbilities; } }
    [SerializeField] private List<BasePassiveAbilitySO> _passiveAbilities = new List<BasePassiveAbilitySO>();

    /// <summary>
    /// Enemies hold no item: HeldItem is null and the item methods further down return false.
    /// </summary>
    public BaseWearableSO HeldItem { get { return null; } }
    public bool HasUsableItem { get { return false; } }

    [SerializeField] private BaseAbilitySelectorSO _abilitySelector;
    public BaseAbilitySelectorSO AbilitySelector
    {
        get { return _abilitySelector; }
        private set { _abilitySelector = value; }
    }

    [SerializeField] private PrioritySO _priority;
    public PrioritySO Priority
    {
        get { return _priority; }
        private set { _priority = value; }
    }

    /// <summary>
    /// Number of consecutive slots the enemy fills starting at SlotID; Damage and ManaDamage use it
    /// to build the covered slot range.
    /// </summary>
    [SerializeField] private int _size;
    public int Size
    {
        get { return _size; }
        private set { _size = value; }
    }

    /// <summary>
    /// Indexed by the slot numbers that UseAbility, GetTurnPriorityWithAbility and the selector
    /// methods use; rebuilds put the base abilities first and ExtraAbilities after them.
    /// </summary>
    [SerializeField] private List<CombatAbility> _currentAbilities;
    public List<CombatAbility> Abilities
    {
        get
        {
            return _currentAbilities;
        }
        private set
        {
            _currentAbilities = value;
        }
    }

    /// <summary>
    /// Compared with ability.abilityName in GetAvailableAbilities; forgotten abilities are skipped
    /// when picking, and the set is cleared when that would leave nothing to pick.
    /// </summary>
    [SerializeField] private HashSet<string> _lockedAbilityNames;
    public HashSet<string> ForgottenAbilityNames
    {
        get
        {
            return _lockedAbilityNames;
        }
        private set
        {
            _lockedAbilityNames = value;
        }
    }

    /// <summary>
    /// Re-appended after the base abilities whenever the ability list is rebuilt, so these survive
    /// SetUpDefaultAbilities, TransformEnemy and SwapWithExtraAbilities.
    /// </summary>
    [SerializeField] private List<ExtraAbilityInfo> _extraAbilities = new List<ExtraAbilityInfo>();
    public List<ExtraAbilityInfo> ExtraAbilities
    {
        get
        {
            return _extraAbilities;
        }
        private set
        {
            _extraAbilities = value;
        }
    }

    /// <summary>
    /// When not null, DefaultPassiveAbilityInitialization loads these instead of the enemy data's
    /// passives; SwapWithExternalPassives sets it and ResetToDefaultPassives sets it back to null.
    /// </summary>
    public List<BasePassiveAbilitySO> ExternalPassives { get; private set; }
    /// <summary>
    /// ApplyStatusEffect merges a repeated EffectType into the existing entry, so it adds at most
    /// one entry per type; UI actions refer to entries by their index in this list.
    /// </summary>
    public List<IStatusEffect> StatusEffects { get; private set; } = new List<IStatusEffect>();
    /// <summary>
    /// A plain list, so adding the same field effect twice keeps two entries and RemoveFieldEffect
    /// drops one per call.
    /// </summary>
    public List<SlotStatusEffectType> CurrentFieldEffects { get; private set; } = new List<SlotStatusEffectType>();

    /// <summary>
    /// Set on the first StartTurn so OnFirstTurnStart posts only once for this unit.
    /// </summary>
    public bool FirstTurnStarted { get; private set; }

    public bool GivesExperience { get; private set; } 
    public bool HasFled { get; private set; }
    /// <summary>
    /// Set by BoxEnemy and cleared by UnboxEnemy, which also takes the new field ID.
    /// </summary>
    public bool IsBoxed { get; private set; }

    [Header("Game Variables")]

    [SerializeField] private int _currentHealth;
    public int CurrentHealth
    {
        get { return _currentHealth; }
        private set { _currentHealth = value; }
    }

    /// <summary>
    /// Stored base value. The getter posts AttacksPerTurn with an IntegerReference holding it and
    /// returns whatever listeners leave there, so a read can differ from the stored value; a base
    /// of 1 raised to 2 by a listener makes GetNextAbilitySlotUsage ask the selector twice.
    /// </summary>
    [SerializeField] private int _attacksPerTurn = 1;
    public int AttacksPerTurn
    {
        get
        {
            IntegerReference attacksReference = new IntegerReference(_attacksPerTurn);
            CombatManager.Instance.PostNotification(TriggerCalls.AttacksPerTurn.ToString(), this, attacksReference);
            return attacksReference.value;
        }
        private set
        {
            _attacksPerTurn = value;
        }
    }

    /// <summary>
    /// Same pattern as AttacksPerTurn: the stored flag seeds the reference and CanSwap listeners
    /// may change it before it is returned.
    /// </summary>
    [SerializeField] private bool _canSwap = true;
    public bool CanSwap
    {
        get
        {
            BooleanWithTriggerReference canSwapReference = new BooleanWithTriggerReference(_canSwap, true);
            CombatManager.Instance.PostNotification(TriggerCalls.CanSwap.ToString(), this, canSwapReference);
            return canSwapReference.value;
        }
        private set
        {
            _canSwap = value;
        }
    }
    [SerializeField] private bool _canBeSwapped = true;
    public bool CanBeSwapped
    {
        get
        {
            BooleanWithTriggerReference canSwapReference = new BooleanWithTriggerReference(_canBeSwapped, true);
            CombatManager.Instance.PostNotification(TriggerCalls.CanBeSwapped.ToString(), this, canSwapReference);
            return canSwapReference.value;
        }
        private set
        {
            _canBeSwapped = value;
        }
    }
    /// <summary>
    /// When this reads false, UseAbility logs an error and ends the turn without running the
    /// ability.
    /// </summary>
    [SerializeField] private bool _canUseAbility = true;
    public bool CanUseAbility
    {
        get
        {
            BooleanWithTriggerReference canAbilityReference = new BooleanWithTriggerReference(_canUseAbility, true);
            CombatManager.Instance.PostNotification(TriggerCalls.CanUseAbility.ToString(), this, canAbilityReference);
            return canAbilityReference.value;
        }
        private set
        {
            _canUseAbility = value;
        }
    }
    /// <summary>
    /// _isAlive backs IsAlive further down; CanUnitDie does not read it and starts from true on
    /// every call, so only CanDie listeners decide the answer.
    /// </summary>
    [SerializeField] private bool _isAlive = true;
    public bool CanUnitDie
    {
        get
        {
            BooleanReference canDieReference = new BooleanReference(true);
            CombatManager.Instance.PostNotification(TriggerCalls.CanDie.ToString(), this, canDieReference);
            return canDieReference.value;
        }
    }
    [SerializeField] private bool _canPassiveTrigger = true;
    public bool CanPassiveTrigger
    {
        get
        {
            BooleanReference canPassiveReference = new BooleanReference(_canPassiveTrigger);
            CombatManager.Instance.PostNotification(TriggerCalls.CanPassiveTrigger.ToString(), this, canPassiveReference);
            return canPassiveReference.value;
        }
        private set
        {
            _canPassiveTrigger = value;
        }
    }

    [SerializeField] private bool _canTurnShowInTimeline = true;
    public bool CanTurnShowInTimeline
    {
        get
        {
            BooleanReference canShowReference = new BooleanReference(_canTurnShowInTimeline);
            CombatManager.Instance.PostNotification(TriggerCalls.CanTurnShowInTimeline.ToString(), this, canShowReference);
            return canShowReference.value;
        }
        private set
        {
            _canTurnShowInTimeline = value;
        }
    }
    /// <summary>
    /// Enemies do not swap or choose abilities by hand, so both report false.
    /// </summary>
    public bool HasManuallySwappedThisTurn { get { return false; } }
    public bool HasManuallyUsedAbilityThisTurn { get { return false; } }
    /// <summary>
    /// Integers keyed by name; a key that was never set reads as 0 through GetStoredValue, and
    /// ContainsStoredValue tells that case apart from a stored 0.
    /// </summary>
    private Dictionary<UnitStoredValueNames, int> StoredValues = new Dictionary<UnitStoredValueNames, int>();

    #endregion

    #region Helper Variables

    /// <summary>
    /// ID names this unit in UI and death actions; SlotID is its leftmost slot, changed by
    /// InitializeSlot, SwapTo and SwappedTo; FieldID is set at creation and by UnboxEnemy.
    /// </summary>
    public int ID { get; private set; }
    public int SlotID { get; private set; }
    public int FieldID { get; private set; }
    public bool IsUnitCharacter
    {
        get { return false; }
    }
    public bool IsMainCharacter
    {
        get { return false; }
    }
    public bool IsAlive
    {
        get
        {
            return _isAlive;
        }
        private set
        {
            _isAlive = value;
        }
    }
    public DeathType DeathBy { get; private set; }

    public int StatusEffectorID { get { return ID; } }
    public bool IsStatusEffectorCharacter { get { return IsUnitCharacter; } }

    /// <summary>
    /// Exposes the same dictionary read-only, so outside writes go through SetStoredValue.
    /// </summary>
    public IReadOnlyDictionary<UnitStoredValueNames, int> ReadOnlyStoredValues
    {
        get
        {
            return StoredValues;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Copies the enemy data into the unit at full health. Abilities are built without a UI update,
    /// and passives are attached but OnPassiveConnected is not called here, so ConnectPassives must
    /// be called later; enter effects wait for InitializationEnd.
    /// </summary>
    public EnemyCombat(int combatID, int fieldID, EnemySO enemy, bool givesExperience)
    {
        // Enemy Setting
        ID = combatID;
        FieldID = fieldID;
        HasFled = false;

        Enemy = enemy;
        Name = Enemy.enemyName;
        EnemyAnimator = Enemy.enemyAnimator;
        UnitTurnSprite = Enemy.enemySprite;
        GivesExperience = givesExperience;

        MaximumHealth = Enemy.health;
        HealthColor = Enemy.healthColor;
        CurrentHealth = MaximumHealth;

        Size = Enemy.size;

        AbilitySelector = Enemy.abilitySelector;

        ForgottenAbilityNames = new HashSet<string>();
        SetUpDefaultAbilities(false);

        Priority = Enemy.priority;

        // Add All Passive Abilities to List
        DefaultPassiveAbilityInitialization();
    }

    public void BoxEnemy()
    {
        IsBoxed = true;
    }

    public void UnboxEnemy(int fieldID)
    {
        FieldID = fieldID;
        IsBoxed = false;
    }

    /// <summary>
    /// Runs the enter effects at once through an immediate action; it is separate from the
    /// constructor so the effects run only after the unit exists and is placed.
    /// </summary>
    public void InitializationEnd()
    {
        if (Enemy.enterEffects != null)
        {
            CombatManager.Instance.ProcessImmediateAction(new ImmediateEffectAction(Enemy.enterEffects, this));
        }
    }

    /// <summary>
    /// Detaches all passives and then runs the exit effects. disconnectPassives is false when the
    /// caller has already disconnected them, as EnemyDeath does after DisconnectPassives.
    /// </summary>
    public void FinalizationEnd(bool disconnectPassives = true)
    {
        RemoveAndDisconnectAllPassiveAbilities(disconnectPassives);

        if (Enemy.exitEffects != null)
        {
            CombatManager.Instance.ProcessImmediateAction(new ImmediateEffectAction(Enemy.exitEffects, this));
        }
    }

    public bool ContainsStoredValue(UnitStoredValueNames valueName)
    {
        return StoredValues.ContainsKey(valueName);
    }

    public int GetStoredValue(UnitStoredValueNames valueName)
    {
        if (StoredValues.TryGetValue(valueName, out int value))
        {
            return value;
        }

        return 0;
    }

    /// <summary>
    /// Adds the key or overwrites its value; a duplicate key never throws here.
    /// </summary>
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
    /// Sets the maximum to at least 1 and caps current health to it. The UI and OnMaxHealthChanged
    /// fire if either value changed, but the return only reports a change of the maximum. Example:
    /// max 10, current 8, new max 5 gives max 5, current 5, a UI delta of -5 and true; a new max of
    /// 0 gives max 1.
    /// </summary>
    public bool MaximizeHealth(int newMaxHealth)
    {
        int health = MaximumHealth;
        int current = CurrentHealth;

        MaximumHealth = Mathf.Max(1, newMaxHealth);
        CurrentHealth = Mathf.Min(CurrentHealth, MaximumHealth);

        if (health != MaximumHealth || CurrentHealth != current)
        {
            CombatManager.Instance.AddUIAction(new EnemyMaximumHealthChangeUIAction(ID, CurrentHealth, MaximumHealth, MaximumHealth - health));

            CombatManager.Instance.PostNotification(TriggerCalls.OnMaxHealthChanged.ToString(), this, null);
        }

        return health != MaximumHealth;
    }

    /// <summary>
    /// CanChangeHealthColor listeners can veto by setting the reference to false; then the color
    /// stays and no UI action is queued.
    /// </summary>
    public bool ChangeHealthColor(ManaColorSO manaColor)
    {
        BooleanReference canChangeReference = new BooleanReference(true);
        CombatManager.Instance.PostNotification(TriggerCalls.CanChangeHealthColor.ToString(), this, canChangeReference);

        if (!canChangeReference.value)
        {
            return false;
        }

        HealthColor = manaColor;

        CombatManager.Instance.AddUIAction(new EnemyHealthColorChangeUIAction(ID, HealthColor));

        return true;
    }

    /// <summary>
    /// Old passives are detached and disconnected and the old exit effects run before Enemy
    /// changes, so they act as the old enemy. maintainMaxHealth keeps the old maximum,
    /// currentToMaxHealth then sets the maximum to current health (at least 1) and overrides it,
    /// and fullyHeal refills to that maximum, otherwise current health is capped. Example: current
    /// 4, old max 10, new data 20: defaults give max 20 and current 4; currentToMaxHealth gives max
    /// 4 and current 4.
    /// </summary>
    public void TransformEnemy(EnemySO enemy, bool fullyHeal, bool maintainMaxHealth, bool currentToMaxHealth)
    {
        // Remove Old Passive Abilities
        FinalizationEnd();
        
        // Enemy Setting
        Enemy = enemy;
        Name = Enemy.enemyName;
        EnemyAnimator = Enemy.enemyAnimator;
        UnitTurnSprite = Enemy.enemySprite;

        if (!maintainMaxHealth)
        {
            MaximumHealth = Enemy.health;
        }

        if (currentToMaxHealth)
        {
            MaximumHealth = Mathf.Max(CurrentHealth, 1);
        }

        HealthColor = Enemy.healthColor;
        CurrentHealth = fullyHeal ? MaximumHealth : Mathf.Min(CurrentHealth, MaximumHealth);

        Size = Enemy.size;

        AbilitySelector = Enemy.abilitySelector;

        // Rebuilds abilities from the new data plus ExtraAbilities without a UI update; forgotten
        // names stay forgotten.
        SetUpDefaultAbilities(false);

        // The passives attached right after this are not connected here, so a caller must run
        // ConnectPassives for OnPassiveConnected to reach them.
        Priority = Enemy.priority;

        // Add All Passive Abilities to List
        DefaultPassiveAbilityInitialization();
    }

    /// <summary>
    /// Only posts OnFleeting; the fled state itself is set by FleeEnemy.
    /// </summary>
    public void UnitWillFlee()
    {
        CombatManager.Instance.PostNotification(TriggerCalls.OnFleeting.ToString(), this, null);
    }

    public void FleeEnemy()
    {
        HasFled = true;
    }

    public int CalculatePercentualAmount(int percentage)
    {
        // 20% of an enemy with 5 health
        // We cannot just do 5 * (20 / 100)
        // This would be done in Integers, not floats, and would output 0
        float valueCalculation = percentage * 1f * MaximumHealth / 100f;

        // Floors and then raises to at least 1: 20% of 5 health gives 1.0 and so 1, while 10% of 5
        // gives 0.5, floored to 0 and raised to 1, so every result is at least 1, even for 0%.
        return Mathf.Max(1, Mathf.FloorToInt(valueCalculation));
    }

    /// <summary>
    /// Starts from true and lets CanHeal listeners veto; directHeal is passed along so they can
    /// tell direct heals from indirect ones.
    /// </summary>
    public bool CanHeal(bool directHeal)
    {
        CanHealReference canReference = new CanHealReference(true, directHeal, false);
        CombatManager.Instance.PostNotification(TriggerCalls.CanHeal.ToString(), this, canReference);

        return canReference.value;
    }

    /// <summary>
    /// OnBeingHealed listeners adjust the amount through the change exception, and OnWillBeHealed
    /// then receives the result; its reference is not read back afterward. Healing is capped at
    /// maximum health, and the return is the health actually gained.
    /// </summary>
    public int Heal(int amount, HealType healType, bool directHeal)
    {
        if (!CanHeal(directHeal))
        {
            return 0;
        }

        // Await Other Triggers
        IntValueChangeException modifiedAmount = new IntValueChangeException(amount);
        CombatManager.Instance.PostNotification(TriggerCalls.OnBeingHealed.ToString(), this, modifiedAmount);

        int newAmount = modifiedAmount.GetModifiedValue();

        IntegerReference postChange = new IntegerReference(newAmount);
        CombatManager.Instance.PostNotification(TriggerCalls.OnWillBeHealed.ToString(), this, postChange);

        // Do Heal
        int wouldHeal = Mathf.Min(CurrentHealth + newAmount, MaximumHealth);
        // Example: current 7, max 10, amount 5 gives wouldHeal 10 and healed 3; at full health
        // healed is 0 and only the not-healed UI is queued.
        int healed = wouldHeal - CurrentHealth;

        if (healed != 0)
        {
            CurrentHealth = wouldHeal;

            // The UI shows the requested amount while OnHealed and OnDirectHealed share one
            // reference holding the amount actually gained.
            CombatManager.Instance.AddUIAction(new EnemyHealedUIAction(ID, CurrentHealth, MaximumHealth, newAmount, healType));

            IntegerReference healReference = new IntegerReference(healed);
            CombatManager.Instance.PostNotification(TriggerCalls.OnHealed.ToString(), this, healReference);

            if (directHeal)
            {
                CombatManager.Instance.PostNotification(TriggerCalls.OnDirectHealed.ToString(), this, healReference);
            }
        }
        else
        {
            CombatManager.Instance.AddUIAction(new EnemyNotHealedUIAction(ID, newAmount, healType));
        }

        return healed;
    }

    /// <summary>
    /// Called on this unit as the attacker before it damages targetUnit. OnWillApplyDamage
    /// listeners adjust the amount, and they are told the target's size and whether its health is
    /// at least this unit's; attacker and target both at 5 health give true because the comparison
    /// is &lt;=.
    /// </summary>
    public int WillApplyDamage(int amount, IUnit targetUnit)
    {
        int targetHealth = targetUnit.CurrentHealth;
        bool opponentHealthIsBigger = CurrentHealth <= targetHealth;

        DamageDealtValueChangeException modifiedAmount = new DamageDealtValueChangeException(amount, opponentHealthIsBigger, targetUnit.Size);
        CombatManager.Instance.PostNotification(TriggerCalls.OnWillApplyDamage.ToString(), this, modifiedAmount);

        return modifiedAmount.GetModifiedValue();
    }

    /// <summary>
    /// Tells this unit's OnDidApplyDamage listeners how much damage it dealt.
    /// </summary>
    public void DidApplyDamage(int amount)
    {
        IntegerReference amountReference = new IntegerReference(amount);
        CombatManager.Instance.PostNotification(TriggerCalls.OnDidApplyDamage.ToString(), this, amountReference);
    }

    /// <summary>
    /// The slot range given to OnBeingDamaged listeners covers the whole body, or a single slot
    /// when targetSlotOffset is 0 or more. Health stops at 0, the return is the health actually
    /// lost, and a death sub action is queued only when this call took health to 0.
    /// </summary>
    public int Damage(int amount, IUnit killer, DeathType deathType, int targetSlotOffset = -1, bool addHealthMana = true, 
        bool directDamage = true, bool ignoresShield = false, DamageType specialDamage = DamageType.None)
    {
        // What Slots Would Take The Damage
        int minimumSlot = SlotID;
        int maximumSlot = SlotID + Size - 1;

        if (targetSlotOffset >= 0)
        {
            // The offset counts from SlotID and is clamped into the body. Example: SlotID 2 and
            // Size 3 cover slots 2 to 4; offset 1 targets slot 3, and offset 5 clamps to 4.
            targetSlotOffset = Mathf.Clamp(SlotID + targetSlotOffset, minimumSlot, maximumSlot);

            minimumSlot = targetSlotOffset;
            maximumSlot = targetSlotOffset;
        }

        // Await Other Triggers
        DamageReceivedValueChangeException modifiedAmount =
            new DamageReceivedValueChangeException(amount, directDamage, ignoresShield, minimumSlot, maximumSlot);

        CombatManager.Instance.PostNotification(TriggerCalls.OnBeingDamaged.ToString(), this, modifiedAmount);
        int newAmount = modifiedAmount.GetModifiedValue();

        // Do Damage
        int wouldRemain = Mathf.Max(CurrentHealth - newAmount, 0);
        // Example: 3 health hit for 5 leaves 0 and damaged 3, while the UI still shows 5 as the
        // amount.
        int damaged = CurrentHealth - wouldRemain;

        if (damaged != 0)
        {
            CurrentHealth = wouldRemain;

            if (specialDamage == DamageType.None)
            {
                // Without an explicit type, Utils picks one from the modified amount.
                specialDamage = Utils.GetBasicDamageTypeFromAmount(newAmount);
            }

            CombatManager.Instance.AddUIAction(new EnemyDamagedUIAction(ID, CurrentHealth, MaximumHealth, newAmount, specialDamage));

            if (addHealthMana)
            {
                // Each hit that lowers health adds the fixed Utils.enemyManaAmount of HealthColor
                // mana, whatever the damage size.
                CombatManager.Instance.ProcessImmediateAction(new AddManaToManaBarAction(HealthColor, Utils.enemyManaAmount, IsUnitCharacter, ID));
            }

            CombatManager.Instance.PostNotification(TriggerCalls.OnDamaged.ToString(), this, null);

            if (directDamage)
            {
                CombatManager.Instance.PostNotification(TriggerCalls.OnDirectDamaged.ToString(), this, new IntegerReference(damaged));
            }
        }
        else if (!modifiedAmount.ShouldIgnoreUI)
        {
            // A hit that removes nothing shows the not-damaged UI unless a listener set
            // ShouldIgnoreUI on the exception.
            CombatManager.Instance.AddUIAction(new EnemyNotDamagedUIAction(ID));
        }

        // The damaged check keeps a unit already at 0 from queuing another death on a zero-damage
        // hit.
        if (CurrentHealth == 0 && damaged != 0)
        {
            CombatManager.Instance.AddSubAction(new EnemyDeathAction(ID, killer, deathType));
        }

        return damaged;
    }

    /// <summary>
    /// The exception always gets directDamage false and ignoresShield true. Unlike Damage, this
    /// generates no mana, skips OnDirectDamaged, shows no UI when nothing is lost, and queues death
    /// only while IsAlive, with no killer.
    /// </summary>
    public int ManaDamage(int amount, bool useManaSound, DeathType deathType)
    {
        // What Slots Would Take The Damage
        int minimumSlot = SlotID;
        int maximumSlot = SlotID + Size - 1;

        // Await Other Triggers
        DamageReceivedValueChangeException modifiedAmount = 
            new DamageReceivedValueChangeException(amount, false, true, minimumSlot, maximumSlot);
        CombatManager.Instance.PostNotification(TriggerCalls.OnBeingDamaged.ToString(), this, modifiedAmount);

        int newAmount = modifiedAmount.GetModifiedValue();

        // Do Damage
        int wouldRemain = Mathf.Max(CurrentHealth - newAmount, 0);
        int damaged = CurrentHealth - wouldRemain;

        if (damaged != 0)
        {
            CurrentHealth = wouldRemain;

            // useManaSound picks the Mana type for the UI; otherwise None is passed on as is,
            // without the Utils lookup Damage uses.
            CombatManager.Instance.AddUIAction(new EnemyDamagedUIAction(ID, CurrentHealth, MaximumHealth, newAmount, useManaSound ? DamageType.Mana : DamageType.None));
            CombatManager.Instance.PostNotification(TriggerCalls.OnDamaged.ToString(), this, null);
        }

        if (IsAlive && CurrentHealth == 0 && damaged != 0)
        {
            CombatManager.Instance.AddSubAction(new EnemyDeathAction(ID, null, deathType));
        }

        return damaged;
    }

    /// <summary>
    /// Stores the given value directly with no triggers and no death action, and returns true; the
    /// UI gets the difference as the damage amount, which is negative when health rises.
    /// </summary>
    public bool SetHealthTo(int newHealth)
    {
        int damaged = CurrentHealth - newHealth;
        CurrentHealth = newHealth;

        CombatManager.Instance.AddUIAction(new EnemyDamagedUIAction(ID, CurrentHealth, MaximumHealth, damaged, DamageType.Weak));

        return true;
    }

    /// <summary>
    /// Only lowers health: if current health is already at or below newHealth nothing changes and 0
    /// is returned. Example: 8 reduced to 3 returns 5. No triggers or death action follow.
    /// </summary>
    public int ReduceHealthTo(int newHealth)
    {
        int damaged = CurrentHealth - newHealth;
        if (CurrentHealth <= newHealth)
        {
            return 0;
        }

        CurrentHealth = newHealth;
        CombatManager.Instance.AddUIAction(new EnemyDamagedUIAction(ID, CurrentHealth, MaximumHealth, damaged, DamageType.Weak));

        return damaged;
    }

    /// <summary>
    /// Zeroes health and queues a death sub action of type DirectDeath without posting any damage
    /// triggers; the UI shows the health lost as the damage amount.
    /// </summary>
    public bool DirectDeath(IUnit killer)
    {
        int damaged = CurrentHealth;

        CurrentHealth = 0;
        CombatManager.Instance.AddUIAction(new EnemyDamagedUIAction(ID, CurrentHealth, MaximumHealth, damaged, DamageType.Weak));

        CombatManager.Instance.AddSubAction(new EnemyDeathAction(ID, killer, DeathType.DirectDeath));

        return true;
    }

    /// <summary>
    /// Adds mana of the current health color without any damage taking place.
    /// </summary>
    public void GenerateHealthMana(int amount)
    {
        CombatManager.Instance.ProcessImmediateAction(new AddManaToManaBarAction(HealthColor, amount, IsUnitCharacter, ID));
    }

    /// <summary>
    /// Enemies have no ability uses, random abilities or wearables, so these hooks return false and
    /// change nothing.
    /// </summary>
    public bool RefreshAbilityUse()
    {
        return false;
    }

    public bool ExhaustAbilityUse()
    {
        return false;
    }

    public bool TryPerformRandomAbility()
    {
        return false;
    }

    public bool TrySetUpNewItem(BaseWearableSO newItem)
    {
        return false;
    }

    public bool TryConsumeWearable()
    {
        return false;
    }

    /// <summary>
    /// Sets the slot without posting move triggers, unlike SwapTo and SwappedTo.
    /// </summary>
    public void InitializeSlot(int slotID)
    {
        SlotID = slotID;
    }

    /// <summary>
    /// SwapTo and SwappedTo each post their own trigger and then OnMoved, both with the previous
    /// slot, so OnMoved listeners see moves from either path.
    /// </summary>
    public void SwapTo(int slotID)
    {
        int oldSlot = SlotID;
        SlotID = slotID;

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
    /// Swap uses do not apply to enemies, so this always returns false.
    /// </summary>
    public bool RestoreSwapUse()
    {
        return false;
    }

    /// <summary>
    /// Builds a new list from the data abilities in order, then every extra ability. Example: two
    /// data abilities and one extra give slots 0, 1 and 2, with the extra at 2.
    /// ForgottenAbilityNames is left as is, and the UI refreshes only when updateUI is true.
    /// </summary>
    public void SetUpDefaultAbilities(bool updateUI)
    {
        // Clear All Attacks
        Abilities = new List<CombatAbility>();

        // Set Basic Attacks
        foreach (EnemyAbilityInfo enemyAbility in Enemy.abilities)
        {
            Abilities.Add(new CombatAbility(enemyAbility));
        }

        // Set Extra Attacks
        foreach (ExtraAbilityInfo extraAbility in ExtraAbilities)
        {
            Abilities.Add(new CombatAbility(extraAbility.ability, extraAbility.rarity));
        }

        // Show UI
        if (updateUI)
        {
            CombatManager.Instance.AddUIAction(new EnemyUpdateAllAttacksUIAction(ID, Abilities.ToArray()));
        }
    }

    /// <summary>
    /// Ends the turn at once if the slot is out of range or CanUseAbility is false. Otherwise it
    /// posts OnAbilityWillBeUsed and queues animation, effects and an EndAbilityAction as root
    /// actions, in that order.
    /// </summary>
    public void UseAbility(int abilitySlot)
    {
        if (abilitySlot < 0 || abilitySlot >= Abilities.Count)
        {
            Debug.LogError(Name + " cannot use ability in slot " + abilitySlot + ", it does not exist");
            EndTurn();
            return;
        }

        AbilitySO ability = Abilities[abilitySlot].ability;

        if (!CanUseAbility)
        {
            Debug.LogError(Name + " cannot use " + ability.abilityName + " probably due to stunned");
            EndTurn();
            return;
        }

        StringReference abilityReference = new StringReference(ability.abilityName);
        CombatManager.Instance.PostNotification(TriggerCalls.OnAbilityWillBeUsed.ToString(), this, abilityReference);

        // The attack name banner is skipped in video mode; the ability still runs.
        if (!DebugUtils.videoMode)
        {
            CombatManager.Instance.AddUIAction(new ShowAttackInformationUIAction(ID, IsUnitCharacter, ability.abilityName));
        }

        CombatManager.Instance.AddRootAction(new PlayAbilityAnimationAction(ability.visuals, ability.animationTarget, this));

        CombatManager.Instance.AddRootAction(new EffectAction(ability.effects, this));
        CombatManager.Instance.AddRootAction(new EndAbilityAction(ID, IsUnitCharacter));
    }

    /// <summary>
    /// Posts OnAbilityUsed before EndTurn queues the end of the turn.
    /// </summary>
    public void AbilityHasFinished()
    {
        CombatManager.Instance.PostNotification(TriggerCalls.OnAbilityUsed.ToString(), this, null);
        EndTurn();
    }

    /// <summary>
    /// Searches from the end, so with duplicate names the highest slot wins, which favors extras
    /// appended after the base abilities. Matches ability.name, while forgetting uses abilityName;
    /// returns -1 when nothing matches.
    /// </summary>
    public int GetLastAbilityIDFromName(string abilityName)
    {
        for (int i = Abilities.Count - 1; i >= 0; i--)
        {
            if (Abilities[i].ability.name == abilityName)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// If forgetting leaves nothing available, the set is cleared and only this name is forgotten
    /// again. With a single ability it still ends up forgotten, and the slot pickers then fall back
    /// to the full list.
    /// </summary>
    public void ForgetAbility(string abilityName)
    {
        ForgottenAbilityNames.Add(abilityName);

        if (GetAvailableAbilities().Count <= 0)
        {
            UnforgetAbilities();
            ForgottenAbilityNames.Add(abilityName);
        }
    }

    public void UnforgetAbilities()
    {
        ForgottenAbilityNames.Clear();
    }

    /// <summary>
    /// Appends to both lists and queues an add-attack UI action, so the new ability sits at slot
    /// Abilities.Count - 1 after the call.
    /// </summary>
    public void AddExtraAbility(ExtraAbilityInfo extra)
    {
        ExtraAbilities.Add(extra);

        CombatAbility newAbility = new CombatAbility(extra.ability, extra.rarity);

        // Must be last to display correctly
        Abilities.Add(newAbility);

        CombatManager.Instance.AddUIAction(new EnemyAddAttackUIAction(ID, newAbility));
    }

    /// <summary>
    /// Removes the first equal entry from ExtraAbilities, then the last ability with the same
    /// ability and rarity, scanning from the end so it reaches the appended copy before any base
    /// ability that matches; the UI gets the removed index.
    /// </summary>
    public void TryRemoveExtraAbility(ExtraAbilityInfo extra)
    {
        if (!ExtraAbilities.Contains(extra))
        {
            return;
        }

        ExtraAbilities.Remove(extra);

        for (int i = Abilities.Count - 1; i >= 0; i--)
        {
            if (Abilities[i].ability == extra.ability && Abilities[i].rarity == extra.rarity)
            {
                Abilities.RemoveAt(i);

                CombatManager.Instance.AddUIAction(new EnemyRemoveAttackUIAction(ID, i));

                return;
            }
        }
    }

    /// <summary>
    /// Replaces the base abilities with the given extras while keeping ExtraAbilities after them,
    /// always refreshing the UI. Enemy is untouched, so SetUpDefaultAbilities or TransformEnemy
    /// restore the data abilities.
    /// </summary>
    public bool SwapWithExtraAbilities(ExtraAbilityInfo[] extras)
    {
        // Clear All Basic Abilities
        Abilities.Clear();

        // Set New Basic Attacks
        foreach (ExtraAbilityInfo ability in extras)
        {
            Abilities.Add(new CombatAbility(ability.ability, ability.rarity));
        }

        // Set Extra Attacks
        foreach (ExtraAbilityInfo extraAbility in ExtraAbilities)
        {
            Abilities.Add(new CombatAbility(extraAbility.ability, extraAbility.rarity));
        }

        // Show UI
        CombatManager.Instance.AddUIAction(new EnemyUpdateAllAttacksUIAction(ID, Abilities.ToArray()));

        return true;
    }

    /// <summary>
    /// Drops the external passives, detaches and disconnects the current ones, reloads the enemy
    /// data's passives and connects them; the UI is updated twice, first empty, then with the new
    /// list.
    /// </summary>
    public bool ResetToDefaultPassives()
    {
        ExternalPassives?.Clear();
        ExternalPassives = null;

        RemoveAndDisconnectAllPassiveAbilities();

        DefaultPassiveAbilityInitialization();
        CombatManager.Instance.AddUIAction(new EnemyPassiveAbilityChangeUIAction(ID, PassiveAbilities.ToArray()));

        ConnectPassives();

        return true;
    }

    /// <summary>
    /// Same sequence as ResetToDefaultPassives but loads a copy of extras; when extras share a
    /// type, only the first of them is kept.
    /// </summary>
    public bool SwapWithExternalPassives(BasePassiveAbilitySO[] extras)
    {
        RemoveAndDisconnectAllPassiveAbilities();

        ExternalPassives = new List<BasePassiveAbilitySO>(extras);

        DefaultPassiveAbilityInitialization();
        CombatManager.Instance.AddUIAction(new EnemyPassiveAbilityChangeUIAction(ID, PassiveAbilities.ToArray()));

        ConnectPassives();

        return true;
    }

    /// <summary>
    /// Only posts OnCombatStart.
    /// </summary>
    public void StartCombat()
    {
        CombatManager.Instance.PostNotification(TriggerCalls.OnCombatStart.ToString(), this, null);
    }

    /// <summary>
    /// Queues the turn-start action, posts OnFirstTurnStart once per unit and OnTurnStart on every
    /// turn, then starts the ability in abilitySlot.
    /// </summary>
    public void StartTurn(int abilitySlot)
    {
        CombatManager.Instance.AddRootAction(new EnemyTurnStartAction(ID));

        if (!FirstTurnStarted)
        {
            CombatManager.Instance.PostNotification(TriggerCalls.OnFirstTurnStart.ToString(), this, null);
            FirstTurnStarted = true;
        }
        CombatManager.Instance.PostNotification(TriggerCalls.OnTurnStart.ToString(), this, null);

        UseAbility(abilitySlot);
    }

    /// <summary>
    /// Posts OnTurnFinished with a reference that starts at false.
    /// </summary>
    public void EnemyTurnEnd()
    {
        TurnFinishedReference finished = new TurnFinishedReference(false);

        CombatManager.Instance.PostNotification(TriggerCalls.OnTurnFinished.ToString(), this, finished);
    }

    /// <summary>
    /// Queues the turn end before NextTurnAction so this unit's turn closes before the next one
    /// starts.
    /// </summary>
    public void EndTurn()
    {
        CombatManager.Instance.AddRootAction(new EnemyTurnEndAction(ID));
        CombatManager.Instance.AddRootAction(new NextTurnAction());
    }

    /// <summary>
    /// Skips the excluded index, forgotten names and, when the selector uses rarity, rarity values
    /// of 0 or less. The result holds the same CombatAbility objects as Abilities, which is why
    /// callers map picks back with Abilities.IndexOf.
    /// </summary>
    private List<CombatAbility> GetAvailableAbilities(int excludeIndex = -1)
    {
        List<CombatAbility> availableAbilities = new List<CombatAbility>();

        for (int i = 0; i < Abilities.Count; i++)
        {
            if (i == excludeIndex)
            {
                continue;
            }

            CombatAbility combatAbility = Abilities[i];

            if (ForgottenAbilityNames.Contains(combatAbility.ability.abilityName))
            {
                continue;
            }

            if (AbilitySelector.UsesRarity)
            {
                if (combatAbility.rarity.rarityValue <= 0)
                {
                    continue;
                }
            }

            availableAbilities.Add(combatAbility);
        }

        return availableAbilities;
    }

    /// <summary>
    /// If filtering leaves nothing, forgotten names are cleared and every ability becomes eligible,
    /// zero-rarity ones included. The selector is asked once per attack and negative answers are
    /// dropped; then ExtraAdditionalAttacks listeners can add names, each mapped to its last
    /// matching slot and appended after the regular picks.
    /// </summary>
    public int[] GetNextAbilitySlotUsage()
    {
        // Get Available Abilities
        List<CombatAbility> availableAbilities = GetAvailableAbilities();
        if (availableAbilities.Count <= 0)
        {
            UnforgetAbilities();
            availableAbilities.AddRange(Abilities);
        }

        List<int> slots = new List<int>();

        // Get As Many Possible Ability Usages
        int attacksTurn = AttacksPerTurn;
        // AttacksPerTurn is read once above, so its trigger fires once per call rather than once
        // per loop check.
        for (int attack = 0; attack < attacksTurn; attack++)
        {
            // The selector returns an index into availableAbilities, not Abilities, so it is
            // translated back. Example: three abilities with slot 1 forgotten leave slots 0 and 2
            // available, and a pick of 1 becomes slot 2.
            int attackSlot = AbilitySelector.GetNextAbilitySlotUsage(availableAbilities, this);

            if (attackSlot >= 0)
            {
                int attackID = Abilities.IndexOf(availableAbilities[attackSlot]);
                slots.Add(attackID);
            }
        }

        // Get Additional Ability Usages
        List<string> abilityNames = new List<string>();
        CombatManager.Instance.PostNotification(TriggerCalls.ExtraAdditionalAttacks.ToString(), this, abilityNames);

        foreach (string ability in abilityNames)
        {
            int attackID = GetLastAbilityIDFromName(ability);

            if (attackID >= 0)
            {
                slots.Add(attackID);
            }
        }

        // Return Slots
        return slots.ToArray();
    }

    /// <summary>
    /// Tries to avoid tryExcludeIndex; if that leaves nothing, all abilities, the excluded one
    /// included, become eligible. A negative selector answer is returned unchanged.
    /// </summary>
    public int GetSingleAbilitySlotUsage(int tryExcludeIndex)
    {
        // Get Available Abilities
        List<CombatAbility> availableAbilities = GetAvailableAbilities(tryExcludeIndex);
        if (availableAbilities.Count <= 0)
        {
            UnforgetAbilities();
            availableAbilities.AddRange(Abilities);
        }

        int attackSlot = AbilitySelector.GetNextAbilitySlotUsage(availableAbilities, this);

        if (attackSlot >= 0)
        {
            return Abilities.IndexOf(availableAbilities[attackSlot]);
        }

        return attackSlot;
    }

    /// <summary>
    /// Turn priority is the unit's priority plus the ability's. Slots at or past the end give 0;
    /// callers must pass a slot of 0 or more, and HasAbilityID checks the full range.
    /// </summary>
    public int GetTurnPriorityWithAbility(int abilitySlot)
    {
        if (abilitySlot >= Abilities.Count)
        {
            return 0;
        }

        AbilitySO ability = Abilities[abilitySlot].ability;

        return Priority.priorityValue + ability.priority.priorityValue;
    }

    public bool HasAbilityID(int abilitySlot)
    {
        return abilitySlot >= 0 && abilitySlot < Abilities.Count;
    }

    /// <summary>
    /// CanApplyStatusEffect listeners can block the effect. A type already present is merged into
    /// the existing entry with AddContent, whose result is returned, and the passed object is not
    /// stored; a new type is appended, attached and announced with OnStatusEffectApplied. An amount
    /// of 0 turns off the UI animation.
    /// </summary>
    public bool ApplyStatusEffect(IStatusEffect statusEffect, int amount)
    {
        StatusEffectApplication applyReference = new StatusEffectApplication(statusEffect);
        CombatManager.Instance.PostNotification(TriggerCalls.CanApplyStatusEffect.ToString(), this, applyReference);

        if (!applyReference.value)
        {
            return false;
        }

        bool wasAlreadyPresent = false;
        bool shouldItExist = true;

        for (int i = 0; i < StatusEffects.Count; i++)
        {
            IStatusEffect effect = StatusEffects[i];

            if (effect.EffectType == statusEffect.EffectType)
            {
                shouldItExist = effect.AddContent(statusEffect);
                wasAlreadyPresent = true;

                bool turnOffUIAnimation = amount == 0;
                CombatManager.Instance.AddUIAction(new EnemyStatusEffectUpdatedUIAction(ID, i, effect.DisplayText, true, amount, turnOffUIAnimation));

                break;
            }
        }

        if (!wasAlreadyPresent)
        {
            StatusEffects.Add(statusEffect);
            statusEffect.OnTriggerAttached(this);

            bool turnOffUIAnimation = amount == 0;
            CombatManager.Instance.AddUIAction(new EnemyStatusEffectAppliedUIAction(ID, statusEffect.EffectInfo, statusEffect.DisplayText, amount, turnOffUIAnimation));

            CombatManager.Instance.PostNotification(TriggerCalls.OnStatusEffectApplied.ToString(), this, applyReference);
        }

        return shouldItExist;
    }

    /// <summary>
    /// Strips the content of the last effect of this type. One that refuses removal stays, and only
    /// its lost stacks are shown; otherwise it is detached and removed, and the result is at least
    /// 1 so an empty removed effect still counts. Returns 0 when the type is absent.
    /// </summary>
    public int TryRemoveStatusEffect(StatusEffectType type)
    {
        int totalStacks = 0;

        for (int i = StatusEffects.Count - 1; i >= 0; i--)
        {
            if (StatusEffects[i].EffectType == type)
            {
                totalStacks = StatusEffects[i].JustRemoveAllContent();

                if (!StatusEffects[i].CanBeRemoved)
                {
                    if (totalStacks > 0)
                    {
                        CombatManager.Instance.AddUIAction(new EnemyStatusEffectUpdatedUIAction(ID, i, StatusEffects[i].DisplayText, true, -totalStacks, false));
                    }
                    break;
                }

                StatusEffects[i].OnTriggerDettached(this);
                StatusEffects.RemoveAt(i);

                CombatManager.Instance.AddUIAction(new EnemyStatusEffectRemovedUIAction(ID, i));

                totalStacks = Mathf.Max(1, totalStacks);
                break;
            }
        }

        return totalStacks;
    }

    /// <summary>
    /// Walks from the end so RemoveAt does not shift indices not yet visited, which also fills the
    /// index lists in descending order for the single combined UI action. Stacks are summed from
    /// every effect, including those that stay.
    /// </summary>
    public int TryRemoveAllStatusEffects()
    {
        int totalStacks = 0;

        List<int> uiRemovedIndices = new List<int>();
        List<int> uiUpdatedIndices = new List<int>();
        List<string> uiDisplayText = new List<string>();

        for (int i = StatusEffects.Count - 1; i >= 0; i--)
        {
            int stacks = StatusEffects[i].JustRemoveAllContent();
            totalStacks += stacks;

            if (!StatusEffects[i].CanBeRemoved)
            {
                if (stacks > 0)
                {
                    uiUpdatedIndices.Add(i);
                    uiDisplayText.Add(StatusEffects[i].DisplayText);
                }
                continue;
            }

            uiRemovedIndices.Add(i);
            StatusEffects[i].OnTriggerDettached(this);
            StatusEffects.RemoveAt(i);
        }

        CombatManager.Instance.AddUIAction(new EnemyStatusEffectRemovedAndUpdatedAllUIAction(ID, 
            uiUpdatedIndices.ToArray(), uiDisplayText.ToArray(), uiRemovedIndices.ToArray(), true));

        return totalStacks;
    }

    /// <summary>
    /// Takes the absolute amount and adds it to every effect whose IsPositive matches
    /// increasePositives; the return counts it once per effect that accepted it. Example: -2 with
    /// three matching effects, two accepting, returns 4. Display texts are read before each
    /// increase.
    /// </summary>
    public int IncreaseStatusEffects(int amount, bool increasePositives)
    {
        amount = Mathf.Abs(amount);
        int totalPositivesIncreased = 0;

        string[] displayTexts = new string[StatusEffects.Count];

        for (int i = 0; i < StatusEffects.Count; i++)
        {
            IStatusEffect effect = StatusEffects[i];
            displayTexts[i] = effect.DisplayText;

            if (effect.IsPositive == increasePositives)
            {
                if (effect.TryAddContent(amount))
                {
                    totalPositivesIncreased += amount;
                }
            }
        }

        if (totalPositivesIncreased > 0)
        {
            CombatManager.Instance.AddUIAction(new EnemyStatusEffectUpdatedAllUIAction(ID, displayTexts, amount, increasePositives));
        }

        return totalPositivesIncreased;
    }

    /// <summary>
    /// Removes the last effect of the type without checking CanBeRemoved or stripping content,
    /// unlike TryRemoveStatusEffect.
    /// </summary>
    public bool RemoveStatusEffect(StatusEffectType type)
    {
        bool didRemove = false;

        for (int i = StatusEffects.Count - 1; i >= 0; i--)
        {
            if (StatusEffects[i].EffectType == type)
            {
                StatusEffects[i].OnTriggerDettached(this);
                StatusEffects.RemoveAt(i);
                didRemove = true;

                CombatManager.Instance.AddUIAction(new EnemyStatusEffectRemovedUIAction(ID, i));
                break;
            }
        }

        return didRemove;
    }

    /// <summary>
    /// Removes every removable effect and leaves the rest in place; showInfo goes to the UI, and
    /// EnemyDeath passes false.
    /// </summary>
    public bool RemoveAllStatusEffects(bool showInfo)
    {
        List<int> uiIndices = new List<int>();

        for (int i = StatusEffects.Count - 1; i >= 0; i--)
        {
            if (!StatusEffects[i].CanBeRemoved)
            {
                continue;
            }

            uiIndices.Add(i);
            StatusEffects[i].OnTriggerDettached(this);
            StatusEffects.RemoveAt(i);
        }

        CombatManager.Instance.AddUIAction(new EnemyStatusEffectRemovedAndUpdatedAllUIAction(ID, null, null,
            uiIndices.ToArray(), showInfo));

        return true;
    }

    /// <summary>
    /// Only refreshes the UI for the first effect of the type; the effect's values are not changed
    /// here.
    /// </summary>
    public void StatusEffectValuesChanged(StatusEffectType type, int amount)
    {
        for (int i = 0; i < StatusEffects.Count; i++)
        {
            IStatusEffect effect = StatusEffects[i];
            if (effect.EffectType == type)
            {
                CombatManager.Instance.AddUIAction(new EnemyStatusEffectUpdatedUIAction(ID, i, effect.DisplayText,
                    false, amount, false));
                break;
            }
        }
    }

    /// <summary>
    /// Calls DettachRestrictor on the last effect of the type but keeps it in the list; returns
    /// whether one was found.
    /// </summary>
    public bool DettachStatusRestrictor(StatusEffectType type)
    {
        bool didRemove = false;

        for (int i = StatusEffects.Count - 1; i >= 0; i--)
        {
            if (StatusEffects[i].EffectType == type)
            {
                StatusEffects[i].DettachRestrictor(this);
                didRemove = true;

                break;
            }
        }

        return didRemove;
    }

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
    /// This and ReconnectAllStatusEffects detach or reattach every effect without changing the list
    /// or queuing UI actions.
    /// </summary>
    public void DisconnectAllStatusEffects()
    {
        foreach (IStatusEffect effect in StatusEffects)
        {
            effect.OnTriggerDettached(this);
        }
    }

    public void ReconnectAllStatusEffects()
    {
        foreach (IStatusEffect effect in StatusEffects)
        {
            effect.OnTriggerAttached(this);
        }
    }

    public void AddFieldEffect(SlotStatusEffectType fieldEffect)
    {
        CurrentFieldEffects.Add(fieldEffect);
    }

    public void RemoveFieldEffect(SlotStatusEffectType fieldEffect)
    {
        CurrentFieldEffects.Remove(fieldEffect);
    }

    public bool ContainsFieldEffect(SlotStatusEffectType fieldEffect)
    {
        return CurrentFieldEffects.Contains(fieldEffect);
    }

    /// <summary>
    /// Attaches without connecting and skips any type already present, including passives still in
    /// PassiveAbilities. A non-null ExternalPassives, even an empty one, replaces the enemy data's
    /// list entirely.
    /// </summary>
    public void DefaultPassiveAbilityInitialization()
    {
        // External Passive Check
        if (ExternalPassives != null)
        {
            foreach (BasePassiveAbilitySO passiveAbility in ExternalPassives)
            {
                if (ContainsPassiveAbility(passiveAbility.type))
                {
                    continue;
                }

                PassiveAbilities.Add(passiveAbility);
                passiveAbility.OnTriggerAttached(this);
            }
            return;
        }

        // Normal Addition
        if (Enemy.passiveAbilities != null)
        {
            foreach (BasePassiveAbilitySO passiveAbility in Enemy.passiveAbilities)
            {
                if (ContainsPassiveAbility(passiveAbility.type))
                {
                    continue;
                }

                PassiveAbilities.Add(passiveAbility);
                passiveAbility.OnTriggerAttached(this);
            }
        }
    }

    /// <summary>
    /// Refuses a type already present; otherwise attaches and connects at once, unlike the bulk
    /// loading, and refreshes the UI.
    /// </summary>
    public bool AddPassiveAbility(BasePassiveAbilitySO passiveAbility)
    {
        if (ContainsPassiveAbility(passiveAbility.type))
        {
            return false;
        }

        PassiveAbilities.Add(passiveAbility);
        passiveAbility.OnTriggerAttached(this);
        passiveAbility.OnPassiveConnected(this);
        CombatManager.Instance.AddUIAction(new EnemyPassiveAbilityChangeUIAction(ID, PassiveAbilities.ToArray()));

        return true;
    }

    /// <summary>
    /// Detaches every passive; disconnectPassives false leaves OnPassiveDisconnected to a caller
    /// that has already run it. The list is then emptied, and the UI shows no passives.
    /// </summary>
    public bool RemoveAndDisconnectAllPassiveAbilities(bool disconnectPassives = true)
    {
        foreach (BasePassiveAbilitySO passiveAbility in PassiveAbilities)
        {
            passiveAbility.OnTriggerDettached(this);

            if (disconnectPassives)
            {
                passiveAbility.OnPassiveDisconnected(this);
            }
        }

        PassiveAbilities.Clear();
        CombatManager.Instance.AddUIAction(new EnemyPassiveAbilityChangeUIAction(ID, PassiveAbilities.ToArray()));

        return true;
    }

    /// <summary>
    /// Passives are told apart by type, not by asset, so two assets of one type count as the same
    /// passive.
    /// </summary>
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

    public void ConnectPassives()
    {
        foreach (BasePassiveAbilitySO passiveAbility in PassiveAbilities)
        {
            passiveAbility.OnPassiveConnected(this);
        }
    }

    public void DisconnectPassives()
    {
        foreach (BasePassiveAbilitySO passiveAbility in PassiveAbilities)
        {
            passiveAbility.OnPassiveDisconnected(this);
        }
    }

    // DEATH

    public void EnemyDeath(DeathReference deathReference, DeathType deathType)
    {
        // Passives are disconnected first, then the unit is marked dead and OnDeath posts, with
        // OnKill sent to the killer only when there is one. Status effects are removed without
        // info, and FinalizationEnd(false) detaches passives and runs exit effects without
        // disconnecting them again.
        DisconnectPassives();

        IsAlive = false;
        DeathBy = deathType;
        CombatManager.Instance.PostNotification(TriggerCalls.OnDeath.ToString(), this, deathReference);

        if (deathReference.HasKiller)
        {
            CombatManager.Instance.PostNotification(TriggerCalls.OnKill.ToString(), deathReference.killer, this);
        }

        RemoveAllStatusEffects(false);
        FinalizationEnd(false);
    }

    /// <summary>
    /// Enemies show no volatile pop-up, so this does nothing.
    /// </summary>
    public void SetVolatileUpdateUIAction(bool shouldPopUp = false)
    {
    }

    #endregion PublicMethods
}
