// "Credits": the credits roll (CreditsHandler), its Timeline and its skip button; it goes back to the main menu.
public static class CreditsScene
{
    public const string Name = "Credits";

    [Scene(Name)]
    static void Build()
    {
        var credits = SceneKit.Make<CreditsHandler>("Credits");
        SceneKit.Set(credits, "_mainMenuSceneName", "MainMenu_Scene");
        SceneKit.Set(credits, "_cinematicSound", "event:/Music/Cinematics/Credits");
        SceneKit.Button("Skip", credits.transform, credits.OnSkipPressed);
        SceneKit.Make<CinematicTimeline>("Timeline").At(0f, credits.OnCinematicStart).At(20f, credits.OnCinematicEnd);
    }
}
