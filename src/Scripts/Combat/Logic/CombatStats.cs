using FMODUnity;
using System.Collections.Generic;
using Tools;
using TMPro;
using UnityEngine;
using System.Linq;
using UnityEngine.Assertions;
using DG.Tweening;

/// <summary>
/// Master container of the battle state
/// </summary>
[System.Serializable]
public class CombatStats
{
    #region General Data
    // -------- DATA --------

    public Dictionary<int, CharacterCombat> Characters = new Dictionary<int, CharacterCombat>();
    public Dictionary<int, EnemyCombat> Enemies = new Dictionary<int, EnemyCombat>();

    /// <summary>
    /// These are only valid after Initialization fills manaBars. Index 0 is the main bar and index
    /// 1 is the yellow bar, matching GetManaBar.
    /// </summary>
    public ManaBar MainManaBar => manaBars[0];
    public ManaBar YellowManaBar => manaBars[1];
    public ManaBar[] manaBars = new ManaBar[2];

    public Dictionary<StatusEffectType, StatusEffectInfoSO> statusEffectDataBase = new Dictionary<StatusEffectType, StatusEffectInfoSO>();
    public Dictionary<SlotStatusEffectType, SlotStatusEffectInfoSO> slotStatusEffectDataBase = new Dictionary<SlotStatusEffectType, SlotStatusEffectInfoSO>();

    private int[] _activeCharacterIDsOnField;
    public Dictionary<int, CharacterCombat> CharactersOnField { get; private set; } = new Dictionary<int, CharacterCombat>();
    private int[] _activeEnemyIDsOnField;
    public Dictionary<int, EnemyCombat> EnemiesOnField { get; private set; } = new Dictionary<int, EnemyCombat>();

    public Dictionary<int, BoxedEnemy> BoxedEnemies { get; private set; } = new Dictionary<int, BoxedEnemy>();

    // -------- COMPONENTS --------

    public AudioControllerSO audioController;
    public SlotsCombat combatSlots;
    public PlayerCombat playerCombat;
    public Timeline timeline;
    public StoredManaBox overflowMana;
    public CombatEnvironmentHandler combatEnvironment;
    public CombatDialogueHandler dialogue;

    // -------- VISUAL --------

    public CombatVisualizationController combatUI;
    public ManaColorSO yellowManaColor;
    public ManaColorSO redManaColor;
    public ManaColorSO blueManaColor;
    public ManaColorSO purpleManaColor;
    
    // -------- COMBAT PROGRESS --------

    public bool HasPrematureFinalization { get; private set; } //whether the combat was finished through a field effect and not defeating the enemies
    public bool HasCombatFinalized { get; private set; }

    /// <summary>
    /// This is false as soon as either side has no living unit on the field, including when that
    /// side's field is empty.
    /// </summary>
    public bool InCombat => EnemiesAlive && CharactersAlive;

    public bool EnemiesAlive
    {
        get
        {
            foreach (EnemyCombat enemy in EnemiesOnField.Values)
            {
                if (enemy.IsAlive)
                    return true;
            }

            return false;
        }
    }

    public bool CharactersAlive
    {
        get
        {
            foreach (CharacterCombat character in CharactersOnField.Values)
            {
                if (character.IsAlive)
                    return true;
            }

            return false;
        }
    }

    // -------- LUCKY MANA --------

    public int LuckyManaPercentage { get; private set; }
    public int LuckyManaAmount { get; private set; }

    // -------- SPECIAL VARIABLES --------

    public int StatusEffectReductionBlockSources { get; set; }
    // -------- CURRENCY --------

    public int ExtraCurrency {  get; private set; }
    public int CurrencyMultiplier { get; private set; }
    public List<string> ExtraLootItems { get; private set; } = new List<string>();
    public List<string> OverWorldItemsChange { get; private set; } = new List<string>();

    public int ExtraTreasureLoot { get; private set; }
    public int ExtraShopItemLoot { get; private set; }
    public int PlayerCurrency { get; private set; }
    public int LostCurrency { get;  private set; }

    // -------- SPECIAL SCENES --------
    public SpecialSceneType SpecialScene { get; private set; }

    // -------- LUCKY MANA --------

    public ManaColorSO LuckyManaColor { get; private set; }

    // -------- INPUT --------

    public bool PlayerInputLocked { get; private set; } = true;

    // -------- UNLOCKABLES --------

    private UnlockablesManager _unlockablesManager;

    // -------- FORBIDDEN FRUIT --------

    List<int> _enemiesFirstTypeWithForbiddenFruit = new List<int>();
    List<int> _enemiesSecondTypeWithForbiddenFruit = new List<int>();

    #endregion

    #region Combat Initializations
    
    /// <summary>
    /// Dictionary.Add throws if two entries share the same effect type.
    /// </summary>
    public void PrepareEffectsDataBase(StatusEffectInfoSO[] statusEffects, SlotStatusEffectInfoSO[] slotStatusEffects)
    {
        foreach (StatusEffectInfoSO info in statusEffects)
        {
            statusEffectDataBase.Add(info.statusEffectType, info);
        }

        foreach(SlotStatusEffectInfoSO slotInfo in slotStatusEffects)
        {
            slotStatusEffectDataBase.Add(slotInfo.slotStatusEffectType, slotInfo);
        }
    }
    public void Initialization(OverworldCombatSharedDataSO preCombatData, ManaColorSO luckyColor, UnlockablesManager unlockables)
    {
        //Initialize unlockable manager
        _unlockablesManager = unlockables;

        //Initialize player currency
        PlayerCurrency = preCombatData.playerCurrency;

        //initialize UI struct(basically populate the empty list with the correct types)
        combatUI.FirstInitialization();

        //initialize the base player data
        playerCombat = new PlayerCombat(preCombatData.playerData);

        //Initialize Main objects for the combat
        overflowMana = new StoredManaBox();

        //Initialize mana bar
        manaBars[0] = new ManaBar(ManaBarType.Main, combatUI.ManaBarSlotCount(ManaBarType.Main), overflowMana);
        // Only the main bar is given the overflow box; the yellow bar gets null.
        manaBars[1] = new ManaBar(ManaBarType.Yellow, combatUI.ManaBarSlotCount(ManaBarType.Yellow), null);

        //Initialize initial lucky blue mana
        LuckyManaPercentage = Utils.luckyBluePercentage;
        LuckyManaAmount = Utils.luckyBlueAmount;
        LuckyManaColor = luckyColor;

        //Initialize combat slots
        combatSlots = new SlotsCombat(combatUI.CharacterSlotCount, combatUI.EnemySlotCount);
        combatUI.AnimationHandlerInitialization();

        //Initialize timeline
        timeline = new Timeline(playerCombat);

        //Initialize characters
        CharacterInGameData[] charactersData = preCombatData.CharactersData;

        // Party members beyond the number of character slots are ignored.
        int charactersCount = Mathf.Min(combatUI.CharacterSlotCount, charactersData.Length);
        // A value of -1 marks a free field position. The find-empty and remove methods rely on
        // this marker.
        _activeCharacterIDsOnField = Helpers.Populate(new int[combatUI.CharacterSlotCount], -1);
        for (int i = 0; i < charactersCount; i++)
        {
            // A character with zero or negative health is never created. Its index is not used as
            // an ID and its field position stays -1, so character IDs can have gaps.
            if (charactersData[i].CurrentHealth <= 0)
            {
                Debug.LogError("Set character with 0 health as dead");
                continue;
            }
            // At initialization the character ID and the field position are both the loop index.
            CharacterCombat character = new CharacterCombat(
                    i,
                    i,
                    charactersData[i].Character,
                    charactersData[i].IsMainCharacter,
                    charactersData[i].Rank,
                    charactersData[i].FirstAbility,
                    charactersData[i].SecondAbility,
                    charactersData[i].CurrentHealth,
                    charactersData[i].AttachedItem,
                    charactersData[i].WearableModifiers,
                    "");
            // The character must be in Characters before AddCharacterToField, which reads
            // Characters[characterID].
            Characters.Add(i, character);
            AddCharacterToField(i, i);
            combatSlots.AddCharacterToSlot(character, charactersData[i].PartySlot);
        }

        //Initialize enemies
        EnemyBundleData[] enemies = preCombatData.enemyBundle.Enemies;

        // Enemies beyond the number of enemy slots are ignored.
        int enemiesCount = Mathf.Min(combatUI.EnemySlotCount, enemies.Length);
        _activeEnemyIDsOnField = Helpers.Populate(new int[combatUI.EnemySlotCount], -1);

        for (int i = 0; i < enemiesCount; i++)
        {
            // Enemies present at the start always give experience.
            EnemyCombat enemy = new EnemyCombat(i, i, enemies[i].enemy, true);
            Enemies.Add(i, enemy);
            AddEnemyToField(i, i);
            combatSlots.AddEnemyToSlot(enemy, enemies[i].combatSlot);
            timeline.AddEnemyToTimeline(enemy);
        }

        //Initialize UI
        UIInitialization();

        //All systems are set, mark passives as connected
        foreach (CharacterCombat character in Characters.Values)
        {
            character.ConnectPassives();
        }

        foreach (EnemyCombat enemy in Enemies.Values)
        {
            enemy.ConnectPassives();
        }

    }
    private void UIInitialization()
    {
        combatUI.ManaInitialization();
        combatUI.LuckyManaInitialization(LuckyManaPercentage, LuckyManaColor);
        combatUI.InitializeZone(combatSlots.CharacterSlots, combatSlots.EnemySlots);
        foreach (CharacterCombat character in Characters.Values)
        {
            combatUI.CharacterInitialization(character);
        }
        foreach (EnemyCombat enemy in Enemies.Values)
        {
            combatUI.EnemyInitialization(enemy);
        }
    }

    public void FinalizeInitialization()
    {
        foreach (EnemyCombat enemy in Enemies.Values)
        {
            enemy.InitializationEnd();
        }
    }
    public void SetUpNotifications(Notifications notifications)
    {
        notifications.AddObserver(LockPlayerInput, Utils.playerInputLockNtf);
        notifications.AddObserver(UnlockPlayerInput, Utils.playerInputUnlockNtf);
        combatSlots.SetUpNotifications(notifications);
        combatUI.SetUpNotifications(notifications);
    }
    #endregion


    #region Combat Finalization

    public void TriggerPrematureFinalization()
    {
        // The flag is set before FinalizeCombat queues the end action, so that action can already
        // see it.
        HasPrematureFinalization = true;
        FinalizeCombat();
    }
    public void FinalizeCombat()
    {
        HasCombatFinalized = true;
        // The end is queued as a root action rather than run here.
        CombatManager.Instance.AddRootAction(new CombatEndAction());
    }

    public void CombatEndTriggered()
    {
        // Only characters still on the field are told the combat ended.
        foreach (CharacterCombat character in CharactersOnField.Values)
        {
            character.EndCombat();
        }
    }

    #endregion

    #region Mana

    public ManaBar GetManaBar(ManaBarType type)
    {
        // Any bar type other than Main or Yellow returns null.
        return type switch
        {
            ManaBarType.Main => manaBars[0],
            ManaBarType.Yellow => manaBars[1],
            _ => null
        };
    }

    #endregion

    #region Character/Enemy On Field

    #region Characters
    private void AddCharacterToField(int characterID, int fieldID)
    {
        _activeCharacterIDsOnField[fieldID] = characterID;
        // Add throws if the character is already on the field.
        CharactersOnField.Add(characterID, Characters[characterID]);
    }
    private void RemoveCharacterFromField(int fieldID)
    {
        int id = _activeCharacterIDsOnField[fieldID];

        CharactersOnField.Remove(id);
        _activeCharacterIDsOnField[fieldID] = -1;
    }
    private int GetFirstEmptyCharacterFieldID()
    {
        for(int i = 0; i < _activeCharacterIDsOnField.Length; i++)
        {
            if (_activeCharacterIDsOnField[i] == -1)
                return i;
        }

        // A result of -1 means every field position is taken; callers treat it as failure.
        return -1;
    }
    public CharacterCombat TryGetCharacterOnField(int characterID)
    {
        if(CharactersOnField.TryGetValue(characterID, out CharacterCombat character))
        {
            return character;
        }

        return null;
    }

    #endregion

    #region Enemies

    private void AddEnemyToField(int enemyID, int fieldID)
    {
        _activeEnemyIDsOnField[fieldID] = enemyID;
        EnemiesOnField.Add(enemyID, Enemies[enemyID]);
    }

    private void RemoveEnemyFromField(int fieldID)
    {
        //get the id of the enemy at the actie slot
        int id = _activeEnemyIDsOnField[fieldID];

        //remove from dictionary of active enemies
        EnemiesOnField.Remove(id);

        //reset id in active enemy id array
        _activeEnemyIDsOnField[fieldID] = -1;
    }

    private int GetFirstEmptyEnemyFieldID()
    {
        for (int i = 0; i < _activeEnemyIDsOnField.Length; i++)
        {
            if (_activeEnemyIDsOnField[i] == -1)
                return i;
        }

        return -1;
    }
    public EnemyCombat TryGetEnemyOnField(int enemyID)
    {
        if(EnemiesOnField.TryGetValue(enemyID, out EnemyCombat enemy))
        {
            return enemy;
        }

        return null;
    }

    #endregion

    #endregion

    #region Character Behaviour
    public void RemoveCharacter(int characterID)
    {
        // The character stays in Characters after removal so it can still be listed by
        // GetPossibleResurrectionCharacters. Throws if the ID is unknown.
        CharacterCombat character = Characters[characterID];

        //remove character's status effect from the combatSlots
        combatSlots.RemoveCharacterFromSlot(character);

        //Disconnect character's status effects and passive abilities

        character.FinalizeCharacter();
        //Signal UI to clear slot
        CombatManager.Instance.AddUIAction(new CharacterFinalizedUIAction(character.ID));

        //finally remove from field
        RemoveCharacterFromField(character.FieldID);
    }

    /// <summary>
    /// Processes all characters that are possible to be resurrected
    /// </summary>
    public List<CharacterCombat> GetPossibleResurrectionCharacters()
    {
        List<CharacterCombat> characters = new List<CharacterCombat>();

        foreach(CharacterCombat character in Characters.Values)
        {
            /* Characters cant be resurrecter IF they:
             * 1. Are alive already
             * 2. It has passive ability "Inanimate"
             * 3. Are currently on field
             */

            if (character.IsAlive ||
                character.ContainsPassiveAbility(PassiveAbilityTypes.Inanimate) ||
                TryGetCharacterOnField(character.ID) != null)
            {
                continue;
            }

            characters.Add(character);
        }

        return characters;
    }
    /// <summary>
    /// Resurrect character and spawns them in the battle
    /// </summary>
    /// <param name="character">reference to character combat ID</param>
    /// <param name="startingHealth">starting health of the given character</param>
    /// <returns>whether the resurrect could take place. It can fail if there is no more space in the field</returns>
    public bool ResurrectDeadCharacter(CharacterCombat character, int slot,  int startingHealth)
    {
        //try to get the first field ID, if none exist, return false
        int firstEmptyCharacterFieldID = GetFirstEmptyCharacterFieldID();

        // Returns before any state changes, so a full field leaves the character untouched.
        if(firstEmptyCharacterFieldID == -1)
        {
            return false;
        }

        //revive character and add it to combat slot
        character.ResurrectCharacterStart(firstEmptyCharacterFieldID, slot, startingHealth);

        //add to character on response field list
        AddCharacterToField(character.ID, firstEmptyCharacterFieldID);
        // SlotID is read only after ResurrectCharacterStart has been given the requested slot.
        combatSlots.AddCharacterToSlot(character, character.SlotID);
        CombatManager.Instance.AddUIAction(new ResurrectCharacterUIAction(character.ID));

        //connect all passive abilities
        character.ConnectPassives();

        return true;
    }
    public bool AddNewCharacter(CharacterSO character, int slot, string nameAddition, int rank, int firstAbility, int secondAbility, int currentHealth)
    {
        //try to get the first field ID, if none exist, return false
        int firstEmptyCharacterFieldID = GetFirstEmptyCharacterFieldID();

        if (firstEmptyCharacterFieldID == -1)
        {
            return false;
        }

        // IDs start at the count and skip keys already taken, because characters skipped at
        // initialization leave gaps. For example, keys {0, 2} give a count of 2; 2 is taken, so
        // the new ID is 3.
        int newCharacterID = Characters.Count;
        while (Characters.ContainsKey(newCharacterID))
            newCharacterID++;

        CharacterCombat newCharacter = new CharacterCombat(newCharacterID, firstEmptyCharacterFieldID, character, 
                                                            false, rank, firstAbility, secondAbility, currentHealth, null, new WearableStaticModifiers(), nameAddition);

        Characters.Add(newCharacterID, newCharacter);

        //add to character on response field list
        AddCharacterToField(newCharacterID, firstEmptyCharacterFieldID);
        combatSlots.AddCharacterToSlot(newCharacter, slot);
        CombatManager.Instance.AddUIAction(new CharacterSpawnUIAction(newCharacter.ID));

        //connect all passive abilities
        newCharacter.ConnectPassives();

        return true;
    }

    #endregion

    #region Enemy Behaviour
    public void RemoveEnemy(int enemyID)
    {
        EnemyCombat enemy = Enemies[enemyID];
        //remove enemy's status effects from the combatSlots
        combatSlots.RemoveEnemyFromSlot(enemy);

        //remove enemy entity from attack queue
        timeline.RemoveEnemyFromTimeline(enemy);

        //Signal UI to clear slot
        CombatManager.Instance.AddUIAction(new EnemyFinalizedUIAction(enemy.ID));

        //remove from field
        RemoveEnemyFromField(enemy.FieldID);
    }
    public bool AddNewEnemy(EnemySO enemy, int slot, bool givesExperience, SpawnType spawnType)
    {
        int firstEmptyEnemyFieldID = GetFirstEmptyEnemyFieldID();

        if (firstEmptyEnemyFieldID == -1)
            return false;

        // This class only adds to Enemies, starting from consecutive IDs at 0, so Count is the
        // next free ID. Dictionary.Add throws if that key is already taken.
        int newEnemyID = Enemies.Count;
        EnemyCombat newEnemy = new EnemyCombat(newEnemyID, firstEmptyEnemyFieldID, enemy, givesExperience);

        Enemies.Add(newEnemyID, newEnemy);

        //add to enemy on response field list
        AddEnemyToField(newEnemyID, firstEmptyEnemyFieldID);
        combatSlots.AddEnemyToSlot(newEnemy, slot);
        timeline.AddEnemyToTimeline(newEnemy);

        CombatManager.Instance.AddUIAction(new EnemySpawnUIAction(newEnemy.ID, spawnType));

        //connect all passive abilities
        newEnemy.ConnectPassives();

        //end initialization since the new enemy is spawned after combat started
        newEnemy.InitializationEnd();

        return true;

    }
    public void TryRemoveAllNextEnemyTurns(int id)
    {
        if (!Enemies.ContainsKey(id))
            return;

        EnemyCombat enemy = Enemies[id];

        timeline.TryRemoveAllNextEnemyTurns(enemy);
    }
    public bool TryTransformEnemy(int id, EnemySO transformation, bool fullyHeal, bool maintainTimelineAbilities, bool maintainMaxHealth, bool currentToMaxHealth)
    {
        // Returns false when no transformation asset is given.
        if (!transformation || transformation.Equals(null))
        {
            return false;
        }

        //check if enemy reference exists
        if (!Enemies.ContainsKey(id))
            return false;
        EnemyCombat enemy = Enemies[id];

        //only do check for the last slot if the enemy will have show up more slots
        if(transformation.size > enemy.Size)
        {
            int firstEnemyTransformSlot = enemy.SlotID + enemy.Size;
            int lastEnemyTransformSlot = enemy.SlotID + transformation.size - 1;

            //check if has enough space for transformation, fail if not
            if (!combatSlots.IsEnemySpaceEmpty(firstEnemyTransformSlot, lastEnemyTransformSlot))
                return false;
        }
        //transform enemy in current ID/slot
        enemy.TransformEnemy(transformation, fullyHeal, maintainMaxHealth, currentToMaxHealth);

        //redo the slots required for the enemy and signal UI for them
        combatSlots.UpdateEnemySlot(enemy.SlotID);

        // Either only forgotten abilities are dropped from upcoming turns, or all upcoming turns
        // are cleared.
        if(maintainTimelineAbilities)
        {
            timeline.TryRemoveNextForgottenAbilityIDs(enemy);
        }
        else
        {
            //removes all next enemy turns and fill a new turn with the new speed
            timeline.TryRemoveAllNextEnemyTurns(enemy);
        }

        CombatManager.Instance.AddUIAction(new EnemyTransformUIAction(enemy, enemy.HealthColor, enemy.CurrentHealth, enemy.MaximumHealth));

        //connect all passive abilities
        enemy.ConnectPassives();

        //end initialization since the enemy needs to be reset
        enemy.InitializationEnd();

        return true;
    }
    public bool TryTransformCharacter(int id, CharacterSO transformation, bool fullyHeal, bool maintainMaxHealth, bool currentToMaxHealth)
    {
        if (!transformation || transformation.Equals(null))
        {
            return false;
        }

        //check if character reference exists
        if (!Characters.ContainsKey(id))
            return false;

        CharacterCombat character = Characters[id];

        //not allowed transformation if unit is not alive
        if (!character.IsAlive)
            return false;

        //do transformation in character in the same slot/ID
        character.TransformCharacter(transformation, fullyHeal, maintainMaxHealth, currentToMaxHealth);

        CombatManager.Instance.AddUIAction(new CharacterTransformUIAction(character, character.HealthColor, character.CurrentHealth, character.MaximumHealth));

        //connect all passive abilities
        character.ConnectPassives();

        return true;
    }

    #region Boxed Enemies
    public bool TryBoxEnemy(int enemyID, UnboxEnemyHandlerSO unboxHandler)
    {
        //box enemy is only allowed if the enemy is on the field
        EnemyCombat enemy = TryGetEnemyOnField(enemyID);

        if (enemy == null)
            return false;

        // Passives and status effects are disconnected before BoxEnemy resets the enemy's
        // variables.
        enemy.DisconnectPassives();
        enemy.DisconnectAllStatusEffects();
        enemy.RemoveAndDisconnectAllPassiveAbilities(false);

        //reset all variables
        enemy.BoxEnemy();

        CombatManager.Instance.AddUIAction(new BoxEnemyUIAction(enemy.ID));

        //remove enemy's status effects from the combatSlots
        combatSlots.RemoveEnemyFromSlot(enemy);

        //remove enemy entity from attack queue
        timeline.RemoveEnemyFromTimeline(enemy);

        CombatManager.Instance.AddUIAction(new BoxEnemyFinalizedUIAction(enemy.ID));

        //remove from field
        RemoveEnemyFromField(enemy.FieldID);

        //create boxed enemy and store the data 
        BoxedEnemy newBoxedEnemy = new BoxedEnemy(enemy, unboxHandler);
        // The box is keyed by enemy ID. A boxed enemy is off the field, so TryBoxEnemy returns
        // false for it before reaching this line.
        BoxedEnemies.Add(enemy.ID, newBoxedEnemy);

        //Connect box enemy signal
        newBoxedEnemy.SetUpUnboxConnection();

        return true;
    }

    /// <summary>
    /// Every failure returns silently, so callers cannot tell whether the unbox happened.
    /// </summary>
    public void TryUnboxEnemy(int id)
    {
        //unboxing is only allowed if there is a free slot to be use
        int firstEmptyEnemyFieldID = GetFirstEmptyEnemyFieldID();

        // A free field position is required before the boxed entry is even looked up.
        if (firstEmptyEnemyFieldID == -1)
            return;

        if (BoxedEnemies.TryGetValue(id, out BoxedEnemy boxedEnemy))
        {
            //only proceed if the unbox condition is valid
            if (!boxedEnemy.unboxHandler.CanBeUnboxed(this)) 
                return;

            EnemyCombat enemy = boxedEnemy.enemy;

            //check if there is enough free space to unbox the enemy
            int enemySlotStart = enemy.SlotID;
            // This is the inclusive range of slots the enemy covers. For example, SlotID 1 and
            // Size 2 check slots 1 to 2.
            int enemySlotEnd = enemy.SlotID + enemy.Size - 1;

            if (!combatSlots.IsEnemySpaceEmpty(enemySlotStart, enemySlotEnd))
                return;

            //at this point the unbox will be successfull...

            //Ensure disabling the unbox action
            boxedEnemy.RemoveUnboxConnection();

            //unbox it and put back on field
            enemy.UnboxEnemy(firstEmptyEnemyFieldID);

            AddEnemyToField(enemy.ID, firstEmptyEnemyFieldID);
            combatSlots.AddEnemyToSlot(enemy, enemy.SlotID);
            timeline.AddEnemyToTimeline(enemy);
            enemy.DefaultPassiveAbilityInitialization();

            CombatManager.Instance.AddUIAction(new UnboxEnemyUIAction(enemy.ID));

            //connect all passive abilities
            enemy.ConnectPassives();
            enemy.ReconnectAllStatusEffects();
            CombatManager.Instance.AddUIAction(new EnemyPassiveAbilityChangeUIAction(enemy.ID, enemy.PassiveAbilities.ToArray()));

            //remove from boxed enemy list
            BoxedEnemies.Remove(enemy.ID);
        }
    }

    #endregion

    #endregion

    #region Jump Tactic Behaviour

    public JumpAnimationInformation GenerateUnitJumpInformation(int id, bool isGeneratorCharacter)
    {
        Vector3 fieldPos = isGeneratorCharacter ? combatUI.TryGetCharacterFieldPosition(id) : combatUI.TryGetEnemyFieldPosition(id);


        return new JumpAnimationInformation( isGeneratorCharacter, fieldPos);
    }

    #endregion    
    
    #region PA Forbidden Fruit

    public void AddEnemyForbiddenFruitID(int id, bool firstType)
    {
        if (firstType)
        {
            // Duplicate IDs are allowed, and Remove drops only the first match.
            _enemiesFirstTypeWithForbiddenFruit.Add(id);
        }
        else
        {
            _enemiesSecondTypeWithForbiddenFruit.Add(id);
        }
    }

    public void RemoveEnemyForbiddenFruitID(int id, bool firstType)
    {
        if (firstType)
        {
            _enemiesFirstTypeWithForbiddenFruit.Remove(id);
        }
        else
        {
            _enemiesSecondTypeWithForbiddenFruit.Remove(id);
        }
    }

    public void TryTriggerEnemyForbiddenFruit()
    {
        // Enemies are paired by list index, and extra entries on the longer list are ignored. For
        // example, 3 first-type IDs and 1 second-type ID give a single reaction using index 0 of
        // each list.
        int forbiddenReactionAmount = Mathf.Min(_enemiesFirstTypeWithForbiddenFruit.Count, _enemiesSecondTypeWithForbiddenFruit.Count);

        if (forbiddenReactionAmount <= 0)
            return;

        for(int i = 0; i < forbiddenReactionAmount; i++)
        {
            EnemyCombat firstType = TryGetEnemyOnField(_enemiesFirstTypeWithForbiddenFruit[i]);
            EnemyCombat secondType = TryGetEnemyOnField(_enemiesSecondTypeWithForbiddenFruit[i]);

            // A pair whose enemies are not both on the field produces no reaction.
            if (firstType == null || secondType == null)
                continue;

            ForbiddenFruitPassiveAbility firstTypePA = null;
            ForbiddenFruitPassiveAbility secondTypePA = null;

            foreach (BasePassiveAbilitySO pa in firstType.PassiveAbilities)
            {
                if (pa.type == PassiveAbilityTypes.ForbiddenFruit)
                {
                    firstTypePA = pa as ForbiddenFruitPassiveAbility;
                    break;
                }
            }

            if (firstTypePA == null)
                continue;

            foreach (BasePassiveAbilitySO pa in secondType.PassiveAbilities)
            {
                if (pa.type == PassiveAbilityTypes.ForbiddenFruit)
                {
                    secondTypePA = pa as ForbiddenFruitPassiveAbility;
                    break;
                }
            }

            if (secondTypePA == null)
                continue;

            // There is one entry per enemy in the pair, in the same order as the ID array.
            bool[] passiveHasUI = Helpers.Populate(new bool[2], false);
            string[] passiveName = Helpers.Populate(new string[2], PassiveAbilityTypes.ForbiddenFruit.ToString());

            // Sub actions are queued in order: the passive info first, then each enemy's effects.
            CombatManager.Instance.AddSubAction(new ShowMultiplePassiveInformationUIAction(new[] {firstType.ID, secondType.ID}, passiveHasUI, passiveName));
            CombatManager.Instance.AddSubAction(new EffectAction(firstTypePA.TriggerEffects, firstType));
            CombatManager.Instance.AddSubAction(new EffectAction(secondTypePA.TriggerEffects, secondType));
        }
    }

    #endregion


    #region Special Battle Behavior

    /// <summary>
    /// Returns the amount of infestation on the field
    /// </summary>
    public int GetEnemiesOnFieldInfestationValues()
    {
        int totalAmount = 0;

        foreach(EnemyCombat enemy in EnemiesOnField.Values)
        {
            // Only living enemies add their stored infestation.
            if (enemy.IsAlive)
            {
                totalAmount += enemy.GetStoredValue(UnitStoredValueNames.InfestationPA);
            }
        }

        return totalAmount;
    }


    #endregion


    #region Currency

    public void AddExtraCurrency(int amount)
    {
        ExtraCurrency += amount;
    }

    public void AddCurrencyMultiplier(int amount)
    {
        CurrencyMultiplier += amount;
    }

    public int TryLoseCurrency(int amount, bool removeFromPlayer)
    {
        // The sign of amount is ignored. When taking from the player, the loss is capped at
        // PlayerCurrency: with 5 held and amount -8, 5 is removed, LostCurrency grows by 5 and 5
        // is returned. Otherwise the full amount counts as lost.
        int absoluteAmount = Mathf.Abs(amount);

        if (removeFromPlayer)
        {
            absoluteAmount = Mathf.Min(PlayerCurrency, absoluteAmount);
            PlayerCurrency -= absoluteAmount;
        }

        LostCurrency += absoluteAmount;

        return absoluteAmount;
    }

    public void AddTreasureLoot(int amount)
    {
        ExtraTreasureLoot += amount;
    }
    
    public void AddShopItemLoot(int amount)
    {
        ExtraShopItemLoot += amount;
    }

    public void AddExtraLootAddition(string lootName)
    {
        ExtraLootItems.Add(lootName);
    }

    public void AddOWItemChange(string itemName)
    {
        OverWorldItemsChange.Add(itemName);
    }

    #endregion

    #region Special Scene

    public void SetSpecialScene(SpecialSceneType type)
    {
        SpecialScene = type;
    }

    #endregion

    #region Other

    public void SetLuckyBluePercentage(int amount)
    {
        // The value is clamped, so -5 becomes 0 and anything above the maximum becomes the
        // maximum.
        amount = Mathf.Clamp(amount, 0, Utils.luckyBlueMaxPercentage); 
        LuckyManaPercentage = amount;
        CombatManager.Instance.AddUIAction(new UpdateLuckyManaPercentageUIAction());
    }
    public void SetLuckyBlueColor(ManaColorSO color)
    {
        LuckyManaColor = color;
        CombatManager.Instance.AddUIAction(new UpdateLuckyManaColorUIAction());
    }

    public void AddStatusEffectReductionBlockedSource()
    {
        // Sources are counted rather than flagged, so overlapping sources stack and each removal
        // undoes one.
        StatusEffectReductionBlockSources++;
    }
    public void RemoveStatusEffectReductionBlockedSource()
    {
        StatusEffectReductionBlockSources--;
    }

    //For any future ID that is not a "character used at least 3 abilities" one
    public void UnlockAchievement(UnlockableID unlockID)
    {
        _unlockablesManager.TryUnlockContentFromID(unlockID);
    }

    void LockPlayerInput(object sender, object args)
    {
        // Input starts locked and only changes through the lock and unlock notifications.
        PlayerInputLocked = true;
    }

    void UnlockPlayerInput(object sender, object args)
    {
        PlayerInputLocked = false;
    }

    #endregion
}
