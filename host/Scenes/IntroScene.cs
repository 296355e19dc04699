// "Intro": the intro cinematic (IntroCinematicHandler), its Timeline and its skip buttons.
using UnityEngine;

public static class IntroScene
{
    [Scene("Intro")]
    static void Build()
    {
        var intro = SceneKit.Make<IntroCinematicHandler>("IntroCinematic");
        SceneKit.Set(intro, "_cinematicSound", "event:/Music/Cinematics/Intro");
        SceneKit.Set(intro, "_skipButtonSeen", SceneKit.Button("Skip", intro.transform, intro.OnSkipPressed).gameObject);
        SceneKit.Make<CinematicTimeline>("Timeline").At(0f, intro.OnCinematicStart).At(12f, intro.OnCinematicEnd);
    }
}
