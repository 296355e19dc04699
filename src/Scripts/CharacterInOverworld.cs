// One party character's sprite on the overworld: shown with the character's overworld sprite or hidden,
// raised to the world's height, and animated (with its zone's step sound) while the party moves.
using UnityEngine;

public class CharacterInOverworld : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform _spriteHolder;
    [SerializeField] private SpriteRenderer _spriteRenderer;
    [SerializeField] private Animator _animator;

    [Header("Animation")]
    [SerializeField] private string _moveParameter = "Moving";

    private IOWCharManagerFunctions _manager;
    private bool _isMoving;

    public void InitializeCharacter(IOWCharManagerFunctions manager)
    {
        _manager = manager;
        _isMoving = false;
    }

    public void SetInformation(Sprite sprite)
    {
        gameObject.SetActive(true);
        _spriteRenderer.sprite = sprite;
        _spriteRenderer.enabled = sprite != null;
    }

    public void Hide()
    {
        _isMoving = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Places the sprite at the given offset from the world's holder
    /// </summary>
    public void SetWorldOffset(Vector3 offset)
    {
        Transform holder = _spriteHolder != null ? _spriteHolder : transform;
        holder.localPosition = offset;
    }

    public void SetMoveAnimation(bool moving)
    {
        if (!gameObject.activeInHierarchy) return;

        if (_animator != null)
        {
            _animator.SetBool(_moveParameter, moving);
        }

        if (moving && !_isMoving)
        {
            _manager?.PlayCharacterSound(transform.position);
        }
        _isMoving = moving;
    }
}
