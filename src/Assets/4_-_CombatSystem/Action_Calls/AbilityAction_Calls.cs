using System.Collections;
using UnityEngine;

/// <summary>
/// An action meant for what happens when a character status effect should be applied
/// </summary>
public class CharacterStatusEffectAppliedUIAction : CombatAction
{
    private int _id;
    private StatusEffectInfoSO _effectInfo;
    private string _effectText;
    private int _amount;
    private bool _asPositivity;

    public CharacterStatusEffectAppliedUIAction(int id, StatusEffectInfoSO effectInfo,
        string effectText, int amount, bool asPositivity)
    {
        _id = id;
        _effectInfo = effectInfo;
        _effectText = effectText;
        _amount = amount;
        _asPositivity = asPositivity;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The flag maps straight to one of two pop-up kinds. True gives Positive and false gives
        // Negative; there is no neutral case.
        StatusFieldEffectPopUpType popUpType = _asPositivity ? StatusFieldEffectPopUpType.Positive : StatusFieldEffectPopUpType.Negative;

        // Yielding the UI coroutine makes this action last until the add animation finishes, so
        // later queued actions wait for it.
        yield return stats.combatUI.TryAddCharacterStatusEffect(_id, _effectInfo, _effectText, _amount, popUpType);
    }
}

/// <summary>
/// An action meant for what happens when a character status effect should be updated
/// </summary>
public class CharacterStatusEffectUpdatedUIAction : CombatAction
{
    private int _id;
    private int _currentStatusID;
    private string _effectText;
    private bool _playUpdateSound;
    private int _amount;
    private bool _asPositivity;

    public CharacterStatusEffectUpdatedUIAction(int id, int currentStatusID,
        string effectText, bool playUpdateSound, int amount, bool asPositivity)
    {
        _id = id;
        _currentStatusID = currentStatusID;
        _effectText = effectText;
        _playUpdateSound = playUpdateSound;
        _amount = amount;
        _asPositivity = asPositivity;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // This uses the same two-way mapping as the applied action, so an update always shows a
        // Positive or a Negative pop-up.
        StatusFieldEffectPopUpType popUpType = _asPositivity ? StatusFieldEffectPopUpType.Positive : StatusFieldEffectPopUpType.Negative;

        yield return stats.combatUI.TryUpdateCharacterStatusEffect(_id, _currentStatusID, _effectText, _playUpdateSound, _amount, popUpType);
    }
}

/// <summary>
/// An action meant for what happens when all character status effect should be updated
/// </summary>
public class CharacterStatusEffectUpdatedAllUIAction : CombatAction
{
    private int _id;
    private string[] _displayTexts;
    private int _amount;
    private bool _increasePositives;

    public CharacterStatusEffectUpdatedAllUIAction(int id, string[] displayTexts,
        int amount, bool increasePositives)
    {
        _id = id;
        _displayTexts = displayTexts;
        _amount = amount;
        _increasePositives = increasePositives;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The bulk update uses the BuffTime and DebuffTime pop-ups instead of Positive and
        // Negative. The flag chooses which of the two time-based kinds is shown.
        StatusFieldEffectPopUpType popUpType = _increasePositives ? StatusFieldEffectPopUpType.BuffTime : StatusFieldEffectPopUpType.DebuffTime;

        // One call updates every status effect on the character. The display texts array is passed
        // to the UI as it is.
        yield return stats.combatUI.TryUpdateAllCharacterStatusEffect(_id, _displayTexts, _amount, popUpType);
    }
}

/// <summary>
/// An action meant for what happens when a character status effect should be removed
/// </summary>
public class CharacterStatusEffectRemovedUIAction : CombatAction
{
    private int _id;
    private int _currentStatusID;

    public CharacterStatusEffectRemovedUIAction(int id, int currentStatusID)
    {
        _id = id;
        _currentStatusID = currentStatusID;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryRemoveCharacterStatusEffect(_id, _currentStatusID);
    }
}

/// <summary>
/// An action meant for what happens when all character status effect should be removed and updated
/// </summary>
public class CharacterStatusEffectRemovedAndUpdatedAllUIAction : CombatAction
{
    private int _id;
    private int[] _updatedIDs;
    private string[] _updatedTexts;
    private int[] _sortedRemovedIDs;
    private bool _showInfo;

    public CharacterStatusEffectRemovedAndUpdatedAllUIAction(int id, int[] updatedIDs, string[] updatedTexts,
        int[] sortedRemovedIDs, bool showInfo)
    {
        _id = id;
        _updatedIDs = updatedIDs;
        _updatedTexts = updatedTexts;
        _sortedRemovedIDs = sortedRemovedIDs;
        _showInfo = showInfo;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The updated IDs, the updated texts and the removed IDs are passed through unchanged,
        // along with the showInfo flag. Any ordering or pairing between the arrays is left to the
        // UI call.
        yield return stats.combatUI.TryRemoveAndUpdateAllCharacterStatusEffects(_id, _updatedIDs, _updatedTexts, _sortedRemovedIDs, _showInfo);
    }
}

/// <summary>
/// An action meant for what happens when a character is meant to be resurrected
/// </summary>
public class ResurrectCharacterUIAction : CombatAction
{
    int _id;

    public ResurrectCharacterUIAction(int id)
    {
        _id = id;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The character is looked up by id at execution time, not when the action is queued. If it
        // is no longer on the field, the action ends with no UI change.
        CharacterCombat character = stats.TryGetCharacterOnField(_id);

        if (character == null)
            yield break;

        yield return stats.combatUI.ResurrectCharacter(character);
    }
}

/// <summary>
/// An action meant for what happens when a character gets changed (either bought or consumed)
/// </summary>
public class CharacterItemChangeUIAction : CombatAction
{
    int _id;
    BaseWearableSO _item;
    bool _isConsumed;

    public CharacterItemChangeUIAction(int id, BaseWearableSO item, bool isConsumed)
    {
        _id = id;
        _item = item;
        _isConsumed = isConsumed;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        //swap out the item from UI
        stats.combatUI.TryUpdateCharacterItemList(_id, _item, _isConsumed);
        // The item list update is not awaited, so this action ends in the same frame it starts.
        yield break;
    }
}

/// <summary>
/// An action meant for what happens when a character gets spawned
/// </summary>
public class CharacterSpawnUIAction : CombatAction
{
    private int _id;

    public CharacterSpawnUIAction(int id)
    {
        _id = id;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // As with resurrection, the spawn visuals are skipped without error if no character with
        // this id is on the field.
        CharacterCombat combat = stats.TryGetCharacterOnField(_id);

        if (combat == null)
            yield break;

        yield return stats.combatUI.SpawnCharacter(combat);
    }
}

/// <summary>
/// An action meant for what happens when a character gets transformed
/// </summary>
public class CharacterTransformUIAction : CombatAction
{
    /// <summary>
    /// This action holds the unit itself rather than an id, so it runs without looking anything up
    /// on the field.
    /// </summary>
    CharacterCombat _character;
    ManaColorSO _newHealthColor;
    int _newCurrentHealth;
    int _newMaxHealth;

    public CharacterTransformUIAction(CharacterCombat character, ManaColorSO newHealthColor, int newCurrentHealth, int newMaxHealth)
    {
        _character = character;
        _newHealthColor = newHealthColor;
        _newCurrentHealth = newCurrentHealth;
        _newMaxHealth = newMaxHealth;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The transform call is not awaited. The new health color and values are applied and the
        // action ends in the same frame.
        stats.combatUI.TryTransformCharacter(_character, _newHealthColor, _newCurrentHealth, _newMaxHealth);
        yield break;
    }
}

/// <summary>
/// An action meant for what happens when a character gets changed (fused - unfused / containing a new passive)
/// </summary>
public class CharacterPassiveAbilityChangeUIAction : CombatAction
{
    int _id;
    BasePassiveAbilitySO[] _passives;
    bool _canSwap;
    bool _canUseAbilities;

    public CharacterPassiveAbilityChangeUIAction(int id, BasePassiveAbilitySO[] passives, bool canSwap, bool canUseAbilities)
    {
        _id = id;
        _passives = passives;
        _canSwap = canSwap;
        _canUseAbilities = canUseAbilities;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        //update passive list
        stats.combatUI.TryUpdateCharacterPassiveList(_id, _passives);
        //update volatiles as they might be influended by passives
        yield return stats.combatUI.TryUpdateCharacterVolatiles(_id, _canSwap, _canUseAbilities, false);
    }
}

/// <summary>
/// An action meant for what happens when a character is meant to add an attack
/// </summary>
public class CharacterAddAttackUIAction : CombatAction
{
    private int _id;
    private CombatAbility _attack;

    public CharacterAddAttackUIAction(int id, CombatAbility attack)
    {
        _id = id;
        _attack = attack;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        //add attack to ui
        stats.combatUI.TryAddCharacterAttack(_id, _attack);
        // The attack add, remove and update-all actions all finish at once, because their UI calls
        // are not yielded.
        yield break;
    }
}

/// <summary>
/// An action meant for what happens when a character is meant to remove an attack
/// </summary>
public class CharacterRemoveAttackUIAction : CombatAction
{
    private int _id;
    private int _attackID;

    public CharacterRemoveAttackUIAction(int id, int attackID)
    {
        _id = id;
        _attackID = attackID;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        //remove attack from ui
        stats.combatUI.TryRemoveCharacterAttack(_id, _attackID);
        yield break;
    }
}

/// <summary>
/// An action meant for what happens when all attacks of a character should be updated on UI
/// </summary>
public class CharacterUpdateAllAttacksUIAction : CombatAction
{
    private int _id;
    private CombatAbility[] _allAttacks;

    public CharacterUpdateAllAttacksUIAction(int id, CombatAbility[] allAttacks)
    {
        _id = id;
        _allAttacks = allAttacks;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        //update all attacks on ui
        stats.combatUI.TryUpdateAllCharacterAttacks(_id, _allAttacks);
        yield break;
    }
}

/// <summary>
/// An action meant for what happens after a character should update its volatiles
/// </summary>
public class CharacterUpdateVolatilesUIAction : CombatAction
{
    private int _id;
    private bool _canSwap;
    private bool _canUseAbilities;
    private bool _shouldPopUp;

    public CharacterUpdateVolatilesUIAction(int id, bool canSwap, bool canUseAbilities, bool shouldPopUp)
    {
        _id = id;
        _canSwap = canSwap;
        _canUseAbilities = canUseAbilities;
        _shouldPopUp = shouldPopUp;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        //attempt to update volatiles on UI
        yield return stats.combatUI.TryUpdateCharacterVolatiles(_id, _canSwap, _canUseAbilities, _shouldPopUp);
    }
}

/// <summary>
/// An action meant for what happens after a character is finalized - will setup certain visuals like grey out
/// </summary>
public class CharacterFinalizedUIAction : CombatAction
{
    private int _id;

    public CharacterFinalizedUIAction(int id)
    {
        _id = id;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // sets the finalize part of a character's UI
        stats.combatUI.TryFinalizeCharacter(_id);

        yield break;
    }
}

/// <summary>
/// An action meant for what happens after a character is trigger a change in extra sprites
/// </summary>
public class CharacterSetExtraSpriteUIAction : CombatAction
{
    private int _id;
    private ExtraSpriteType _spriteType;

    public CharacterSetExtraSpriteUIAction(int id, ExtraSpriteType spriteType)
    {
        _id = id;
        _spriteType = spriteType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // sets the extra sprites of a character's UI
        stats.combatUI.TrySetCharacterExtraSprites(_id, _spriteType);

        yield break;
    }
}
