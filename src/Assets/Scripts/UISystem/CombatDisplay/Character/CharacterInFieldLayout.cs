/*
 * Displays one combat character inside a field slot and reacts to hover, target selection and
 * clicks. Initialization has to run first, because it sets the animator controller, both sprites
 * and this instance's own material. It shows the back sprite until the character faces the player.
 * A facing change only raises the animator's TurningAround bool, and the visible sprite swaps
 * later, when SetCharacterSprite runs. Pointer events update the outline and the facing, and they
 * send tooltip, grid and click actions to CombatManager. The death and flee coroutines share one
 * completion flag, which AnimationHasFinished sets.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterInFieldLayout : DraggableCombatLayout, IClickable, IPointerClickHandler, IMouseSelectable, IPointerEnterHandler, IPointerExitHandler, ITooltipable
{
    [Header("Templates")]
    [SerializeField] private Material _materialTemplate;
    [SerializeField] private RuntimeAnimatorController _baseAnimatorTemplate;
    [Header("Data")]
    [SerializeField] private float _moveTime = 0.6f;
    [SerializeField] private Color _basicColor = Color.black;
    [SerializeField] private Color _hoverColor = Color.cyan;
    [SerializeField] private Color _targetColor = Color.yellow;
    [Header("Animation Data")]
    [SerializeField] private float saveAnimationTime = 2f;
    [Header("References")]
    [SerializeField] private RectTransform _rootTransform;
    [SerializeField] private GameObject _locator;
    [SerializeField] private Image _renderer;
    [SerializeField] private Animator _animator;

    public int CharacterID { get; private set; }

    /// <summary>
    /// Both coroutines share this flag and each resets it on start, so a second coroutine started
    /// early also ends the wait of the first.
    /// </summary>
    private bool FinishedAnimation { get; set; }
    /// <summary>
    /// True selects the front sprite and false the back sprite. TryUpdateLookAnimation recomputes
    /// it from MouseSelected or InformationSelected.
    /// </summary>
    private bool LookingAtPlayer { get; set; }
    /// <summary>
    /// Holds the running MoveToLocation tween so a newer move can stop it before tweening the same
    /// offsets.
    /// </summary>
    private Sequence _moveSequence;
    private Sprite CharacterSprite { get; set; }
    private Sprite CharacterBackSprite { get; set; }

    public Vector3 Position => transform.position;
    public bool MouseSelected { get; private set; }
    public bool TargetSelected { get; private set; }
    public bool InformationSelected { get; private set; }
    public override Image SlotImage => _renderer;
    public TooltipType TooltipType => TooltipType.Character;
    public int TooltipInfoFromID => CharacterID;
    public int TooltipSlotID => -1;

    #region Layout

    /// <summary>
    /// The animator falls back to _baseAnimatorTemplate when no controller is given. The material
    /// is cloned so outline changes on this character leave the template and other characters
    /// untouched. The sprite starts hidden-outlined and snaps to the slot with no tween.
    /// </summary>
    public void Initialization(int id, int slotID, Transform slotLocator, Sprite frontSprite, Sprite backSprite, RuntimeAnimatorController character)
    {
        CharacterID = id;
        // Logic
        InitializeLayout(slotID, DraggableCombatLayoutType.CharacterSlot);
        if(character != null)
            _animator.runtimeAnimatorController = character;
        else
            _animator.runtimeAnimatorController = _baseAnimatorTemplate;
        CharacterSprite = frontSprite;
        CharacterBackSprite = backSprite;
        // Visual
        _renderer.sprite = CharacterBackSprite;
        _renderer.material = new Material(_materialTemplate);
        _renderer.materialForRendering.SetFloat("_OutlineAlpha", 0);
        // Clears local offsets left on the renderer and locator by animations of a previous
        // character.
        ResetTransforms();
        // Direct do scene
        gameObject.SetActive(true);
        _locator.SetActive(true);
        DirectMoveToLocation(slotLocator);

        // Matches the back sprite assigned above, so the first hover is seen as a facing change.
        LookingAtPlayer = false;
    }

    /// <summary>
    /// Hides the character first, then parks it under resetLocation without a tween.
    /// </summary>
    public void FinalizeCharacterField(Transform resetLocation)
    {
        _locator.SetActive(false);
        // Direct do scene
        gameObject.SetActive(false);
        DirectMoveToLocation(resetLocation);
    }

    /// <summary>
    /// Unlike Initialization, this keeps the material, the slot and the current facing, and picks
    /// the sprite for that facing straight away.
    /// </summary>
    public void TransformCharacter(Sprite frontSprite, Sprite backSprite, RuntimeAnimatorController character)
    {
        if (character != null)
            _animator.runtimeAnimatorController = character;
        else
            _animator.runtimeAnimatorController = _baseAnimatorTemplate;
        CharacterSprite = frontSprite;
        CharacterBackSprite = backSprite;
        _renderer.sprite = LookingAtPlayer ? CharacterSprite : CharacterBackSprite;
        ResetTransforms();
    }

    /// <summary>
    /// Puts both the renderer and the locator back to identity local position, rotation and scale.
    /// </summary>
    private void ResetTransforms()
    {
        var rendererTransform = _renderer.transform;
        rendererTransform.localPosition = Vector3.zero;
        rendererTransform.localRotation = Quaternion.identity;
        rendererTransform.localScale = Vector3.one;
        var locatorTransform = _locator.transform;
        locatorTransform.localPosition = Vector3.zero;
        locatorTransform.localRotation = Quaternion.identity;
        locatorTransform.localScale = Vector3.one;
    }

    public void UpdateSlotID(int slotID)
    {
        SlotID = slotID;
    }

    /// <summary>
    /// SetParent keeps the world position by default, so zeroing both offsets is what snaps the
    /// rect's edges onto its anchors in the new parent.
    /// </summary>
    public void DirectMoveToLocation(Transform slotLocator)
    {
        _rootTransform.SetParent(slotLocator);
        _rootTransform.offsetMin = Vector2.zero;
        _rootTransform.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// The parent changes at once and keeps the world position, which leaves non-zero offsets. Both
    /// offsets then tween to zero over _moveTime with OutSine, so the character glides from where
    /// it stood into the new slot.
    /// </summary>
    public void MoveToLocation(Transform slotLocator)
    {
        if (_moveSequence.IsActive())
            _moveSequence.Kill();
        _moveSequence = DOTween.Sequence();
        _rootTransform.SetParent(slotLocator);

        var minTween = DOTween.To(() => _rootTransform.offsetMin, x => _rootTransform.offsetMin = x, Vector2.zero, _moveTime).SetEase(Ease.OutSine);
        var maxTween = DOTween.To(() => _rootTransform.offsetMax, x => _rootTransform.offsetMax = x, Vector2.zero, _moveTime).SetEase(Ease.OutSine);
        _moveSequence.Join(minTween);
        _moveSequence.Join(maxTween);
    }

    public void StartCombatAnimations()
    {
        _animator.SetTrigger("Start");
    }

    public void DamageCharacter()
    {
        _animator.SetTrigger("Hurt");
    }

    /// <summary>
    /// A name the current controller does not define is ignored. A Bool parameter takes the given
    /// value and a Trigger fires whatever that value is. Float and Int parameters are left
    /// unchanged.
    /// </summary>
    public void TrySetAnimatorParameter(string parameterName, bool parameter)
    {
        foreach (var param in _animator.parameters)
        {
            if (param.name == parameterName)
            {
                if (param.type == AnimatorControllerParameterType.Bool)
                    _animator.SetBool(parameterName, parameter);
                else if (param.type == AnimatorControllerParameterType.Trigger)
                    _animator.SetTrigger(parameterName);
                break;
            }
        }
    }

    /// <summary>
    /// Fires Dying and then yields frame by frame until AnimationHasFinished sets the flag or
    /// saveAnimationTime runs out. With the default 2 s at 60 fps, that is about 120 frames at
    /// most.
    /// </summary>
    public IEnumerator PlayCharacterDeathAnimation()
    {
        FinishedAnimation = false;

        _animator.SetTrigger("Dying");

        var animationTimeLeft = saveAnimationTime;
        while (!FinishedAnimation)
        {
            // At least one frame always passes, because the yield comes before any check.
            yield return null;

            animationTimeLeft -= Time.deltaTime;
            if (animationTimeLeft <= 0)
                break;
        }

        // The flag ends up true whether the animation reported back or the timer ran out.
        FinishedAnimation = true;
    }

    /// <summary>
    /// Same wait as the death coroutine, but with the Fleeting trigger.
    /// </summary>
    public IEnumerator PlayFleeting()
    {
        FinishedAnimation = false;

        _animator.SetTrigger("Fleeting");

        var animationTimeLeft = saveAnimationTime;
        while (!FinishedAnimation)
        {
            yield return null;

            animationTimeLeft -= Time.deltaTime;
            if (animationTimeLeft <= 0)
                break;
        }

        FinishedAnimation = true;
    }

    public void AnimationHasFinished()
    {
        FinishedAnimation = true;
    }

    /// <summary>
    /// Completes a turn. It applies the sprite for the current facing, lowers TurningAround so
    /// another turn can start, and mirrors the facing into LookingPlayer.
    /// </summary>
    public void SetCharacterSprite()
    {
        _renderer.sprite = LookingAtPlayer ? CharacterSprite : CharacterBackSprite;
        _animator.SetBool("TurningAround", false);
        _animator.SetBool("LookingPlayer", LookingAtPlayer);
    }

    /// <summary>
    /// Only stores the new sprites and requests a turn. They become visible when SetCharacterSprite
    /// runs.
    /// </summary>
    public void SetCharacterSprites(Sprite front, Sprite back)
    {
        CharacterSprite = front;
        CharacterBackSprite = back;
        if (!_animator.GetBool("TurningAround"))
            _animator.SetBool("TurningAround", true);
    }

    #endregion

    /// <summary>
    /// The outline is refreshed only when the value actually changes.
    /// </summary>
    public void SetTargetSelection(bool selected)
    {
        var oldValue = TargetSelected;
        TargetSelected = selected;
        if (oldValue != TargetSelected)
            UpdateSlotSelection();
    }

    /// <summary>
    /// Information selection changes only the facing, never the outline.
    /// </summary>
    public void SetInformationSelection(bool selected)
    {
        var oldValue = InformationSelected;
        InformationSelected = selected;
        if (oldValue != InformationSelected)
            TryUpdateLookAnimation();
    }

    private void UpdateSlotSelection()
    {
        // Target colour wins over hover colour. Alpha is 1 only when targeted or hovered, so
        // _basicColor is applied with the outline invisible.
        Color selectionColor = TargetSelected ? _targetColor : MouseSelected ? _hoverColor : _basicColor;
        float alpha = (TargetSelected || MouseSelected) ? 1 : 0;
        _renderer.material.SetColor("_OutlineColor",  selectionColor);
        _renderer.material.SetFloat("_OutlineAlpha", alpha);
    }

    private void TryUpdateLookAnimation()
    {
        // If a turn is already in progress, no new one is requested. SetCharacterSprite still
        // reads the latest LookingAtPlayer when it finishes, so the final sprite is correct.
        var wasLookingAtPlayer = LookingAtPlayer;
        LookingAtPlayer = MouseSelected || InformationSelected;
        if (!_animator.GetBool("TurningAround") && wasLookingAtPlayer != LookingAtPlayer)
            _animator.SetBool("TurningAround", true);
    }

    public void OnSlotClicked()
    {
        CombatManager.Instance.ProcessImmediateAction(new OnCharacterClickedImmediateAction(CharacterID));
    }

    /// <summary>
    /// Clears only the hover outline. Facing, tooltip and grid are not touched here.
    /// </summary>
    public void ResetMouseSelection()
    {
        MouseSelected = false;
        UpdateSlotSelection();
    }

    public void OnTooltipShow()
    {
        CombatManager.Instance.ProcessImmediateAction(new ShowTooltipImmediateAction(TooltipType, TooltipInfoFromID, TooltipSlotID, _rootTransform, _rootTransform));
    }
    public void OnTooltipHide()
    {
        CombatManager.Instance.ProcessImmediateAction(new HideTooltipImmediateAction());
    }

    /// <summary>
    /// Hovering both outlines the character and makes it face the player, then asks CombatManager
    /// to show the tooltip and this character's grid.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        MouseSelected = true;
        UpdateSlotSelection();
        TryUpdateLookAnimation();
        OnTooltipShow();
        CombatManager.Instance.ProcessImmediateAction(new ShowCharacterGridImmediateAction(CharacterID));
    }

    /// <summary>
    /// Undoes everything done on pointer enter. The facing stays turned if InformationSelected is
    /// still true.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        MouseSelected = false;
        UpdateSlotSelection();
        TryUpdateLookAnimation();
        OnTooltipHide();
        CombatManager.Instance.ProcessImmediateAction(new HideCharacterGridImmediateAction(CharacterID));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnSlotClicked();
    }
}
