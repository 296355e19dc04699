using DG.Tweening;
using Tools;
using UnityEngine;

/// <summary>
/// Controls logic for the Mana Jumper Animation
/// </summary>
public class ManaJumperHandler : MonoBehaviour
{
    [Header("Content")]
    [SerializeField] private SpriteRenderer _sprite;

    [Header("Data")]
    [SerializeField] private float _jumpPower = 1f;
    [SerializeField] private float _jumpPowerUI = 0.5f;
    [SerializeField] private float _jumpTime = 0.5f;

    /// <summary>
    /// Whether or not the jump sequence was disrupted.
    /// </summary>
    public bool JumpDisrupted { get; private set; }

    /// <summary>
    /// Captured DOTween Sequence which is most recently being played.
    /// </summary>
    public Sequence CurrentSequence { get; private set; }

    //mana handling
    public void UpdateManaSprite(Sprite sprite)
    {
        _sprite.sprite = sprite;
    }

    /// <summary>
    /// Set the starting position of the jump and activate it.
    /// </summary>
    /// <param name="position">Starting position of the jump animation.</param>
    /// <param name="sprite">Used manaSprite for the animation.</param>
    public void SetInformation(Vector3 position, Sprite sprite)
    {
        // Position and sprite are set before the object is activated.
        transform.position = position;
        _sprite.sprite = sprite;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Define the DOTween Sequence variable an add the jump animation sequence.
    /// </summary>
    /// <param name="startOnUI">Whether or not the jump animation starts on the UI.</param>
    /// <param name="endPos">Ending position of the jump animation.</param>
    /// <returns>DOTween Sequence.</returns>
    public Sequence GenerateJumpSequence(bool startOnUI, Vector3 endPos)
    {
        // UI-side jumps use _jumpPowerUI as arc height. The serialized defaults are 0.5 for UI and
        // 1 otherwise.
        float jumpPower = startOnUI ? _jumpPowerUI : _jumpPower;
        Sequence jumpSequence = DOTween.Sequence();

        // A single hop over _jumpTime seconds. Linear ease keeps a constant pace.
        Tween jump = transform.DOJump(endPos, jumpPower, 1, _jumpTime);
        jump.SetEase(Ease.Linear);

        jumpSequence.Append(jump);
        // Only the most recent sequence is kept; an earlier one is no longer reachable through
        // this property.
        CurrentSequence = jumpSequence;

        return jumpSequence;
    }

    /// <summary>
    /// Define the DOTween Sequence variable an add the consumption animation sequences.
    /// </summary>
    /// <param name="endOnUI">Whether or not the consumption animation ends on the UI.</param>
    /// <param name="endPos">Ending position of the consumption animation.</param>
    /// <returns>DOTween Sequence.</returns>
    public Sequence GenerateConsumptionSequence(bool endOnUI, Vector3 endPos)
    {
        float jumpPower = endOnUI ? _jumpPowerUI : _jumpPower;

        Sequence jumpSequence = DOTween.Sequence();

        Tween jump = transform.DOJump(endPos, jumpPower, 1, UtilsUI.manaConsumptionTimer);
            jump.SetEase(Ease.Linear);

        jumpSequence.Append(jump); 

        // Append queues this after the jump, so the sprite shrinks to nothing only once it has
        // landed.
        Tween scale = transform.DOScale(Vector3.zero, UtilsUI.manaConsumptionScaleTimer);
            scale.SetEase(Ease.Linear);

        jumpSequence.Append(scale);

        CurrentSequence = jumpSequence;

        return jumpSequence;
    }

    /// <summary>
    /// Enable or disable the renderer of the manaSprite.
    /// </summary>
    /// <param name="active">Whether the renderer is enabled.</param>
    public void SpriteActivation(bool active)
    {
        _sprite.enabled = active;
    }

    //to reset all of the data that the layout builds to prepare it for a new use
    public void HideInformation()
    {
        // Unlike ResetInformation, this leaves localScale alone. After a consumption sequence the
        // scale stays at zero until a reset.
        gameObject.SetActive(false);
        JumpDisrupted = false;
        _sprite.enabled = true;
    }

    public void ResetInformation()
    {
        gameObject.SetActive(false);
        transform.localScale = Vector3.one;
        JumpDisrupted = false;
        _sprite.enabled = true;
    }

    public void DisruptJump()
    {
        // Only raises a flag; the running sequence is not touched.
        JumpDisrupted = true;
    }
}
