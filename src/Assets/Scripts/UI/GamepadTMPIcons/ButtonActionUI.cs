using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Displays the current binding on an action as a label for a specified
/// device layout (control scheme).
/// </summary>
public class ButtonActionUI : MonoBehaviour
{
    [Tooltip("Reference to action that is to be rebound from the UI.")]
    [SerializeField]
    private InputActionReference m_Action;

    [SerializeField]
    private InputBinding.DisplayStringOptions m_DisplayStringOptions;
    
    [SerializeField]
    private Image m_BindingKeyboardIcon;
    [SerializeField]
    private Image m_BindingGamepadIcon;
    [Tooltip("Text label that will receive the current, formatted binding string.")]
    [SerializeField]
    private Text m_BindingText;
    /// <summary>
    /// Used with InputBinding.MaskByGroup, so it must name a binding group (control scheme) on the
    /// action.
    /// </summary>
    [SerializeField]
    private string m_currentDeviceLayout = "Keyboard";
    
    /// <summary>
    /// Arguments are this component, the display string, the device layout and the control path.
    /// </summary>
    [Serializable]
    public class UpdateBindingUIEvent : UnityEvent<ButtonActionUI, string, string, string>
    {
    }

    [Tooltip("Event that is triggered when the way the binding is display should be updated. This allows displaying bindings in custom ways, e.g. using images instead of text.")]
    [SerializeField]
    private UpdateBindingUIEvent m_UpdateBindingUIEvent;
    
    /// <summary>
    /// Each setter below refreshes the display at once, so assigning in code updates the label and
    /// raises the event.
    /// </summary>
    public InputActionReference actionReference
    {
        get => m_Action;
        set
        {
            m_Action = value;
            UpdateBindingDisplay();
        }
    }

    public InputBinding.DisplayStringOptions displayStringOptions
    {
        get => m_DisplayStringOptions;
        set
        {
            m_DisplayStringOptions = value;
            UpdateBindingDisplay();
        }
    }

    public Image bindingKeyboardIcon
    {
        get => m_BindingKeyboardIcon;
        set
        {
            m_BindingKeyboardIcon = value;
            UpdateBindingDisplay();
        }
    }

    public Image bindingGamepadIcon
    {
        get => m_BindingGamepadIcon;
        set
        {
            m_BindingGamepadIcon = value;
            UpdateBindingDisplay();
        }
    }

    public Text bindingText
    {
        get => m_BindingText;
        set
        {
            m_BindingText = value;
            UpdateBindingDisplay();
        }
    }

    /// <summary>
    /// Device layout (binding group) that the component displays bindings for.
    /// </summary>
    /// <remarks>
    /// If no binding is found for the current <see cref="currentDeviceLayout"/>,
    /// an empty string is displayed.
    /// </remarks>
    public string currentDeviceLayout
    {
        get => m_currentDeviceLayout;
        set
        {
            m_currentDeviceLayout = value;
            UpdateBindingDisplay();
        }
    }

    /// <summary>
    /// Event raised whenever the binding display is updated.
    /// </summary>
    public UpdateBindingUIEvent updateBindingUIEvent
    {
        get
        {
            // Created on first access, so listeners can be added even when no event was
            // serialized.
            if (m_UpdateBindingUIEvent == null)
                m_UpdateBindingUIEvent = new UpdateBindingUIEvent();
            return m_UpdateBindingUIEvent;
        }
    }



    /// <summary>
    /// Update the visual text display to show the current binding of the bound action.
    /// </summary>
    public void UpdateBindingDisplay()
    {
        // Listeners get these defaults (empty text, null control path) when the action is unset or
        // has no binding for the layout.
        var displayString = string.Empty;
        string deviceLayoutName = null;
        string controlPath = null;

        // Get display string from action.
        var action = m_Action?.action;
        if (action != null)
        {
            // Only the first binding in the layout's group is shown. -1 means no match, which
            // leaves the label empty.
            var bindingIndex = action.GetBindingIndex(InputBinding.MaskByGroup(m_currentDeviceLayout));
            if (bindingIndex != -1)
                displayString = action.GetBindingDisplayString(bindingIndex, out deviceLayoutName, out controlPath, displayStringOptions);
        }

        // Set on label (if any).
        
        
        if (m_BindingText != null)
            m_BindingText.text = displayString;
        
        // Let listeners know.
        m_UpdateBindingUIEvent?.Invoke(this, displayString, m_currentDeviceLayout, controlPath);
    }
}
