/*
 * Binds the main-menu options screen to OptionsDataManager. It has sliders for music, sound and
 * ambience volume with percentage labels, plus toggles for fullscreen, timer, hard mode and attack
 * animations. InitializeOptions copies the stored values into the controls, and its owner must
 * call it because this class has no Awake. It also shows the hard-mode row only once hard mode is
 * unlocked, and the tutorial row only after the tutorial is finished. Slider and toggle callbacks
 * write each change straight back to the data manager. Opening and closing register the screen
 * with the shared menu controller, so escape closes it.
 */
using FMODUnity;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MainMenuOptionsUIHandler : MonoBehaviour, IMenuControlable
{
    [Header("Data")]
    [SerializeField] private OptionsDataManager _optionsData;

    [Header("References")]
    [SerializeField] private Slider _musicSlider;
    [SerializeField] private TMP_Text _musicPercText;
    [SerializeField] private Slider _soundSlider;
    [SerializeField] private TMP_Text _soundPercText;
    [SerializeField] private Slider _ambienceSlider;
    [SerializeField] private TMP_Text _ambiencePercText;
    [SerializeField] private Toggle _fullscreenToggle;
    [SerializeField] private Toggle _timerToggle;
    [SerializeField] private GameObject _hardModeHolder;
    [SerializeField] private Toggle _hardModeToggle;
    [SerializeField] private Toggle _attackAnimationsToggle;
    [SerializeField] private GameObject _playTutorialHolder;

    [Header("Audio")]
    [EventRef, SerializeField] private string _clickEvent = "";
    [EventRef, SerializeField] private string _openCloseEvent = "";


    public void InitializeOptions()
    {
        _musicSlider.value = _optionsData.MusicPercentage;
        _soundSlider.value = _optionsData.SoundPercentage;
        _ambienceSlider.value = _optionsData.AmbiencePercentage;

        // Labels are refreshed from the sliders rather than the stored values, so they show what
        // each slider holds after Unity clamps it to the slider's range.
        SetMusicPercentage(_musicSlider.value);
        SetSoundPercentage(_soundSlider.value);
        SetAmbiencePercentage(_ambienceSlider.value);

        _fullscreenToggle.isOn = _optionsData.FullscreenActive;
        _timerToggle.isOn = _optionsData.TimerActive;

        //HardMode:
        _hardModeHolder.SetActive(_optionsData.HardModeUnlocked);
        _hardModeToggle.isOn = _optionsData.HardModeActive;

        _attackAnimationsToggle.isOn = _optionsData.AttackAnimationsActive;
        // The tutorial row only appears once the tutorial has been finished.
        _playTutorialHolder.SetActive(_optionsData.TutorialFinished);
    }


    public void OpenOptionsMenu()
    {
        RuntimeManager.PlayOneShot(_openCloseEvent);
        gameObject.SetActive(true);

        SetMenuControl(true);
    }

    public void CloseOptionsMenu()
    {
        RuntimeManager.PlayOneShot(_openCloseEvent);
        gameObject.SetActive(false);

        SetMenuControl(false);
    }

    public void SetMenuControl(bool enabled)
    {
        if (enabled) MiscUtils.menuController?.AddOpenedMenu(this);
        else MiscUtils.menuController?.RemoveOpenedMenu(this);
    }

    public void OnEscapePressed(bool close = true)
    {
        if (!gameObject.activeInHierarchy) return;

        CloseOptionsMenu();
    }


    private void SetMusicPercentage(float perc)
    {
        // FloorToInt truncates, so a value of 99.7 shows as "99%".
        int percAsInt = Mathf.FloorToInt(perc);
        _musicPercText.text = percAsInt + "%";
    }

    private void SetSoundPercentage(float perc)
    {
        int percAsInt = Mathf.FloorToInt(perc);
        _soundPercText.text = percAsInt + "%";
    }

    private void SetAmbiencePercentage(float perc)
    {
        int percAsInt = Mathf.FloorToInt(perc);
        _ambiencePercText.text = percAsInt + "%";
    }


    public void MusicValueChanged(float value)
    {
        // The new value is stored first, then the label is updated with the same raw value.
        _optionsData.UpdateMusicPercentage(value);
        SetMusicPercentage(value);
    }


    public void SoundValueChanged(float value)
    {
        _optionsData.UpdateSoundPercentage(value);
        SetSoundPercentage(value);
    }


    public void AmbienceValueChanged(float value)
    {
        _optionsData.UpdateAmbiencePercentage(value);
        SetAmbiencePercentage(value);
    }


    /// <summary>
    /// Back behaves exactly like closing, including the sound and menu unregistering.
    /// </summary>
    public void OnBackPressed() => CloseOptionsMenu();


    public void ToggleFullscreen(bool toggle)
    {
        TryPlaySound(_clickEvent);
        _optionsData.UpdateFullscreenToggle(toggle);
    }


    public void ToggleTimer(bool toggle)
    {
        TryPlaySound(_clickEvent);
        _optionsData.UpdateTimerToggle(toggle);
    }

    public void ToggleHardMode(bool toggle)
    {
        TryPlaySound(_clickEvent);
        _optionsData.UpdateHardModeToggle(toggle);
    }

    public void ToggleAttackAnimations(bool toggle)
    {
        TryPlaySound(_clickEvent);
        _optionsData.UpdateAttackAnimationsToggle(toggle);
    }


    private void TryPlaySound(string soundEvent)
    {
        // Plays only while the screen is visible, so toggle changes made while it is hidden, such
        // as writes to isOn before the menu opens, make no sound.
        if (gameObject.activeInHierarchy) RuntimeManager.PlayOneShot(soundEvent);
    }
}
