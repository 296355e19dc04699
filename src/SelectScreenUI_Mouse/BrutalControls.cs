// The game's input action set (as Unity's Input System generates it): the CombatControls map with its
// Point, Move, Submit and Cancel actions, enabled and disabled together.
using UnityEngine.InputSystem;

public class BrutalControls
{
    /// <summary>
    /// One map holds all four actions. Enable and Disable act on the map, and with it on every
    /// action inside.
    /// </summary>
    private readonly InputActionMap m_CombatControls;
    private readonly InputAction m_CombatControls_Point;
    private readonly InputAction m_CombatControls_Move;
    private readonly InputAction m_CombatControls_Submit;
    private readonly InputAction m_CombatControls_Cancel;

    public BrutalControls()
    {
        // CombatControls
        m_CombatControls = new InputActionMap("CombatControls");
        // PassThrough makes Point report each pointer position change as a performed callback,
        // with no button-like press phase.
        m_CombatControls_Point = m_CombatControls.AddAction("Point", InputActionType.PassThrough, "<Pointer>/position");
        // Move is bound only to the gamepad's left stick. Submit and Cancel are bound only to
        // keyboard keys.
        m_CombatControls_Move = m_CombatControls.AddAction("Move", InputActionType.Value, "<Gamepad>/leftStick");
        m_CombatControls_Submit = m_CombatControls.AddAction("Submit", InputActionType.Button, "<Keyboard>/enter");
        m_CombatControls_Cancel = m_CombatControls.AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape");
    }

    public void Enable()
    {
        m_CombatControls.Enable();
    }

    public void Disable()
    {
        m_CombatControls.Disable();
    }

    #region CombatControls
    /// <summary>
    /// A view over the wrapper: it holds only the BrutalControls reference. Each get of
    /// CombatControls builds a new one, but all of them return the same InputAction objects.
    /// </summary>
    public struct CombatControlsActions
    {
        private BrutalControls m_Wrapper;
        public CombatControlsActions(BrutalControls wrapper) { m_Wrapper = wrapper; }
        public InputAction Point => m_Wrapper.m_CombatControls_Point;
        public InputAction Move => m_Wrapper.m_CombatControls_Move;
        public InputAction Submit => m_Wrapper.m_CombatControls_Submit;
        public InputAction Cancel => m_Wrapper.m_CombatControls_Cancel;
    }
    public CombatControlsActions CombatControls => new CombatControlsActions(this);
    #endregion
}
