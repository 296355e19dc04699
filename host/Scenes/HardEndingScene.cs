// "HardEnding": the hard mode ending cinematic (HardEndingHandler), its Timeline and its skip button; it goes on
// to the credits.
public static class HardEndingScene
{
    [Scene("HardEnding")]
    static void Build()
    {
        var ending = SceneKit.Make<HardEndingHandler>("HardEnding");
        SceneKit.Set(ending, "_creditsSceneName", CreditsScene.Name);
        SceneKit.Set(ending, "_cinematicSound", "event:/Music/Cinematics/HardEnding");
        SceneKit.Button("Skip", ending.transform, ending.OnSkipPressed);
        SceneKit.Make<CinematicTimeline>("Timeline").At(0f, ending.OnCinematicStart).At(12f, ending.OnCinematicEnd);
    }
}
