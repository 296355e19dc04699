/*
 * Handles the hard-mode ending scene. On load, it grants the hard ending unlock plus party-based
 * and run-timer-based unlocks, post-processes the combat, and records the final zone and boss as
 * beaten. It also sets no-casualty flags, then deletes the run save and saves game and tutorial
 * progress. Cinematic callbacks start and stop the scene's FMOD audio and then load the credits
 * scene. A skip is ignored while the Awake save work is flagged busy.
 */
using FMOD.Studio;
using FMODUnity;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HardEndingHandler : MonoBehaviour
{
    #region Inspector Parameters
    //DATA
    [Header("DATA")]
    [SerializeField] private string _creditsSceneName;
    [SerializeField] private GameInformationHolder _informationData;

    //CINEMATIC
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
        // Missing game or run data skips all unlock and save work, but the cinematic still plays.
        if (!_informationData.HasGameData || !_informationData.HasRunData)
        {
            return;
        }

        OverworldCombatSharedDataSO sharedData = _informationData.CombatData;
        if (sharedData == null || sharedData.Equals(null))
        {
            return;
        }

        _isOccupied = true;

        // The run's current zone database supplies the zone name used in the per-zone keys below.
        RunDataSO runData = _informationData.Run;
        ZoneDataBaseSO zoneDB = runData.CurrentZoneDB;
        
        _informationData.UnlockableManager.TryUnlockContentFromID(UnlockableID.Ending_HardMode);
        _informationData.UnlockableManager.TryUnlockNoNowakHardEnding(sharedData.CharactersData);
        _informationData.UnlockableManager.TryUnlockSpeedrunUnlock(runData.Timer);
        
        // Working with general data
        _informationData.PostCombatProcess();

        // Per-zone flags are keyed by zone name plus a suffix: for a zone named Z, the key is Z
        // followed by hasCasualtiesVar. A false read sets Z followed by noCasualtiesVar in the
        // persistent game data.
        bool hasCasualties = runData.inGameData.GetBoolData(zoneDB.ZoneName + DataUtils.hasCasualtiesVar);
        _informationData.UnlockableManager.TryBeatZone(zoneDB.ZoneName, hasCasualties, _informationData.HardMode);
        if (!hasCasualties)
        {
            _informationData.Game.SetBoolData(zoneDB.ZoneName + DataUtils.noCasualtiesVar, true);
        }

        BossType bossType = sharedData.enemyBundle.BossType;
        // Each party member in the run data is credited against the boss type taken from the
        // fight's enemy bundle.
        foreach(CharacterInGameData participant in _informationData.Run.playerData.CharactersInParty)
        {
            _informationData.UnlockableManager.TryBeatBossWith(bossType, participant.Character.characterEntityID);
        }

        // The key without a zone prefix is read from run data. When it is false, the all-zones
        // no-casualty hard unlock is granted and a matching flag is set in the game data.
        if (!runData.inGameData.GetBoolData(DataUtils.hasCasualtiesVar))
        {
            _informationData.UnlockableManager.TryUnlockContentFromID(UnlockableID.AllZonesNoCasualtiesHard);
            
            _informationData.Game.SetBoolData(DataUtils.noCasualtiesVar, true);
        }

        // The run save is deleted only after the unlocks and flags above are applied to the held
        // data, which SaveGameProgress then writes.
        DeleteRunProgress();
        SaveGameProgress();
        TrySaveTutorialProgress();
        
        _isOccupied = false;
    }
    #endregion
    #region Cinematic
    public void OnCinematicStart() 
    {
        CinematicAudio = RuntimeManager.CreateInstance(_cinematicSound);

        CinematicAudio.start();
    }
    /// <summary>
    /// Depends on OnCinematicStart having created the audio instance. This ending continues to the
    /// credits instead of the main menu.
    /// </summary>
    public void OnCinematicEnd() 
    {
        CinematicAudio.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        SceneManager.LoadScene(_creditsSceneName);
    }

    public void OnSkipPressed()
    {
        if (_isOccupied) 
        {
            return;
        }

        OnCinematicEnd();
    }
    #endregion
    #region Overworld Methods
    private void DeleteRunProgress() 
    {
        SaveManager.DeleteRunSaveData();
    }
    private void SaveGameProgress()
    {
        SaveManager.FullSaveGameData(_informationData.Game);
    }
    private void TrySaveTutorialProgress() 
    {
        if (_informationData.UsesExtraTutorialData)
        {
            return;
        }

        if (_informationData.HasMainTutorialData)
        {
            SaveManager.FullSaveTutorialData(_informationData.MainTutorialData);
        }
    }
    #endregion
}
