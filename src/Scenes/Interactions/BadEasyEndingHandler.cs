/*
 * Drives an ending cinematic scene. On load, it records the ending as seen and unlocks its
 * content. It then works out which non-main party members survived the fight and hands their
 * sprites to the shot-3 handler. After that it post-processes combat data, deletes the run save,
 * and saves game and tutorial progress. Cinematic callbacks start and stop the scene's FMOD audio
 * and finish by loading the main menu. A skip is refused while the Awake save work is flagged
 * busy.
 */
using FMOD.Studio;
using FMODUnity;
using System.Collections.Generic;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using Yarn.Unity;

public class BadEasyEndingHandler : MonoBehaviour
{
    #region Inspector Parameters
    //DATA
    [Header("DATA")]
    [SerializeField] private string _mainMenuSceneName;
    [SerializeField] private GameInformationHolder _informationData;
    [SerializeField] private BadEasyEndingShot3Handler _shot3;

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
        // Without both game and run data there is nothing to save or show, so the cinematic plays
        // with no party sprites and nothing is persisted.
        if (!_informationData.HasGameData || !_informationData.HasRunData)
        {
            return;
        }

        OverworldCombatSharedDataSO sharedData = _informationData.CombatData;
        // The Equals(null) check also catches a destroyed Unity object, which compares equal to
        // null under UnityEngine.Object's overridden equality.
        if (sharedData == null || sharedData.Equals(null))
        {
            return;
        }

        // Save everything as if normal
        SaveManager.SaveBadEasyEndingExperience(true);

        _isOccupied = true;
        
        _informationData.UnlockableManager.TryUnlockContentFromID(UnlockableID.Ending_CorpseKill);

        // Copy of the party list in which each dead character's slot is nulled, so indices still
        // line up with characterDataSlot. Negative slots are skipped.
        List<CharacterInGameData> survivingCharacters = new List<CharacterInGameData>(sharedData.CharactersData);
        foreach(DeadCharacterData deadData in sharedData.CombatResults.deadCharactersData)
        {
            if (deadData.characterDataSlot >= 0)
            {
                survivingCharacters[deadData.characterDataSlot] = null;
            }
        }

        // Main characters are left out. With a party of [main, A, dead B, C], the sprites passed
        // on are A and C, in party order.
        List<Sprite> partySprites = new List<Sprite>();
        for(int i = 0; i < survivingCharacters.Count; i++)
        {
            if (survivingCharacters[i] != null && !survivingCharacters[i].IsMainCharacter)
            {
                partySprites.Add(survivingCharacters[i].Character.characterSprite);
            }
        }

        _shot3.PartyMembers = partySprites.ToArray();
        
        // Working with general data
        _informationData.PostCombatProcess();

        DeleteRunProgress();
        SaveGameProgress();
        TrySaveTutorialProgress();
        
        _isOccupied = false;
    }
    #endregion
    #region Cinematic
    public void OnCinematicStart() 
    {
        // The audio instance is created here, so OnCinematicEnd depends on this having run first.
        CinematicAudio = RuntimeManager.CreateInstance(_cinematicSound);

        CinematicAudio.start();
    }
    public void OnCinematicEnd() 
    {
        CinematicAudio.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        SceneManager.LoadScene(_mainMenuSceneName);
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
    /// <summary>
    /// Tutorial data is written only when the extra tutorial set is not in use and main tutorial
    /// data is present.
    /// </summary>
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
