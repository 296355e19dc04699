/*
 * Drives the player side of the combat field by turning combat events into layout updates,
 * animations and FMOD sounds. Characters are looked up in _characters by FieldID, while slots and
 * the four holder arrays are looked up by SlotID. ZoneInitialization must run first, because it
 * builds the cached waits and gives each slot its ID and holders. Methods returning IEnumerator
 * run as coroutines, and most end by yielding the shared misc wait so the caller's sequence pauses
 * between visual events. The UnitSoundHandlerSO asset chooses which event each damage, heal, swap
 * or exit sound uses.
 */
using Tools;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using FMODUnity;
using FMOD.Studio;

public class CharacterZoneHandler : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private CharacterInfoLayout[] _characters;
    [SerializeField] private CharacterSlotLayout[] _slots;
    [SerializeField] private Transform[] _slotBackHolders;
    [SerializeField] private Transform[] _slotFrontHolders;
    [SerializeField] private Transform[] _characterBackHolders;
    [SerializeField] private Transform[] _characterFrontHolders;

    [Header("Unit Sounds Data")]
    [SerializeField] private UnitSoundHandlerSO _unitSoundsHandler;

    /// <summary>
    /// Both waits are created once in ZoneInitialization and reused by every coroutine here, so no
    /// new WaitForSeconds is allocated per event. Until then they are null, and yielding null waits
    /// only a single frame.
    /// </summary>
    private WaitForSeconds _waitForMiscTimer;
    private WaitForSeconds _waitForDamageSeparation;

    public int SlotCount => _slots.Length;
    /// <summary>
    /// Builds a fresh array on each read, with entry i holding slot i's attack locator, so a caller
    /// can keep or change it without touching the slots.
    /// </summary>
    public Transform[] AttackLocations
    {
        get
        {
            Transform[] toReturn = new Transform[_slots.Length];
            for (int i = 0; i < _slots.Length; i++)
            {
                toReturn[i] = _slots[i].AttackLocation;
            }
            return toReturn;

        }
    }

    #region Combat Initialization

    public void ZoneInitialization()
    {
        _waitForMiscTimer = new WaitForSeconds(Utils.miscTimer);

        _waitForDamageSeparation = new WaitForSeconds(Utils.damageSoundTimeDelay);

        // Slot IDs equal array positions, so slot 0 takes the first back and front holders, slot 1
        // the second, and so on.
        for (int i = 0; i < _slots.Length; i++)
        {
            _slots[i].InitializeSlot(slotID: i, backLocation: _slotBackHolders[i], frontLocation: _slotFrontHolders[i]);
        }
    }

    /// <summary>
    /// Places the character at the holders of its slot and marks that slot as occupied and out of
    /// swap mode. It plays no sound and yields no wait, unlike SpawnCharacter.
    /// </summary>
    public void InitializeCharacter(CharacterCombatUIInfo character)
    {
        _characters[character.FieldID].InitializeCharacter(id: character.ID, slotID: character.SlotID, backLocation: _characterBackHolders[character.SlotID], frontLocation: _characterFrontHolders[character.SlotID], charaInfo: character);
        _slots[character.SlotID].UpdateSwapLayout(inSwapMode: false, hasUnit: true, canSwap: character.CanSwap, hasSwapUnit: false);
    }

    public void TransformCharacter(CharacterCombatUIInfo character)
    {
        _characters[character.FieldID].TransformCharacter(character);
    }

    /// <summary>
    /// Does the same setup as InitializeCharacter, with a basic spawn sound before it, then starts
    /// combat animations and waits once.
    /// </summary>
    public IEnumerator SpawnCharacter(CharacterCombatUIInfo character)
    {
        _unitSoundsHandler.PlaySpawnEvent(SpawnType.Basic);

        _characters[character.FieldID].InitializeCharacter(id: character.ID, slotID: character.SlotID, backLocation: _characterBackHolders[character.SlotID], frontLocation: _characterFrontHolders[character.SlotID], charaInfo: character);
        _slots[character.SlotID].UpdateSwapLayout(inSwapMode: false, hasUnit: true, canSwap: character.CanSwap, hasSwapUnit: false);

        _characters[character.FieldID].FieldEntity.StartCombatAnimations();

        yield return _waitForMiscTimer;
    }

    public void FinalizeCharacter(CharacterCombatUIInfo character)
    {
        _characters[character.FieldID].FinalizeCharacter();
    }
    #endregion

    #region Combat Visualization

    public Vector3 GetCharacterPosition(int fieldID)
    {
        return _characters[fieldID].FieldPosition;
    }

    public void StartCombatForCharacter(int fieldID)
    {
        _characters[fieldID].FieldEntity.StartCombatAnimations();
    }

    /// <summary>
    /// Plays one swap sound for the whole batch, then sends each listed character to the holders of
    /// its new SlotID. All moves start in the same frame, and the single misc wait covers them
    /// together; characters not in the array stay where they are.
    /// </summary>
    public IEnumerator UpdateAllSlotsSwapped(CharacterCombatUIInfo[] characters, SwapType swapType)
    {
        PlaySwapSound(swapType);

        int amountUnits = characters.Length;

        for (int i = 0; i < amountUnits; i++)
        {
            _characters[characters[i].FieldID].MoveCharacter(characters[i].SlotID, _characterBackHolders[characters[i].SlotID], _characterFrontHolders[characters[i].SlotID]);
        }

        yield return _waitForMiscTimer;
    }

    public void SetCharacterAnimatorParameter(int fieldID, string parameterName, bool parameter)
    {
        _characters[fieldID].FieldEntity.TrySetAnimatorParameter(parameterName, parameter);
    }

    /// <summary>
    /// The death sound plays only when its event path is non-empty, at the character's current
    /// field position. The coroutine then runs until the entity's death-animation coroutine
    /// finishes.
    /// </summary>
    public IEnumerator UpdateCharacterDeathStatus(int fieldID, string deathSound)
    {
        if (deathSound != "")
        {
            Vector3 soundPosition = _characters[fieldID].FieldPosition;
            RuntimeManager.PlayOneShot(deathSound, soundPosition);
        }

        yield return _characters[fieldID].FieldEntity.PlayCharacterDeathAnimation();
    }

    /// <summary>
    /// The exit sound from the sound asset always plays, and the character's own sound is added
    /// only when its path is non-empty.
    /// </summary>
    public IEnumerator PlayCharacterFleetingAnimation(int fieldID, string characterSound)
    {
        Vector3 unitPosition = _characters[fieldID].FieldPosition;

        _unitSoundsHandler.PlayExitEvent(unitPosition, UnitExitType.Fleeting);

        if (characterSound != "")
        {
            RuntimeManager.PlayOneShot(characterSound, unitPosition);
        }

        yield return _characters[fieldID].FieldEntity.PlayFleeting();
    }

    #endregion

    #region Effect Visualization

    /// <summary>
    /// The health bar and hurt reaction change first, then the sounds play in order: the
    /// damage-type sound, a pause of damageSoundTimeDelay, the character's own damage sound, and
    /// finally the misc wait. With a delay of 0.2 s and a misc timer of 0.5 s, the caller waits 0.7
    /// s in total.
    /// </summary>
    public IEnumerator DamageCharacter(CharacterCombatUIInfo character, DamageType damageType)
    {
        CharacterInfoLayout affectedCharacter = _characters[character.FieldID];

        affectedCharacter.UpdateHealthAndAbilityLayout(health: character.HealthColor, current: character.CurrentHealth, max: character.MaxHealth, character.HealthBarSpriteType);
        affectedCharacter.FieldEntity.DamageCharacter();

        yield return PlayDamageSoundsSequentially(damageType, character.CharacterBase.damageSound, affectedCharacter.FieldPosition);

        yield return _waitForMiscTimer;
    }

    /// <summary>
    /// Used for hits with no damage shown: it plays only the damage-type sound and yields the same
    /// two waits, with no health-bar change, no hurt reaction and no character damage sound.
    /// </summary>
    public IEnumerator NotDamageCharacter(CharacterCombatUIInfo character, DamageType damageType)
    {
        CharacterInfoLayout affectedCharacter = _characters[character.FieldID];

        yield return PlayDamageSound(damageType, affectedCharacter.FieldPosition);

        yield return _waitForMiscTimer;
    }

    public IEnumerator HealCharacter(CharacterCombatUIInfo character, HealType healType)
    {
        PlayHealSounds(healType);

        _characters[character.FieldID].UpdateHealthAndAbilityLayout(health: character.HealthColor, current: character.CurrentHealth, max: character.MaxHealth, barType: character.HealthBarSpriteType);

        yield return _waitForMiscTimer;
    }

    /// <summary>
    /// The heal sound and the wait still run, but no layout changes.
    /// </summary>
    public IEnumerator NotHealCharacter(HealType healType)
    {
        PlayHealSounds(healType);

        yield return _waitForMiscTimer;
    }
    public IEnumerator CurrencyShieldCharacter()
    {
        _unitSoundsHandler.PlayCurrencyShieldEvent();

        yield return _waitForMiscTimer;
    }

    /// <summary>
    /// ChangeCharacterMaxHealth, UpdateCharacterAbilityUse and ChangeCharacterHealthColor all
    /// refresh the same health-and-ability layout; only the colour change adds a sound and a wait.
    /// </summary>
    public void ChangeCharacterMaxHealth(CharacterCombatUIInfo character)
    {
        _characters[character.FieldID].UpdateHealthAndAbilityLayout(health: character.HealthColor, current: character.CurrentHealth, max: character.MaxHealth, barType: character.HealthBarSpriteType);
    }

    public IEnumerator ChangeCharacterHealthColor(CharacterCombatUIInfo character)
    {
        _unitSoundsHandler.PlayHealthColorEvent();

        _characters[character.FieldID].UpdateHealthAndAbilityLayout(health: character.HealthColor, current: character.CurrentHealth, max: character.MaxHealth, barType: character.HealthBarSpriteType);

        yield return _waitForMiscTimer;
    }

    /// <summary>
    /// ApplyCharacterStatusEffect and UpdateCharacterStatusEffectList do the same refresh from the
    /// character's current sprite and text arrays.
    /// </summary>
    public void ApplyCharacterStatusEffect(CharacterCombatUIInfo character)
    {
        _characters[character.FieldID].UpdateStatusListLayout(icons: character.StatusEffectsSpriteArray, texts: character.StatusEffectTextArray);
    }

    public void UpdateCharacterStatusEffectList(CharacterCombatUIInfo character)
    {
        _characters[character.FieldID].UpdateStatusListLayout(character.StatusEffectsSpriteArray, character.StatusEffectTextArray);
    }

    public void UpdateCharacterAbilityUse(CharacterCombatUIInfo character)
    {
        _characters[character.FieldID].UpdateHealthAndAbilityLayout(health: character.HealthColor, current: character.CurrentHealth, max: character.MaxHealth, barType: character.HealthBarSpriteType);
    }

    /// <summary>
    /// haveUnits and canSwap are read by slot index, so each needs at least SlotCount entries. Only
    /// the slot whose index equals swappingSlot gets hasSwapUnit, so a value such as -1 marks none
    /// of them.
    /// </summary>
    public void UpdateSwapState(bool inSwapMode, bool[] haveUnits, bool[] canSwap, int swappingSlot)
    {
        for (int i = 0; i < _slots.Length; i++)
        {
            _slots[i].UpdateSwapLayout(inSwapMode, hasUnit: haveUnits[i], canSwap: canSwap[i], hasSwapUnit: swappingSlot == i);
        }
    }

    public void SetCharacterSprites(int fieldID, Sprite portrait, Sprite backPortrait)
    {
        _characters[fieldID].FieldEntity.SetCharacterSprites(portrait, backPortrait);
    }

    #endregion

    #region Slot Visualization

    public Vector3 GetSlotPosition(int slotID) => _slots[slotID].SlotPosition;

    public void ApplySlotFieldEffect(SlotCombatUIInfo slot)
    {
        _slots[slot.SlotID].UpdateFieldListLayout(slot.FieldEffects, slot.FieldEffectsSpriteArray, slot.FieldEffectTextArray);
    }

    public void UpdateSlotFieldEffectList(SlotCombatUIInfo slot)
    {
        _slots[slot.SlotID].UpdateFieldListLayout(slot.FieldEffects, slot.FieldEffectsSpriteArray, slot.FieldEffectTextArray);
    }

    public void SetSlotCharGridAcivity(SlotCombatUIInfo slot, bool active)
    {
        _slots[slot.SlotID].SetGridActivityByCharacter(active);
    }
    #endregion

    #region Targeting
    /// <summary>
    /// A castFieldID of -1 skips the caster highlight. Each group shows its sprites and colours on
    /// every slot it lists, so a slot named by two groups receives two ShowTarget calls.
    /// </summary>
    public void ShowTargeting(List<IntentTargetsUIInfo> targets, int castFieldID)
    {
        if (castFieldID != -1)
        {
            _characters[castFieldID].FieldEntity.SetTargetSelection(true);
        }

        foreach (IntentTargetsUIInfo groupInfo in targets)
        {
            foreach (int slotID in groupInfo.slotIDs)
            {
                _slots[slotID].ShowTarget(groupInfo.sprites, groupInfo.colors);
            }
        }
    }

    /// <summary>
    /// Clears targets on every slot, not only the ones that were shown, so no record of the last
    /// ShowTargeting call is needed.
    /// </summary>
    public void HideTargeting(int castFieldID)
    {
        if (castFieldID != -1)
        {
            _characters[castFieldID].FieldEntity.SetTargetSelection(false);
        }

        foreach (CharacterSlotLayout slot in _slots)
        {
            slot.HideTarget();
        }
    }
    #endregion

    #region Information

    /// <summary>
    /// A fieldID of -1 is ignored, as in the targeting methods.
    /// </summary>
    public void SetInformationSelection(int fieldID, bool selected)
    {
        if (fieldID != -1)
        {
            _characters[fieldID].FieldEntity.SetInformationSelection(selected);
        }
    }
    #endregion

    #region FMOD
    private IEnumerator PlaySoundOnPositionAndWait(string soundEvent, Vector3 soundPosition)
    {
        if (soundEvent == "") yield break;

        // Create the sound event instance
        EventInstance soundInstance = RuntimeManager.CreateInstance(soundEvent);

        soundInstance.set3DAttributes(RuntimeUtils.To3DAttributes(soundPosition));

        // Start playing the sound event
        soundInstance.start();

        // Wait until the sound finishes
        PLAYBACK_STATE state;
        soundInstance.getPlaybackState(out state);
        while (state != PLAYBACK_STATE.STOPPED)
        {
            yield return null; // wait for next frame
            soundInstance.getPlaybackState(out state);
        }

        // Release the sound event instance after it has finished playing
        soundInstance.release();
    }

    /// <summary>
    /// Plays the damage-type sound when the sound asset returns a non-empty event, then always
    /// waits damageSoundTimeDelay.
    /// </summary>
    private IEnumerator PlayDamageSound(DamageType damageType, Vector3 soundPosition)
    {
        string damageEventName = _unitSoundsHandler.TryGetDamageEventName(damageType);

        if (damageEventName != "")
        {
            RuntimeManager.PlayOneShot(damageEventName, soundPosition);
        }

        yield return _waitForDamageSeparation;
    }

    /// <summary>
    /// Places damageSoundTimeDelay between the two hit sounds. No wait follows the second sound
    /// here, so DamageCharacter's misc wait comes straight after it.
    /// </summary>
    private IEnumerator PlayDamageSoundsSequentially(DamageType damageType, string damageSoundEvent, Vector3 soundPosition)
    {
        string tempDamageEventName = _unitSoundsHandler.TryGetDamageEventName(damageType);

        if (tempDamageEventName != "")
        {
            RuntimeManager.PlayOneShot(tempDamageEventName, soundPosition);
        }

        yield return _waitForDamageSeparation;

        if (damageSoundEvent != "")
        {
            RuntimeManager.PlayOneShot(damageSoundEvent, soundPosition);
        }
    }

    /// <summary>
    /// Heal and swap sounds play without a position argument, unlike the damage sounds, which play
    /// at the character.
    /// </summary>
    private void PlayHealSounds(HealType healType)
    {
        string healEventName = _unitSoundsHandler.TryGetHealEventName(healType);

        if (healEventName != "")
        {
            RuntimeManager.PlayOneShot(healEventName);
        }
    }

    private void PlaySwapSound(SwapType swapType)
    {
        string soundEventPath = _unitSoundsHandler.GetSwapInstance(swapType);

        if (soundEventPath != "")
        {
            RuntimeManager.PlayOneShot(soundEventPath);
        }
    }
    #endregion
}
