/*
 * Tracks the one interactable the player can use right now. Adding a new one tells the previous
 * one it lost focus, removing applies only to the current one, and the interact action calls the
 * current one.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerEntityManager : MonoBehaviour
{
    private IInteractable _nearestInteractable;

    public void TryAddInteractable(IInteractable interactable)
    {
        if (interactable == null || interactable.Equals(null)) {
            return;
        }

        _nearestInteractable?.OnPlayerCannotInteract();

        _nearestInteractable = interactable;
        _nearestInteractable.OnPlayerCanInteract();
    }

    public void TryRemoveInteractable(IInteractable interactable)
    {
        // Leaving an interactable that was already replaced does nothing, so it cannot clear the
        // newer one.
        if (_nearestInteractable != interactable) {
            return;
        }

        _nearestInteractable?.OnPlayerCannotInteract();

        _nearestInteractable = null;
    }

    public void OnInteractPressed(InputAction.CallbackContext ctx)
    {
        // Only the started phase fires, so a held press interacts once.
        if(ctx.started) {
            _nearestInteractable?.OnInteract();
        }
    }
}
