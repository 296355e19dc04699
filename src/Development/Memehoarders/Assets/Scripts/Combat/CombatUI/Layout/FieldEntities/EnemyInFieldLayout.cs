/*
 * Represents one enemy on the field. It holds the enemy's position, moves it with DOTween, drives
 * its Animator and FMOD sounds, and shows an outline whose colour reflects turn, target and hover
 * state. Pointer and tooltip events become immediate actions sent to CombatManager.Instance and
 * tagged with EnemyID. The death and fleeting coroutines wait for AnimationHasFinished or a
 * timeout, and both use the FinishedAnimation flag.
 */
using DG.Tweening;
using FMODUnity;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class EnemyInFieldLayout : MonoBehaviour, IClickable, IPointerClickHandler, IMouseSelectable, IPointerEnterHandler, IPointerExitHandler, ITooltipable
{
    [Header("References")]
    [SerializeField] private Transform _rootTransform;
    [SerializeField] private GameObject _locator;
    [SerializeField] private SpriteRenderer _renderer;
    [SerializeField] private Animator _animator;

    [Header("UI References")]
    [SerializeField] private Transform _UI3DLocation;

    [Header("Data")]
    [SerializeField] private float _moveTime = 0.6f;

    [SerializeField] private Color _basicColor = Color.black;
    [SerializeField] private Color _hoverColor = Color.red;
    [SerializeField] private Color _targetColor = Color.yellow;
    [SerializeField] private Color _turnColor = Color.yellow;

    [SerializeField] private ParticleSystem _gibs;
    [Header("Audio Data")]
    [EventRef][SerializeField] private string _gibsEvent = "";

    [Header("Animation Data")]
    [SerializeField] private float saveAnimationTime = 2f;
    [EventRef]
    [SerializeField] private string[] _extraSounds;

    // ID;
    public int EnemyID { get; private set; }

    // Field Position
    public Vector3 Position { get; private set; }
    public Vector3 UI3DLocation => _UI3DLocation.position;

    // Animation
    private bool FinishedAnimation { get; set; }

    // Interactable
    public bool MouseSelected { get; private set; }
    public bool TargetSelected { get; private set; }
    public bool TurnSelected { get; private set; }
    public TooltipType TooltipType => TooltipType.Enemy;
    public int TooltipInfoFromID => EnemyID;
    /// <summary>
    /// Tooltip requests carry EnemyID and a slot ID of -1.
    /// </summary>
    public int TooltipSlotID => -1;

    #region Field Initialization

    public void Initialization(int id, Vector3 location3D)
    {
        EnemyID = id;

        this.gameObject.SetActive(true);
        _locator.SetActive(true);

        DirectMoveToLocation(location3D);

        // Each instance sets its own random Offset in the range 0 to 1 on the Animator.
        _animator.SetFloat("Offset", UnityEngine.Random.Range(0f, 1f));
    }

    public void FinalizeEnemyField()
    {
        this.gameObject.SetActive(false);
        // Deactivating first hides the object and stops its pointer events at once, since Destroy
        // only takes effect at the end of the frame.
        Destroy(this.gameObject);
    }

    #endregion

    #region Field Visualization

    public void DirectMoveToLocation(Vector3 location3D)
    {
        _rootTransform.position = location3D;

        Position = location3D;
    }

    /// <summary>
    /// Position becomes the destination at once, before any motion, so later reads and later
    /// MoveToLocation calls measure from the target. The main tween moves by the difference, so it
    /// adds to any other blendable tween still running.
    /// </summary>
    public Tweener MoveToLocation(Vector3 location3D)
    {
        Vector3 oldLocation = Position;

        Position = location3D;

        var tween = transform.DOBlendableMoveBy(location3D - oldLocation, _moveTime).SetEase(Ease.OutBack);

        // Adds a one-unit offset along forward or back, chosen by the sign of the x change. It
        // yoyos out and back over two loops of half _moveTime, so it ends at zero offset when the
        // main tween ends. For example, x going from 3 to 1 uses -forward, and an unchanged x adds
        // no offset.
        Vector3 direction = Vector3.zero;

        if (location3D.x < oldLocation.x)
        {
            direction = -transform.forward;
        }
        else if (location3D.x > oldLocation.x)
        {
            direction = transform.forward;
        }

        transform.DOBlendableMoveBy(direction, _moveTime * 0.5f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutQuad);

        // Only the main tween is returned, so callers attach OnUpdate or OnComplete to it.
        return tween;
    }

    #endregion

    #region Animation

    public void DamageEnemy()
    {
        _animator.SetTrigger("Hurt");
    }

    /// <summary>
    /// Finds the first Animator parameter with this name. A Bool is set to the value, and a Trigger
    /// fires and ignores the value; Float or Int parameters and unknown names change nothing.
    /// </summary>
    public void TrySetAnimatorParameter(string parameterName, bool parameter)
    {
        foreach (AnimatorControllerParameter param in _animator.parameters)
        {
            if (param.name == parameterName)
            {
                // Set the boolean parameter
                if (param.type == AnimatorControllerParameterType.Bool)
                {
                    _animator.SetBool(parameterName, parameter);
                }
                // Set the trigger parameter
                else if (param.type == AnimatorControllerParameterType.Trigger)
                {
                    _animator.SetTrigger(parameterName);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Resets FinishedAnimation, fires the trigger, then checks each frame for AnimationHasFinished
    /// and gives up after saveAnimationTime seconds. With the default 2 s at 60 frames per second,
    /// that is about 120 frames. The flag is set to true on exit either way.
    /// </summary>
    public IEnumerator PlayEnemyDeathAnimation(string deathSound)
    {
        FinishedAnimation = false;
        float saveCounter = saveAnimationTime;

        _animator.SetTrigger("Dying");

        if (deathSound != "")
        {
            RuntimeManager.PlayOneShot(deathSound, Position);
        }

        while (!FinishedAnimation)
        {
            yield return null;

            saveCounter -= Time.deltaTime;

            if (saveCounter <= 0)
            {
                break;
            }
        }

        FinishedAnimation = true;
    }

    /// <summary>
    /// Runs the same wait-or-timeout loop as the death animation, without a sound.
    /// </summary>
    public IEnumerator PlayFleeting()
    {
        FinishedAnimation = false;
        float saveCounter = saveAnimationTime;

        _animator.SetTrigger("Fleeting");

        while (!FinishedAnimation)
        {
            yield return null;

            saveCounter -= Time.deltaTime;

            if (saveCounter <= 0)
            {
                break;
            }
        }

        FinishedAnimation = true;
    }

    public void AnimationHasFinished()
    {
        FinishedAnimation = true;
    }

    /// <summary>
    /// Plays the sound and particles only when a gibs prefab is assigned; each call instantiates a
    /// new particle object at this transform.
    /// </summary>
    public void SpawnGibs()
    {
        if (_gibs != null)
        {
            RuntimeManager.PlayOneShot(_gibsEvent, Position);

            Instantiate(_gibs, transform.position, transform.rotation);
        }
    }

    /// <summary>
    /// Ignores ids outside the array, and empty entries play nothing.
    /// </summary>
    public void PlayExtraSound(int id)
    {
        if (id < 0 || id >= _extraSounds.Length)
        {
            return;
        }

        string toPlay = _extraSounds[id];

        if (toPlay != "")
        {
            RuntimeManager.PlayOneShot(toPlay, Position);
        }
    }

    #endregion

    #region Selection

    /// <summary>
    /// The outline is refreshed only when the flag actually changes.
    /// </summary>
    public void SetTurnSelection(bool selected)
    {
        bool oldTurn = TurnSelected;

        TurnSelected = selected;

        if (oldTurn != TurnSelected)
        {
            UpdateSlotSelection();
        }
    }

    public void SetTargetSelection(bool selected)
    {
        bool oldTarget = TargetSelected;

        TargetSelected = selected;

        if (oldTarget != TargetSelected)
        {
            UpdateSlotSelection();
        }
    }

    /// <summary>
    /// Colour priority is turn, then target, then hover, then basic, so an enemy that is both
    /// hovered and targeted shows _targetColor. Outline alpha is 1 when any of the three flags is
    /// set. Renderer.material gives this renderer its own material instance, so only this enemy's
    /// outline changes.
    /// </summary>
    private void UpdateSlotSelection()
    {
        Color toSet = _basicColor;

        if (TurnSelected)
        {
            toSet = _turnColor;
        }
        else if (TargetSelected)
        {
            toSet = _targetColor;
        }
        else if (MouseSelected)
        {
            toSet = _hoverColor;
        }

        float toOutlineEnable = (MouseSelected || TargetSelected || TurnSelected) ? 1f : 0f;

        _renderer.material.SetColor("_OutlineColor", toSet);
        _renderer.material.SetFloat("_OutlineAlpha", toOutlineEnable);
    }
    #endregion

    #region Actions
    public void OnSlotClicked()
    {
        CombatManager.Instance.ProcessImmediateAction(new OnEnemyClickedImmediateAction(EnemyID));
    }

    #endregion

    #region Interactions

    /// <summary>
    /// Clears hover and the outline without hiding the tooltip or the enemy grids, unlike
    /// OnPointerExit.
    /// </summary>
    public void ResetMouseSelection()
    {
        MouseSelected = false;
        UpdateSlotSelection();
    }
    #endregion

    public void OnTooltipShow()
    {
        CombatManager.Instance.ProcessImmediateAction(new ShowTooltipImmediateAction(TooltipType, TooltipInfoFromID, TooltipSlotID, _rootTransform, null));
    }

    public void OnTooltipHide()
    {
        CombatManager.Instance.ProcessImmediateAction(new HideTooltipImmediateAction());
    }

    /// <summary>
    /// Hovering shows the outline, this enemy's tooltip and its grids, and OnPointerExit undoes all
    /// three in the same order.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        MouseSelected = true;
        UpdateSlotSelection();
        OnTooltipShow();
        CombatManager.Instance.ProcessImmediateAction(new ShowEnemyGridsImmediateAction(EnemyID));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MouseSelected = false;
        UpdateSlotSelection();
        OnTooltipHide();
        CombatManager.Instance.ProcessImmediateAction(new HideEnemyGridsImmediateAction(EnemyID));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnSlotClicked();
    }
}
