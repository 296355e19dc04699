// The dialogue objects a scene holds (Yarn's DialogueRunner and DialogueUI with the game's dialogue handlers): the
// overworld scenes hold a DialogueHandler, the combat scene a CombatDialogueHandler and the GameOverDialogueHandler.
// Each runner shows its lines on a panel (text, "Continue" button, two speaker portraits, option buttons), its UI's
// and runner's events wired to the handler's methods as the scene's inspector wires them; a NodeVisitedTracker listens.
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Yarn.Unity;

public static class DialogueParts
{
    const int OptionButtons = 4;

    /// <summary>Adds the dialogue objects to the scene being built, under parent (the combat ones in "CombatScene").</summary>
    public static void Build(Transform parent)
    {
        if (SceneManager.GetActiveScene().name == "CombatScene") BuildCombat(parent);
        else BuildOverworld(parent);
    }

    /// <summary>The overworld's DialogueHandler (the scene's one, which OverworldManagerBG references) and its Yarn parts.</summary>
    public static DialogueHandler BuildOverworld(Transform parent)
    {
        var handler = Handler<DialogueHandler>(parent);
        var runner = Runner(handler.transform, handler);
        var ui = Panel(handler, runner, out var panel, out var text);
        SceneKit.Set(handler, "_dialogueRunner", runner);
        SceneKit.Set(handler, "_dialogueUI", ui);
        SceneKit.Set(handler, "_dialoguePanel", panel);
        SceneKit.Set(handler, "_dialogueText", text);
        Sounds(handler);
        return handler;
    }

    /// <summary>The combat scene's CombatDialogueHandler and GameOverDialogueHandler, sharing one runner (as CombatManager's fields expect).</summary>
    public static CombatDialogueHandler BuildCombat(Transform parent)
    {
        var handler = Handler<CombatDialogueHandler>(parent);
        var runner = Runner(handler.transform, handler);
        var ui = Panel(handler, runner, out var panel, out var text);
        SceneKit.Set(handler, "_combatDialogueRunner", runner);
        SceneKit.Set(handler, "_combatDialogueUI", ui);
        SceneKit.Set(handler, "_dialoguePanel", panel);
        SceneKit.Set(handler, "_dialogueText", text);
        handler.program = Resources.Load<YarnProgram>("Dialogues/Yarn/Combat");
        handler.startNode = "Combat_Start";
        Sounds(handler);

        var gameOver = Handler<GameOverDialogueHandler>(parent);
        var layout = Add<GameOverDialogueHolderUILayout>("GameOverPanel", gameOver.transform);
        SceneKit.Set(layout, "_boschHolder", Add<RectTransform>("Bosch", layout.transform));
        var line = Add<TextMeshProUGUI>("Text", layout.transform);
        SceneKit.Set(layout, "_text", line);
        SceneKit.Set(layout, "_continueImage", SceneKit.Button("Continue", layout.transform, gameOver.OnContinueButtonPressed).gameObject.AddComponent<Image>());
        layout.gameObject.SetActive(false);
        var gameOverUI = Add<DialogueUI>("GameOverDialogueUI", gameOver.transform);
        Connect(gameOver, gameOverUI);
        SceneKit.Set(gameOver, "_gameOverProgram", Resources.Load<YarnProgram>("Dialogues/Yarn/GameOver"));
        SceneKit.Set(gameOver, "_gameOverStartNode", "GameOver_Start");
        SceneKit.Set(gameOver, "_gameOverLinesData", Resources.Load<GameOverDialogues>("Dialogue/GameOverDialogues"));
        SceneKit.Set(gameOver, "_boschShowAnimName", "BoschShow");
        SceneKit.Set(gameOver, "_boschHideAnimName", "BoschHide");
        SceneKit.Set(gameOver, "_combatDialogueRunner", runner);
        SceneKit.Set(gameOver, "_gameOverDialogueUI", gameOverUI);
        SceneKit.Set(gameOver, "_dialoguePanel", layout);
        var bosch = Add<Animation>("BoschButton", layout.transform);
        SceneKit.Set(bosch, "m_Animations", new[] { new AnimationClip { name = "BoschShow", length = 0.3f }, new AnimationClip { name = "BoschHide", length = 0.3f } });
        SceneKit.Set(gameOver, "_boschButtonAnimation", bosch);
        foreach (var (field, path) in new[] { ("_boschShow", "Bosch/Show"), ("_boschHide", "Bosch/Hide"), ("_boschTalkSound", "Bosch/Talk"),
                     ("_continueDialogEvent", "Continue"), ("_acceptOptionEvent", "AcceptOption"), ("_endDialogEvent", "End") })
            SceneKit.Set(gameOver, field, "event:/UI/Dialogue/" + path);
        SceneKit.Set(gameOver, "_dialogueStartSnapshotEvent", "snapshot:/DialogueStart");
        SceneKit.Set(gameOver, "_dialogueEndSnapshotEvent", "snapshot:/DialogueEnd");
        return handler;
    }

    /// <summary>The scene's one handler of type T (made here, or the one a manager's fields already made), under parent, without generic children.</summary>
    static T Handler<T>(Transform parent) where T : Component
    {
        var handler = SceneKit.One<T>(typeof(T).Name);
        if (parent != null) handler.transform.SetParent(parent, false);
        for (int i = handler.transform.childCount - 1; i >= 0; i--) Object.DestroyImmediate(handler.transform.GetChild(i).gameObject);
        return handler;
    }

    /// <summary>A runner started by the game's code (not automatically), its variables kept by storage, with a NodeVisitedTracker.</summary>
    public static DialogueRunner Runner(Transform parent, VariableStorageBehaviour storage)
    {
        var runner = Add<DialogueRunner>("DialogueRunner", parent);
        runner.startAutomatically = false;
        runner.variableStorage = storage;
        var tracker = Add<NodeVisitedTracker>("NodeVisitedTracker", parent);
        SceneKit.Set(tracker, "dialogueRunner", runner);
        runner.onNodeStart.AddListener(tracker.NodeStart);
        runner.onNodeComplete.AddListener(tracker.NodeComplete);
        return runner;
    }

    /// <summary>The game's dialogue panel (text, continue, left and right speakers) and the DialogueUI showing lines on it, wired to handler.</summary>
    static DialogueUI Panel(dynamic handler, DialogueRunner runner, out DialogueHolderUILayout panel, out TMP_Text text)
    {
        Transform parent = handler.transform;
        panel = Add<DialogueHolderUILayout>("DialoguePanel", parent);
        var holder = new GameObject("Holder");
        holder.transform.SetParent(panel.transform, false);
        text = Add<TextMeshProUGUI>("Text", holder.transform);
        SceneKit.Set(panel, "_holder", holder);
        SceneKit.Set(panel, "_text", text);
        SceneKit.Set(panel, "_leftSpeaker", Speaker("LeftSpeaker", holder.transform));
        SceneKit.Set(panel, "_rightSpeaker", Speaker("RightSpeaker", holder.transform));
        SceneKit.Set(panel, "_continueImage", SceneKit.Button("Continue", holder.transform, () => handler.OnContinueButtonPressed()).gameObject.AddComponent<Image>());

        var ui = Add<DialogueUI>("DialogueUI", parent);
        ui.dialogueContainer = holder;
        ui.textSpeed = 0.01f;
        for (int i = 0; i < OptionButtons; i++)
        {
            var option = SceneKit.Button("Option " + (i + 1), holder.transform);
            option.gameObject.SetActive(false);
            ui.optionButtons.Add(option);
        }
        runner.dialogueUI = ui;
        runner.onNodeStart.AddListener(node => handler.NodeStart(node));
        runner.onNodeComplete.AddListener(node => handler.NodeComplete(node));
        Connect(handler, ui);
        return ui;
    }

    static void Connect(dynamic handler, DialogueUI ui)
    {
        ui.onDialogueStart.AddListener(() => handler.OnDialogueStart());
        ui.onDialogueEnd.AddListener(() => handler.OnDialogueEnd());
        ui.onLineStart.AddListener(() => handler.OnLineStart());
        ui.onLineUpdate.AddListener(line => handler.OnLineUpdate(line));
        ui.onLineFinishDisplaying.AddListener(() => handler.OnLineFinishDisplaying());
        ui.onLineEnd.AddListener(() => handler.OnLineEnd());
        ui.onOptionsEnd.AddListener(() => handler.OnOptionsEnd());
    }

    static SpeakerUILayout Speaker(string name, Transform parent)
    {
        var speaker = Add<SpeakerUILayout>(name, parent);
        SceneKit.Set(speaker, "_speakerSpriteTransform", Add<RectTransform>("Sprite", speaker.transform));
        SceneKit.Set(speaker, "_portrait", Add<Image>("Portrait", speaker.transform));
        var mark = new GameObject("SpeakMark");
        mark.transform.SetParent(speaker.transform, false);
        SceneKit.Set(speaker, "_speakMark", mark);
        return speaker;
    }

    static void Sounds(Component handler)
    {
        SceneKit.Set(handler, "_continueOrOptionDialogEvent", "event:/UI/Dialogue/Continue");
        SceneKit.Set(handler, "_startDialogEvent", "event:/UI/Dialogue/Start");
        SceneKit.Set(handler, "_endDialogEvent", "event:/UI/Dialogue/End");
        SceneKit.Set(handler, "_dialogueMemorySnapshot", "snapshot:/DialogueMemory");
    }

    /// <summary>A plain object holding T, its fields set by the caller.</summary>
    public static T Add<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return typeof(T) == typeof(RectTransform) ? (T)(Component)go.AddComponent<RectTransform>() : go.AddComponent<T>();
    }
}
