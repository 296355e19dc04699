/*
 * Plays the credits scene's FMOD audio from the moment the scene loads. When the cinematic
 * finishes or the player skips, it fades that audio out and returns to the main menu.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsHandler : MonoBehaviour
{
    #region Inspector Parameters
    [Header("DATA")]
    [SerializeField] private string _mainMenuSceneName;

    [Header("CINEMATIC")]
    [EventRef][SerializeField] private string _cinematicSound = "";
    #endregion
    #region Attributes
    private EventInstance CinematicAudio { get; set; }

    private bool _isOccupied = false;
    #endregion
    #region Unity Methods
    private void Awake() 
    {
        CinematicAudio = RuntimeManager.CreateInstance(_cinematicSound);

        CinematicAudio.start();
    }
    #endregion
    #region Cinematic
    public void OnCinematicStart() 
    {
       
    }
    public void OnCinematicEnd() 
    {
        // The flag lets only the first of an end signal or a skip go through, so the audio stop
        // and the scene load happen once.
        if (_isOccupied) 
        {
            return;
        }
        _isOccupied = true;
    
        CinematicAudio.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        SceneManager.LoadScene(_mainMenuSceneName);
    }

    public void OnSkipPressed()
    {
        OnCinematicEnd();
    }
    #endregion
}
