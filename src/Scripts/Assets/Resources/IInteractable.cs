/// <summary>
/// Callbacks for an interaction, and for the player gaining or losing the chance to interact.
/// </summary>
public interface IInteractable
{
    void OnInteract();
    void OnPlayerCanInteract();
    void OnPlayerCannotInteract();
}
