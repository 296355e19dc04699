// "EasyEnding": the bad easy ending cinematic (BadEasyEndingHandler), its third shot of slimes eating the party
// (BadEasyEndingShot3Handler), its Timeline and its skip button.
using UnityEngine;

public static class EasyEndingScene
{
    [Scene("EasyEnding")]
    static void Build()
    {
        var shot3 = SceneKit.Make<BadEasyEndingShot3Handler>("Shot3");
        // These four arrays run in parallel, so index i always describes one slime. slimes[i]
        // parents members[i], and reflections[i] parents reflectionMembers[i].
        var slimes = new GameObject[4]; var members = new SpriteRenderer[4];
        var reflections = new GameObject[4]; var reflectionMembers = new SpriteRenderer[4];
        for (int i = 0; i < 4; i++)
        {
            // Every slime and reflection object starts inactive.
            slimes[i] = Inactive("Slime" + i, shot3.transform);
            members[i] = SceneKit.Make<SpriteRenderer>("Member", slimes[i].transform);
            reflections[i] = Inactive("Reflection" + i, shot3.transform);
            reflectionMembers[i] = SceneKit.Make<SpriteRenderer>("Member", reflections[i].transform);
        }
        // The slot order holds each index from 0 to 3 exactly once, with the first two swapped.
        SceneKit.Set(shot3, "_slotOrder", new[] { 1, 0, 2, 3 });
        SceneKit.Set(shot3, "_slimes", slimes);
        SceneKit.Set(shot3, "_slimeMembers", members);
        SceneKit.Set(shot3, "_reflections", reflections);
        SceneKit.Set(shot3, "_reflectionMembers", reflectionMembers);
        SceneKit.Set(shot3, "_slimeEat", "event:/SFX/Cinematics/SlimeEat");

        var ending = SceneKit.Make<BadEasyEndingHandler>("BadEasyEnding");
        SceneKit.Set(ending, "_mainMenuSceneName", "MainMenu_Scene");
        SceneKit.Set(ending, "_shot3", shot3);
        SceneKit.Set(ending, "_cinematicSound", "event:/Music/Cinematics/BadEasyEnding");
        SceneKit.Button("Skip", ending.transform, ending.OnSkipPressed);

        // The resulting schedule is: the cinematic starts at 0 s and the slimes are set up at 6 s.
        // The loop below plays slime 0's sound at 7 s, slime 1's at 8 s, slime 2's at 9 s and
        // slime 3's at 10 s, and the cinematic ends at 12 s.
        var timeline = SceneKit.Make<CinematicTimeline>("Timeline").At(0f, ending.OnCinematicStart).At(6f, shot3.SetUpSlimes);
        // Copying id into slime keeps each timed call bound to its own slime instead of the loop's
        // final value of 4.
        for (int id = 0; id < 4; id++) { int slime = id; timeline.At(7f + id, () => shot3.PlaySlimeSound(slime)); }
        timeline.At(12f, ending.OnCinematicEnd);
    }

    /// <summary>
    /// Creates an empty GameObject under parent and deactivates it before returning it.
    /// </summary>
    static GameObject Inactive(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(false);
        return go;
    }
}
