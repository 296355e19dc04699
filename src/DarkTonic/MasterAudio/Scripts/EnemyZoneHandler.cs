/*
 * Drives the enemy side of a combat view by mapping enemy combat data onto per-field enemy layouts
 * and per-slot layouts, and plays the matching FMOD sounds. Enemies are addressed by FieldID,
 * while their positions come from the slots they cover, given by SlotID and size.
 * ZoneInitialization has to run first, because it builds the cached wait objects and binds each
 * slot to its UI slot. Most visual steps are coroutines that update layouts and fire sounds
 * through the unit sound handler or FMOD directly. They then wait a fixed misc timer so that
 * callers can sequence them.
 */
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using Tools;
using UnityEngine;

public class EnemyZoneHandler : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private EnemyInfoLayout[] _enemies;
    /// <summary>
    /// Indexed by SlotID. _uiSlots is paired with it by index in ZoneInitialization, so it needs at
    /// least as many entries.
    /// </summary>
    [SerializeField] private EnemySlotLayout[] _slots;
    [SerializeField] private EnemySlotUILayout[] _uiSlots;

    [Header("Unit Sounds Data")]
    [SerializeField] private UnitSoundHandlerSO _unitSoundsHandler;

    /// <summary>
    /// Created once in ZoneInitialization and reused by every coroutine. Until then they are null,
    /// and yielding null waits only a single frame.
    /// </summary>
    private WaitForSeconds _waitForMiscTimer;
    private WaitForSeconds _waitForDamageSeparation;

    //properties
    public int SlotCount => _slots.Length;

    public Transform[] AttackLocations 
    {
        get 
        {
            // Builds a fresh array in slot order on each get, so changing the returned array does
            // not affect the slots.
            Transform[] locations = new Transform[_slots.Length];

            for (int i = 0; i < _slots.Length; i++)
            {
                locations[i] = _slots[i].AttackLocation;
            }

            return locations;
        }
    }

    //initialization
    public void ZoneInitialization()
    {
        _waitForMiscTimer = new WaitForSeconds(Utils.miscTimer);
        _waitForDamageSeparation = new WaitForSeconds(Utils.damageSoundTimeDelay);

        for (int i = 0; i < _slots.Length; i++)
        {
            // Each slot receives its own index as its ID, together with the UI slot at the same
            // index.
            _slots[i].InitializeSlot(i, _uiSlots[i]);
        }
    }

    //fight initialization: enemy loading
    public void InitializeEnemy(EnemyCombatUIInfo enemy)
    {
        // The enemy is placed at the center of the slot span it covers, as computed by
        // CalculateEnemyPosition.
        _enemies[enemy.FieldID].InitializeEnemy(CalculateEnemyPosition(enemy.SlotID, enemy.EnemyBase.size), enemy);
    }

    //fight initialization: enemy unloading
    public void FinalizeEnemy(EnemyCombatUIInfo enemy)
    {
        _enemies[enemy.FieldID].FinalizeEnemy();
    }

    // enemy transformation instant
    public void TransformEnemy(EnemyCombatUIInfo enemy)
    {
        _enemies[enemy.FieldID].TransformEnemy(enemy);
    }

    //Spawn enemies
    public IEnumerator SpawnEnemy(EnemyCombatUIInfo enemy, SpawnType spawnType)
    {
        // The spawn sound fires before the enemy is placed. The coroutine then holds for the misc
        // timer so the caller can wait on it.
        _unitSoundsHandler.PlaySpawnEvent(spawnType);
        _enemies[enemy.FieldID].InitializeEnemy(CalculateEnemyPosition(enemy.SlotID, enemy.EnemyBase.size), enemy);
        yield return _waitForMiscTimer;
    }

    //Unbox enemies
    public IEnumerator UnboxEnemy(EnemyCombatUIInfo enemy)
    {
        // Uses the same placement as InitializeEnemy, but with no sound.
        _enemies[enemy.FieldID].InitializeEnemy(CalculateEnemyPosition(enemy.SlotID, enemy.EnemyBase.size), enemy);
        yield return _waitForMiscTimer;
    }

    //custom for X enemies
    private Vector3 CalculateEnemyPosition(int slotStart, int size)
    {
        // Returns the midpoint between the first and last slot the enemy covers. With slotStart 1
        // and size 3, it averages slots 1 and 3. With size 1, it yields the slot's own position.
        // slotStart + size - 1 must stay below SlotCount.
        return _slots[slotStart].SlotPosition + 0.5f * (_slots[slotStart + size - 1].SlotPosition - _slots[slotStart].SlotPosition);
    }

    public Vector3 GetEnemyPosition(int fieldID) => _enemies[fieldID].FieldPosition;

     //location update
     public IEnumerator UpdateAllSlotsSwapped(EnemyCombatUIInfo[] enemies, SwapType swapType){

        // One swap sound plays for the whole batch, then each listed enemy moves to its new slot
        // span. Enemies not in the array are not moved.
        PlaySwapSound(swapType);

        for(int i = 0; i < enemies.Length; i ++)
        {
            _enemies[enemies[i].FieldID].MoveEnemy(CalculateEnemyPosition(enemies[i].SlotID, enemies[i].EnemyBase.size));
        }

        yield return _waitForMiscTimer;
    }

    public void SetEnemyAnimatorParameter(int fieldID, string parameterName, bool parameter)
    {
        _enemies[fieldID].FieldEntity.TrySetAnimatorParameter(parameterName, parameter);
    }

    public IEnumerator PlayEnemyDeathAnimation(int fieldID, string deathSound)
    {
        yield return _enemies[fieldID].FieldEntity.PlayEnemyDeathAnimation(deathSound);
    }

    public void TrySpawnEnemyGibs(int fieldID)
    {
        _enemies[fieldID].FieldEntity.SpawnGibs();
    }

    //Here is where the enemy will use the fleeting animation
    public IEnumerator PlayEnemyFleetingAnimation(int fieldID, string enemySound, UnitExitType exitType)
    {
        // The exit event and the enemy's own sound both play at the enemy's current field
        // position. An empty enemySound skips the second one.
        Vector3 unitPosition = _enemies[fieldID].FieldPosition;

        _unitSoundsHandler.PlayExitEvent(unitPosition, exitType);

        if (enemySound != "")
        {
            FMODUnity.RuntimeManager.PlayOneShot(enemySound, unitPosition);
        }

        yield return _enemies[fieldID].FieldEntity.PlayFleeting();
    }

    // Play an in-combat damage animation
    public IEnumerator DamageEnemy(EnemyCombatUIInfo enemy, DamageType damageType)
    {
        // The health bar and the hit animation start together. The coroutine then waits through
        // the two-step damage sound and the misc timer.
        EnemyInfoLayout baseLayout = _enemies[enemy.FieldID];

        //UI update
        baseLayout.UpdateHealthLayout(enemy.HealthColor, enemy.CurrentHealth, enemy.MaxHealth, enemy.HealthBarSpriteType);

        //Animation Update
        baseLayout.FieldEntity.DamageEnemy();

        //Sound Update
        yield return PlayDamageSoundsSequentially(damageType, enemy.EnemyBase.damageSound, baseLayout.FieldPosition);
        yield return _waitForMiscTimer;
    }

    //Play an in-combat deal damage sound
    public IEnumerator NotDamageEnemy(EnemyCombatUIInfo enemy, DamageType damageType)
    {
        // Only the damage-type sound and its separation delay play here; the health layout is left
        // unchanged.
        EnemyInfoLayout baseLayout = _enemies[enemy.FieldID];

        //Sound Update
        yield return PlayDamageSound(damageType, baseLayout.FieldPosition);
        yield return _waitForMiscTimer;
    }

    //Play an in-combat healing sound
    public IEnumerator HealEnemy(EnemyCombatUIInfo enemy, HealType healType)
    {
        // The heal sound is played without a position, unlike the damage sounds.
        PlayHealSounds(healType);

        EnemyInfoLayout baseLayout = _enemies[enemy.FieldID];
        baseLayout.UpdateHealthLayout(enemy.HealthColor, enemy.CurrentHealth, enemy.MaxHealth, enemy.HealthBarSpriteType);

        yield return _waitForMiscTimer;
    }

    public IEnumerator NotHealEnemy(HealType healType)
    {
        PlayHealSounds(healType);
        yield return _waitForMiscTimer;
    }

    public IEnumerator CurrencyShieldEnemy()
    {
        _unitSoundsHandler.PlayCurrencyShieldEvent();
        yield return _waitForMiscTimer;
    }

    //changing max health visual update
    public void ChangeEnemyMaxHealth(EnemyCombatUIInfo enemy)
    {
        // Does the same health layout refresh as the coroutines, but immediately and without
        // sound.
        EnemyInfoLayout baseLayout = _enemies[enemy.FieldID];

        baseLayout.UpdateHealthLayout(enemy.HealthColor, enemy.CurrentHealth, enemy.MaxHealth, enemy.HealthBarSpriteType);
    }

    //changing health color visual update
    public IEnumerator ChangeEnemyHealthColor(EnemyCombatUIInfo enemy)
    {
        _unitSoundsHandler.PlayHealthColorEvent();
        EnemyInfoLayout baseLayout = _enemies[enemy.FieldID];

        baseLayout.UpdateHealthLayout(enemy.HealthColor, enemy.CurrentHealth, enemy.MaxHealth, enemy.HealthBarSpriteType);

        yield return _waitForMiscTimer;
    }

    /// <summary>
    /// Updates the status effect list layout of an enemy.
    /// </summary>
    /// <param name="enemy">Combat UI information of the enemy.</param>
    public void ApplyEnemyStatusEffect(EnemyCombatUIInfo enemy)
    {
        // Hands the layout the enemy's full status sprite and text arrays.
        // UpdateEnemyStatusEffectList makes the same call.
        _enemies[enemy.FieldID].UpdateStatusListLayout(enemy.StatusEffectsSpriteArray, enemy.StatusEffectTextArray);
    }

    //lazy but it works
    public void UpdateEnemyStatusEffectList(EnemyCombatUIInfo enemy)
    {
        _enemies[enemy.FieldID].UpdateStatusListLayout(enemy.StatusEffectsSpriteArray, enemy.StatusEffectTextArray);
    }

    public void EnemyTurnUpdate(int fieldID, bool isEnemyTurn)
    {
        _enemies[fieldID].FieldEntity.SetTurnSelection(isEnemyTurn);
    }

    public Vector3 GetSlotPosition(int slotID) => _slots[slotID].SlotPosition;

    public void ApplySlotFieldEffect(SlotCombatUIInfo slot)
    {
        // Slot field effects are looked up by SlotID, mirroring the enemy status update.
        _slots[slot.SlotID].UpdateFieldListLayout(slot.FieldEffects, slot.FieldEffectsSpriteArray, slot.FieldEffectTextArray);
    }

    public void UpdateSlotFieldEffectList(SlotCombatUIInfo slot)
    {
        _slots[slot.SlotID].UpdateFieldListLayout(slot.FieldEffects, slot.FieldEffectsSpriteArray, slot.FieldEffectTextArray);
    }

    public void SetSlotGridAcivity(SlotCombatUIInfo slot, bool active)
    {
        _slots[slot.SlotID].SetGridActivity(active);
    }

    public void ShowTargeting(List<IntentTargetsUIInfo> targets, int castFieldID)
    {
        // A castFieldID of -1 means there is no casting enemy, so no caster highlight is set.
        if (castFieldID != -1)
        {
            _enemies[castFieldID].FieldEntity.SetTargetSelection(true);
        }

        foreach (IntentTargetsUIInfo target in targets)
        {
            // When areSlotFields is true, the IDs index the enemy layouts; otherwise they index
            // the slot layouts.
            if (target.areSlotFields)
            {
                foreach (int id in target.slotIDs)
                {
                    _enemies[id].ShowTarget(target.sprites, target.colors);
                }
            }
            else 
            {
                foreach (int id in target.slotIDs)
                {
                    _slots[id].ShowTarget(target.sprites, target.colors);
                }
            }
        }
    }

    public void HideTargeting(int castFieldID)
    {
        // Clears the markers on every slot and every enemy, not only those ShowTargeting set, so
        // no record of earlier targets is needed.
        if (castFieldID != -1)
        {
            _enemies[castFieldID].FieldEntity.SetTargetSelection(false);
        }

        foreach (EnemySlotLayout slot in _slots)
        {
            slot.HideTarget();
        }

        foreach (EnemyInfoLayout enemy in _enemies)
        {
            enemy.HideTarget();
        }
    }

    //Sound Manager
    private IEnumerator PlaySoundOnPositionAndWait(string soundEvent, Vector3 soundPosition)
    {
        // An empty event name plays nothing, and the coroutine ends at once.
        if (soundEvent != "")
        {
            EventInstance currentInstance = RuntimeManager.CreateInstance(soundEvent);
            currentInstance.set3DAttributes(RuntimeUtils.To3DAttributes(soundPosition));
            currentInstance.start();

            // Polls the FMOD playback state once per frame until the event stops, so the caller
            // waits for the sound's full length. The instance is released only after that.
            currentInstance.getPlaybackState(out PLAYBACK_STATE playbackState);
            while (playbackState != PLAYBACK_STATE.STOPPED)
            {
                //wait for frame
                yield return null;

                //update playback state for next iteration
                currentInstance.getPlaybackState(out playbackState);
            }


            //finish by releasing instance
            currentInstance.release();
        }
    }

    private IEnumerator PlayDamageSound(DamageType damageType, Vector3 soundPosition)
    {
        string damageSound = _unitSoundsHandler.TryGetDamageEventName(damageType);
        
        if (damageSound != "")
        {
            RuntimeManager.PlayOneShot(damageSound, soundPosition);
        }

        // The damage separation delay is waited even when no type sound exists, which keeps the
        // timing the same.
        yield return _waitForDamageSeparation;
    }

    private IEnumerator PlayDamageSoundsSequentially(DamageType damageType, string damageSoundEvent, Vector3 soundPosition)
    {
        // The type sound plays first, then the enemy's own damage sound follows after the
        // separation delay. No wait follows the second sound.
        string damageSound = _unitSoundsHandler.TryGetDamageEventName(damageType);

        if (damageSound != "")
        {
            RuntimeManager.PlayOneShot(damageSound, soundPosition);
        }

        yield return _waitForDamageSeparation;

        if (damageSoundEvent != "")
        {
            RuntimeManager.PlayOneShot(damageSoundEvent, soundPosition);
        }

    }

    private void PlayHealSounds(HealType healType)
    {
        // An empty name means the handler has no event for this heal type.
        string healSound = _unitSoundsHandler.TryGetHealEventName(healType);

        if (healSound != "")
        {
            RuntimeManager.PlayOneShot(healSound);
        }
    }

    private void PlaySwapSound(SwapType swapType)
    {
        // An empty name means there is no swap event for this type.
        string swapSound = _unitSoundsHandler.GetSwapInstance(swapType);
        if (swapSound != "")
        {
            RuntimeManager.PlayOneShot(swapSound);
        }
    }
}
