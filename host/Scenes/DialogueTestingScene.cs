// "DialogueTesting": the developer scene where DialogueTesting runs its test dialogue through DialogueManager
// (speaker name and portrait, lines, options) and toggles the Yarn bool variables kept in an InMemoryVariableStorage.
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;

public static class DialogueTestingScene
{
    [Scene("DialogueTesting")]
    static void Build()
    {
        var canvas = new GameObject("Canvas").transform;
        // The same storage is handed to the runner and later to DialogueTesting as _storage. The
        // bool buttons therefore change the variables that the running dialogue reads.
        var storage = DialogueParts.Add<InMemoryVariableStorage>("VariableStorage", canvas);
        var runner = DialogueParts.Runner(canvas, storage);

        var manager = SceneKit.Make<DialogueManager>("DialogueManager", canvas);
        SceneKit.Set(manager, "_defaultSpeaker", Resources.Load<SpeakerData>("Dialogue/Speakers/Anton_SpeakerData"));
        // The runner already held in the manager's _dialogueRunner is destroyed together with its
        // GameObject. It is replaced by the runner made above, which carries the
        // NodeVisitedTracker and this storage.
        Object.DestroyImmediate(((Component)SceneKit.Get(manager, "_dialogueRunner")).gameObject);
        SceneKit.Set(manager, "_dialogueRunner", runner);

        var ui = DialogueParts.Add<DialogueUI>("DialogueUI", canvas);
        ui.dialogueContainer = new GameObject("Dialogue");
        ui.dialogueContainer.transform.SetParent(canvas, false);
        // The container starts hidden.
        ui.dialogueContainer.SetActive(false);
        var line = DialogueParts.Add<Text>("Line", ui.dialogueContainer.transform);
        // On each onLineUpdate, the text it passes is copied into the Line label.
        ui.onLineUpdate.AddListener(text => line.text = text);
        SceneKit.Button("Continue", ui.dialogueContainer.transform, ui.MarkLineComplete);
        // Two option buttons are made, hidden, and registered in the UI's optionButtons list in
        // order.
        for (int i = 0; i < 2; i++)
        {
            var option = SceneKit.Button("Option " + (i + 1), ui.dialogueContainer.transform);
            option.gameObject.SetActive(false);
            ui.optionButtons.Add(option);
        }
        runner.dialogueUI = ui;

        var testing = SceneKit.Make<DialogueTesting>("DialogueTesting", canvas);
        SceneKit.Set(testing, "_script", Resources.Load<YarnProgram>("Dialogues/Yarn/DialogueTesting"));
        SceneKit.Set(testing, "_startNode", "Test_Start");
        // The two variable names pair by index with the two buttons below: button i calls
        // SetBoolVariable(i), and its label is labels[i].
        SceneKit.Set(testing, "_boolVariableNames", new[] { "$brave", "$tired" });
        SceneKit.Set(testing, "_dialogueManager", manager);
        SceneKit.Set(testing, "_storage", storage);
        SceneKit.Button("Test Conversation", canvas, testing.ConversationTest);
        var labels = new Text[2];
        for (int i = 0; i < labels.Length; i++)
        {
            // The index is copied per iteration so each button passes its own number rather than
            // the loop's final value of 2.
            int index = i;
            labels[i] = SceneKit.Button("Variable " + (i + 1), canvas, () => testing.SetBoolVariable(index)).GetComponentInChildren<Text>();
        }
        SceneKit.Set(testing, "_boolButtonTexts", labels);
        SceneKit.Button("Check Variables", canvas, testing.CheckVariables);
    }
}
