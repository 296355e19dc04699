// An enemy's body on the combat field for EnemySideUI: its sprite and animator, placed between the slots it takes,
// moved on swaps (with its EnemyCombatUI following), hurt, dying and fleeing animations.
using DG.Tweening;
using FMODUnity;
using System.Collections;
using UnityEngine;

public class EnemyCombatField : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private SpriteRenderer _renderer;
    [SerializeField] private Animator _animator;
    [SerializeField] private Transform _uiLocator;
    [SerializeField] private ParticleSystem _gibs;

    [Header("Data")]
    [SerializeField] private float _moveTime = 0.6f;
    [SerializeField] private Color _basicColor = Color.black;
    [SerializeField] private Color _turnColor = Color.yellow;

    [Header("Animation Data")]
    [SerializeField] private float saveAnimationTime = 2f;

    private EnemyCombatUI _enemyUI;

    public int EnemyID { get; private set; }
    public Vector3 Position { get; private set; }
    private bool FinishedAnimation { get; set; }

    #region Field Initialization
    /// <summary>
    /// _enemyUI is stored before UpdateData, because placing the body through DirectMoveToLocation
    /// also moves the UI to _uiLocator.
    /// </summary>
    public void InitializeData(EnemyCombat data, Vector3 location, EnemyCombatUI enemyUI)
    {
        _enemyUI = enemyUI;
        gameObject.SetActive(true);
        UpdateData(data, location);
        // Each enemy gets its own random animator Offset in [0, 1].
        _animator.SetFloat("Offset", Random.Range(0f, 1f));
    }

    public void UpdateData(EnemyCombat data, Vector3 location)
    {
        EnemyID = data.ID;
        _renderer.sprite = data.Enemy.enemySprite;
        // When the data has no animator controller, the current controller is kept.
        if (data.EnemyAnimator != null) { _animator.runtimeAnimatorController = data.EnemyAnimator; }
        DirectMoveToLocation(location);
    }

    /// <summary>
    /// Clears the outline before hiding, so a reused field does not show an old selection.
    /// </summary>
    public void FinalizeField()
    {
        SetTimelineSelection(false);
        gameObject.SetActive(false);
    }
    #endregion

    #region Field Visualization
    private void DirectMoveToLocation(Vector3 location)
    {
        transform.position = location;
        Position = location;
        UpdateUILocation();
    }

    /// <summary>
    /// Position is set to the destination at once while the tween is still running, so sounds
    /// played meanwhile use the destination. DOBlendableMoveBy moves by the offset, so overlapping
    /// moves add up. The UI follows on each tween update and again at the end.
    /// </summary>
    public void MoveEnemy(Vector3 location)
    {
        Vector3 oldLocation = Position;
        Position = location;

        transform.DOBlendableMoveBy(location - oldLocation, _moveTime).SetEase(Ease.OutBack)
            .OnUpdate(UpdateUILocation).OnComplete(UpdateUILocation);
    }

    private void UpdateUILocation()
    {
        if (_enemyUI != null && _uiLocator != null) { _enemyUI.transform.position = _uiLocator.position; }
    }

    public void SetTimelineSelection(bool selected)
    {
        // Reading renderer.material gives this renderer its own material instance, so only this
        // enemy's outline changes.
        _renderer.material.SetColor("_OutlineColor", selected ? _turnColor : _basicColor);
        _renderer.material.SetFloat("_OutlineAlpha", selected ? 1f : 0f);
    }
    #endregion

    #region Animation
    public void OnDamaged()
    {
        _animator.SetTrigger("Hurt");
    }

    /// <summary>
    /// Only a bool or a trigger parameter with the exact name is set. A trigger fires whatever the
    /// bool value is, and a name the controller lacks does nothing.
    /// </summary>
    public void TrySetAnimatorParameter(string parameterName, bool parameter)
    {
        foreach (AnimatorControllerParameter param in _animator.parameters)
        {
            if (param.name != parameterName) { continue; }

            if (param.type == AnimatorControllerParameterType.Bool) { _animator.SetBool(parameterName, parameter); }
            else if (param.type == AnimatorControllerParameterType.Trigger) { _animator.SetTrigger(parameterName); }
            return;
        }
    }

    public void PlayDeath(string gibsSound, string deathSound)
    {
        _animator.SetTrigger("Dying");
        // Empty sound paths are skipped. The gibs sound plays only when there is a gibs particle
        // system, which is spawned at the body's current transform.
        if (deathSound != "") { RuntimeManager.PlayOneShot(deathSound, Position); }

        if (_gibs != null)
        {
            if (gibsSound != "") { RuntimeManager.PlayOneShot(gibsSound, Position); }
            Instantiate(_gibs, transform.position, transform.rotation);
        }
    }

    /// <summary>
    /// Waits frame by frame until AnimationHasFinished is called or saveAnimationTime runs out,
    /// whichever comes first. With the default 2 s and no event, the coroutine ends after about 2
    /// seconds.
    /// </summary>
    public IEnumerator PlayFleeting()
    {
        FinishedAnimation = false;
        float saveCounter = saveAnimationTime;

        _animator.SetTrigger("Fleeting");

        while (!FinishedAnimation && saveCounter > 0)
        {
            yield return null;
            saveCounter -= Time.deltaTime;
        }

        FinishedAnimation = true;
    }

    /// <summary>
    /// Animation event: the current animation has ended.
    /// </summary>
    public void AnimationHasFinished()
    {
        // Ends the wait loop of PlayFleeting.
        FinishedAnimation = true;
    }
    #endregion
}
