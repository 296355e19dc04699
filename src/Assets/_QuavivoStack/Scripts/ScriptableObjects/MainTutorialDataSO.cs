/*
 * Holds the main tutorial's trigger settings and plays one-time tutorial dialogues during combat.
 * PrepareCombatTutorialData first builds lookups of the status and field triggers that have not
 * fired. PrepareCombatNotifications then subscribes handlers only for pending tutorials, so it
 * must run after that step, or the status and field handlers are skipped. When its condition is
 * met, a handler sets hasTriggered, queues a PlayDialogueUIAction with the Yarn program and the
 * trigger's start node, and unsubscribes through CombatManager once it has nothing left to show.
 * The FillSaveData overloads replace every trigger with fresh copies from save data or from
 * another asset.
 */
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

[CreateAssetMenu(
    fileName = "MainTutorial_Data",
    menuName = "ScriptableObjects/Game/Main Tutorial Data",
    order = 1)]
public class MainTutorialDataSO : TutorialBaseDataSO
{
    [Header("Tutorial Dialog")]
    [SerializeField] private YarnProgram _tutorialDialog;

    [Header("Other Tutorials")]
    [SerializeField] private PigmentTutorialTrigger _colorHealthTutorial;
    [SerializeField] private BasicTutorialTrigger _maxHealthTutorial;
    [SerializeField] private BasicTutorialTrigger _overflowTutorial;
    [SerializeField] private BasicTutorialTrigger _deathTutorial;
    /// <summary>
    /// Its compareString is matched against a dying character's Name, which picks this dialogue
    /// over the general death one.
    /// </summary>
    [SerializeField] private StringTutorialTrigger _nowakDeathTutorial;
    [SerializeField] private BasicTutorialTrigger _bigEnemiesTutorial;

    [Header("Status Effects")] 
    [SerializeField] private StatusTutorialTrigger[] _statusEffectTutorials;
    [Header("Field Effects")] 
    [SerializeField] private FieldTutorialTrigger[] _fieldEffectTutorials;

    /// <summary>
    /// Both maps hold only untriggered entries keyed by effect type. Handlers remove entries as
    /// they fire, so a count of zero means the handler can unsubscribe.
    /// </summary>
    private Dictionary<StatusEffectType, StatusTutorialTrigger> _statusEffectData;
    private Dictionary<SlotStatusEffectType, FieldTutorialTrigger> _fieldEffectData;
    public YarnProgram TutorialDialog => _tutorialDialog;
    public PigmentTutorialTrigger ColorHealthTutorial => _colorHealthTutorial;
    public BasicTutorialTrigger MaxHealthTutorial => _maxHealthTutorial;
    public BasicTutorialTrigger OverflowTutorial => _overflowTutorial;
    public BasicTutorialTrigger DeathTutorial => _deathTutorial;
    public StringTutorialTrigger NowakDeathTutorial => _nowakDeathTutorial;
    public BasicTutorialTrigger BigEnemiesTutorial => _bigEnemiesTutorial;
    public StatusTutorialTrigger[] StatusEffectTutorials => _statusEffectTutorials;
    public FieldTutorialTrigger[] FieldEffectTutorials => _fieldEffectTutorials;

    public override void PrepareCombatTutorialData()
    {
        // Triggers that already fired are skipped so they never play again. Each pending
        // statusType must be unique, because Dictionary.Add throws ArgumentException on a repeated
        // key.
        _statusEffectData = new Dictionary<StatusEffectType, StatusTutorialTrigger>();
        foreach (var effect in _statusEffectTutorials)
        {
            if (!effect.hasTriggered)
            {
                _statusEffectData.Add(effect.statusType, effect);
            }
        }

        // The same rules apply to field triggers: already-fired ones are skipped, and a repeated
        // pending fieldType makes Add throw.
        _fieldEffectData = new Dictionary<SlotStatusEffectType, FieldTutorialTrigger>();
        foreach (var effect in _fieldEffectTutorials)
        {
            if (!effect.hasTriggered)
            {
                _fieldEffectData.Add(effect.fieldType, effect);
            }
        }
    }
    /// <summary>
    /// Each observer is added only while its tutorial is pending. The status and field checks read
    /// the dictionaries built by PrepareCombatTutorialData, so they add nothing if that method has
    /// not run.
    /// </summary>
    public override void PrepareCombatNotifications(Notifications notifications)
    {
        if (_colorHealthTutorial != null && !_colorHealthTutorial.hasTriggered)
        {
            notifications.AddObserver(OnDamagedNotification, TriggerCalls.OnDamaged.ToString());
        }

        if (_maxHealthTutorial != null && !_maxHealthTutorial.hasTriggered)
        {
            notifications.AddObserver(OnMaxHealthChangedNotification, TriggerCalls.OnMaxHealthChanged.ToString());
        }

        if (_overflowTutorial != null && !_overflowTutorial.hasTriggered)
        {
            notifications.AddObserver(OnOverflowAddedNotification, TriggerCalls.OnOverflowAdded.ToString());
        }

        // One death observer serves both death tutorials and is added if either is still pending.
        if ((_deathTutorial != null && !_deathTutorial.hasTriggered)
            || (_nowakDeathTutorial != null && !_nowakDeathTutorial.hasTriggered))
        {
            notifications.AddObserver(OnDeathNotification, TriggerCalls.OnDeath.ToString());
        }

        if (_bigEnemiesTutorial != null && !_bigEnemiesTutorial.hasTriggered)
        {
            notifications.AddObserver(OnBigEnemiesNotification, TriggerCalls.OnMiscCombatStartWithBigEnemies.ToString());
        }

        if (_statusEffectData != null && _statusEffectData.Count > 0)
        {
            notifications.AddObserver(OnStatusEffectAppliedNotification, TriggerCalls.OnStatusEffectApplied.ToString());
        }

        if (_fieldEffectData != null && _fieldEffectData.Count > 0)
        {
            notifications.AddObserver(OnFieldEffectAppliedNotification, TriggerCalls.OnFieldEffectApplied.ToString());
        }
    }

    #region Notification Functions
    /// <summary>
    /// Reacts only to damage on non-character units whose health pigment differs from the
    /// trigger's. For example, if the trigger pigment is X, an enemy with health X is ignored,
    /// while an enemy with health Y plays the dialogue once and removes the observer.
    /// </summary>
    private void OnDamagedNotification(object sender, object args)
    {
        IUnit unit = (IUnit)sender;
        if (unit == null || unit.Equals(null)) return;
        if (unit.IsUnitCharacter 
            || unit.HealthColor.pigmentType == _colorHealthTutorial.pigmentType) return;
            
        // Enemy took damage from a different color
        _colorHealthTutorial.hasTriggered = true;
        CombatManager.Instance.AddUIAction(new PlayDialogueUIAction(_tutorialDialog, _colorHealthTutorial.startNode));
        CombatManager.Instance.RemoveObserver(OnDamagedNotification, TriggerCalls.OnDamaged.ToString());
    }

    /// <summary>
    /// Only a character's max health change plays this tutorial. An enemy's change leaves the
    /// observer in place.
    /// </summary>
    private void OnMaxHealthChangedNotification(object sender, object args)
    {
        IUnit unit = (IUnit)sender;
        if (unit == null || unit.Equals(null)) return;
        if (unit.IsUnitCharacter == false) return;

        _maxHealthTutorial.hasTriggered = true;
        CombatManager.Instance.AddUIAction(new PlayDialogueUIAction(_tutorialDialog, _maxHealthTutorial.startNode));
        CombatManager.Instance.RemoveObserver(OnMaxHealthChangedNotification, TriggerCalls.OnMaxHealthChanged.ToString());
    }

    /// <summary>
    /// Fires on the first overflow notification whatever its sender or arguments, then
    /// unsubscribes.
    /// </summary>
    private void OnOverflowAddedNotification(object sender, object args)
    {
        _overflowTutorial.hasTriggered = true;
        CombatManager.Instance.AddUIAction(new PlayDialogueUIAction(_tutorialDialog, _overflowTutorial.startNode));
        CombatManager.Instance.RemoveObserver(OnOverflowAddedNotification, TriggerCalls.OnOverflowAdded.ToString());
    }

    /// <summary>
    /// Only character deaths count. A Name equal to compareString plays the special dialogue, and
    /// any other name plays the general one, each at most once.
    /// </summary>
    private void OnDeathNotification(object sender, object args)
    {
        IUnit unit = (IUnit)sender;
        if (unit == null || unit.Equals(null)) return;
        if (unit.IsUnitCharacter == false) return;

        if (unit.Name == _nowakDeathTutorial.compareString)
        {
            if (_nowakDeathTutorial != null && !_nowakDeathTutorial.hasTriggered)
            {
                _nowakDeathTutorial.hasTriggered = true;
                CombatManager.Instance.AddUIAction(new PlayDialogueUIAction(_tutorialDialog, _nowakDeathTutorial.startNode));
            }
        }
        else
        {
            if (_deathTutorial != null && !_deathTutorial.hasTriggered)
            {
                _deathTutorial.hasTriggered = true;
                CombatManager.Instance.AddUIAction(new PlayDialogueUIAction(_tutorialDialog, _deathTutorial.startNode));
            }
        }

        // A null trigger counts as done. For example, after the special death dialogue plays but
        // the general one has not, isDoneWithDeath is false, so the observer stays for the next
        // character death.
        bool isDoneWithNowak = (_nowakDeathTutorial == null || _nowakDeathTutorial.hasTriggered);
        bool isDoneWithDeath = (_deathTutorial == null || _deathTutorial.hasTriggered);

        if (isDoneWithNowak && isDoneWithDeath) 
        {
            CombatManager.Instance.RemoveObserver(OnDeathNotification, TriggerCalls.OnDeath.ToString());
        }
    }

    /// <summary>
    /// Fires on the first combat start with big enemies, then unsubscribes.
    /// </summary>
    private void OnBigEnemiesNotification(object sender, object args)
    {
        _bigEnemiesTutorial.hasTriggered = true;
        CombatManager.Instance.AddUIAction(new PlayDialogueUIAction(_tutorialDialog, _bigEnemiesTutorial.startNode));
        CombatManager.Instance.RemoveObserver(OnBigEnemiesNotification, TriggerCalls.OnMiscCombatStartWithBigEnemies.ToString());
    }

    /// <summary>
    /// The sender is the affected unit and the args are the application data. The effect type picks
    /// the trigger, and whether the unit is a character picks which start node to play.
    /// </summary>
    private void OnStatusEffectAppliedNotification(object sender, object args)
    {
        StatusEffectApplication effectData = (StatusEffectApplication)args;
        IUnit target = (IUnit)sender;

        if (effectData == null)
        {
            if (target == null || target.Equals(null)) return;
        }

        // Removing the entry as it fires plays each status type once. Setting hasTriggered keeps
        // it out of the next PrepareCombatTutorialData.
        if (_statusEffectData.TryGetValue(effectData.statusEffectType, out StatusTutorialTrigger data))
        {
            _statusEffectData.Remove(effectData.statusEffectType);
            data.hasTriggered = true;
            string nodeToUse = target.IsUnitCharacter ? data.characterDialogueStartNode : data.enemyDialogueStartNode;
            CombatManager.Instance.AddUIAction(new PlayDialogueUIAction(_tutorialDialog, nodeToUse));
        }

        // When every pending status tutorial has played, the handler unsubscribes.
        if (_statusEffectData.Count <= 0)
        {
            CombatManager.Instance.RemoveObserver(OnStatusEffectAppliedNotification, TriggerCalls.OnStatusEffectApplied.ToString());
        }
    }

    /// <summary>
    /// Here the sender is the target slot and the args are the applied slot effect.
    /// IsTargetCharacterSlot chooses between the character and enemy start nodes.
    /// </summary>
    private void OnFieldEffectAppliedNotification(object sender, object args)
    {
        ISlotStatusEffect appliedEffect = (ISlotStatusEffect)args;
        TargetSlotInfo target = (TargetSlotInfo)sender;

        if (target == null)
        {
            if (appliedEffect == null || appliedEffect.Equals(null)) return;
        }

        // The entry is removed and flagged, just as in the status handler, so each field type
        // plays once.
        if (_fieldEffectData.TryGetValue(appliedEffect.EffectType, out FieldTutorialTrigger data))
        {
            _fieldEffectData.Remove(appliedEffect.EffectType);
            data.hasTriggered = true;
            string nodeToUse = target.IsTargetCharacterSlot ? data.characterDialogueStartNode : data.enemyDialogueStartNode;
            CombatManager.Instance.AddUIAction(new PlayDialogueUIAction(_tutorialDialog, nodeToUse));
        }

        if (_fieldEffectData.Count <= 0)
        {
            CombatManager.Instance.RemoveObserver(OnFieldEffectAppliedNotification, TriggerCalls.OnFieldEffectApplied.ToString());
        }
    }
    #endregion

    #region Save Data
    /// <summary>
    /// Rebuilds every trigger from save data; the Yarn program is not saved and must be supplied.
    /// The arrays take the saved lengths. The dictionaries are not rebuilt here, so
    /// PrepareCombatTutorialData must run again before the loaded flags affect combat.
    /// </summary>
    public void FillSaveData(TutorialSaveData data, YarnProgram tutorialDialog)
    {
        _tutorialDialog = tutorialDialog;
            
        // Load Individual Tutorial Data
        _colorHealthTutorial = new PigmentTutorialTrigger(data.colorHealthTutorial);
        _maxHealthTutorial = new BasicTutorialTrigger(data.maxHealthTutorial);
        _overflowTutorial = new BasicTutorialTrigger(data.overflowTutorial);
        _deathTutorial = new BasicTutorialTrigger(data.deathTutorial);
        _nowakDeathTutorial = new StringTutorialTrigger(data.nowakDeathTutorial);
        _bigEnemiesTutorial = new BasicTutorialTrigger(data.bigEnemiesTutorial);
        
        // Load Status Effect Tutorial Data
        _statusEffectTutorials = new StatusTutorialTrigger[data.statusEffectTutorials.Length];
        for (int i = 0; i < _statusEffectTutorials.Length; i++)
        {
            _statusEffectTutorials[i] = new StatusTutorialTrigger(data.statusEffectTutorials[i]);
        }
        
        // Load Field Effect Tutorial Data
        _fieldEffectTutorials = new FieldTutorialTrigger[data.fieldEffectTutorials.Length];
        for (int i = 0; i < _fieldEffectTutorials.Length; i++)
        {
            _fieldEffectTutorials[i] = new FieldTutorialTrigger(data.fieldEffectTutorials[i]);
        }
    }

    /// <summary>
    /// The copy constructors make new trigger objects, so setting hasTriggered on this asset later
    /// does not change the source asset's triggers.
    /// </summary>
    public void FillSaveData(MainTutorialDataSO data)
    {
        _tutorialDialog = data.TutorialDialog;

        // Load Individual Tutorial Data
        _colorHealthTutorial = new PigmentTutorialTrigger(data.ColorHealthTutorial);
        _maxHealthTutorial = new BasicTutorialTrigger(data.MaxHealthTutorial);
        _overflowTutorial = new BasicTutorialTrigger(data.OverflowTutorial);
        _deathTutorial = new BasicTutorialTrigger(data.DeathTutorial);
        _nowakDeathTutorial = new StringTutorialTrigger(data.NowakDeathTutorial);
        _bigEnemiesTutorial = new BasicTutorialTrigger(data.BigEnemiesTutorial);
        
        // Load Status Effect Tutorial Data
        _statusEffectTutorials = new StatusTutorialTrigger[data.StatusEffectTutorials.Length];
        for (int i = 0; i < _statusEffectTutorials.Length; i++)
        {
            _statusEffectTutorials[i] = new StatusTutorialTrigger(data.StatusEffectTutorials[i]);
        }
        
        // Load Field Effect Tutorial Data
        _fieldEffectTutorials = new FieldTutorialTrigger[data.FieldEffectTutorials.Length];
        for (int i = 0; i < _fieldEffectTutorials.Length; i++)
        {
            _fieldEffectTutorials[i] = new FieldTutorialTrigger(data.FieldEffectTutorials[i]);
        }
    }
    #endregion
}
