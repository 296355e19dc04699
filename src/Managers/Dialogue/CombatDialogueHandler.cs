/*
 * Runs combat conversations through a Yarn DialogueRunner, registering commands that set, hide,
 * focus and sound the left and right speaker slots, tint the text to the focused speaker, switch
 * auto-advance and toggle an FMOD memory snapshot. Every start path resets panel, auto-advance and
 * snapshot state, adds the Yarn program once by name, shows the panel and starts the node. Line
 * callbacks switch text and continue-button visibility and either auto-advance or wait for the
 * continue button. OnDialogueStart and OnDialogueEnd post the dialogue notification and play
 * sounds; OnDialogueEnd also releases the waiting coroutine.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Yarn.Unity;
using System.Collections.Generic;
using FMODUnity;
using FMOD.Studio;
using System.Collections;

public class CombatDialogueHandler : VariableStorageBehaviour
{
    /// <summary>
    /// Created once in Awake and reused; MemorySnapshotActive records whether it has been started,
    /// so start and stop are not repeated.
    /// </summary>
    private FMOD.Studio.EventInstance DxMemorySnapInstance { get; set; }
    private bool MemorySnapshotActive { get; set; } = false;
    /// <summary>
    /// Set by StartUIActionConversation and cleared by OnDialogueEnd; the coroutine yields each
    /// frame while it stays true.
    /// </summary>
    private bool DialogueActive { get; set; } = false;

    [Header("Yarn Components")]
    [SerializeField] private DialogueRunner _combatDialogueRunner;
    [SerializeField] private DialogueUI _combatDialogueUI;

    [Header("Dialogue Holders")]
    [SerializeField] private DialogueHolderUILayout _dialoguePanel;
    [SerializeField] private TMP_Text _dialogueText;

    [SerializeField] private Color _defaultTextColor = Color.white;

    [Header("Audio Events")]
    [EventRef]
    [SerializeField] private string _continueOrOptionDialogEvent = "";
    [EventRef]
    [SerializeField] private string _startDialogEvent = "";
    [EventRef]
    [SerializeField] private string _endDialogEvent = "";

    [Header("Snapshots Events")]
    [EventRef]
    [SerializeField] private string _dialogueMemorySnapshot = "";

    public bool debugDialogue = false;
    public YarnProgram program;
    public string startNode;

    /// <summary>
    /// Programs are matched by name, so a second program sharing a name is never added.
    /// </summary>
    private List<string> _loadedScripts = new List<string>();
    /// <summary>
    /// When true, finished lines advance without the continue button; it is also cleared on every
    /// reset.
    /// </summary>
    private bool _continueOnLineFinish = false;

    private SpeakerData _mainSpeaker;

    /// <summary>
    /// At most one side is true: each focus command clears the other side, and hiding a side clears
    /// its own flag.
    /// </summary>
    private bool _focusingLeft, _focusingRight;

    private void Awake()
    {
        _combatDialogueRunner.AddCommandHandler("LeftSet", SetLeftSpeaker);
        _combatDialogueRunner.AddCommandHandler("RightSet", SetRightSpeaker);

        _combatDialogueRunner.AddCommandHandler("LeftHide", HideLeftSpeaker);
        _combatDialogueRunner.AddCommandHandler("RightHide", HideRightSpeaker);

        _combatDialogueRunner.AddCommandHandler("LeftFocus", FocusLeftSpeaker);
        _combatDialogueRunner.AddCommandHandler("RightFocus", FocusRightSpeaker);

        _combatDialogueRunner.AddCommandHandler("LeftSound", SoundLeftSpeaker);
        _combatDialogueRunner.AddCommandHandler("RightSound", SoundRightSpeaker);

        _combatDialogueRunner.AddCommandHandler("MainSet", SetMainSpeaker);

        _combatDialogueRunner.AddCommandHandler("non_stop_lines", ContinueOnLineFinish);
        _combatDialogueRunner.AddCommandHandler("stop_lines", StopOnLineFinish);

        _combatDialogueRunner.AddCommandHandler("toggle_memory", ToggleMemory);

        // MemorySnapshotActive is still false here, so the reset skips stopping the instance that
        // has not been created yet.
        ResetDialogue();

        DxMemorySnapInstance = RuntimeManager.CreateInstance(_dialogueMemorySnapshot);
        MemorySnapshotActive = false;
    }

    public void DataInitialization()
    {
        if(debugDialogue)
            StartConversation(program, startNode);
    }

    public override void SetValue(string variableName, Yarn.Value value)
    {
        //Unused, but needed for the DialogueRunner
    }
    public override Yarn.Value GetValue(string variableName)
    {
        //Unused, but needed for the DialogueRunner
        return Yarn.Value.NULL;
    }
    public override void ResetToDefaults()
    {
        //Unused, but needed for the DialogueRunner
    }
    /// <summary>
    /// info[0] is the speaker name, given the suffix to form the speaker-data key, and the optional
    /// info[1] is the bundle, empty when absent. If the slot already holds this speaker, only the
    /// bundle changes; otherwise the data is loaded and the slot shown.
    /// </summary>
    public void SetLeftSpeaker(string[] info)
    {
        string speakerReference = info[0] + PathUtils.speakerDataSuffix;
        string speakerBundle = (info.Length > 1) ? info[1] : "";
        SpeakerUILayout currentSpeaker = _dialoguePanel.LeftSpeaker;
        if (!(currentSpeaker != null && currentSpeaker.ContainsSpeaker(speakerReference)))
        {
            currentSpeaker.SetSpeakerInfo(LoadedAssetsHandler.GetSpeakerData(speakerReference), speakerBundle);
            currentSpeaker.Show();
        }
        else
            currentSpeaker.SetSpeakerBundle(speakerBundle);
        SetTextColor();
    }
    public void HideLeftSpeaker(string[] info)
    {
        _dialoguePanel.LeftSpeaker.Disable();
        _focusingLeft = false;
    }
    public void FocusLeftSpeaker(string[] info)
    {
        _focusingLeft = true;
        _focusingRight = false;
        _dialoguePanel.RightSpeaker?.HidePointer();
        _dialoguePanel.LeftSpeaker.ShowPointer();

        SetTextColor();
    }
    public void SoundLeftSpeaker(string[] info)
    {
        _dialoguePanel.LeftSpeaker.PlaySpeakerSound();
    }
    public void SetRightSpeaker(string[] info)
    {
        string speakerReference = info[0] + PathUtils.speakerDataSuffix;
        string speakerBundle = (info.Length > 1) ? info[1] : "";
        SpeakerUILayout currentSpeaker = _dialoguePanel.RightSpeaker;
        if (!(currentSpeaker != null && currentSpeaker.ContainsSpeaker(speakerReference)))
        {
            currentSpeaker.SetSpeakerInfo(LoadedAssetsHandler.GetSpeakerData(speakerReference), speakerBundle);
            currentSpeaker.Show();
        }
        else
            currentSpeaker.SetSpeakerBundle(speakerBundle);
        SetTextColor();
    }
    public void HideRightSpeaker(string[] info)
    {
        _dialoguePanel.RightSpeaker.Disable();
        _focusingRight = false;
    }
    public void FocusRightSpeaker(string[] info)
    {
        _focusingRight = true;
        _focusingLeft = false;
        _dialoguePanel.LeftSpeaker?.HidePointer();
        _dialoguePanel.RightSpeaker.ShowPointer();

        SetTextColor();
    }
    public void SoundRightSpeaker(string[] info)
    {
        _dialoguePanel.RightSpeaker.PlaySpeakerSound();
    }
    /// <summary>
    /// Does nothing without a main speaker. A slot is chosen by a case-sensitive Contains, so
    /// "TopLeft" picks the left slot and "left" the right one; the slot is matched by the speaker
    /// asset's name, with no suffix added.
    /// </summary>
    public void SetMainSpeaker(string[] info)
    {
        if(_mainSpeaker == null || _mainSpeaker.Equals(null))
            return;

        string currentSpeakerPosition = info[0];
        string speakerBundle = (info.Length > 1) ? info[1] : "";

        SpeakerUILayout currentSpeaker = (currentSpeakerPosition.Contains("Left"))
            ? _dialoguePanel.LeftSpeaker
            : _dialoguePanel.RightSpeaker;

        if (!(currentSpeaker != null && currentSpeaker.ContainsSpeaker(_mainSpeaker.name)))
        {
            currentSpeaker.SetSpeakerInfo(_mainSpeaker, speakerBundle);
            currentSpeaker.Show();
        }
        else
            currentSpeaker.SetSpeakerBundle(speakerBundle);
        SetTextColor();
    }
    /// <summary>
    /// An argument of "On" or "Off" forces the state, and anything else, including no argument,
    /// flips it; the snapshot is started or faded out only when the state actually changes, so a
    /// repeated "On" does nothing.
    /// </summary>
    public void ToggleMemory(string[] info)
    {
        bool? active;
        string activationReference = info == null || info.Length == 0 ? "" : info[0];
        if (activationReference == "On")
            active = true;
        else if (activationReference == "Off")
            active = false;
        else
            active = !MemorySnapshotActive;

        if(active != MemorySnapshotActive)
        {
            if (active == true)
                DxMemorySnapInstance.start();
            else
                DxMemorySnapInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            MemorySnapshotActive = active.Value;
        }
    }

    private void ToggleDialoguePanelLayout(string[] info)
    {
        _dialoguePanel?.Show();
    }

    private void ContinueOnLineFinish(string[] info)
    {
        _continueOnLineFinish = true;
    }
    private void StopOnLineFinish(string[] info)
    {
        _continueOnLineFinish = false;
    }

    /// <summary>
    /// Text takes the focused slot's color only if that slot holds a speaker; otherwise it uses the
    /// default color.
    /// </summary>
    private void SetTextColor()
    {
        if(_focusingLeft && _dialoguePanel.LeftSpeaker.HasSpeaker)
        {
            _dialogueText.color = _dialoguePanel.LeftSpeaker.SpeakerColor;
        }
        else if (_focusingRight && _dialoguePanel.RightSpeaker.HasSpeaker)
        {
            _dialogueText.color = _dialoguePanel.RightSpeaker.SpeakerColor;
        }
        else //Fallback
            _dialogueText.color = _defaultTextColor;
    }

    /// <summary>
    /// Stops a running snapshot immediately, without fade, so a new conversation never inherits it.
    /// </summary>
    private void ResetDialogue()
    {
        CloseAllHolders();
        _continueOnLineFinish = false;
        _dialoguePanel.LeftSpeaker.Disable();
        _dialoguePanel.RightSpeaker.Disable();

        if(MemorySnapshotActive)
            DxMemorySnapInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        MemorySnapshotActive = false;
    }

    private void TryAddDialogue(YarnProgram script)
    {
        if (!ContainsScript(script))
        {
            _combatDialogueRunner.Add(script);
            _loadedScripts.Add(script.name);
        }
    }
    private bool ContainsScript(YarnProgram script)
    {
        return _loadedScripts.Contains(script.name);
    }

    private void CloseAllHolders()
    {
        _dialoguePanel?.Hide();
    }

    /// <summary>
    /// Marking the line complete lets the runner move on; the continue sound plays only on manual
    /// advances.
    /// </summary>
    private void ProcessToNextLine(bool playSound)
    {
        if (playSound)
            FMODUnity.RuntimeManager.PlayOneShot(_continueOrOptionDialogEvent);
        _combatDialogueUI.MarkLineComplete();
    }

    /// <summary>
    /// Does nothing when no dialogue data matches the reference.
    /// </summary>
    public void TryStartConversation(string dialogueReference)
    {
        var dialogueData = LoadedAssetsHandler.GetDialogueData(dialogueReference);
        if(dialogueData == null || dialogueData.Equals(null))
            return;
        StartConversation(dialogueData.dialog, dialogueData.startNode);
    }

    /// <summary>
    /// Starts like StartConversation, then yields every frame until OnDialogueEnd, so a caller can
    /// wait for the dialogue to finish.
    /// </summary>
    public IEnumerator StartUIActionConversation(YarnProgram script, string startNode)
    {
        ResetDialogue();
        TryAddDialogue(script);
        ToggleDialoguePanelLayout(null);
        _combatDialogueRunner.StartDialogue(startNode);

        DialogueActive = true;
        while (DialogueActive)
            yield return null;
    }

    public void StartConversation(YarnProgram script, string startNode)
    {
        ResetDialogue();
        TryAddDialogue(script);
        ToggleDialoguePanelLayout(null);
        _combatDialogueRunner.StartDialogue(startNode);
    }

    public void OnOptionsEnd()
    {
        FMODUnity.RuntimeManager.PlayOneShot(_continueOrOptionDialogEvent);
    }
    public void OnContinueButtonPressed()
    {
        ProcessToNextLine(true);
    }
    public void OnDialogueStart()
    {
        // Listeners receive true here and false from OnDialogueEnd; the post is skipped when no
        // notification center exists.
        NtfUtils.notifications?.PostNotification(Utils.dialogueTriggerNtf, null, new BooleanReference(true));
        FMODUnity.RuntimeManager.PlayOneShot(_startDialogEvent);
    }
    public void OnDialogueEnd()
    {
        NtfUtils.notifications?.PostNotification(Utils.dialogueTriggerNtf, null, new BooleanReference(false));
        FMODUnity.RuntimeManager.PlayOneShot(_endDialogEvent);
        DialogueActive = false;
    }
    public void OnLineStart()
    {
        _dialoguePanel.TextActivation(true);
        _dialoguePanel.ContinueButtonActivation(false);
    }
    public void OnLineFinishDisplaying()
    {
        // In auto-advance mode the next line starts silently and the continue button never
        // appears.
        if (_continueOnLineFinish)
        {
            ProcessToNextLine(false);
            return;
        }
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

    public void NodeComplete(string nodeName) { }
    public void NodeStart(string nodeName) { }
    public void TryContinueDialogue()
    {
        ProcessToNextLine(true);
    }
}
