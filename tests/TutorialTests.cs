using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// "TutorialOWBG_Scene" (TutorialOverworldManagerBG with the first tutorial's data): reached from the main menu's
// "Play Tutorial" through the intro, its talks and combats, and the tutorial marked done; then the overworld
// tutorials of later runs (OverworldTutorialHandler with SaveDataHandler's trigger actions).
public class TutorialTests
{
    static string Do(params string[] commands) => string.Join("\n", commands.Select(Program.Command));

    // Enters the room's combat ("CombatScene" until its first tutorial line), then wins it as the combat does:
    // results in the shared data, back to the overworld it came from, the loot screen's "Continue".
    static string Fight()
    {
        string combat = Do("click Enemy", "wait 300");
        var data = SceneKit.Asset<GameInformationHolder>().CombatData;
        data.CombatResults = new PostCombatResults();
        SceneManager.LoadScene(data.owSceneName);
        return combat + Do("wait 240", "press Continue");
    }

    [Fact]
    public void TheTutorialTalksAndFightsThenIsMarkedDoneAndTheMenuOpens()
    {
        GameTest.ClearSaves();
        Program.Boot();
        string start = Do("press Play Tutorial", "wait 600");
        Assert.Contains("[scene TutorialOWBG_Scene]", start);
        Assert.Contains("Bosch: Welcome to the overworld.", start);

        string first = Do("press Continue", "press Enemies") + Fight();
        Assert.Contains("[scene CombatScene]", first);
        Assert.Contains("Bosch: Drag pigment", first);
        Assert.Contains("Bosch: Well fought!", first);

        string talk = Do("press Continue", "press Bosch", "press Stranger");
        Assert.Contains("Bosch: Some rooms hold people", talk);
        Do("press Continue", "click Stranger", "press Continue", "press Refuse", "press Continue");

        string last = Do("press Bosch", "press Enemies") + Fight();
        Assert.Contains("Bosch: You are ready", last);
        Assert.Contains("[scene MainMenu_Scene]", Program.Command("press Continue"));
        Assert.True(SaveManager.LoadFirstTutorialState());
        string menu = Program.Boot();
        Assert.Contains("[button Start]", menu);
        Assert.Contains("New party member unlocked", menu); // the tutorial unlocked the second party member a run needs
        Program.Command("press Start");
        Assert.Contains("[scene OWBG_Scene]", Program.Command("press Embark"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AnOverworldTutorialPlaysOnItsFirstTriggerOnlyAndIsSaved()
    {
        GameTest.ClearSaves();
        Program.Boot();
        SaveManager.SaveFirstTutorialState(true);
        SaveManager.FullSaveGameData(null);
        Program.Boot();
        Do("press Start", "press Boyle", "press Embark", "wait 240", "press Stranger", "click Stranger", "press Continue", "press Refuse");
        string tip = Program.Command("press Continue");
        Assert.Contains("Bosch: Not everyone out here wants to fight.", tip);
        Program.Command("press Continue");

        Assert.Equal(new[] { (int)OverworldTutorialID.FirstFlavourNPC }, SaveManager.LoadOWTutorialSaveData());
        Program.Boot();
        var tutorials = Object.FindObjectOfType<SaveDataHandler>().OWTutorialData;
        Assert.Null(tutorials.TryTriggerTutorial(OverworldTutorialID.FirstFlavourNPC, Tools.NtfUtils.notifications));
        Assert.NotNull(tutorials.TryTriggerTutorial(OverworldTutorialID.FirstItem, Tools.NtfUtils.notifications));
        Assert.Empty(EngineLoop.Errors);
    }
}
