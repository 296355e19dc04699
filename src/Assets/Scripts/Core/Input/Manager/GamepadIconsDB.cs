// The gamepad button icons of the input prompts: when a ButtonActionUI updates its binding, shows the icon of the
// bound control on a gamepad, or the keyboard icon and text otherwise.
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "new_GamepadIconsDB", menuName = "ScriptableObjects/UI/GamepadIconsDB", order = 1)]
public class GamepadIconsDB : ScriptableObject
{
    [Serializable]
    public class GamepadIcon
    {
        public string controlPath;
        public Sprite icon;
    }

    [SerializeField] private string _keyboardLayoutName = "Keyboard";
    [SerializeField] private GamepadIcon[] _icons = new GamepadIcon[0];

    public void OnUpdateBindingDisplay(ButtonActionUI component, string bindingDisplayString, string deviceLayoutName, string controlPath)
    {
        Sprite icon = deviceLayoutName == _keyboardLayoutName ? null : GetIcon(controlPath);
        bool useGamepadIcon = icon != null;

        if (component.bindingGamepadIcon != null)
        {
            component.bindingGamepadIcon.sprite = icon;
            component.bindingGamepadIcon.gameObject.SetActive(useGamepadIcon);
        }
        if (component.bindingKeyboardIcon != null) { component.bindingKeyboardIcon.gameObject.SetActive(!useGamepadIcon); }
        if (component.bindingText != null) { component.bindingText.gameObject.SetActive(!useGamepadIcon); }
    }

    private Sprite GetIcon(string controlPath)
    {
        if (string.IsNullOrEmpty(controlPath)) { return null; }
        foreach (GamepadIcon entry in _icons)
        {
            if (entry.controlPath == controlPath) { return entry.icon; }
        }
        return null;
    }
}
