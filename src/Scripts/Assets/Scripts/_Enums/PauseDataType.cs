/// <summary>
/// Pause kinds: pause menu, dialogue or settings menu.
/// </summary>
public enum PauseDataType
{
    PauseMenu, Dialogue, SettingsMenu
}
