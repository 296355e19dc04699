/*
 * Routes combat input actions to whichever PointerSelectableHandler is the current navigator, and
 * keeps the legend and the on-screen button prompts in step with it. Move input is reduced to -1,
 * 0 or 1 per axis, and a navigator move fires only when that axis value changes, so holding a
 * direction steps once. Switching navigators deselects the old one before selecting the new one
 * and then refreshes the legend. When no navigator is set, any move event falls back to the reset
 * handler. Button prompts get the active control scheme on enable and again whenever controls
 * change.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.Serialization;

public class OldCombatInputManager : MonoBehaviour {
    [Header("Mouse")]
    [SerializeField]
    private CombatMouseDragDropHandler m_mouseHandler;
    [Header("Navigator Reset")]
    [SerializeField]
    private PointerSelectableHandler resetPointerHandler;
    [SerializeField]
    private int resetPointerIndex = 2;
    [Header("Legend")]
    [SerializeField]
    private LegendInformationUI legendInformationUI;

    [Header("Player Input")]
    [SerializeField]
    private PlayerInput m_playerInput;
    [SerializeField]
    private GamepadIconsDB m_gamepadIconsDb;
    [SerializeField]
    private ButtonActionUI[] m_buttonActionUis;

    private PointerSelectableHandler _currentNavigator;
    bool HasNavigator {
        get {
            // Equals(null) also makes a destroyed Unity object count as absent even though the
            // reference itself is still set.
            return _currentNavigator != null && !_currentNavigator.Equals(null);
        }
    }

    private int previousXInput;
    private int previousYInput;

    protected void OnEnable() {
        foreach (var buttonActionUi in m_buttonActionUis) {
            // Each prompt forwards its binding updates to the icon database, and assigning
            // currentDeviceLayout makes the prompt refresh its display for the current scheme.
            buttonActionUi.updateBindingUIEvent.AddListener(m_gamepadIconsDb.OnUpdateBindingDisplay);
            buttonActionUi.currentDeviceLayout = m_playerInput.currentControlScheme;
        }
    }

    /// <summary>
    /// The previous navigator is deselected first and then passed to the new one as context, along
    /// with the index and the skipSelection flag; passing null clears the navigator, and the legend
    /// then receives null data.
    /// </summary>
    public void OnSetNewNavigatorSelector(PointerSelectableHandler newNavigator, int useIndex, bool skipSelection) {
        var beforeNavigator = _currentNavigator;
        _currentNavigator = newNavigator;
        beforeNavigator?.OnNavigatorDeselect();
        _currentNavigator?.OnNavigatorSelect(beforeNavigator, useIndex, skipSelection);
        UpdateLegend();
    }

    /// <summary>
    /// Replaces the current navigator with the serialized reset handler and selects it at
    /// resetPointerIndex (2 by default) with no previous navigator.
    /// </summary>
    public void OnNavigationReset() {
        _currentNavigator?.OnNavigatorDeselect();
        _currentNavigator = resetPointerHandler;
        _currentNavigator?.OnNavigatorSelect(null, resetPointerIndex, false);
        UpdateLegend();
    }

    public void OnPoint(InputAction.CallbackContext ctx) {
        m_mouseHandler.OnPointerChanged(ctx.ReadValue<Vector2>());
    }

    public void OnMove(InputAction.CallbackContext ctx) {
        var input = ctx.ReadValue<Vector2>();
        var xInput = NormalizeToInt(input.x);
        var yInput = NormalizeToInt(input.y);

        float absX = Mathf.Abs(input.x);
        float absY = Mathf.Abs(input.y);
        if (HasNavigator) {
            // Ties go to the horizontal axis: (0.7, 0.7) tries x first, while (0.3, -0.9) tries y
            // first; if the preferred axis has not changed since the last event, the other axis is
            // tried.
            if(absX >= absY) {
                // prioritize the horizontal movement "axis"
                if(xInput != 0 && xInput != previousXInput) {
                    _currentNavigator?.OnHorizontalMove(xInput);
                } else if(yInput != 0 && yInput != previousYInput) {
                    _currentNavigator?.OnVerticalMove(yInput);
                }
            } else if (yInput != 0 && yInput != previousYInput) {
                _currentNavigator?.OnVerticalMove(yInput);
            } else if (xInput != 0 && xInput != previousXInput) {
                _currentNavigator?.OnHorizontalMove(xInput);
            }
        } else {
            // With no navigator, every move event resets navigation instead of moving, even one
            // that returns the stick to zero.
            OnNavigationReset();
        }

        // Stored on every call so that returning an axis to 0 re-arms it for the next press in
        // either direction.
        previousXInput = xInput;
        previousYInput = yInput;
    }

    public void OnSubmit(InputAction.CallbackContext ctx) {
        // Acting only in the started phase makes one press fire once, not again on performed or
        // canceled.
        if(ctx.started) {
            _currentNavigator?.OnSubmit();
        }
    }

    public void OnCancel(InputAction.CallbackContext ctx) {
        if (ctx.started) {
            _currentNavigator?.OnCancel();
        }
    }

    public void OnAction1(InputAction.CallbackContext ctx) {
        if (ctx.started) {
            _currentNavigator?.OnAction1();
        }
    }

    public void OnAddMana(InputAction.CallbackContext ctx) {
        if (ctx.started) {
            CombatManager.Instance.ProcessImmediateAction(new SendYellowManaToManaBarAction());
        }
    }

    public void OnSwitchAttackRight(InputAction.CallbackContext ctx) {
    }

    public void OnSwitchAttackLeft(InputAction.CallbackContext ctx) {
    }

    public void OnPause(InputAction.CallbackContext ctx) {
    }

    public void OnNextTurn(InputAction.CallbackContext ctx) {
    }

    public void OnLegend(InputAction.CallbackContext ctx) {
        if (ctx.started) {
            legendInformationUI?.ToggleLegend();
        }
    }

    public void OnToggleInformation(InputAction.CallbackContext ctx) {
    }

    private void UpdateLegend() {
        // With no navigator this passes null to the legend.
        var legendData = _currentNavigator?.LegendData;
        legendInformationUI?.SetLegend(legendData);
    }

    public void OnControlsChanged(PlayerInput input) {
        foreach (var buttonActionUi in m_buttonActionUis) {
            // The scheme is read from the serialized m_playerInput, not from the input argument.
            buttonActionUi.currentDeviceLayout = m_playerInput.currentControlScheme;
        }
    }

    private int NormalizeToInt(float val) {
        // Magnitude is discarded, so 0.05 becomes 1 and -0.3 becomes -1; only exactly zero maps to
        // 0.
        if (val == 0) { return 0; }
        return val > 0 ? 1 : -1;
    }
}
