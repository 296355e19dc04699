/*
 * Displays one field slot: its grid highlight, swap hint text, drop zone, field-effect visuals and
 * target intents. Two callers can each request the grid, and it shows while either request stands.
 * Fire visuals depend on occupancy: front fires show whenever the slot burns, but the back fire
 * only while the slot is empty. UpdateSwapLayout records that occupancy and re-applies the fire
 * state so the back fire follows units moving in or out.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CharacterSlotLayout : MonoBehaviour, ICharacterGridHandler
{
    [Header("Holders")]
    [SerializeField] private RectTransform _backHolder;
    [SerializeField] private RectTransform _frontHolder;
    [Header("Grid")]
    [SerializeField] private GameObject _gridObject;
    [Header("Swap")]
    [SerializeField] private TMP_Text _swapLayout;
    [SerializeField] private SlotZoneDetectorLayout _slotDropLayout;
    [Header("Field Effects")]
    [SerializeField] private UnitEffectListLayout _fieldListLayout;
    [SerializeField] private Animator[] _frontFireEffect;
    [SerializeField] private Animator _backFireEffect;
    [SerializeField] private GameObject _constrictedEffect;
    [SerializeField] private GameObject _shieldEffect;
    [Header("Targeting")]
    [SerializeField] private TargetIntentListLayout _targetLayout;
    [Header("Locators")]
    [SerializeField] private RectTransform _attackLocator;
    [SerializeField] private string _fireAnimatorNameOffset = "Offset";

    private int SlotID { get; set; }
    /// <summary>
    /// _hasUnit comes from the last UpdateSwapLayout call. _onFire is the fire state last applied
    /// by SetFireActivity.
    /// </summary>
    private bool _hasUnit, _onFire;

    public Vector3 SlotPosition => _gridObject.transform.position;
    public Transform AttackLocation => _attackLocator;
    public bool GridByCharacterActive { get; private set; }
    public bool GridBySlotActive { get; private set; }

    /// <summary>
    /// Registers this slot with its drop detector, snaps both holders onto their locators and
    /// clears the swap hint.
    /// </summary>
    public void InitializeSlot(int slotID, Transform backLocation, Transform frontLocation)
    {
        SlotID = slotID;
        _slotDropLayout.Initialize(slotID, this);
        _backHolder.SetParent(backLocation);
        _frontHolder.SetParent(frontLocation);
        _backHolder.offsetMax = Vector2.zero;
        _backHolder.offsetMin = Vector2.zero;
        _frontHolder.offsetMax = Vector2.zero;
        _frontHolder.offsetMin = Vector2.zero;
        _swapLayout.text = "";
    }

    public void SetGridActivityByCharacter(bool enable)
    {
        GridByCharacterActive = enable;
        UpdateGridActivity();
    }

    public void SetGridActivityBySlot(bool enable)
    {
        GridBySlotActive = enable;
        UpdateGridActivity();
    }

    /// <summary>
    /// The grid is visible while either source wants it, so one source turning off does not hide a
    /// grid the other still needs.
    /// </summary>
    private void UpdateGridActivity()
    {
        _gridObject.SetActive(GridByCharacterActive || GridBySlotActive);
    }

    /// <summary>
    /// In swap mode the text is "-" when a swap unit exists and "DROP HERE" otherwise. Outside swap
    /// mode it is "DRAG TO MOVE" only when the slot has a unit that can swap. Otherwise it is
    /// empty.
    /// </summary>
    public void UpdateSwapLayout(bool inSwapMode, bool hasUnit, bool canSwap, bool hasSwapUnit)
    {
        _hasUnit = hasUnit;
        string text = "";
        if (inSwapMode)
            text = hasSwapUnit ? "-" : "DROP HERE";
        else if (hasUnit && canSwap)
            text = "DRAG TO MOVE";

        _swapLayout.text = text;

        // A burning slot is reconciled again here because _hasUnit may just have changed.
        if(_onFire)
            SetFireActivity(_onFire);
    }

    /// <summary>
    /// Each call sets all three effects from scratch. An effect type missing from the list, or an
    /// empty list, turns that visual off.
    /// </summary>
    public void UpdateFieldListLayout(List<SlotStatusEffectInfoSO> effects, Sprite[] icons, string[] texts)
    {
        _fieldListLayout.SetInformation(SlotID, icons, texts, true);

        var onFire = false;
        var shield = false;
        var constricted = false;
        foreach (var effect in effects)
        {
            switch (effect.slotStatusEffectType)
            {
                case SlotStatusEffectType.Shield:
                    shield = true;
                    break;
                case SlotStatusEffectType.Constricted:
                    constricted = true;
                    break;
                case SlotStatusEffectType.OnFire:
                    onFire = true;
                    break;
                default:
                    break;
            }
        }

        SetFireActivity(onFire);
        SetShieldActivity(shield);
        SetConstrictedActivity(constricted);
    }

    /// <summary>
    /// If the slot is already burning and fire is asked for again, only the back fire is
    /// reconciled. If its active state equals _hasUnit, it is in the wrong state and gets flipped.
    /// For example, when a unit leaves, _hasUnit and the active state are both false, so the back
    /// fire is shown.
    /// </summary>
    public void SetFireActivity(bool enable)
    {
        if(_onFire == enable && _onFire)
        {
            if(_hasUnit == _backFireEffect.gameObject.activeInHierarchy)
            {
                if (!_hasUnit)
                {
                    _backFireEffect.gameObject.SetActive(true);
                    // A random offset starts each fire at a different point in its animation.
                    var randomValue = Random.Range(0f, 1f);
                    _backFireEffect.SetFloat(_fireAnimatorNameOffset, randomValue);
                }
                else
                {
                    _backFireEffect.gameObject.SetActive(false);
                }
            }

            return;
        }

        // Reached when the state changes, or when turning off. Turning on shows all front fires,
        // plus the back fire only for an empty slot. Turning off hides every fire.
        _onFire = enable;

        if (_onFire)
        {
            if (!_hasUnit)
            {
                _backFireEffect.gameObject.SetActive(true);
                var randomValue = Random.Range(0f, 1f);
                _backFireEffect.SetFloat(_fireAnimatorNameOffset, randomValue);
            }
            foreach (var fire in _frontFireEffect)
            {
                fire.gameObject.SetActive(true);
                var randomValue = Random.Range(0f, 1f);
                fire.SetFloat(_fireAnimatorNameOffset, randomValue);
            }
        }
        else
        {
            _backFireEffect.gameObject.SetActive(false);
            foreach (var fire in _frontFireEffect)
            {
                fire.gameObject.SetActive(false);
            }
        }
    }

    public void SetShieldActivity(bool enable)
    {
        _shieldEffect.SetActive(enable);
    }

    public void SetConstrictedActivity(bool enable)
    {
        _constrictedEffect.SetActive(enable);
    }

    /// <summary>
    /// New intents are added and the list is shown. HideTarget hides it first, then clears the used
    /// intents.
    /// </summary>
    public void ShowTarget(Sprite[] icons, Color[] colors)
    {
        _targetLayout.AddInformation(icons, colors);
        _targetLayout.SetActivation(true);
    }

    public void HideTarget()
    {
        _targetLayout.SetActivation(false);
        _targetLayout.ClearUsedIntents();
    }
}
