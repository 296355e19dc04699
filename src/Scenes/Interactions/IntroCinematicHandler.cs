/*
 * Controls the intro cinematic. It shows one of two skip buttons depending on whether the intro
 * has been seen, and plays FMOD audio once the cinematic starts. On end or skip it records the
 * intro as seen, then loads the tutorial overworld scene when run data exists, or the main menu
 * otherwise.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroCinematicHandler : MonoBehaviour
{
    #region Inspector Parameters
    //DATA
    [Header("DATA")]
    [SerializeField] private string _mainMenuSceneName = "MainMenu_Scene";
    [SerializeField] private string _tutorialOWSceneToLoad = "TutorialOWBG_Scene";
    
    [SerializeField] private GameInformationHolder _informationHolder;

    [SerializeField] private GameObject _skipButtonNotSeen;
    [SerializeField] private GameObject _skipButtonSeen;

    //CINEMATIC
    [Header("CINEMATIC")]
    [EventRef][SerializeField] private string _cinematicSound = "";
    #endregion
    #region Attributes
    private EventInstance CinematicAudio { get; set; }

    private bool _isOccupied = false;
    #endregion
    #region Unity Methods
    private void Start() 
    {
        // Both buttons are toggled, so exactly one is visible for either value of the saved flag.
        bool seenIntro = _informationHolder.HasSeenIntro;

        _skipButtonNotSeen.SetActive(!seenIntro);
        _skipButtonSeen.SetActive(seenIntro);
    }
    #endregion
    #region Cinematic
    public void OnCinematicStart() 
    {
        CinematicAudio = RuntimeManager.CreateInstance(_cinematicSound);

        CinematicAudio.start();
    }
    public void OnCinematicEnd() 
    {
        // Guards against both an end signal and a skip firing, so the save and scene load happen
        // once.
        if (_isOccupied) 
        {
            return;
        }

        _isOccupied = true;

        CinematicAudio.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        SaveManager.SaveHasSeenIntroData(true);

        // The scene names are inspector strings and must match scenes included in the build for
        // LoadScene to find them.
        if (_informationHolder.HasRunData)
        {
            SceneManager.LoadScene(_tutorialOWSceneToLoad);
        }
        else
        {
            SceneManager.LoadScene(_mainMenuSceneName);
        }
    
    }

    public void OnSkipPressed()
    {
        OnCinematicEnd();
    }
    #endregion
}
