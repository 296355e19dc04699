/*
 * Runs the good-ending conversation through Yarn. Awake registers six commands on the dialogue
 * runner that set, focus or sound the left or right speaker, then clears the panel.
 * StartConversation resets the panel, loads a program and starts at the given node. The line,
 * option and dialogue callbacks toggle the text and the continue button, and they play FMOD
 * one-shot sounds where set. As variable storage the class keeps nothing, and the focus flags
 * decide the text colour.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Yarn.Unity;
using Tools;

public class GoodEndingDialogueHandler : VariableStorageBehaviour
{
    [Header("Yarn Components")]
    [SerializeField] private DialogueRunner _dialogueRunner;
    [SerializeField] private DialogueUI _dialogueUI;

    [Header("Dialogue Holders")]
    [SerializeField] private DialogueHolderUILayout _dialoguePanel;
    [SerializeField] private TMP_Text _dialogueText;

    [SerializeField] private Color _defaultTextColor = Color.white;

    [Header("Audio Events")]
    [SerializeField, EventRef] private string _continueDialogEvent = "";
    [SerializeField, EventRef] private string _acceptOptionEvent = "";
    [SerializeField, EventRef] private string _endDialogEvent = "";
    private bool _focusingLeft;
    private bool _focusingRight;

    /// <summary>
    /// Registering these in Awake means the command names are known before any StartConversation
    /// call runs a script that uses them.
    /// </summary>
    private void Awake()
    {
        // Adding all commands.
        _dialogueRunner.AddCommandHandler(
            "LeftSet",
            SetLeftSpeaker);

        _dialogueRunner.AddCommandHandler(
            "RightSet",
            SetRightSpeaker);

        _dialogueRunner.AddCommandHandler(
            "LeftFocus",
            FocusLeftSpeaker);

        _dialogueRunner.AddCommandHandler(
            "RightFocus",
            FocusRightSpeaker);

        _dialogueRunner.AddCommandHandler(
            "LeftSound",
            SoundLeftSpeaker);

        _dialogueRunner.AddCommandHandler(
            "RightSound",
            SoundRightSpeaker);

        // Starts with the panel hidden and both speakers disabled.
        ResetDialogue();
    }

    public void DataInitialization(IDialogueManagerData manager)
    {
        // Lets the given manager register its own functions on this runner.
        manager.InitializeDialogueFunctions(_dialogueRunner);
    }

    // Adding variable metods.
    public override void SetValue(string variableName, Yarn.Value value) { }

    public override Yarn.Value GetValue(string variableName)
    {
        // Every variable reads back as Yarn's null value, whatever its name.
        return Yarn.Value.NULL;
    }

    public override void ResetToDefaults() { }

    public void SetLeftSpeaker(string[] info)
    {
        // The first command argument plus a fixed suffix forms the key used to look up and compare
        // speaker data. A second argument is the costume; with only one argument the costume is
        // empty.
        string speaker = info[0] + PathUtils.speakerDataSuffix;
        string costume = info.Length > 1 ? info[1] : "";

        SpeakerUILayout targetSpeaker = _dialoguePanel.LeftSpeaker;


        // If the left layout already holds this speaker, only the costume changes. Otherwise
        // speaker data is loaded by key, applied with the costume, and the layout is shown.
        if (targetSpeaker != null && targetSpeaker.ContainsSpeaker(speaker))
        {
            targetSpeaker.SetSpeakerBundle(costume);
        }
        else
        {
            targetSpeaker.SetSpeakerInfo(LoadedAssetsHandler.GetSpeakerData(speaker), costume, false);
            targetSpeaker.Show();
        }

        // Recolours the text in case the focused side now has a different speaker.
        SetTextColor();
    }

    public void FocusLeftSpeaker(string[] info)
    {
        // At most one focus flag is true after a focus command. Both stay false until the first
        // one runs.
        _focusingLeft = true;
        _focusingRight = false;
        // The other side's pointer is hidden first, so only the focused speaker shows one.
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
        string speaker = info[0] + PathUtils.speakerDataSuffix;
        string costume = info.Length > 1 ? info[1] : "";

        SpeakerUILayout targetSpeaker = _dialoguePanel.RightSpeaker;

        // Same as the left side: an existing speaker only gets the new costume, a different one is
        // loaded and shown.
        if (targetSpeaker != null && targetSpeaker.ContainsSpeaker(speaker))
        {
            targetSpeaker.SetSpeakerBundle(costume);
        }
        else
        {
            targetSpeaker.SetSpeakerInfo(LoadedAssetsHandler.GetSpeakerData(speaker), costume, false);
            targetSpeaker.Show();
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

    private void ToggleDialoguePanelLayout(string[] info)
    {
        _dialoguePanel?.Show();
    }

    private void SetTextColor()
    {
        // The focused side's speaker colour is used only when that side has a speaker; every other
        // case falls back to the default text colour.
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

    private void ResetDialogue()
    {
        // ResetDialogue does not change the focus flags, so they carry over into the next
        // conversation.
        CloseAllHolders();

        // Generals
        _dialoguePanel.LeftSpeaker.Disable();
        _dialoguePanel.RightSpeaker.Disable();
    }

    private void CloseAllHolders()
    {
        _dialoguePanel?.Hide();
    }

    private void ProcessToNextLine(bool playSound)
    {
        if (playSound)
        {
            RuntimeManager.PlayOneShot(_continueDialogEvent);
        }
        // Tells the dialogue UI the line is done, which advances the conversation.
        _dialogueUI.MarkLineComplete();
    }

    /* Yarn functions */
    
    public void StartConversation(YarnProgram script, string startNode)
    {
        // The panel is reset first, then shown again before StartDialogue runs, so it is visible
        // when the first line arrives.
        ResetDialogue();
        _dialogueRunner.Add(script);
        ToggleDialoguePanelLayout(null);
        _dialogueRunner.StartDialogue(startNode);
    }

    public void OnOptionsEnd()
    {
        RuntimeManager.PlayOneShot(_acceptOptionEvent);
    }

    public void OnContinueButtonPressed()
    {
        ProcessToNextLine(true);
    }

    public void OnDialogueStart()
    {
    }

    public void OnDialogueEnd()
    {
        RuntimeManager.PlayOneShot(_endDialogEvent);
    }

    /// <summary>
    /// The continue button stays off while a line is still being displayed.
    /// </summary>
    public void OnLineStart()
    {
        _dialoguePanel.TextActivation(true);
        _dialoguePanel.ContinueButtonActivation(false);
    }

    public void OnLineFinishDisplaying()
    {
        // The button is enabled only once the whole line has been shown.
        _dialoguePanel.ContinueButtonActivation(true);
    }

    public void OnLineUpdate(string text)
    {
        _dialoguePanel.SetText(text);
    }

    public void OnLineEnd()
    {
        _dialoguePanel.TextActivation(false);
        // Between lines both the text and the continue button are hidden.
        _dialoguePanel.ContinueButtonActivation(false);
    }

    public void NodeComplete(string nodeName) { }

    public void NodeStart(string nodeName)
    {
    }

    public void TryContinueDialogue()
    {
        // Works like the continue button, including its sound.
        ProcessToNextLine(true);
    }
}
