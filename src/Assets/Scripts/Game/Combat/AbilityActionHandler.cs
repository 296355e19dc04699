// One pooled ability animation in combat: an Animator that CombatAnimationHandler places on a target slot and plays.
using UnityEngine;

public class AbilityActionHandler : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Animator _animator;

    public Animator Animator => _animator;
    public ICombatAnimationHandlerUtils AnimationUtils { get; set; }

    /// <summary>
    /// Hides the handler so it can be used again by another animation.
    /// </summary>
    public void ResetHandler()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Animation event: the animation may be cut short here.
    /// </summary>
    public void OnAnimationInterrupt()
    {
        AnimationUtils?.OnAnimationInterrupt();
    }
}
