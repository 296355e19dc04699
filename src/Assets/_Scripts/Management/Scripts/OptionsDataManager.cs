/*
 * Keeps the player's options and unlock flags in a ScriptableObject asset, mirroring SaveManager
 * data and pushing the three volume settings onto FMOD buses. LoadOptionsData fills every field
 * from save data and the current screen state, then resolves the bus handles and applies their
 * volumes. The bus handles are only assigned there, so it has to run before any Update*Percentage
 * call can reach a bus. Each percentage and toggle update is skipped when the value is unchanged;
 * otherwise it is persisted through SaveManager, and volumes are also pushed to their bus straight
 * away.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_OptionsDataManager", menuName = "ScriptableObjects/Game/Options Data Manager", order = 1)]
public class OptionsDataManager : ScriptableObject
{
    [Header("Data")]
    [SerializeField] private string _mainMenuSceneName = "";

    [Header("Audio Settings")]
    [SerializeField] private string _musicBusPath = "bus:/Music";
    [SerializeField] private string _sfxBusPath = "bus:/SFX";
    [SerializeField] private string _ambienceBusPath = "bus:/Ambience";

    [Header("Save Data")]
    [SerializeField] private float _musicPercentage = 100;
    [SerializeField] private float _soundPercentage = 100;
    [SerializeField] private float _ambiencePercentage = 100;

    [SerializeField] private bool _fullscreenActive;
    [SerializeField] private bool _timerActive;
    [SerializeField] private bool _hardModeActive;
    [SerializeField] private bool _attackAnimationsActive;

    [SerializeField] private bool _hardModeUnlocked;
    [SerializeField] private bool _tutorialFinished;

    /// <summary>
    /// Bus handles are assigned only in LoadOptionsData.
    /// </summary>
    private FMOD.Studio.Bus _musicBus;
    private FMOD.Studio.Bus _sfxBus;
    private FMOD.Studio.Bus _ambienceBus;

    public float MusicPercentage => _musicPercentage;
    public float SoundPercentage => _soundPercentage;
    public float AmbiencePercentage => _ambiencePercentage;
    public bool FullscreenActive => _fullscreenActive;
    public bool TimerActive => _timerActive;
    public bool HardModeActive => _hardModeActive;
    public bool AttackAnimationsActive => _attackAnimationsActive;
    public bool HardModeUnlocked => _hardModeUnlocked;
    public bool TutorialFinished => _tutorialFinished;

    public void LoadMainMenu()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(_mainMenuSceneName);
    }

    public void LoadOptionsData()
    {
        _musicPercentage = SaveManager.LoadOptionsMusicSaveData();
        _soundPercentage = SaveManager.LoadOptionsSoundSaveData();
        _ambiencePercentage = SaveManager.LoadOptionsAmbienceSaveData();

        // Fullscreen is read from the live screen state rather than from SaveManager.
        _fullscreenActive = Screen.fullScreen;

        _timerActive = SaveManager.LoadOptionsTimerSaveData();
        _hardModeActive = SaveManager.LoadOptionsHardModeSaveData();
        _attackAnimationsActive = SaveManager.LoadOptionsAttackAnimationsSaveData();

        _hardModeUnlocked = SaveManager.LoadHardModeState();
        _tutorialFinished = SaveManager.LoadFirstTutorialState();

        _musicBus = FMODUnity.RuntimeManager.GetBus(_musicBusPath);
        _sfxBus = FMODUnity.RuntimeManager.GetBus(_sfxBusPath);
        _ambienceBus = FMODUnity.RuntimeManager.GetBus(_ambienceBusPath);

        // The 0–100 value is mapped to FMOD's 0–1 volume and clamped, so a saved 50 gives 0.5 and
        // anything above 100 gives 1.
        float musicPercent = Mathf.Clamp(_musicPercentage / 100f, 0, 1);
        _musicBus.setVolume(musicPercent);

        float sfxPercent = Mathf.Clamp(_soundPercentage / 100f, 0, 1);
        _sfxBus.setVolume(sfxPercent);

        float ambiencePercent = Mathf.Clamp(_ambiencePercentage / 100f, 0, 1);
        _ambienceBus.setVolume(ambiencePercent);
    }

    public void UpdateMusicPercentage(float percentage)
    {
        // Exact float comparison, so a slider reporting the same value does not rewrite save data.
        if (_musicPercentage == percentage) return;

        _musicPercentage = percentage;

        // The save stores an int, which truncates: 45.7 is saved as 45, while the field and the
        // bus keep using 45.7 until the next load.
        SaveManager.UpdateOptionsMusicSaveData((int)_musicPercentage);

        float volume = Mathf.Clamp(_musicPercentage / 100f, 0, 1);
        _musicBus.setVolume(volume);
    }

    public void UpdateSoundPercentage(float percentage)
    {
        if (_soundPercentage == percentage) return;

        _soundPercentage = percentage;

        SaveManager.UpdateOptionsSoundSaveData((int)_soundPercentage);

        float volume = Mathf.Clamp(_soundPercentage / 100f, 0, 1);
        _sfxBus.setVolume(volume);
    }

    public void UpdateAmbiencePercentage(float percentage)
    {
        if (_ambiencePercentage == percentage) return;

        _ambiencePercentage = percentage;

        SaveManager.UpdateOptionsAmbienceSaveData((int)_ambiencePercentage);

        float volume = Mathf.Clamp(_ambiencePercentage / 100f, 0, 1);
        _ambienceBus.setVolume(volume);
    }

    public void UpdateTimerToggle(bool enabled)
    {
        // The field is always assigned, but save data is written only when the value actually
        // changes.
        bool dirty = !(_timerActive == enabled);
        _timerActive = enabled;
        if (dirty) SaveManager.UpdateOptionsTimerSaveData(_timerActive);
    }

    public void UpdateHardModeToggle(bool enabled)
    {
        bool dirty = !(_hardModeActive == enabled);
        _hardModeActive = enabled;
        if (dirty) SaveManager.UpdateOptionsHardModeSaveData(_hardModeActive);
    }

    public void UpdateAttackAnimationsToggle(bool enabled)
    {
        bool dirty = !(_attackAnimationsActive == enabled);
        _attackAnimationsActive = enabled;
        if (dirty) SaveManager.UpdateOptionsAttackAnimationsSaveData(_attackAnimationsActive);
    }

    public void UpdateFullscreenToggle(bool enabled)
    {
        _fullscreenActive = enabled;
        Screen.fullScreen = _fullscreenActive;
    }
}
