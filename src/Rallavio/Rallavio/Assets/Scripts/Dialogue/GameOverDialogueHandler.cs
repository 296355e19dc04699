/*
 * Runs the game-over conversation on the combat dialogue runner. ProcessGameOver is a coroutine:
 * it swaps in its own UI, shows the panel with an animation and sound, waits, starts the node,
 * then polls each frame until OnDialogueEnd clears DialogueActive, and finally hides the panel.
 * Variable storage stores nothing, so every read returns null. Scripts get a BoschRandomLine
 * function, driven by the boss type stored per game over, and a BoschSound command. Dialogue start
 * and end switch between two FMOD snapshot instances.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using Yarn.Unity;
using Yarn;

public class GameOverDialogueHandler : VariableStorageBehaviour
{
    [Header("Dialogue Data")]
    [SerializeField] private YarnProgram _gameOverProgram = null;
    [SerializeField] private string _gameOverStartNode = "";

    [Header("Dialogue Lines")]
    [SerializeField] private GameOverDialogues _gameOverLinesData = null;

    [Header("Time Stuff")]
    [SerializeField] private float _dropDownWaitTime = 0.3f;
    [SerializeField] private string _boschShowAnimName = "";
    [SerializeField] private string _boschHideAnimName = "";

    [Header("Yarn Components")]
    [SerializeField] private DialogueRunner _combatDialogueRunner = null;
    [SerializeField] private DialogueUI _gameOverDialogueUI = null;

    [Header("Dialogue Holders")]
    [SerializeField] private GameOverDialogueHolderUILayout _dialoguePanel = null;

    [Header("Bosch Animation Data")]
    [SerializeField] private Animation _boschButtonAnimation = null;

    [Header("Bosch Sounds")]
    [EventRef][SerializeField] private string _boschShow = "";
    [EventRef][SerializeField] private string _boschHide = "";

    [EventRef][SerializeField] private string _boschTalkSound = "";

    [Header("Dialog Events")]
    [EventRef][SerializeField] private string _continueDialogEvent = "";
    [EventRef][SerializeField] private string _acceptOptionEvent = "";
    [EventRef][SerializeField] private string _endDialogEvent = "";

    [Header("Snapshots Events")]
    [EventRef][SerializeField] private string _dialogueStartSnapshotEvent = "";
    [EventRef][SerializeField] private string _dialogueEndSnapshotEvent = "";

    /// <summary>
    /// Set once the dialogue starts and cleared by OnDialogueEnd; ProcessGameOver waits on it.
    /// </summary>
    private bool DialogueActive { get; set; } = false;
    /// <summary>
    /// Stored by ProcessGameOver so BoschRandomLine can choose a line for this boss.
    /// </summary>
    private BossType _bossType;

    /// <summary>
    /// Holds whichever snapshot is currently playing; each switch stops it with fade-out and
    /// replaces it.
    /// </summary>
    private FMOD.Studio.EventInstance DialogueSnapshotEvent { get; set; }

    private void Awake()
    {
        //----Assigning commands----
        _combatDialogueRunner.AddCommandHandler("BoschSound", PlaySound);

        //----Assigning functions----
        _combatDialogueRunner.AddFunction("BoschRandomLine", 0, delegate (Value[] parameters)
        {
            // The function takes zero arguments, and missing line data yields an empty string.
            return _gameOverLinesData != null && !_gameOverLinesData.Equals(null) ? _gameOverLinesData.GetGameOverDialogue(_bossType) : "";
        });

        //----Initializing Data----
        _gameOverLinesData.InitializeDataBase();
    }

    //-----------------VARIABLE STORAGE FUNCTIONS--------
    public override void SetValue(string variableName, Value value)
    {
    }

    public override Value GetValue(string variableName)
    {
        // Every variable reads as Yarn's null value, and SetValue discards writes.
        return Value.NULL;
    }

    public override void ResetToDefaults()
    {
    }

    //-----------------EXTERN COMMAND--------------------
    public void PlaySound(string[] info)
    {
        // Plays the configured talk sound through the panel; the command's arguments are ignored.
        _dialoguePanel.PlaySound(_boschTalkSound);
    }

    //---------------DIALOGUE LINE CONTROL---------------
    private void ProcessToNextLine(bool playSound)
    {
        if (playSound)
            RuntimeManager.PlayOneShot(_continueDialogEvent);
        _gameOverDialogueUI.MarkLineComplete();
    }

    //-----------------START CONVERSATION-------------------
    public IEnumerator ProcessGameOver(BossType bossType)
    {
        _bossType = bossType;

        _combatDialogueRunner.Add(_gameOverProgram);
        // Assigning dialogueUI sends this runner's lines to the game-over UI from here on; nothing
        // in this class restores the previous UI.
        _combatDialogueRunner.dialogueUI = _gameOverDialogueUI;

        _dialoguePanel.SetActivation(true);
        // CompleteOthers queues the show clip to start once the animations already playing have
        // finished.
        _boschButtonAnimation.PlayQueued(_boschShowAnimName, QueueMode.CompleteOthers);
        RuntimeManager.PlayOneShot(_boschShow);
        yield return new WaitForSeconds(_dropDownWaitTime);

        _combatDialogueRunner.StartDialogue(_gameOverStartNode);
        DialogueActive = true;

        // Yields one frame at a time until OnDialogueEnd clears the flag; the coroutine only
        // finishes if the runner's end event is wired to OnDialogueEnd.
        while (DialogueActive)
        {
            yield return null;
        }

        _boschButtonAnimation.PlayQueued(_boschHideAnimName, QueueMode.CompleteOthers);
        RuntimeManager.PlayOneShot(_boschHide);
        yield return new WaitForSeconds(0.3f);
        _dialoguePanel.SetActivation(false);
    }

    //------------------ASSIGN EXTERN EVENTS----------
    public void OnOptionsEnd()
    {
        // Accepting an option plays its own sound rather than the continue sound.
        RuntimeManager.PlayOneShot(_acceptOptionEvent);
    }

    public void OnContinueButtonPressed()
    {
        ProcessToNextLine(true);
    }

    public void OnDialogueStart()
    {
        SetStartDialogueSnapshot();
    }

    public void OnDialogueEnd()
    {
        SetEndDialogueSnapshot();
        RuntimeManager.PlayOneShot(_endDialogEvent);
        DialogueActive = false;
    }

    public void OnLineStart()
    {
        _dialoguePanel.TextActivation(true);
        _dialoguePanel.ContinueButtonActivation(false);
    }

    public void OnLineFinishDisplaying()
    {
        // There is no auto-advance mode here: every line waits for the continue button.
        _dialoguePanel.ContinueButtonActivation(true);
    }

    public void OnLineUpdate(string text)
    {
        _dialoguePanel.SetText(text);
    }

    public void OnLineEnd()
    {
        _dialoguePanel.TextActivation(false);
        _dialoguePanel.ContinueButtonActivation(false);
    }

    public void NodeComplete(string nodeName)
    {
    }

    public void NodeStart(string nodeName)
    {
    }

    public void TryContinueDialogue()
    {
        ProcessToNextLine(true);
    }

    //---------------------SETTING SNAPSHOTS-------------
    private void SetEndDialogueSnapshot()
    {
        // Stops the current snapshot with fade-out, then creates and starts a fresh instance of
        // the end snapshot, so a new instance is made at every switch.
        DialogueSnapshotEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        DialogueSnapshotEvent = RuntimeManager.CreateInstance(_dialogueEndSnapshotEvent);
        DialogueSnapshotEvent.start();
    }

    private void SetStartDialogueSnapshot()
    {
        // Same switch as the end snapshot, using the start snapshot event.
        DialogueSnapshotEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        DialogueSnapshotEvent = RuntimeManager.CreateInstance(_dialogueStartSnapshotEvent);
        DialogueSnapshotEvent.start();
    }
}
