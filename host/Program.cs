// The program's start: plays Unity's part for the game's scripts. It builds the scenes the code asks for
// (Scenes), runs the frames of the UnityEngine stand-in from "MainMenu_Scene", reads the player's input as typed
// lines and prints what the active UI shows.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>Frames run after each command, so that fades and coroutines it starts can end.</summary>
    public const int FramesPerCommand = 240;

    /// <summary>Frames between two looks at the screen while a command's frames run (a tenth of a second or so).</summary>
    const int LookEvery = 8;

    const string Help = "commands: press <button> | click <object> | point <object> | set <slider> <value> | drag <object> <object> | wait <frames> | load <scene> | show | scene | sounds | quit";

    static GameObject s_pointed;

    static List<string> s_lastScreen = new List<string>();

    public static int Main(string[] args)
    {
        Console.WriteLine(Boot());
        Console.WriteLine(Help);
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            Console.WriteLine(Command(line));
        }
        return 0;
    }

    /// <summary>Starts the game as Unity does: the first scene, "MainMenu_Scene", then its first frames.</summary>
    public static string Boot()
    {
        EngineLoop.Reset();
        // A new program: the game's static state starts over too.
        LoadedAssetsHandler.ClearLoadedAssets();
        Tools.MiscUtils.gamestarted = false;
        Scenes.Install();
        s_lastScreen.Clear();
        s_appeared.Clear();
        SceneManager.LoadScene(Scenes.First);
        EngineLoop.Run(FramesPerCommand);
        return Screen(false);
    }

    /// <summary>Runs one typed command, then the frames that follow it; returns what changed on screen.</summary>
    public static string Command(string line)
    {
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string rest = words.Length > 1 ? words[1].Trim() : "";
        int frames = FramesPerCommand;
        int urls = Application.openedURLs.Count;
        switch (words[0])
        {
            case "press":
                var button = FindButton(rest);
                if (button == null) return $"No button \"{rest}\" on screen.";
                if (!button.IsInteractable()) return $"\"{rest}\" can't be pressed now.";
                Handle(() => { button.onClick.Invoke(); return true; });
                break;
            case "click":
                var clicked = Find(rest, typeof(IPointerClickHandler));
                if (clicked == null || !Handle(() => ExecuteEvents.Execute(clicked, Pointer(clicked), ExecuteEvents.pointerClickHandler)))
                    return $"Nothing \"{rest}\" to click on screen.";
                break;
            case "point":
                var pointed = Find(rest, typeof(IPointerEnterHandler));
                if (pointed == null) return $"Nothing \"{rest}\" to point at on screen.";
                if (s_pointed != null) Handle(() => ExecuteEvents.Execute(s_pointed, Pointer(s_pointed), ExecuteEvents.pointerExitHandler));
                Handle(() => ExecuteEvents.Execute(s_pointed = pointed, Pointer(pointed), ExecuteEvents.pointerEnterHandler));
                break;
            case "set":
                int cut = rest.LastIndexOf(' ');
                var slider = cut > 0 ? Find(rest[..cut])?.GetComponent<Slider>() : null;
                if (slider == null || !float.TryParse(rest[(cut + 1)..], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value))
                    return "set needs a slider on screen and a number.";
                Handle(() => { slider.value = value; return true; });
                break;
            case "drag":
                var names = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                var from = names.Length == 2 ? Find(names[0], typeof(IBeginDragHandler)) : null;
                var to = names.Length == 2 ? Find(names[1], typeof(IDropHandler)) : null;
                if (from == null || to == null) return "drag needs two objects on screen.";
                var data = Pointer(from);
                Handle(() => ExecuteEvents.Execute(from, data, ExecuteEvents.beginDragHandler));
                data.pointerEnter = to;
                Handle(() => ExecuteEvents.Execute(to, data, ExecuteEvents.dropHandler));
                Handle(() => ExecuteEvents.Execute(from, data, ExecuteEvents.endDragHandler));
                break;
            case "wait":
                if (!int.TryParse(rest, out frames) || frames < 0) return "wait needs a number of frames.";
                break;
            case "load":
                if (!Application.CanStreamedLevelBeLoaded(rest)) return $"No scene \"{rest}\".";
                Handle(() => { SceneManager.LoadScene(rest); return true; });
                break;
            case "show":
                return Screen(true);
            case "scene":
                return SceneManager.GetActiveScene().name;
            case "sounds":
                return Sounds();
            default:
                return $"Unknown command \"{words[0]}\". {Help}";
        }
        for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
        {
            string scene = SceneManager.GetActiveScene().name;
            Handle(() => { EngineLoop.Step(); return true; });
            if (i % LookEvery == 0 && scene == SceneManager.GetActiveScene().name) Look(); // a scene just loaded shows from its first frame on
        }
        // Unity would open the browser at an address the game opens: the host says which.
        return string.Concat(Application.openedURLs.Skip(urls).Select(url => $"[opened {url}]" + Environment.NewLine)) + Screen(false);
    }

    /// <summary>The FMOD stand-in's events that are playing, with their parameters, and the volumes of its buses.</summary>
    static string Sounds()
    {
        var lines = new List<string>();
        foreach (var sound in FMODUnity.RuntimeManager.CreatedInstances)
        {
            sound.getPlaybackState(out var state);
            sound.getPaused(out bool paused);
            if (state != FMOD.Studio.PLAYBACK_STATE.STOPPED)
                lines.Add(sound.Path + (paused ? " (paused)" : "") + string.Concat(sound.Parameters.Select(p => $" {p.Key}={p.Value}")));
        }
        lines.AddRange(FMOD.Studio.Bus.Volumes.Select(bus => $"{bus.Key} volume {bus.Value}"));
        return lines.Count == 0 ? "No sound is playing." : string.Join(Environment.NewLine, lines);
    }

    /// <summary>Runs an input handler or a frame as Unity does: an exception it throws is logged, and the program goes on.</summary>
    static bool Handle(Func<bool> call)
    {
        try { return call(); }
        catch (Exception e)
        {
            if (e is System.Reflection.TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            EngineLoop.Errors.Add(e);
            Debug.LogException(e);
            return true;
        }
    }

    static PointerEventData Pointer(GameObject target) =>
        new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, pointerPress = target, pointerDrag = target, pointerEnter = target };

    /// <summary>The active button whose object or label has this name.</summary>
    public static Button FindButton(string name) =>
        SceneKit.ActiveObjects().Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null && (Same(b.name, name) || Same(Label(b.gameObject), name)));

    /// <summary>The active object with this name (or label); of those, the first that takes the pointer's event.</summary>
    public static GameObject Find(string name, Type handler = null)
    {
        var found = SceneKit.ActiveObjects().Where(g => Same(g.name, name)).Concat(SceneKit.ActiveObjects().Where(g => Same(Label(g), name))).ToList();
        return found.FirstOrDefault(g => handler != null && g.GetComponent(handler) != null) ?? found.FirstOrDefault();
    }

    static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    static string Label(GameObject g) =>
        g.GetComponentInChildren<Text>()?.text ?? g.GetComponentInChildren<TMP_Text>()?.text;

    // Lines that came on screen during a command's frames, in the order they came (pop-ups that come and go too).
    static readonly List<string> s_appeared = new List<string>();

    static void Look()
    {
        var lines = Lines();
        foreach (var line in New(lines))
        {
            // A text being typed out shows once, whole: the earlier line it replaced since the last look (not another object's, still on screen).
            s_appeared.RemoveAll(l => l.Length < line.Length && line.StartsWith(l) && s_lastScreen.Contains(l) && !lines.Contains(l));
            s_appeared.Add(line);
        }
        s_lastScreen = lines;
    }

    // The lines more objects show than at the last look: a pop-up shows even when its text is on screen already
    // (an enemy's ability named in the ability list), and each time it comes.
    static List<string> New(List<string> lines)
    {
        var last = s_lastScreen.ToList();
        return lines.Where(l => !last.Remove(l)).ToList();
    }

    /// <summary>The texts and buttons the active UI shows: all of them, or those that came on screen since the last look.</summary>
    public static string Screen(bool all)
    {
        var lines = Lines();
        var shown = all ? lines : s_appeared.Concat(New(lines)).ToList();
        s_appeared.Clear();
        s_lastScreen = lines;
        return string.Join(Environment.NewLine, shown);
    }

    // A row (an object laid out by a HorizontalLayoutGroup) is one line: its name, then what each child shows.
    static List<string> Lines()
    {
        var lines = new List<string> { "[scene " + SceneManager.GetActiveScene().name + "]" };
        foreach (var g in SceneKit.ActiveObjects())
        {
            if (g.transform.parent?.GetComponentInParent<HorizontalLayoutGroup>() != null) continue;
            if (g.GetComponent<HorizontalLayoutGroup>() != null)
            {
                var parts = Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i))
                    .Select(c => string.Join(" ", c.GetComponentsInChildren<Transform>().Select(t => Shown(t.gameObject)).Where(x => x != null)))
                    .Where(p => p != "").ToList();
                if (parts.Count > 0) lines.Add(g.name + ": " + string.Join(", ", parts));
                continue;
            }
            if (g.GetComponent<Button>() is Button b)
                lines.Add($"[button {Label(g) ?? g.name}{(b.IsInteractable() ? "" : " (disabled)")}]");
            else if (g.GetComponent<Toggle>() is Toggle t)
                lines.Add($"[toggle {g.name}: {(t.isOn ? "on" : "off")}]");
            else if (g.GetComponent<Slider>() is Slider s)
                lines.Add($"[slider {g.name}: {s.value}]");
            else if (g.transform.parent?.GetComponent<Button>() == null && Shown(g) is string text)
                lines.Add(text);
        }
        return lines;
    }

    // The text an object shows, if any.
    static string Shown(GameObject g) =>
        g.activeInHierarchy && g.GetComponent<Text>() is Text text && text.enabled && !string.IsNullOrWhiteSpace(text.text) ? text.text
        : g.activeInHierarchy && g.GetComponent<TMP_Text>() is TMP_Text tmp && tmp.enabled && !string.IsNullOrWhiteSpace(tmp.text) ? tmp.text : null;
}
