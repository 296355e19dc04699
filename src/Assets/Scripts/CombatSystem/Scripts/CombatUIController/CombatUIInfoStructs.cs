/*
 * Holds the combat UI's own copy of slot, character, enemy and mana state, so the display reads
 * these objects rather than the live combat units. Character and enemy info objects are filled
 * once from a combat unit in their constructors and then kept current by small edit methods.
 * Several pairs of lists are index-aligned: effects and texts, abilities and filled costs, and
 * abilities and timeline slots. Every add and remove therefore touches both lists of a pair at the
 * same index. ManaSlotUIInfo and CostSlotUIInfo link to each other in both directions, and their
 * Just* methods change only one side so each class can update the other without calling back in a
 * loop.
 */
using UnityEngine;
using FMODUnity;
using System.Collections.Generic;
using System;

/// <summary>
/// Tracks the field effects shown on one combat slot, identified by the slot ID copied at
/// construction.
/// </summary>
public class SlotCombatUIInfo
{
    //Fields
    public int SlotID { get; set; }

    /// <summary>
    /// Index-aligned with FieldEffectTexts: the methods below change both at the same position, so
    /// status IDs passed to them index both lists.
    /// </summary>
    public List<SlotStatusEffectInfoSO> FieldEffects { get; set; } = new List<SlotStatusEffectInfoSO>();

    public List<string> FieldEffectTexts { get; set; } = new List<string>();

    //Properties
    public Sprite[] FieldEffectsSpriteArray
    {
        get
        {
            // A new array is built on every read, and a null effect entry yields a null sprite at
            // that position, e.g. effects [A, null] give [A.icon, null].
            Sprite[] result = new Sprite[FieldEffects.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = FieldEffects[i]?.icon;
            }
            return result;
        }
    }

    /// <summary>
    /// ToArray returns a copy, so editing the returned array does not change the stored texts.
    /// </summary>
    public string[] FieldEffectTextArray => FieldEffectTexts.ToArray();


    //Constructors
    public SlotCombatUIInfo(CombatSlot slot)
    {
        SlotID = slot.SlotID;
    }

    //Methods
    public void AddFieldEffect(SlotStatusEffectInfoSO info, string text)
    {
        // Appended to the end of both lists, so the new effect's index equals the old count.
        FieldEffects.Add(info);
        FieldEffectTexts.Add(text);
    }

    public void UpdateFieldEffect(int statusID, string text)
    {
        // Only the text changes; the effect info at that index stays as it was.
        FieldEffectTexts[statusID] = text;
    }

    public void UpdateAllFieldEffects(string[] texts)
    {
        // Stops at the shorter of the two, so extra incoming texts are ignored and stored texts
        // past texts.Length keep their old values, e.g. three stored and two given replaces only
        // indices 0 and 1.
        for (int i = 0; i < FieldEffectTexts.Count && i < texts.Length; i++)
        {
            FieldEffectTexts[i] = texts[i];
        }
    }

    public void RemoveFieldEffect(int statusID)
    {
        // Removing from both lists keeps them aligned; every later entry shifts down one index.
        FieldEffects.RemoveAt(statusID);
        FieldEffectTexts.RemoveAt(statusID);
    }
}

/// <summary>
/// UI snapshot of one player character: sprites, field position, health, abilities with the mana
/// placed toward each cost, passives, worn item, status effects and stored values.
/// </summary>
public class CharacterCombatUIInfo
{
    //Fields
    public CharacterSO CharacterBase { get; set; }
    public string Name { get; set; }
    public Sprite Portrait { get; set; }
    public Sprite BackPortrait { get; set; }
    public ExtraCharacterCombatSpritesSO ExtraPortraitHandler { get; set; }
    public int ExtraPortraitID { get; set; }
    public RuntimeAnimatorController CharacterAnimator { get; set; }

    public int ID { get; set; }
    public int FieldID { get; set; }
    public int SlotID { get; set; }
    public bool IsFinalized { get; set; }
    public Vector3 LastFieldPosition { get; set; }

    public ManaColorSO HealthColor { get; set; }
    public int CurrentHealth { get; set; }
    public int MaxHealth { get; set; }

    public bool CanSwap { get; set; }
    public bool CanUseAbilities { get; set; }
    /// <summary>
    /// Each entry is a new CombatAbility built from the unit's, and FilledCosts holds one array per
    /// ability at the same index, sized to that ability's cost.
    /// </summary>
    public List<CombatAbility> Abilities { get; set; } = new List<CombatAbility>();
    public List<ManaColorSO[]> FilledCosts { get; set; } = new List<ManaColorSO[]>();
    /// <summary>
    /// Index into both Abilities and FilledCosts; only this class's methods assign it.
    /// </summary>
    public int SelectedAbility { get; private set; }

    public List<BasePassiveAbilitySO> Passives { get; set; } = new List<BasePassiveAbilitySO>();

    public BaseWearableSO Item { get; set; }
    public bool ItemConsumed { get; set; }

    public List<StatusEffectInfoSO> StatusEffects { get; set; } = new List<StatusEffectInfoSO>();
    public List<string> StatusEffectTexts { get; set; } = new List<string>();

    public IReadOnlyDictionary<UnitStoredValueNames, int> StoredValues { get; set; }

    //Properties
    public HealthBarType HealthBarSpriteType
    {
        get
        {
            // Characters able to use abilities get the with-ability bar type, all others the
            // no-ability one.
            if (CanUseAbilities) return HealthBarType.CombatCharacterWithAbility;
            else return HealthBarType.CombatCharacterNoAbility;
        }
    }

    public Sprite[] StatusEffectsSpriteArray
    {
        get
        {
            Sprite[] result = new Sprite[StatusEffects.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = StatusEffects[i]?.icon;
            }
            return result;
        }
    }

    public string[] StatusEffectTextArray => StatusEffectTexts.ToArray();

    public ManaColorSO[] SelectedAbilityCost
    {
        get
        {
            // Guards the empty case, where SelectedAbility can be -1 after construction, so
            // callers get null instead of an index error.
            if (Abilities.Count <= 0) return null;
            return Abilities[SelectedAbility].cost;
        }
    }

    public ManaColorSO[] SelectedAbilityFilledCost
    {
        get
        {
            // Same guard for the filled cost list, which the methods here keep at the same count
            // as Abilities.
            if (FilledCosts.Count <= 0) return null;
            return FilledCosts[SelectedAbility];
        }
    }

    public List<AbilitySO> AbilityList
    {
        get
        {
            // Builds a fresh list of the underlying ability assets in the same order as Abilities.
            List<AbilitySO> result = new List<AbilitySO>();
            foreach (CombatAbility atk in Abilities)
            {
                result.Add(atk.ability);
            }
            return result;
        }
    }


    //Constructors
    public CharacterCombatUIInfo(CharacterCombat character)
    {
        // Sprites, the extra sprite handler and the animator come from the character's base asset
        // rather than the combat unit, and the extra sprite index restarts at 0.
        CharacterBase = character.Character;
        Name = character.Name;
        Portrait = CharacterBase.characterSprite;
        BackPortrait = CharacterBase.characterBackSprite;
        ExtraPortraitHandler = CharacterBase.extraCombatSprites;
        ExtraPortraitID = 0;
        CharacterAnimator = CharacterBase.characterAnimator;

        ID = character.ID;
        FieldID = character.FieldID;
        SlotID = character.SlotID;
        // Both are reset to these defaults here and in Resurrect; nothing else in this class sets
        // them.
        IsFinalized = false;
        LastFieldPosition = Vector3.zero;

        HealthColor = character.HealthColor;
        CurrentHealth = character.CurrentHealth;
        MaxHealth = character.MaximumHealth;

        CanSwap = character.CanSwapNoTrigger;
        CanUseAbilities = character.CanUseAbilitiesNoTrigger;
        foreach (CombatAbility ability in character.CombatAbilities)
        {
            Abilities.Add(new CombatAbility(ability));
            // Each filled cost starts as an array of the ability's cost length seeded with null
            // through Helpers.Populate, so no mana counts as placed yet.
            ManaColorSO[] filledCost = Helpers.Populate(new ManaColorSO[ability.cost.Length], null);
            FilledCosts.Add(filledCost);
        }
        // Worked values: three abilities select index 1, one ability selects 0, and none gives -1.
        SelectedAbility = Mathf.Min(1, Abilities.Count - 1);

        Item = character.HeldItem;
        ItemConsumed = character.IsWearableConsumed;

        Passives.AddRange(character.PassiveAbilities);

        // Effect info and display text are added in the unit's order, so the two lists stay
        // index-aligned.
        foreach (IStatusEffect statusEffect in character.StatusEffects)
        {
            StatusEffects.Add(statusEffect.EffectInfo);
            StatusEffectTexts.Add(statusEffect.DisplayText);
        }
        StoredValues = character.ReadOnlyStoredValues;
    }

    //Methods
    public void Transform(CharacterCombat charInfo, ManaColorSO healthColor, int currentHealth, int maxHealth)
    {
        // Swaps in another character's identity, sprites, health and abilities while keeping the
        // existing ID, field and slot positions, swap and ability flags, item and status effects.
        CharacterBase = charInfo.Character;
        Name = charInfo.Name;
        Portrait = CharacterBase.characterSprite;
        BackPortrait = CharacterBase.characterBackSprite;
        ExtraPortraitHandler = CharacterBase.extraCombatSprites;
        ExtraPortraitID = 0;
        CharacterAnimator = CharacterBase.characterAnimator;

        HealthColor = healthColor;
        CurrentHealth = currentHealth;
        MaxHealth = maxHealth;

        Abilities.Clear();
        FilledCosts.Clear();
        foreach (CombatAbility ability in charInfo.CombatAbilities)
        {
            Abilities.Add(new CombatAbility(ability));
            ManaColorSO[] filledCost = Helpers.Populate(new ManaColorSO[ability.cost.Length], null);
            FilledCosts.Add(filledCost);
        }
        // Unlike the constructor, selection moves to the last ability, e.g. four abilities select
        // index 3.
        SelectedAbility = Abilities.Count - 1;

        Passives.Clear();
        Passives.AddRange(charInfo.PassiveAbilities);
    }

    /// <summary>
    /// Sprites are rebuilt from the current CharacterBase rather than from charInfo, so a character
    /// changed by Transform keeps its new look. Position, health and the swap and ability flags
    /// come from charInfo, while MaxHealth, abilities and effects are left alone.
    /// </summary>
    public void Resurrect(CharacterCombat charInfo)
    {
        Portrait = CharacterBase.characterSprite;
        BackPortrait = CharacterBase.characterBackSprite;
        ExtraPortraitID = 0;

        FieldID = charInfo.FieldID;
        SlotID = charInfo.SlotID;
        IsFinalized = false;
        LastFieldPosition = Vector3.zero;

        CurrentHealth = charInfo.CurrentHealth;

        CanSwap = charInfo.CanSwapNoTrigger;
        CanUseAbilities = charInfo.CanUseAbilitiesNoTrigger;
    }

    public void SetSelectedAbility(int sel)
    {
        // Clamp bounds are 0 and Abilities.Count, e.g. -2 becomes 0, and 9 with four abilities
        // becomes 4.
        SelectedAbility = Mathf.Clamp(sel, 0, Abilities.Count);
    }

    public void AddAttack(CombatAbility attack)
    {
        // The new ability gets a matching filled cost at the same end index; SelectedAbility is
        // not moved.
        Abilities.Add(new CombatAbility(attack));
        ManaColorSO[] filledCost = Helpers.Populate(new ManaColorSO[attack.cost.Length], null);
        FilledCosts.Add(filledCost);
    }

    public void RemoveAttack(int attackID)
    {
        Abilities.RemoveAt(attackID);
        FilledCosts.RemoveAt(attackID);

        // Keeps the selection on the same ability when an earlier one is removed, e.g. selected 2
        // with attack 1 removed gives 1. Removing the selected ability moves the selection down
        // one, and selected 0 with attack 0 removed stays 0 through the clamp.
        if(SelectedAbility >= attackID)
        {
            SelectedAbility = Mathf.Clamp(SelectedAbility - 1, 0, Abilities.Count);
        }
    }

    public void UpdateAttacks(CombatAbility[] attacks)
    {
        // Replaces every ability and discards all filled costs, rebuilding one per new ability.
        Abilities.Clear();
        FilledCosts.Clear();
        foreach (CombatAbility attack in attacks)
        {
            Abilities.Add(new CombatAbility(attack));
            ManaColorSO[] filledCost = Helpers.Populate(new ManaColorSO[attack.cost.Length], null);
            FilledCosts.Add(filledCost);
        }
        SelectedAbility = Abilities.Count - 1;
    }

    public void UpdateSelectedAbilityFilledCosts(CostSlotUIInfo[] costs)
    {
        // Writes into the stored array in place, so arrays obtained earlier from
        // SelectedAbilityFilledCost see the change. costs needs at least as many entries as the
        // selected cost, and a cost slot without a connected mana slot writes null.
        ManaColorSO[] currentlyFilledCost = FilledCosts[SelectedAbility];
        for (int i = 0; i < currentlyFilledCost.Length; i++)
        {
            currentlyFilledCost[i] = costs[i].Mana;
        }
    }

    public void UpdatePassives(BasePassiveAbilitySO[] passives)
    {
        // Replaces the contents of the passives list, not the list object.
        Passives.Clear();
        Passives.AddRange(passives);
    }

    public void AddStatusEffect(StatusEffectInfoSO info, string text)
    {
        // Same index-aligned pair pattern as the slot field effects.
        StatusEffects.Add(info);
        StatusEffectTexts.Add(text);
    }

    public void UpdateStatusEffect(int statusID, string text)
    {
        StatusEffectTexts[statusID] = text;
    }

    public void UpdateAllStatusEffects(string[] texts)
    {
        // As with the field effects, only indices present in both the stored texts and the given
        // texts change.
        for(int i = 0; i < StatusEffectTexts.Count && i < texts.Length; i++)
        {
            StatusEffectTexts[i] = texts[i];
        }
    }

    public void RemoveStatusEffect(int statusID)
    {
        // Every effect after statusID shifts down one index in both lists.
        StatusEffects.RemoveAt(statusID);
        StatusEffectTexts.RemoveAt(statusID);
    }

    public void RemoveAndUpdateAllStatusEffects(int[] updateIDs, string[] updateTexts, int[] sortedRemovedIDs)
    {
        // Text updates run first, using indices from before any removal. A null updateIDs skips
        // them, and updateTexts is read at the same positions, so it needs at least as many
        // entries.
        if(updateIDs != null)
        {
            for(int i = 0; i < updateIDs.Length; i++)
            {
                StatusEffectTexts[updateIDs[i]] = updateTexts[i];
            }
        }
        // Each RemoveAt shifts the entries after it, so order matters: with five effects, [3, 1]
        // removes the original 3 and 1, while [1, 3] removes the original 1 and 4.
        for(int i = 0; i < sortedRemovedIDs.Length; i++)
        {
            StatusEffects.RemoveAt(sortedRemovedIDs[i]);
            StatusEffectTexts.RemoveAt(sortedRemovedIDs[i]);
        }
    }

    /// <summary>
    /// Returns true only when Portrait or BackPortrait actually changed.
    /// </summary>
    public bool TrySetExtraSprites(ExtraSpriteType spriteType)
    {
        // The Equals(null) check also catches an object that compares equal to null without being
        // a null reference, as destroyed Unity objects do.
        if(ExtraPortraitHandler == null || ExtraPortraitHandler.Equals(null))
        {
            return false;
        }
        var spriteOptions = ExtraPortraitHandler.GetSpriteOptions(spriteType);
        switch (spriteOptions)
        {
            case ExtraSpriteOptions.UseDefault:
                // The change flag is computed before overwriting, by comparing the current sprites
                // with the base asset's defaults.
                bool spriteUpdated = Portrait != CharacterBase.characterSprite || BackPortrait != CharacterBase.characterBackSprite;
                Portrait = CharacterBase.characterSprite;
                BackPortrait = CharacterBase.characterBackSprite;
                return spriteUpdated;
            case ExtraSpriteOptions.UseSpecial:
                Sprite portrait, backPortrait;
                // The handler receives the current extra sprite index and returns the index to
                // store for the next call, along with the two sprites it outputs.
                ExtraPortraitID = ExtraPortraitHandler.TryGetSpecialSprites(ExtraPortraitID, out portrait, out backPortrait);
                
                spriteUpdated = Portrait != portrait || BackPortrait != backPortrait;
                Portrait = portrait;
                BackPortrait = backPortrait;

                return spriteUpdated;
            // Any other option leaves the sprites untouched and reports no change.
            default:
                return false;
        }
    }
}

/// <summary>
/// UI snapshot of one enemy; in place of filled costs it records, per ability, the timeline time
/// slots that use that ability.
/// </summary>
public class EnemyCombatUIInfo
{
    //Fields
    public EnemySO EnemyBase { get; set; }
    public string Name { get; set; }
    public Sprite Portrait { get; set; }
    public int ID { get; set; }
    public int FieldID { get; set; }
    public int SlotID { get; set; }
    public bool IsFinalized { get; set; }
    public Vector3 LastFieldPosition { get; set; }

    public ManaColorSO HealthColor { get; set; }
    public int CurrentHealth { get; set; }
    public int MaxHealth { get; set; }

    public List<CombatAbility> Abilities { get; set; } = new List<CombatAbility>();
    /// <summary>
    /// Index-aligned with Abilities: entry i lists the time slot IDs whose turns use ability i.
    /// </summary>
    public List<List<int>> AbilityTimelineSlots { get; set; } = new List<List<int>>();
    public int SelectedAbility { get; private set; }

    public List<BasePassiveAbilitySO> Passives { get; set; } = new List<BasePassiveAbilitySO>();

    public List<StatusEffectInfoSO> StatusEffects { get; set; } = new List<StatusEffectInfoSO>();
    public List<string> StatusEffectTexts { get; set; } = new List<string>();

    public IReadOnlyDictionary<UnitStoredValueNames, int> StoredValues { get; set; }

    //Properties
    public HealthBarType HealthBarSpriteType => HealthBarType.Basic;

    /// <summary>
    /// As for characters, a fresh array with a null sprite for each null effect entry.
    /// </summary>
    public Sprite[] StatusEffectsSpriteArray
    {
        get
        {
            Sprite[] result = new Sprite[StatusEffects.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = StatusEffects[i]?.icon;
            }
            return result;
        }
    }

    public string[] StatusEffectTextArray => StatusEffectTexts.ToArray();

    public List<AbilitySO> AbilityList
    {
        get
        {
            List<AbilitySO> result = new List<AbilitySO>();
            foreach (CombatAbility atk in Abilities)
            {
                result.Add(atk.ability);
            }
            return result;
        }
    }

    //Constructors
    public EnemyCombatUIInfo(EnemyCombat enemy)
    {
        EnemyBase = enemy.Enemy;
        Name = enemy.Name;
        // The portrait comes from the enemy's turn sprite rather than its base asset.
        Portrait = enemy.UnitTurnSprite;

        ID = enemy.ID;
        FieldID = enemy.FieldID;
        SlotID = enemy.SlotID;
        IsFinalized = false;
        LastFieldPosition = Vector3.zero;

        HealthColor = enemy.HealthColor;
        CurrentHealth = enemy.CurrentHealth;
        MaxHealth = enemy.MaximumHealth;

        foreach (CombatAbility ability in enemy.Abilities)
        {
            Abilities.Add(new CombatAbility(ability));
            AbilityTimelineSlots.Add(new List<int>());
        }
        // Enemies start on index 0, unlike characters.
        SelectedAbility = 0;

        Passives.AddRange(enemy.PassiveAbilities);

        foreach (IStatusEffect statusEffect in enemy.StatusEffects)
        {
            StatusEffects.Add(statusEffect.EffectInfo);
            StatusEffectTexts.Add(statusEffect.DisplayText);
        }
        StoredValues = enemy.ReadOnlyStoredValues;
    }

    //Methods
    public void Transform(EnemyCombat enemy, ManaColorSO healthColor, int currentHealth, int maxHealth)
    {
        EnemyBase = enemy.Enemy;
        Name = enemy.Name;
        Portrait = enemy.UnitTurnSprite;

        HealthColor = healthColor;
        CurrentHealth = currentHealth;
        MaxHealth = maxHealth;

        // Only Abilities is rebuilt. UpdateAbilityTimelineSlots then resizes the timeline list to
        // match, so recorded time slots at surviving indices are kept.
        Abilities.Clear();
        foreach (CombatAbility ability in enemy.Abilities)
        {
            Abilities.Add(new CombatAbility(ability));
        }
        UpdateAbilityTimelineSlots();
        // Selection returns to index 0, whereas UpdateAttacks below selects the last ability.
        SelectedAbility = 0;

        Passives.Clear();
        Passives.AddRange(enemy.PassiveAbilities);
    }

    public void SetSelectedAbility(int sel)
    {
        // Same clamp as for characters, between 0 and Abilities.Count.
        SelectedAbility = Mathf.Clamp(sel, 0, Abilities.Count);
    }

    public void AddAttack(CombatAbility attack)
    {
        Abilities.Add(new CombatAbility(attack));
        // A new empty timeline list at the same end index keeps the two lists aligned.
        AbilityTimelineSlots.Add(new List<int>());
    }

    public void RemoveAttack(int attackID)
    {
        Abilities.RemoveAt(attackID);
        AbilityTimelineSlots.RemoveAt(attackID);

        // Same selection shift as the character version, e.g. selected 3 with attack 0 removed
        // gives 2.
        if (SelectedAbility >= attackID)
        {
            SelectedAbility = Mathf.Clamp(SelectedAbility - 1, 0, Abilities.Count);
        }
    }

    public void UpdateAttacks(CombatAbility[] attacks)
    {
        Abilities.Clear();
        foreach (CombatAbility attack in attacks)
        {
            Abilities.Add(new CombatAbility(attack));
        }
        // Resizes rather than clears, so existing time slot lists survive at their indices.
        UpdateAbilityTimelineSlots();
        SelectedAbility = Abilities.Count - 1;
    }

    public AbilitySO GetAbilityBySlotID(int attackSlotID)
    {
        // Out-of-range IDs, including negative ones, return null instead of throwing.
        if (attackSlotID < 0 || attackSlotID >= Abilities.Count) return null;

        return Abilities[attackSlotID].ability;
    }

    private void UpdateAbilityTimelineSlots()
    {
        // Trims or pads from the end only, e.g. five lists for three abilities removes indices 4
        // and 3, and one list for three abilities appends two empty lists. Existing lists are
        // never emptied here.
        if (AbilityTimelineSlots.Count > Abilities.Count)
        {
            for (int i = AbilityTimelineSlots.Count - 1; i >= Abilities.Count; i--)
            {
                AbilityTimelineSlots.RemoveAt(i);
            }
        }
        else if (AbilityTimelineSlots.Count < Abilities.Count)
        {
            for (int i = AbilityTimelineSlots.Count; i < Abilities.Count; i++)
            {
                AbilityTimelineSlots.Add(new List<int>());
            }
        }
    }

    public void UpdatePassives(BasePassiveAbilitySO[] passives)
    {
        Passives.Clear();
        Passives.AddRange(passives);
    }

    public void ClearTimelineSlots()
    {
        // Empties each per-ability list but keeps one list per ability, so indices stay aligned.
        foreach(List<int> slot in AbilityTimelineSlots)
        {
            slot.Clear();
        }
    }

    public void TryReAddTimelineTurn(TurnUIInfo turn)
    {
        // Unlike AddTimelineTurn, an ability slot ID outside the list is ignored here rather than
        // throwing.
        if (turn.abilitySlotID < 0 || turn.abilitySlotID >= AbilityTimelineSlots.Count)
        {
            return;
        }
        // Secret turns are never recorded, so they are listed under no ability.
        if (turn.isSecret)
        {
            return;
        }
        AbilityTimelineSlots[turn.abilitySlotID].Add(turn.timeSlotID);
    }

    public void AddTimelineTurn(TurnUIInfo turn)
    {
        if (turn.isSecret)
        {
            return;
        }
        // The ability slot ID must be a valid index here, as there is no range check.
        AbilityTimelineSlots[turn.abilitySlotID].Add(turn.timeSlotID);
    }

    public void ReRollTimelineSlot(int timeSlot, int previousAbility, int newAbility)
    {
        // List.Remove drops only the first matching entry and does nothing if it is absent, but
        // the add always happens, so the time slot ends up listed under newAbility either way.
        AbilityTimelineSlots[previousAbility].Remove(timeSlot);
        AbilityTimelineSlots[newAbility].Add(timeSlot);
    }

    public void AddStatusEffect(StatusEffectInfoSO info, string text)
    {
        StatusEffects.Add(info);
        StatusEffectTexts.Add(text);
    }

    public void UpdateStatusEffect(int statusID, string text)
    {
        StatusEffectTexts[statusID] = text;
    }

    public void UpdateAllStatusEffects(string[] texts)
    {
        for (int i = 0; i < StatusEffectTexts.Count && i < texts.Length; i++)
        {
            StatusEffectTexts[i] = texts[i];
        }
    }

    public void RemoveStatusEffect(int statusID)
    {
        StatusEffects.RemoveAt(statusID);
        StatusEffectTexts.RemoveAt(statusID);
    }

    /// <summary>
    /// Same update-then-remove order, and the same shifting rule for removals, as the character
    /// version.
    /// </summary>
    public void RemoveAndUpdateAllStatusEffects(int[] updateIDs, string[] updateTexts, int[] sortedRemovedIDs)
    {
        if (updateIDs != null)
        {
            for (int i = 0; i < updateIDs.Length; i++)
            {
                StatusEffectTexts[updateIDs[i]] = updateTexts[i];
            }
        }
        for (int i = 0; i < sortedRemovedIDs.Length; i++)
        {
            StatusEffects.RemoveAt(sortedRemovedIDs[i]);
            StatusEffectTexts.RemoveAt(sortedRemovedIDs[i]);
        }
    }
}

/// <summary>
/// UI state of one mana bar slot: the mana it holds, whether the pointer has grabbed it, whether it
/// is jumping and which cost slot it is plugged into.
/// </summary>
public class ManaSlotUIInfo
{
    //Fields
    public int SlotID { get; }
    public ManaBarType SlotType { get; }
    public ManaColorSO Mana { get; private set; }
    public bool BeingGrabbed { get; private set; }
    public CostSlotUIInfo ConnectedSlot { get; private set; }
    /// <summary>
    /// Also counts a value that compares equal to null as empty, not just a null reference.
    /// </summary>
    public bool IsEmpty => Mana == null || Mana.Equals(null);
    public bool InUse => ConnectedSlot != null;
    public bool IsJumping { get; private set; }
    public ManaJumperHandler JumpHandler { get; private set; }


    //Constructors
    public ManaSlotUIInfo(int slot, ManaBarType type)
    {
        SlotID = slot;
        SlotType = type;
        Mana = null;
        BeingGrabbed = false;
        ConnectedSlot = null;
        IsJumping = false;
    }


    //Methods
    public void SetMana(ManaColorSO mana)
    {
        Mana = mana;

        if(IsJumping)
        {
            // While jumping, the handler's sprite follows the new mana; mana must be non-null
            // here, since its sprite is read directly.
            JumpHandler?.UpdateManaSprite(mana.manaSprite);
        }
    }

    public void ConsumeMana()
    {
        // Mana is cleared before the interrupt is handed to CombatManager.Instance, so the slot is
        // already empty at that point. The cost slot link is then dropped on both sides.
        Mana = null;
        if (BeingGrabbed)
        {
            CombatManager.Instance.ProcessImmediateAction(new InterruptManaPointerDragImmediateAction());
        }
        DisconnectSlot();
    }

    public void GrabMana()
    {
        // In this document the grab flag is read only by ConsumeMana and by
        // CostSlotUIInfo.BeingGrabbed.
        BeingGrabbed = true;
    }

    public void ReleaseMana()
    {
        BeingGrabbed = false;
    }

    public void ConnectSlot(CostSlotUIInfo slot)
    {
        // The old cost slot's back-link is cleared first, and then both sides are set to the new
        // pair. slot must not be null, because JustConnect is called on it.
        ConnectedSlot?.JustDisconnect();

        ConnectedSlot = slot;

        ConnectedSlot.JustConnect(this);
    }

    public void DisconnectSlot()
    {
        // Clears both directions of the link and does nothing extra when not connected.
        ConnectedSlot?.JustDisconnect();

        ConnectedSlot = null;
    }

    /// <summary>
    /// One-sided clear used by CostSlotUIInfo.DisconnectSlot, so the two classes do not call each
    /// other back in a loop.
    /// </summary>
    public void JustDisconnect()
    {
        ConnectedSlot = null;
    }

    public void StartJump(ManaJumperHandler jumpHandler)
    {
        // The handler is kept only while jumping, and EndJump drops it.
        JumpHandler = jumpHandler;
        IsJumping = true;
    }

    public void EndJump()
    {
        JumpHandler = null;
        IsJumping = false;
    }
}

/// <summary>
/// One cost slot of an ability: ManaSlot is the mana color the cost asks for, and the linked mana
/// slot supplies the mana actually placed.
/// </summary>
public class CostSlotUIInfo
{
    //Fields
    public ManaColorSO ManaSlot { get; set; }
    public ManaSlotUIInfo ConnectedSlot { get; private set; }
    /// <summary>
    /// Null when no mana slot is connected, and also when the connected one is empty.
    /// </summary>
    public ManaColorSO Mana => ConnectedSlot?.Mana;

    /// <summary>
    /// Same null-or-equals-null test as ManaSlotUIInfo.IsEmpty.
    /// </summary>
    public bool HasManaSlot => ManaSlot != null && !ManaSlot.Equals(null);
    public bool IsConnected => ConnectedSlot != null;
    /// <summary>
    /// True only when a mana slot is connected and its mana matches the requested color under ==.
    /// </summary>
    public bool IsProperlyConnected => ConnectedSlot != null && ConnectedSlot.Mana == ManaSlot;

    /// <summary>
    /// Mirrors the connected mana slot's grab flag, and is false when unconnected.
    /// </summary>
    public bool BeingGrabbed => IsConnected && ConnectedSlot.BeingGrabbed;


    //Constructors
    public CostSlotUIInfo()
    {
        ManaSlot = null;
        ConnectedSlot = null;
    }


    //Methods
    public void JustConnect(ManaSlotUIInfo slot)
    {
        // One-sided: called from ManaSlotUIInfo.ConnectSlot, which sets its own side.
        ConnectedSlot = slot;
    }

    public void DisconnectSlot()
    {
        // Clears the mana slot's back-link as well as this side.
        ConnectedSlot?.JustDisconnect();

        ConnectedSlot = null;
    }

    public void JustDisconnect()
    {
        // One-sided clear, called from ManaSlotUIInfo when it disconnects or connects to another
        // cost slot.
        ConnectedSlot = null;
    }
}

/// <summary>
/// Bundles what an intent shows for its targets: slot IDs, the areSlotFields flag and parallel
/// sprite and color arrays.
/// </summary>
public class IntentTargetsUIInfo
{
    public int[] slotIDs;
    public bool areSlotFields;
    public Sprite[] sprites;
    public Color[] colors;

    public IntentTargetsUIInfo(int[] slotIDs, bool areSlotFields, Sprite[] sprites, Color[] colors)
    {
        // The arrays are stored as given, not copied, so later edits by the caller show up here.
        this.slotIDs = slotIDs;
        this.areSlotFields = areSlotFields;
        this.sprites = sprites;
        this.colors = colors;
    }
}
