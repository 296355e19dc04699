// "MainMenu_Scene": the main menu, its MainMenuController and the menus and buttons it drives.
using UnityEngine;
using UnityEngine.UI;

public static class MainMenuScene
{
    [Scene("MainMenu_Scene")]
    static void Build()
    {
        var menu = SceneKit.Make<MainMenuController>("MainMenu");
        var basic = (GameObject)SceneKit.Get(menu, "_basicMenuUI");
        SceneKit.Button("Start", basic.transform, menu.OnStartPressed);
        SceneKit.Set(menu, "_continueButton", SceneKit.Button("Continue", basic.transform, menu.OnContinuePressed));
        SceneKit.Button("Items", basic.transform, menu.OnOpenItemsMenu);
        SceneKit.Button("Achievements", basic.transform, menu.OnOpenAchievementsMenu);
        SceneKit.Button("Quit", basic.transform, menu.OnQuitPressed);
        SceneKit.Button("Discord", basic.transform, menu.OnDiscordPressed);

        var firstTutorial = (GameObject)SceneKit.Get(menu, "_firstTutorialUI");
        SceneKit.Button("Play Tutorial", firstTutorial.transform, menu.OnStartGameTutorialPressed);
        SceneKit.Button("Quit", firstTutorial.transform, menu.OnQuitPressed);

        var goodEnding = (GameObject)SceneKit.Get(menu, "_goodEasyEndingUI");
        SceneKit.Button("Continue Story", goodEnding.transform, menu.OnGoodEndingContinuePressed);
    }
}
