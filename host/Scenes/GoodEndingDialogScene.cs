// "GoodEndingDialog_Scene": the good easy ending's talks (GoodEasyEndingHandler) shown by its own Yarn dialogue
// (GoodEndingDialogueHandler with its DialogueRunner, DialogueUI and dialogue panel).
using UnityEngine;
using Yarn.Unity;

/// <summary>
/// Builds the good easy ending's dialogue scene. A DialogueRunner, a DialogueUI and a panel with a
/// right speaker are made, then handed to a GoodEndingDialogueHandler that also serves as the
/// runner's variable storage and listens to its node and line events. A GoodEasyEndingHandler then
/// receives that handler, a popup setup, the Yarn program and five start node names.
/// </summary>
public static class GoodEndingDialogScene
{
    [Scene("GoodEndingDialog_Scene")]
    static void Build()
    {
        var runner = SceneKit.Make<DialogueRunner>("DialogueRunner");
        // With automatic start off, the runner stays idle when the scene loads, so a node only
        // plays when something starts it; the ending handler is the part given the start node
        // names.
        runner.startAutomatically = false;
        var ui = SceneKit.Make<DialogueUI>("DialogueUI");
        var panel = SceneKit.Make<DialogueHolderUILayout>("DialoguePanel");
        SceneKit.Set(panel, "_rightSpeaker", SceneKit.Make<SpeakerUILayout>("rightSpeaker", panel.transform));

        var dialogue = new GameObject("GoodEndingDialogue").AddComponent<GoodEndingDialogueHandler>();
        SceneKit.Set(dialogue, "_dialogueRunner", runner);
        SceneKit.Set(dialogue, "_dialogueUI", ui);
        SceneKit.Set(dialogue, "_dialoguePanel", panel);
        // The handler's text is read back from the panel's own _text, so both refer to the same
        // text component.
        SceneKit.Set(dialogue, "_dialogueText", SceneKit.Get(panel, "_text"));
        SceneKit.Set(dialogue, "_continueDialogEvent", "event:/UI/Dialogue/Continue");
        SceneKit.Set(dialogue, "_acceptOptionEvent", "event:/UI/Dialogue/AcceptOption");
        SceneKit.Set(dialogue, "_endDialogEvent", "event:/UI/Dialogue/End");
        // Because the handler is the runner's variable storage, Yarn variables that the nodes read
        // and set go through it.
        runner.variableStorage = dialogue;
        runner.dialogueUI = ui;
        runner.onNodeStart.AddListener(dialogue.NodeStart);
        runner.onNodeComplete.AddListener(dialogue.NodeComplete);
        ui.onDialogueStart.AddListener(dialogue.OnDialogueStart);
        ui.onDialogueEnd.AddListener(dialogue.OnDialogueEnd);
        ui.onLineStart.AddListener(dialogue.OnLineStart);
        ui.onLineUpdate.AddListener(dialogue.OnLineUpdate);
        ui.onLineFinishDisplaying.AddListener(dialogue.OnLineFinishDisplaying);
        ui.onLineEnd.AddListener(dialogue.OnLineEnd);
        ui.onOptionsEnd.AddListener(dialogue.OnOptionsEnd);
        // The Continue button sits under the panel, so it is shown and hidden with the panel.
        SceneKit.Button("Continue", panel.transform, dialogue.OnContinueButtonPressed);

        var ending = SceneKit.Make<GoodEasyEndingHandler>("GoodEasyEnding");
        SceneKit.Set(ending, "_mainMenuSceneName", "MainMenu_Scene");
        SceneKit.Set(ending, "_dialogue", dialogue);
        SceneKit.Set(ending, "_deadlyDmgEvent", "event:/SFX/Combat/DeadlyDamage");
        // The popup is taken from the ending as already filled. It gets fresh damage text options,
        // and its template is deactivated so the template object itself is not shown.
        var popUp = SceneKit.Get(ending, "_popUp");
        SceneKit.Set(popUp, "_damageTextOptions", ScriptableObject.CreateInstance<DamageTextOptions>());
        ((Component)SceneKit.Get(popUp, "_textTemplate")).gameObject.SetActive(false);
        SceneKit.Set(ending, "_dialogData", Resources.Load<YarnProgram>("Cinematics/GoodEasyEnding_Yarn"));
        var nodes = new[] { "_firstStartNode", "_secondStartNode", "_thirdStartNode", "_forthStartNode", "_fifthStartNode" };
        // The array order must match the node numbering: i = 0 sets _firstStartNode to
        // GoodEnding_1, and i = 4 sets _fifthStartNode to GoodEnding_5.
        for (int i = 0; i < nodes.Length; i++) SceneKit.Set(ending, nodes[i], "GoodEnding_" + (i + 1));
    }
}
