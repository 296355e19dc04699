using FMODUnity;
using UnityEngine;

/// <summary>
/// Script that controls the Pause Menu event functions
/// </summary>
public class PauseUIHandler : MonoBehaviour, IMenuControlable
{

    [Header("Data")]
    [SerializeField] private OptionsDataManager _optionsData;

    [Header("References")]
    [SerializeField] private OptionsUIHandler _optionsMenu;
    [SerializeField] private GlossaryUIHandler _glossaryMenu;

    [Header("Audio")]
    [EventRef]
    [SerializeField] private string _openMenuEvent = "";
    [EventRef]
    [SerializeField] private string _closeMenuEvent = "";
    [EventRef]
    [SerializeField] private string _clickEvent = "";
    [EventRef]
    [SerializeField] private string _hoverEvent = "";
    /// <summary>
    /// Not read or written by any method in this class.
    /// </summary>
    private FMOD.Studio.EventInstance PauseSnapshotEvent { get; set; }

    /// <summary>
    /// Uses activeInHierarchy, so this reads false whenever a parent is inactive, even if this
    /// object itself is set active.
    /// </summary>
    public bool IsPauseActive { get { return gameObject.activeInHierarchy; } }

    /// <summary>
    /// Opens the pause menu and pauses the game
    /// </summary>
    public void OpenPauseMenu()
    {
        // Pause is announced before the menu becomes visible. With no notification center set, the
        // menu still opens but nothing is paused.
        Tools.NtfUtils.notifications?.PostNotification(Tools.Utils.pauseTriggerNtf, args: new BooleanReference(true));
        RuntimeManager.PlayOneShot(_openMenuEvent);
        gameObject.SetActive(true);
        // Registering with the menu controller lets escape reach this menu. With no controller,
        // nothing is registered.
        SetMenuControl(true);
    }

    /// <summary>
    /// Closes the pause menu and resumes the game
    /// </summary>
    public void ClosePauseMenu()
    {
        // Mirrors OpenPauseMenu step for step, so the unpause notification and the unregister
        // always pair with an earlier open.
        Tools.NtfUtils.notifications?.PostNotification(Tools.Utils.pauseTriggerNtf, args: new BooleanReference(false));
        RuntimeManager.PlayOneShot(_closeMenuEvent);
        gameObject.SetActive(false);
        SetMenuControl(false);
    }

    /// <summary>
    /// Sets the current state of the controlled menu
    /// </summary>
    public void SetMenuControl(bool enabled)
    {
        if (enabled)
        {
            Tools.MiscUtils.menuController?.AddOpenedMenu(this);
        }
        else
        {
            Tools.MiscUtils.menuController?.RemoveOpenedMenu(this);
        }
    }

    /// <summary>
    /// Handles the event when the player requests to close the top most menu in the stack
    /// </summary>
    /// <param name="close">If the menu closing is requested</param>
    public void OnEscapePressed(bool close = true)
    {
        // Closes only when shown and opens only when hidden. Repeated presses therefore never post
        // duplicate pause notifications or register the menu twice.
        if (close && gameObject.activeInHierarchy)
        {
            ClosePauseMenu();
        }
        else if (!close && !gameObject.activeInHierarchy)
        {
            OpenPauseMenu();
        }
    }

    /// <summary>
    /// Informs that the button has been hovered
    /// </summary>
    public void OnButtonHover()
    {
        RuntimeManager.PlayOneShot(_hoverEvent);
    }

    /// <summary>
    /// Handles the event when the button connected to the resume button is pressed. Closes the
    /// pause menu
    /// </summary>
    public void OnResumePressed()
    {
        ClosePauseMenu();
    }

    /// <summary>
    /// Handles the event when the settings button is pressed. Opens the
    /// options menu
    /// </summary>
    public void OnSettingsPressed()
    {
        RuntimeManager.PlayOneShot(_clickEvent);
        _optionsMenu.OpenOptionsMenu();
    }

    /// <summary>
    /// Handles the event when the glossary button is pressed. Opens the
    /// glossary menu
    /// </summary>
    public void OnGlossaryPressed()
    {
        RuntimeManager.PlayOneShot(_clickEvent);
        _glossaryMenu.OpenGlossaryMenu();
    }

    /// <summary>
    /// Handles the event when the main menu button is pressed. Saves the game and
    /// loads the main menu
    /// </summary>
    public void OnMainMenuPressed()
    {
        RuntimeManager.PlayOneShot(_clickEvent);
        // The save notification is posted before the main menu load is requested, so listeners
        // save while the current scene is still running.
        Tools.NtfUtils.notifications?.PostNotification(Tools.Utils.saveGameNtf);
        _optionsData.LoadMainMenu();
    }

    /// <summary>
    /// Handles the event when the exit game button is pressed. Saves the game and
    /// quits the application
    /// </summary>
    public void OnExitGamePressed()
    {
        RuntimeManager.PlayOneShot(_clickEvent);
        Tools.NtfUtils.notifications?.PostNotification(Tools.Utils.saveGameNtf);
        // Application.Quit has no effect inside the Unity editor.
        Application.Quit();
    }
}
