using UnityEngine;
using UnityEngine.InputSystem;

public class CombatInputManager : MonoBehaviour {
    [Header("Pointer")]
    [SerializeField]
    private CombatVisualizationController _combatUI;
    [Header("Pause Menu")]
    [SerializeField]
    private PauseUIHandler _pauseHandler;

    /// <summary>
    /// Starts false, so escape does nothing until SetEscapeToggle(true) is called.
    /// </summary>
    public bool CanToggleEscape { get; private set; }

    public void SetEscapeToggle(bool enabled) {
        CanToggleEscape = enabled;
    }

    private void Awake() {
        Tools.MiscUtils.InitializeMenuController(_pauseHandler);
    }

    public void OnPoint(InputAction.CallbackContext ctx) {
        _combatUI.OnPointerChanged(ctx.ReadValue<Vector2>());
    }

    /// <summary>
    /// This is used to pause the game and then only un-pause it by calling
    /// this method again. This will not unpause the game by calling when it's
    /// paused in another way.
    /// </summary>
    public void OnEscapePressed(InputAction.CallbackContext ctx) {
        // The callback also fires for performed and canceled; acting only on started makes one
        // press toggle the menu once.
        if (CanToggleEscape && ctx.started) {
            Tools.MiscUtils.menuController?.TryToggleEscape();
        }
    }
}
