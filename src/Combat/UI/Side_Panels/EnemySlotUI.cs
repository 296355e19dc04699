// One enemy slot of EnemySideUI: the enemy standing in it, its field (slot status) effects, its target panel,
// and its marks when the navigator or the timeline selects it.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EnemySlotUI : MonoBehaviour, ISelectHandler
{
    [Header("Slot Data")]
    [SerializeField] private int _slotID;
    [SerializeField] private Selectable _selectable;
    [Header("Locators")]
    [SerializeField] private Transform _attackLocator;
    [Header("Targeting")]
    [SerializeField] private GameObject _targetPanel;
    [Header("Timeline Selection")]
    [SerializeField] private GameObject _timelineSelector;
    [Header("Field Effects")]
    [SerializeField] private Image[] _fieldEffectIcons;
    [SerializeField] private TextMeshProUGUI[] _fieldEffectTexts;

    /// <summary>
    /// The two lists run in parallel: the sprite and text at the same index belong to the same
    /// effect. They are always inserted and removed together, so they stay the same length. Entries
    /// past the number of icon slots are kept but not displayed.
    /// </summary>
    private readonly List<Sprite> _effectSprites = new List<Sprite>();
    private readonly List<string> _effectTexts = new List<string>();

    public EnemyCombatField Enemy { get; private set; }
    public bool HasEnemy => Enemy != null;
    public Vector3 Position => transform.position;
    public Transform AttackLocation => _attackLocator;
    public GameObject TargetPanel => _targetPanel;
    public Selectable SlotSelectable => _selectable;

    #region Slot
    /// <summary>
    /// Empties the slot. It drops the enemy, hides the target panel and the timeline mark, and
    /// clears every field effect so that all icons get hidden.
    /// </summary>
    public void SlotInitialization()
    {
        Enemy = null;
        _targetPanel.SetActive(false);
        _timelineSelector?.SetActive(false);
        _effectSprites.Clear();
        _effectTexts.Clear();
        UpdateFieldEffectsLayout();
    }

    public void SetEnemy(EnemyCombatField enemy) { Enemy = enemy; }

    public void UpdateSlotSwapped(EnemyCombatField enemy) { Enemy = enemy; }

    /// <summary>
    /// Only the enemy and the timeline mark are cleared. The field effects and the target panel
    /// stay as they are.
    /// </summary>
    public void FinalizeEnemy()
    {
        _timelineSelector?.SetActive(false);
        Enemy = null;
    }
    #endregion

    #region Field Effects
    /// <summary>
    /// The id is the insert position, and later effects shift up by one. An id below 0 or past the
    /// end appends instead: with 2 effects, id 5 becomes 2. A null info still adds an entry, with a
    /// null icon and its text.
    /// </summary>
    public void OnSlotStatusEffectApplied(int id, string effectText, SlotStatusEffectInfoSO effectInfo)
    {
        Sprite icon = effectInfo == null ? null : effectInfo.icon;
        if (id < 0 || id > _effectSprites.Count) { id = _effectSprites.Count; }
        _effectSprites.Insert(id, icon);
        _effectTexts.Insert(id, effectText);
        UpdateFieldEffectsLayout();
    }

    /// <summary>
    /// Out-of-range ids are ignored.
    /// </summary>
    public void OnSlotStatusEffectUpdated(string displayText, int id)
    {
        if (id < 0 || id >= _effectTexts.Count) { return; }
        _effectTexts[id] = displayText;
        UpdateFieldEffectsLayout();
    }

    /// <summary>
    /// Texts are matched by position. With 3 effects and 2 texts, the third keeps its old text, and
    /// surplus texts are dropped.
    /// </summary>
    public void OnAllSlotStatusEffectUpdated(string[] displayTexts)
    {
        for (int i = 0; i < displayTexts.Length && i < _effectTexts.Count; i++) { _effectTexts[i] = displayTexts[i]; }
        UpdateFieldEffectsLayout();
    }

    /// <summary>
    /// Removing an effect shifts every later effect down one index, so the ids the caller holds for
    /// later effects drop by one.
    /// </summary>
    public void OnSlotStatusEffectRemoved(int id)
    {
        if (id < 0 || id >= _effectSprites.Count) { return; }
        _effectSprites.RemoveAt(id);
        _effectTexts.RemoveAt(id);
        UpdateFieldEffectsLayout();
    }

    /// <summary>
    /// This needs _fieldEffectTexts to be at least as long as _fieldEffectIcons. An icon past the
    /// effect count is hidden and its text emptied, but the text object itself is not deactivated.
    /// </summary>
    private void UpdateFieldEffectsLayout()
    {
        for (int i = 0; i < _fieldEffectIcons.Length; i++)
        {
            bool active = i < _effectSprites.Count;
            _fieldEffectIcons[i].sprite = active ? _effectSprites[i] : null;
            _fieldEffectTexts[i].text = active ? _effectTexts[i] : "";
            _fieldEffectIcons[i].gameObject.SetActive(active);
        }
    }
    #endregion

    #region Selection
    public void SelectSlot()
    {
        _selectable.Select();
    }

    /// <summary>
    /// The EventSystem calls this when the selectable is selected, whether by the navigator or
    /// through SelectSlot. The parent EnemySideUI records the slot first, and then the combat
    /// processes the slot selection at once.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        GetComponentInParent<EnemySideUI>()?.UpdateCurrentSelection(_slotID);
        CombatManager.Instance.ProcessImmediateAction(new OnEnemySlotSelectedAction(_slotID));
    }

    public void OnTimelineSelect(bool isMainSlot) { SetTimelineSelection(true, isMainSlot); }

    public void OnTimelineDeselect(bool isMainSlot) { SetTimelineSelection(false, isMainSlot); }

    /// <summary>
    /// Every slot in the selection shows the mark, but only the main slot passes the selection on
    /// to the enemy. The enemy therefore gets one call even when several slots are marked.
    /// </summary>
    private void SetTimelineSelection(bool selected, bool isMainSlot)
    {
        _timelineSelector?.SetActive(selected);
        if (isMainSlot && HasEnemy) { Enemy.SetTimelineSelection(selected); }
    }
    #endregion
}
