/*
 * Drives Yarn dialogue for a run. It acts as the runner's variable storage by forwarding reads and
 * writes to injected run data. It registers script commands that place, focus and voice the left
 * and right speakers, and it reacts to the runner's UI events to show text and the continue
 * button. Awake registers the commands and resets the panel. DataInitialization must then supply
 * the party and run data, because StartConversation reads the party to pick the main speaker.
 * Focus flags shared across the commands decide the text colour.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Tools;
using Yarn.Unity;

public class DialogueHandler : VariableStorageBehaviour
{
    [Header("Yarn Components")]
    [SerializeField] private DialogueRunner _dialogueRunner = null;
    [SerializeField] private DialogueUI _dialogueUI = null;

    [Header("Dialogue Holders")]
    [SerializeField] private DialogueHolderUILayout _dialoguePanel = null;
    [SerializeField] private TMP_Text _dialogueText = null;
    [SerializeField] private Color _defaultTextColor = Color.white;

    [Header("Audio Events")]
    [EventRef][SerializeField] private string _continueOrOptionDialogEvent = "";
    [EventRef][SerializeField] private string _startDialogEvent = "";
    [EventRef][SerializeField] private string _endDialogEvent = "";

    [Header("Snapshots Events")]
    [EventRef][SerializeField] private string _dialogueMemorySnapshot = "";

    /// <summary>
    /// When set, DataInitialization immediately starts program at startNode, bypassing the
    /// TryStartConversation lookup.
    /// </summary>
    public bool debugDialogue = false;
    public YarnProgram program = null;
    public string startNode = "";

    /// <summary>
    /// Names of scripts already added to the runner; adding is keyed by YarnProgram.name, so two
    /// programs sharing a name are added only once.
    /// </summary>
    private List<string> _loadedScripts = new List<string>();

    private IPlayerPartyData _playerData = null;
    private IInGameRunData _dialogueData = null;
    
    /// <summary>
    /// Set by the non_stop_lines command. While true, each line advances on its own as soon as it
    /// finishes displaying, instead of waiting for the continue button. It is cleared by stop_lines
    /// and by every reset.
    /// </summary>
    private bool _continueOnLineFinish = false;

    /// <summary>
    /// Speaker data of the party's main character, refreshed at each conversation start; while it
    /// is null, the MainSet command does nothing.
    /// </summary>
    private SpeakerData _mainSpeaker = null;
    
    /// <summary>
    /// Which side was last focused; a focus command sets one flag and clears the other, and
    /// SetTextColor reads them to pick the text colour.
    /// </summary>
    private bool _focusingLeft = false;
    private bool _focusingRight = false;

    /// <summary>
    /// Checks both the C# reference and Equals(null), so a destroyed Unity object behind the
    /// interface also counts as missing.
    /// </summary>
    public bool HasDialogueData => _dialogueData != null && !_dialogueData.Equals(null);

    private FMOD.Studio.EventInstance DxMemorySnapInstance { get; set; }

    /// <summary>
    /// Tracks whether the memory snapshot instance is playing, so start and stop are only issued
    /// when the state really changes.
    /// </summary>
    private bool MemorySnapshotActive { get; set; } = false;

    //--------------------------------SETUP FUNCTIONS------------------------
    private void Awake()
    {
        // Command names are what Yarn scripts write, e.g. <<LeftSet X Bundle>>; each handler
        // receives the words after the command name as its string array.
        _dialogueRunner.AddCommandHandler("LeftSet", SetLeftSpeaker);
        _dialogueRunner.AddCommandHandler("RightSet", SetRightSpeaker);
        
        _dialogueRunner.AddCommandHandler("LeftFocus", FocusLeftSpeaker);
        _dialogueRunner.AddCommandHandler("RightFocus", FocusRightSpeaker);
        
        _dialogueRunner.AddCommandHandler("LeftSound", SoundLeftSpeaker);
        _dialogueRunner.AddCommandHandler("RightSound", SoundRightSpeaker);
        
        _dialogueRunner.AddCommandHandler("MainSet", SetMainSpeaker);
        
        _dialogueRunner.AddCommandHandler("non_stop_lines", ContinueOnLineFinish);
        _dialogueRunner.AddCommandHandler("stop_lines", StopOnLineFinish);
        
        _dialogueRunner.AddCommandHandler("toggle_memory", ToggleMemory);

        // Hides the panel and disables both speaker slots before any conversation begins.
        ResetDialogue();

        //--------Creating all snapshots------
        DxMemorySnapInstance = RuntimeManager.CreateInstance(_dialogueMemorySnapshot);

        //--------Initializing
        MemorySnapshotActive = false;
    }

    public void DataInitialization(IDialogueManagerData manager, IGameCheckData game, IRunDialogueData run, IPlayerPartyData playerData, IInGameRunData dialogueData)
    {
        _playerData = playerData;
        _dialogueData = dialogueData;

        // Each data source registers its own Yarn functions on the same runner; the manager source
        // is optional and is skipped when null.
        _dialogueData.InitializeDialogueFunctions(_dialogueRunner, run);
        game.InitializeDialogueFunctions(_dialogueRunner);
        manager?.InitializeDialogueFunctions(_dialogueRunner);
        
        if (debugDialogue)
        {
            // Debug path: program must be assigned in the inspector, since it goes straight to
            // StartConversation.
            StartConversation(program, startNode);
        }
    }

    //-----------------VARIABLE STORAGE FUNCTIONS--------
    public override void SetValue(string variableName, Yarn.Value value)
    {
        // Writes are dropped while no run data has been injected, and GetValue then falls back to
        // Yarn's null value.
        _dialogueData?.SetDialogueVariable(variableName, value);
    }

    public override Yarn.Value GetValue(string variableName)
    {
        if (HasDialogueData)
        {
            return _dialogueData.GetDialogueVariable(variableName);
        }
        return Yarn.Value.NULL;
    }

    public override void ResetToDefaults()
    {
        _dialogueData?.ResetVariablesToDefault();
    }


    //-----------------DIALOGUE COMMANDS------------------
    public void SetLeftSpeaker(string[] info)
    {
        // info[0] is the speaker's base name, and the suffix turns it into the asset name, e.g. X
        // becomes X + speakerDataSuffix. info[1], when given, selects the bundle; otherwise an
        // empty bundle name is passed.
        var speaker = info[0] + PathUtils.speakerDataSuffix;
        string bundle = info.Length > 1 ? info[1] : "";
        var speakerInfo = _dialoguePanel.LeftSpeaker;
        // A different speaker in the slot is replaced with freshly looked-up data and shown; the
        // same speaker only switches bundle and is not re-shown.
        if (speakerInfo == null || !speakerInfo.ContainsSpeaker(speaker))
        {
            speakerInfo.SetSpeakerInfo(LoadedAssetsHandler.GetSpeakerData(speaker), bundle, false);
            speakerInfo.Show();
        }
        else
        {
            speakerInfo.SetSpeakerBundle(bundle);
        }
        
        // The colour is recomputed after every change, because the focused side may now hold a
        // different speaker.
        SetTextColor();
    }
    
    public void FocusLeftSpeaker(string[] info)
    {
        // Clearing the other flag keeps SetTextColor from seeing both sides focused.
        _focusingLeft = true;
        _focusingRight = false;
        
        // Moves the pointer from the right slot to the left, so only the focused side shows one.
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
        // Mirrors SetLeftSpeaker for the right slot.
        var speaker = info[0] + PathUtils.speakerDataSuffix;
        string bundle = info.Length > 1 ? info[1] : "";
        var speakerInfo = _dialoguePanel.RightSpeaker;
        if (speakerInfo == null || !speakerInfo.ContainsSpeaker(speaker))
        {
            speakerInfo.SetSpeakerInfo(LoadedAssetsHandler.GetSpeakerData(speaker), bundle, false);
            speakerInfo.Show();
        }
        else
        {
            speakerInfo.SetSpeakerBundle(bundle);
        }
        
        SetTextColor();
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

    public void SetMainSpeaker(string[] info)
    {
        // Equals(null) also catches a destroyed Unity asset; with no main speaker, the command
        // returns before even updating the colour.
        if (_mainSpeaker == null || _mainSpeaker.Equals(null))
        {
            return;
        }

        var side = info[0];
        string bundle = info.Length > 1 ? info[1] : "";
        // The side is chosen by substring: any first word containing Left uses the left slot, and
        // anything else, including lower-case left, uses the right slot.
        var speakerInfo = side.Contains("Left") ? _dialoguePanel.LeftSpeaker : _dialoguePanel.RightSpeaker;
        // The slot is matched by the asset's name, because the main speaker is already loaded data
        // rather than a name taken from the script.
        if (speakerInfo == null || !speakerInfo.ContainsSpeaker(_mainSpeaker.name))
        {
            speakerInfo.SetSpeakerInfo(_mainSpeaker, bundle, false);
            speakerInfo.Show();
        }
        else
        {
            speakerInfo.SetSpeakerBundle(bundle);
        }
        
        SetTextColor();
    }
    
    public void ToggleMemory(string[] info)
    {
        // No argument, or any word other than On or Off, flips the current state; e.g. with the
        // snapshot inactive, <<toggle_memory>> starts it and a second one stops it.
        var state = info == null || info.Length == 0 ? "" : info[0];
        bool value;
        
        if (state == "On")
        {
            value = true;
        }
        else if (state == "Off")
        {
            value = false;
        }
        else
        {
            value = !MemorySnapshotActive;
        }
        
        // Repeated On or Off calls are no-ops, so the instance is not started twice or stopped
        // while idle.
        if (value != MemorySnapshotActive)
        {
            if (value) DxMemorySnapInstance.start();
            else DxMemorySnapInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            MemorySnapshotActive = value;
        }
    }
    
    private void ToggleDialoguePanelLayout(string[] info)
    {
        // The argument is unused; StartConversation passes null.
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

    private void SetTextColor()
    {
        // The focused side wins only if its slot holds a speaker; e.g. after LeftFocus with an
        // empty left slot, the text falls back to _defaultTextColor.
        if (_focusingLeft && _dialoguePanel.LeftSpeaker.HasSpeaker)
        {
            _dialogueText.color = _dialoguePanel.LeftSpeaker.SpeakerColor;
        }
        else if (_focusingRight && _dialoguePanel.RightSpeaker.HasSpeaker)
        {
            _dialogueText.color = _dialoguePanel.RightSpeaker.SpeakerColor;
        }
        else
        {
            _dialogueText.color = _defaultTextColor;
        }
    }

    private void FillMainSpeakerInformation()
    {
        // Scans every party slot. A slot flagged as main character always overwrites the result,
        // while other members only fill it while it is still empty. E.g. slots [companion A, main,
        // companion B] yield the main character, and with no main character the first occupied
        // slot is used; if several are flagged, the last one wins.
        _mainSpeaker = null;
        for (int i = 0; i < _playerData.MaxPartySlots; ++i)
        {
            var character = _playerData.GetCharacterFromPartySlot(i);
            if (character != null && !character.Equals(null))
            {
                if (character.IsMainCharacter)
                {
                    _mainSpeaker = LoadedAssetsHandler.GetSpeakerData(character.Character.speakerDataName);
                }
                else if(_mainSpeaker == null || _mainSpeaker.Equals(null))
                {
                    _mainSpeaker = LoadedAssetsHandler.GetSpeakerData(character.Character.speakerDataName);
                }
            }
        }
    }

    private void ResetDialogue()
    {
        // Runs in Awake and again at the start of every conversation.
        CloseAllHolders();

        _continueOnLineFinish = false;

        _dialoguePanel.LeftSpeaker.Disable();
        _dialoguePanel.RightSpeaker.Disable();
        
        // The stop is only issued while the snapshot is active, but the flag is cleared either
        // way.
        if (MemorySnapshotActive) DxMemorySnapInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);        
        MemorySnapshotActive = false;
    }

    private void TryAddDialogue(YarnProgram script)
    {
        // Keyed by program name, so starting the same script again does not add it to the runner
        // twice.
        if (!ContainsScript(script))
        {
            _dialogueRunner.Add(script);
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

    private void ProcessToNextLine(bool playSound)
    {
        // Automatic advances from non_stop_lines pass false, so only advances driven by the player
        // play the sound.
        if (playSound)
            RuntimeManager.PlayOneShot(_continueOrOptionDialogEvent);
        // Signals the Yarn DialogueUI that the player wants to move past the current line.
        _dialogueUI.MarkLineComplete();
    }

    public bool TryStartConversation(string dialogueReference)
    {
        // Looks up the dialogue asset by reference; a missing or destroyed asset returns false
        // before anything is reset or shown.
        DialogueSO _dialogReference = LoadedAssetsHandler.GetDialogueData(dialogueReference);
        if (_dialogReference == null || _dialogReference.Equals(null))
        {
            return false;
        }
        
        StartConversation(_dialogReference.dialog, _dialogReference.startNode);
        return true;
    }

    public void StartConversation(YarnProgram script, string startNode)
    {
        // Order matters. Resetting first clears the previous speakers and memory snapshot. The
        // script is then added so its nodes exist before StartDialogue, and the main speaker is
        // refreshed before the script can run MainSet.
        ResetDialogue();
        
        TryAddDialogue(script);

        FillMainSpeakerInformation();

        ToggleDialoguePanelLayout(null);
        
        _dialogueRunner.StartDialogue(startNode);
    }

    //------------------EVENT ASSIGNMENT----------
    public void OnOptionsEnd()
    {
        RuntimeManager.PlayOneShot(_continueOrOptionDialogEvent);
    }
    
    public void OnContinueButtonPressed()
    {
        ProcessToNextLine(true);
    }

    public void OnDialogueStart()
    {
        // Listeners on dialogueTriggerNtf receive true here and false in OnDialogueEnd.
        NtfUtils.notifications?.PostNotification(Utils.dialogueTriggerNtf, null, new BooleanReference(true));
        RuntimeManager.PlayOneShot(_startDialogEvent);
    }

    public void OnDialogueEnd()
    {
        NtfUtils.notifications?.PostNotification(Utils.dialogueTriggerNtf, null, new BooleanReference(false));
        RuntimeManager.PlayOneShot(_endDialogEvent);
        // At the end, a second notification without arguments follows the trigger notification.
        NtfUtils.notifications.PostNotification(Utils.endDialogNtf);
    }

    public void OnLineStart()
    {
        _dialoguePanel.TextActivation(true);
        _dialoguePanel.ContinueButtonActivation(false);
    }

    public void OnLineFinishDisplaying()
    {
        // With non_stop_lines active, the continue button is skipped and the line advances without
        // a sound.
        if (_continueOnLineFinish)
        {
            ProcessToNextLine(false);
        }
        else
        {
            _dialoguePanel.ContinueButtonActivation(true);
        }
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
        // Records each completed node in the run data; this is skipped when none is injected.
        _dialogueData?.AddVisitedNode(nodeName);
    }

    public void NodeStart(string nodeName)
    {
    }

    public void TryContinueDialogue()
    {
        // Same as pressing continue, sound included.
        ProcessToNextLine(true);
    }
}
