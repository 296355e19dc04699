/*
 * Simpler dialogue setup that shows one speaker's name and portrait for each Speaker command and
 * starts conversations on request. Scripts and start nodes arrive either by direct call or through
 * the AddDialogue and StartConversation notifications subscribed in DataInitialization. Speaker
 * data is cached by name, starting with the default speaker in Start, and unknown names are loaded
 * from Resources on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;
using Tools;

public class DialogueManager : MonoBehaviour
{
    [SerializeField]
    private SpeakerData _defaultSpeaker;
    [SerializeField]
    private DialogueRunner _dialogueRunner;

    [SerializeField]
    private Text _speakerNameText;
    [SerializeField]
    private Image _portraitImage;

    /// <summary>
    /// Keyed by SpeakerData.speakerName; Dictionary.Add throws on a repeated key.
    /// </summary>
    private Dictionary<string, SpeakerData> _speakers = new Dictionary<string, SpeakerData>();
    private List<string> _loadedScripts = new List<string>();

    public void DataInitialization()
    {
        NtfUtils.notifications.AddObserver(AddDialogue, "AddDialogue");
        NtfUtils.notifications.AddObserver(StartConversation, "StartConversation");
    }

    private void Awake()
    {
        _dialogueRunner.AddCommandHandler("Speaker", SetSpeakerInfo);
    }

    private void Start()
    {
        AddSpeaker(_defaultSpeaker);
    }

    //Speaker
    private void SetSpeakerInfo(string[] info)
    {
        // info[0] is the speaker name and info[1] the optional bundle; an unknown name with no
        // matching resource falls back to the default speaker.
        var speaker = info[0];
        string bundle = info.Length > 1 ? info[1] : "";
        var speakerInfo = GetSpeakerData(speaker);
        _speakerNameText.text = speakerInfo.speakerName;
        var speakerBundle = speakerInfo.GetBundle(bundle);
        _portraitImage.sprite = speakerBundle.portrait;
    }
    
    //Events
    
    public void OnDialogueStart()
    {
        NtfUtils.notifications.PostNotification("DialogueStart");
    }

    public void OnDialogueEnd()
    {
        NtfUtils.notifications.PostNotification("DialogueEnd");
    }

    void AddDialogue(object sender, object args)
    {
        var script = args as YarnProgram;
        AddDialogue(script);
    }

    void StartConversation(object sender, object args)
    {
        // The notification payload is expected to be a StringReference holding the start node.
        var startNode = (args as StringReference).value;
        StartConversation(startNode);
    }

    private void AddSpeaker(SpeakerData speaker)
    {
        _speakers.Add(speaker.speakerName, speaker);
    }

    private SpeakerData GetSpeakerData(string speaker)
    {
        var speakerInfo = _defaultSpeaker;
        if (_speakers.TryGetValue(speaker, out var localSpeakerInfo))
        {
            speakerInfo = localSpeakerInfo;
        }
        else //not loaded but maybe exists
        {
            // The path is built from the name, e.g. X loads Dialogue/Speakers/X_SpeakerData from
            // Resources; the loaded asset is cached under its own speakerName.
            var newSpeaker = Resources.Load("Dialogue/Speakers/" + speaker +"_SpeakerData") as SpeakerData;
            if (newSpeaker != null)
            {
                AddSpeaker(newSpeaker);
                speakerInfo = newSpeaker;
            }
        }
        return speakerInfo;
    }

    public void AddDialogue(YarnProgram script)
    {
        // Keyed by program name, so adding the same program again is ignored.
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
    
    public void StartConversation(string startNode)
    {
        Debug.Log(startNode);
        _dialogueRunner.StartDialogue(startNode);
    }
}
