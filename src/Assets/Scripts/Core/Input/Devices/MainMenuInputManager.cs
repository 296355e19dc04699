/*
 * On Awake, initialises the shared menu controller with null, then forwards each new escape press
 * to it.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class MainMenuInputManager : MonoBehaviour {
    private void Awake() {
        Tools.MiscUtils.InitializeMenuController(null);
    }

    public void OnEscapePressed(InputAction.CallbackContext ctx) {
        // Only the started phase acts, so one press toggles once.
        if (ctx.started) {
            Tools.MiscUtils.menuController?.TryToggleEscape();
        }
    }
}
