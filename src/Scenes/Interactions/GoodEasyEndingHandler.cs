/*
 * Runs a dialogue-driven ending scene that plays a different conversation on each of up to five
 * visits. The saved ending state picks the conversation. Each visit saves the next state before
 * starting its Yarn node, and once the state reaches OnOverworld, later loads go straight to the
 * main menu. Only the first visit does end-of-run work: unlocks, combat post-processing, deleting
 * the run save, and saving game and tutorial progress. The registered Yarn commands show a deadly
 * damage pop-up with sound, and return to the main menu after a short delay.
 */
using FMODUnity;
using System;
using System.Collections;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using Yarn.Unity;

public class GoodEasyEndingHandler : MonoBehaviour, IDialogueManagerData
{
    #region Inspector Parameters
    //DATA
    [Header("DATA")]
    [SerializeField] private string _mainMenuSceneName;
    [SerializeField] private GameInformationHolder _informationData;
    [SerializeField] private GoodEndingDialogueHandler _dialogue;
    [SerializeField] private AudioControllerSO _audioController;
    [SerializeField] private AmbienceType _sceneAmbience = AmbienceType.Secret;

    //DAMAGE DATA
    [Header("DAMAGE DATA")]
    [SerializeField][EventRef] private string _deadlyDmgEvent = "";
    [SerializeField] private SimpleDamagePopUpHandler3D _popUp;
    [SerializeField] private Transform _damagePosition;

    //DIALOGUE DATA
    [Header("DIALOGUE DATA")]
    [SerializeField] private YarnProgram _dialogData;
    [SerializeField] private string _firstStartNode = "";
    [SerializeField] private string _secondStartNode = "";
    [SerializeField] private string _thirdStartNode = "";
    [SerializeField] private string _forthStartNode = "";
    [SerializeField] private string _fifthStartNode = "";
    #endregion
    #region IDialogueManagerData Implementation
    public void InitializeDialogueFunctions(DialogueRunner dialogueRunner)
    {
        // Maps the two Yarn command names to handlers so dialogue scripts can call back into this
        // scene. A missing runner registers nothing.
        if (dialogueRunner == null)
        {
            return;
        }

        dialogueRunner.AddCommandHandler(DataUtils.LoadNextProperSceneCommand, LoadNextProperScene);
        dialogueRunner.AddCommandHandler(DataUtils.PopUpDamgeCommand, DealPopUpDamage);
    }
    #endregion
    #region Unity Methods
    private void Start() 
    {
        _audioController.TrySetAmbienceState(_sceneAmbience);
        _dialogue.DataInitialization(this);

        // For example, a save holding ThirdTalk plays the third node and saves ForthTalk, so the
        // next visit plays the fourth.
        switch (SaveManager.LoadGoodEasyEndingState())
        {
            case GoodEasyEndingState.NoState:
                ProcessFirstTimeDialog();
                break;
            case GoodEasyEndingState.SecondTalk:
                ProcessSecondTimeDialog();
                break;
            case GoodEasyEndingState.ThirdTalk:
                ProcessThirdTimeDialog();
                break;
            case GoodEasyEndingState.ForthTalk:
                ProcessForthTimeDialog();
                break;
            case GoodEasyEndingState.FifthTalk:
                ProcessFifthTimeDialog();
                break;
            case GoodEasyEndingState.OnOverworld:
            // Unknown states are treated like OnOverworld. The main menu load also stops this
            // scene's ambience.
            default:
                LoadMainMenu();
                break;
        }
    }
    #endregion
    #region Overworld Methods
    private void ProcessFirstTimeDialog() 
    {
        // Without run data the first visit has nothing to process, so it falls back to the menu
        // and the saved state stays NoState.
        if (!_informationData.HasGameData || !_informationData.HasRunData)
        {
            LoadMainMenu();
            return;
        }

        OverworldCombatSharedDataSO sharedData = _informationData.CombatData;
        if (sharedData == null || sharedData.Equals(null))
        {
            LoadMainMenu();
            return;
        }

        _informationData.UnlockableManager.TryUnlockHardMode();
        _informationData.UnlockableManager.TryUnlockContentFromID(UnlockableID.Ending_CorpseSave);

        // Working with general data
        _informationData.PostCombatProcess();

        DeleteRunProgress();
        SaveGameProgress();
        TrySaveTutorialProgress();

        // The next state is saved before the conversation starts, so leaving mid-conversation
        // still moves on to the second talk next time.
        SaveManager.SaveGoodEasyEndingState(GoodEasyEndingState.SecondTalk);
        _dialogue.StartConversation(_dialogData, _firstStartNode);
    }
    private void ProcessSecondTimeDialog() 
    {
        SaveManager.SaveGoodEasyEndingState(GoodEasyEndingState.ThirdTalk);
        _dialogue.StartConversation(_dialogData, _secondStartNode);
    }
    private void ProcessThirdTimeDialog()
    {
        SaveManager.SaveGoodEasyEndingState(GoodEasyEndingState.ForthTalk);
        _dialogue.StartConversation(_dialogData, _thirdStartNode);
    }
    private void ProcessForthTimeDialog()
    {
        SaveManager.SaveGoodEasyEndingState(GoodEasyEndingState.FifthTalk);
        _dialogue.StartConversation(_dialogData, _forthStartNode);
    }
    private void ProcessFifthTimeDialog()
    {
        SaveManager.SaveGoodEasyEndingState(GoodEasyEndingState.OnOverworld);
        _dialogue.StartConversation(_dialogData, _fifthStartNode);
    }
    private void LoadMainMenu() 
    {
        _audioController.TryStopAmbience();
        SceneManager.LoadScene(_mainMenuSceneName);
    }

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
    #region Yarn Functions
    /// <summary>
    /// Yarn command handler. Its arguments are ignored, and the scene change runs through a
    /// coroutine on this object.
    /// </summary>
    public void LoadNextProperScene(string[] info) 
    {
        StartCoroutine(ProcessEndOfDialogue());
    }
    public void DealPopUpDamage(string[] info) 
    {
        // The first argument becomes the pop-up text. Extra arguments are ignored, and a call with
        // none does nothing.
        if (info.Length < 1)
        {
            return;
        }

        string dataText = info[0];

        _popUp.StartDamageShowcase(_damagePosition.position, dataText, DamageType.Deadly);

        // The sound is placed in 3D at the same point as the pop-up, so it is heard where the
        // number appears.
        FMOD.Studio.EventInstance damageSound = RuntimeManager.CreateInstance(_deadlyDmgEvent);
        damageSound.set3DAttributes(RuntimeUtils.To3DAttributes(_damagePosition.position));
        damageSound.start();
    }

    private IEnumerator ProcessEndOfDialogue() 
    {
        // WaitForSeconds uses scaled time, so with a time scale of zero this would never reach the
        // menu load.
        yield return new WaitForSeconds(1.0f);

        LoadMainMenu();
    }
    #endregion
}
