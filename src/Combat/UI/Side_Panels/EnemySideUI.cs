/*
 * Presents the enemy side of combat through three arrays: field objects and health UI, both
 * indexed by field ID, and slot widgets indexed by slot ID. An enemy of Size n occupies slots
 * SlotID through SlotID+n-1. Most commands are coroutines that update these objects, play FMOD
 * sounds and then yield a cached wait, so the caller can run them in sequence. Target icons are
 * pooled between an active list and a queue of hidden icons. As a navigator panel, horizontal
 * input follows Unity Selectable links between slots, and vertical input asks the combat manager
 * to move focus to a connected panel.
 */
using FMOD.Studio;
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemySideUI : PointerSelectableHandler {
    [Header("Enemy Objects")]
    [SerializeField] private EnemyCombatUI[] _enemiesUI;
    [SerializeField] private EnemyCombatField[] _enemiesField;
    [SerializeField] private EnemySlotUI[] _enemySlots;
    [Header("Targetting")]
    public TargetIconBuilderSO targetIconTemplate;
    [Header("Navigation Connections")]
    public PointerSelectableHandler UpConnection;
    public PointerSelectableHandler DownConnection;
    [Header("Legend Data")]
    [SerializeField] private LegendActionDataSO _legendData;
    [Header("Unit Sounds Data")]
    [SerializeField] private UnitSoundHandlerSO _unitSoundsHandler;

    public SlotsCombat slotsData;

    /// <summary>
    /// Awake creates these once, and every later yield reuses the same objects.
    /// </summary>
    private WaitForSeconds _waitForMiscTimer;
    private WaitForSeconds _waitForStatusEffectTimer;
    private WaitForSeconds _waitForDamageSeparation;


    /// <summary>
    /// PlayDamageSoundsSequentially holds this true while it runs, and DamageEnemy polls it. All
    /// calls share the one flag.
    /// </summary>
    private bool _playingDamageSound;

    public override LegendActionDataSO LegendData { get { return _legendData; } }

    public int EnemySlotCount { get { return _enemySlots.Length; } }

    /// <summary>
    /// Builds a new array on each read, in the same order as the slot array.
    /// </summary>
    public Transform[] SlotsLocations {
        get {
            Transform[] locations = new Transform[_enemySlots.Length];
            for (int i = 0; i < locations.Length; i++) {
                locations[i] = _enemySlots[i].transform;
            }
            return locations;
        }
    }

    public Transform[] AttackLocations {
        get {
            Transform[] locations = new Transform[_enemySlots.Length];
            for (int i = 0; i < locations.Length; i++) {
                locations[i] = _enemySlots[i].AttackLocation;

            }
            return locations;
        }
    }

    public void SlotInitialization() {
        foreach (EnemySlotUI slot in _enemySlots) { slot.SlotInitialization(); }
    }

    #region External Commands
    public void InitializeEnemy(int fieldID, EnemyCombat data) {
        // The field is placed at the centre of the slots it covers and is given its health UI.
        // Each slot from SlotID to SlotID+Size-1 then points at the same field, so SlotID+Size
        // must not exceed the slot count.
        _enemiesField[fieldID].InitializeData(data, CalculateEnemyPosition(data.SlotID, data.Size), _enemiesUI[fieldID]);
        _enemiesUI[fieldID].InitializeData(data.CurrentHealth, data.MaximumHealth, data.HealthColor.healthColor);
        for (int i = 0; i < data.Size; i++) { _enemySlots[data.SlotID + i].SetEnemy(_enemiesField[fieldID]); }
    }

    /// <summary>
    /// Same setup as InitializeEnemy, but the spawn sound plays first and the coroutine ends after
    /// one misc wait.
    /// </summary>
    public IEnumerator SpawnEnemy(int fieldID, EnemyCombat data, SpawnType type) {
        // Play the sound
        _unitSoundsHandler.PlaySpawnEvent(type);

        // Initialize the data
        _enemiesField[fieldID].InitializeData(data, CalculateEnemyPosition(data.SlotID, data.Size), _enemiesUI[fieldID]);
        _enemiesUI[fieldID].InitializeData(data.CurrentHealth, data.MaximumHealth, data.HealthColor.healthColor);
        for (int i = 0; i < data.Size; i++) { _enemySlots[data.SlotID + i].SetEnemy(_enemiesField[fieldID]); }
        
        yield return _waitForMiscTimer;
    }

    /// <summary>
    /// Used when an enemy changes in place: the UI and field are refreshed, then the slots covered
    /// by the new size are pointed at the field again.
    /// </summary>
    public IEnumerator TransformEnemy(int fieldID, EnemyCombat data) {
        _enemiesUI[fieldID].UpdateData(data.CurrentHealth, data.MaximumHealth, data.HealthColor.healthColor);
        _enemiesField[fieldID].UpdateData(data, CalculateEnemyPosition(data.SlotID, data.Size));
        for (int i = 0; i < data.Size; i++) {
            _enemySlots[data.SlotID + i].SetEnemy(_enemiesField[fieldID]);
        }

        yield return _waitForMiscTimer;
    }

    /// <summary>
    /// Takes the slot and size as arguments, because no enemy data is passed in.
    /// </summary>
    public IEnumerator FinalizeEnemy(int fieldID, int slotID, int size) {
        _enemiesUI[fieldID].FinalizeUI();
        _enemiesField[fieldID].FinalizeField();
        for (int i = 0; i < size; i++) { _enemySlots[slotID + i].FinalizeEnemy(); }

        yield return _waitForMiscTimer;
    }
    #endregion

    #region Internal Commands
    #region Enemy Actions
    private void Awake () {
        _waitForMiscTimer = new WaitForSeconds(Tools.Utils.miscTimer);
        // The status-effect wait and the damage-separation wait use the same delay value.
        _waitForStatusEffectTimer = new WaitForSeconds(Tools.Utils.damageSoundTimeDelay);
        _waitForDamageSeparation = new WaitForSeconds(Tools.Utils.damageSoundTimeDelay);
    }

    public Vector3 GetEnemyPosition (int fieldID) { return _enemiesField[fieldID].Position; }

    public void SetEnemyAnimatorParameter (int fieldID, string parameterName, bool parameter) {
        _enemiesField[fieldID].TrySetAnimatorParameter(parameterName, parameter);
    }

    /// <summary>
    /// Reads each enemy's current FieldID, SlotID and Size, so positions and slot links follow the
    /// layout the enemies already hold. One misc wait covers the whole batch.
    /// </summary>
    public IEnumerator UpdateAllSlotsSwapped (List<EnemyCombat> enemies) {
        int field, slot, size;
        foreach (EnemyCombat enemy in enemies) {
            field = enemy.FieldID;
            slot = enemy.SlotID;
            size = enemy.Size;
            _enemiesField[field].MoveEnemy(CalculateEnemyPosition(slot, size));
            for (int i = 0; i < size; i++) {
                _enemySlots[slot + i].UpdateSlotSwapped(_enemiesField[field]);
            }
        }

        yield return _waitForMiscTimer;
    }

    public Vector3 CalculateEnemyPosition (int slotID, int size) {
        // Midpoint between the first and last occupied slot. With size 1 both ends are the same
        // slot, so the result is its own position; with slots 2 to 4 it lies halfway between slot
        // 2 and slot 4.
        return _enemySlots[slotID].Position + 0.5f * (_enemySlots[slotID + size - 1].Position - _enemySlots[slotID].Position);
    }

    public IEnumerator PlayEnemyDeathAnimation (int fieldID, bool hasBigDeath, string deathSound) {
        string gibsSound = _unitSoundsHandler.GetGibsSound(hasBigDeath);
        _enemiesField[fieldID].PlayDeath(gibsSound, deathSound);
        yield return _waitForMiscTimer;
        // A big death waits three misc timers in total instead of one.
        if (hasBigDeath) {
            yield return _waitForMiscTimer;
            yield return _waitForMiscTimer;
        }
    }

    public IEnumerator PlayEnemyFleetingAnimation (int fieldID, string extraUnitSound) {
        Vector3 soundPosition = _enemiesField[fieldID].Position;
        _unitSoundsHandler.PlayExitEvent(soundPosition, UnitExitType.None);
        // An empty string means no extra sound.
        if (extraUnitSound != "") { RuntimeManager.PlayOneShot(extraUnitSound, soundPosition); }
        // Yields whatever PlayFleeting returns, so this coroutine ends with it.
        yield return _enemiesField[fieldID].PlayFleeting();
    }

    public IEnumerator DamageEnemy (int fieldID, int currentHealth, int maxHealth, DamageType damageType, string damageSoundEvent) {
        // StartCoroutine runs the sound routine up to its first yield, so the flag is already true
        // when the loop below checks it. The hit reaction and health bar update start at once, and
        // the loop then waits frame by frame for the second sound before the misc wait.
        StartCoroutine(PlayDamageSoundsSequentially(damageType, damageSoundEvent, _enemiesField[fieldID].Position));
        _enemiesField[fieldID].OnDamaged();
        _enemiesUI[fieldID].OnDamaged(currentHealth, maxHealth);
        while (_playingDamageSound) { yield return null; }

        yield return _waitForMiscTimer;

    }

    public IEnumerator HealEnemy (int fieldID, int currentHealth, int maxHealth, HealType healType) {
        // Unlike the damage sounds, the heal sound is played without a position.
        PlayHealSounds(healType);
        _enemiesUI[fieldID].OnHealed(currentHealth, maxHealth);

        yield return _waitForMiscTimer;
    }

    public IEnumerator ChangeEnemyMaxHealth (int fieldID, int currentHealth, int maxHealth) {
        _enemiesUI[fieldID].OnMaximumHealthChanged(currentHealth, maxHealth);
        yield return _waitForMiscTimer;
    }

    public IEnumerator ChangeEnemyHealthColor (int fieldID, Color color) {
        _unitSoundsHandler.PlayHealthColorEvent();
        _enemiesUI[fieldID].OnHealthColorChanged(color);
        yield return _waitForMiscTimer;
    }

    /// <summary>
    /// A plain method with no wait, unlike the status update and removal coroutines.
    /// </summary>
    public void ApplyEnemyStatusEffect (int fieldID, int currentStatusID, string effectText, StatusEffectInfoSO effectInfo) {
        _enemiesUI[fieldID].OnStatusEffectApplied(currentStatusID, effectText, effectInfo);
        
    }

    public IEnumerator UpdateEnemyStatusEffect (int fieldID, int currentStatusID, string displayText, string statusSound) {
        // Each status-effect coroutine skips its sound on an empty event name, plays it at the
        // enemy's field position otherwise, and then waits the status-effect delay.
        if (statusSound != "") {
            Vector3 soundPosition = _enemiesField[fieldID].Position;
            RuntimeManager.PlayOneShot(statusSound, soundPosition);
        }
        _enemiesUI[fieldID].OnStatusEffectUpdated(displayText, currentStatusID);

        yield return _waitForStatusEffectTimer;
    }

    public IEnumerator UpdateAllEnemyStatusEffect (int fieldID, string[] displayTexts, string updateSound) {
        if (updateSound != "") {
            Vector3 soundPosition = _enemiesField[fieldID].Position;
            RuntimeManager.PlayOneShot(updateSound, soundPosition);
        }
        _enemiesUI[fieldID].OnAllStatusEffectUpdated(displayTexts);

        yield return _waitForStatusEffectTimer;
    }

    public IEnumerator RemoveEnemyStatusEffect (int fieldID, int currentStatusID, string removeSound) {
        if (removeSound != "") {
            Vector3 soundPosition = _enemiesField[fieldID].Position;
            RuntimeManager.PlayOneShot(removeSound, soundPosition);
        }
        _enemiesUI[fieldID].OnStatusEffectRemoved(currentStatusID);

        yield return _waitForStatusEffectTimer;
    }

    public IEnumerator RemoveAllEnemyStatusEffects (int fieldID, int[] removedIDs, int[] updatedIDs, string[] updatedTexts, string removeSound) {
        if (removeSound != "") {
            Vector3 soundPosition = _enemiesField[fieldID].Position;
            RuntimeManager.PlayOneShot(removeSound, soundPosition);
        }
        _enemiesUI[fieldID].OnAllStatusEffectsRemoved(removedIDs, updatedIDs, updatedTexts);

        yield return _waitForStatusEffectTimer;
    }

    /// <summary>
    /// Slot-level effects go to the slot widget, and their sounds play at the slot's position, not
    /// the enemy's.
    /// </summary>
    public void OnSlotStatusEffectApplied (int slotID, int currentStatusID, string effectText, SlotStatusEffectInfoSO effectInfo) {
        _enemySlots[slotID].OnSlotStatusEffectApplied(currentStatusID, effectText, effectInfo);
    }

    public IEnumerator OnSlotStatusEffectUpdated (int slotID, int currentStatusID, string effectText, string statusSound) {
        if (statusSound != "") {
            Vector3 soundPosition = _enemySlots[slotID].Position;
            RuntimeManager.PlayOneShot(statusSound, soundPosition);
        }
        _enemySlots[slotID].OnSlotStatusEffectUpdated(effectText, currentStatusID);
        yield return _waitForStatusEffectTimer;
    }

    public IEnumerator OnAllSlotStatusEffectUpdated (int slotID, string[] displayTexts, string updateSound) {
        if (updateSound != "") {
            Vector3 soundPosition = _enemySlots[slotID].Position;
            RuntimeManager.PlayOneShot(updateSound, soundPosition);
        }
        _enemySlots[slotID].OnAllSlotStatusEffectUpdated(displayTexts);
        yield return _waitForStatusEffectTimer;
    }

    public IEnumerator OnSlotStatusEffectRemoved (int slotID, int currentStatusID, string removeSound) {
        if (removeSound != "") {
            Vector3 soundPosition = _enemySlots[slotID].Position;
            RuntimeManager.PlayOneShot(removeSound, soundPosition);
        }
        _enemySlots[slotID].OnSlotStatusEffectRemoved(currentStatusID);
        yield return _waitForStatusEffectTimer;
    }

    #region Targeting
    public void DisableTargets() {
        foreach (EnemySlotUI slot in _enemySlots) { slot.TargetPanel.SetActive(false); }
        // Walks backwards so that RemoveAt does not shift entries that have not been visited yet.
        // Each icon is hidden and queued for reuse.
        for (int i = EnabledTargetIcons.Count - 1; i >= 0; i--) {
            EnabledTargetIcons[i].DisableIcon();
            DisabledTargetIcons.Enqueue(EnabledTargetIcons[i]);
            EnabledTargetIcons.RemoveAt(i);
        }
    }

    public void SetTarget (int slotID, Sprite sprite) {
        GameObject targetPanel = _enemySlots[slotID].TargetPanel;

        TargetIconUI newIcon;
        // Reuses a hidden icon when the queue has one; otherwise a new icon is generated under the
        // slot's target panel.
        if (DisabledTargetIcons.Count <= 0) {
            newIcon = targetIconTemplate.GenerateTargetIcon(targetPanel.transform, sprite);
        } else {
            newIcon = DisabledTargetIcons.Dequeue();
            newIcon.EnableIcon(targetPanel.transform, sprite);
        }
        EnabledTargetIcons.Add(newIcon);

        targetPanel.SetActive(true);
    }
    #endregion
    #endregion
    #region Unit Sounds
    /// <summary>
    /// An empty event ends at once. Otherwise an instance is placed in 3D and started, its state is
    /// polled once per frame until STOPPED, and then it is released.
    /// </summary>
    private IEnumerator PlaySoundOnPositionAndWait (string soundEvent, Vector3 soundPosition) {
        if (soundEvent == "") { yield break; }

        EventInstance instance = RuntimeManager.CreateInstance(soundEvent);
        instance.set3DAttributes(RuntimeUtils.To3DAttributes(soundPosition));
        instance.start();

        instance.getPlaybackState(out PLAYBACK_STATE state);
        while (state != PLAYBACK_STATE.STOPPED) {
            yield return null;
            instance.getPlaybackState(out state);
        }

        instance.release();
    }

    public void PlaySwapSound (SwapType swapType) {
        string swapSound = _unitSoundsHandler.GetSwapInstance(swapType);
        if (swapSound != "") {
            // Swap sounds play at the world origin, not at a unit's position.
            RuntimeManager.PlayOneShot(swapSound, Vector3.zero);
        }
    }

    /// <summary>
    /// The type sound plays, then a fixed delay follows, then the specific damage sound plays.
    /// Either sound is skipped on an empty name, but the delay always applies.
    /// </summary>
    private IEnumerator PlayDamageSoundsSequentially (DamageType damageType, string damageSoundEvent, Vector3 soundPosition) {
        _playingDamageSound = true;

        string typeDamageSound = _unitSoundsHandler.TryGetDamageEventName(damageType);
        if (typeDamageSound != "") {
            RuntimeManager.PlayOneShot(typeDamageSound, soundPosition);
        }

        yield return _waitForDamageSeparation;

        if (damageSoundEvent != "") {
            RuntimeManager.PlayOneShot(damageSoundEvent, soundPosition);
        }

        _playingDamageSound = false;
    }

    private void PlayHealSounds (HealType healType) {
        string healSound = _unitSoundsHandler.TryGetHealEventName(healType);
        if (healSound != "") { RuntimeManager.PlayOneShot(healSound); }
    }
    #endregion
    #endregion
    #region NAVIGATOR
    /// <summary>
    /// Only records the index; no slot is selected here.
    /// </summary>
    public override void UpdateCurrentSelection (int index) { CurrentSelectionIndex = index; }
    /// <summary>
    /// The first slot of the enemy is passed true and its other slots false, in both branches.
    /// </summary>
    public void OnTimelineSelection (int enemySlotID, int enemySize, bool selected) {
        if (selected) {
            _enemySlots[enemySlotID].OnTimelineSelect(true);
            for (int i = 1; i < enemySize; i++) { _enemySlots[enemySlotID + i].OnTimelineSelect(false); }
        } else {
            _enemySlots[enemySlotID].OnTimelineDeselect(true);
            for (int i = 1; i < enemySize; i++) { _enemySlots[enemySlotID + i].OnTimelineDeselect(false); }
        }
    }

    protected override void PerformNavigatorSelection (PointerSelectableHandler previousNavigator, int index) { OnSelect(index); }

    protected override void PerformNavigatorDeselection () { /*NOTHING TO DO HERE*/ }

    // Events
    public override void OnSelect (int index) {
        // With 5 slots, index 7 becomes 4 and -2 becomes 0.
        index = Mathf.Clamp(index, 0, EnemySlotCount-1);
        _enemySlots[index].SelectSlot();
    }

    public override void OnHorizontalMove (int direction) {
        // Follows the Selectable's explicit navigation links. A missing neighbour, or a direction
        // of 0, yields null and nothing changes.
        Selectable currentTarget = _enemySlots[CurrentSelectionIndex].SlotSelectable;
        Selectable newTarget = direction > 0 ? currentTarget.navigation.selectOnRight : (direction < 0 ? currentTarget.navigation.selectOnLeft : null);
        if (newTarget != null) { newTarget.Select(); }
    }

    public override void OnVerticalMove (int direction) {
        // Only a positive direction goes up; zero and negative both go to DownConnection. The
        // current index is carried over to the new panel.
        if (direction > 0) {
            CombatManager.Instance.ProcessImmediateAction(new OnSetNewNavigatorAction(UpConnection, CurrentSelectionIndex, false));
        } else {
            CombatManager.Instance.ProcessImmediateAction(new OnSetNewNavigatorAction(DownConnection, CurrentSelectionIndex, false));
        }
    }

    public override void OnSubmit() { /*NOTHING TO DO HERE*/ }
    public override void OnAction1() { /*NOTHING TO DO HERE*/ }
    public override void OnCancel() { /*NOTHING TO DO HERE*/ }
    #endregion

    /// <summary>
    /// The pool behind SetTarget and DisableTargets: icons on screen stay in the list, and hidden
    /// icons wait in the queue.
    /// </summary>
    private List<TargetIconUI> EnabledTargetIcons { get; set; } = new List<TargetIconUI>();
    private Queue<TargetIconUI> DisabledTargetIcons { get; set; } = new Queue<TargetIconUI>();
}
