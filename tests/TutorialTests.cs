using System.Linq;
using UnityEngine;
using Xunit;

// "TutorialOWBG_Scene" (TutorialOverworldManagerBG with the first tutorial's data): reached from the main menu's
// "Play Tutorial" through the intro, its talks and combats, and the tutorial marked done. (The overworld tutorials of
// later runs are played in OverworldTests, at a stranger's talk.)
public class TutorialTests
{
    /// <summary>
    /// Each command's screen is joined with newlines, so one Contains searches the whole sequence.
    /// </summary>
    static string Do(params string[] commands) => string.Join("\n", commands.Select(Program.Command));
    /// <summary>
    /// The panel field is named as a string, so renaming "_dialoguePanel" breaks this lookup.
    /// </summary>
    static DialogueHolderUILayout CombatDialoguePanel => (DialogueHolderUILayout)SceneKit.Get(Object.FindObjectOfType<CombatDialogueHandler>(), "_dialoguePanel");

    // Plays the room's combat as a new player would, past Bosch's tips: Burnout steps before the weakest enemy and
    // scorches it (or slaps it when the pigment can't pay for Scorch); back in the overworld, "Continue".
    static string Fight() => GameTest.Fight("Scorch", "Slap") + Do("press Continue");

    [Fact]
    public void TheTutorialTalksAndFightsThenIsMarkedDoneAndTheMenuOpens()
    {
        // Without saves the first tutorial is not yet done, so the menu offers "Play Tutorial".
        GameTest.ClearSaves();
        Program.Boot();
        string start = Do("press Play Tutorial", "wait 600");
        Assert.Contains("[scene TutorialOWBG_Scene]", start);
        Assert.Contains("Bosch: Welcome to the overworld.", start);

        string first = Do("press Continue", "press Enemies", "click Enemy", "wait 300");
        Assert.Contains("[scene CombatScene]", first);
        Assert.Contains("Bosch: Drag pigment", first);   // the first turn's combat dialogue
        Assert.Equal("Bosch", CombatDialoguePanel.LeftSpeaker.CurrentData.speakerName);
        Assert.Contains("[button End Turn]", Program.Command("press Continue"));   // its last line: the player's turn goes on
        Assert.Contains("Bosch: Well fought!", Fight());

        string talk = Do("press Continue", "press Bosch", "press Stranger");
        Assert.Contains("Bosch: Some rooms hold people", talk);
        Do("press Continue", "click Stranger", "press Continue", "press Refuse", "press Continue");

        string last = Do("press Bosch", "press Enemies", "click Enemy", "wait 300") + Fight();
        Assert.Contains("Bosch: You are ready", last);
        Assert.Contains("[scene MainMenu_Scene]", Program.Command("press Continue"));
        // Completion is persisted, so the reboot opens the normal menu with Start.
        Assert.True(SaveManager.LoadFirstTutorialState());
        string menu = Program.Boot();
        Assert.Contains("[button Start]", menu);
        Assert.Contains("New party member unlocked", menu); // the tutorial unlocked the second party member a run needs
        Do("press Start", "press Boyle", "press Leave out ability 2");
        Assert.DoesNotContain("Ability 2: Weaken_Icon", Program.Screen(true)); // the left-out ability's image is hidden
        Assert.Contains("[scene OWBG_Scene]", Program.Command("press Embark"));
        // Party slots can be null, hence the null-conditional lookup.
        var boyle = SaveManager.LoadRunData(false).playerSaveData.characterList.Single(c => c?.characterPathName == "Boyle_CH");
        var abilities = LoadedAssetsHandler.GetCharacter("Boyle_CH").rankedData[0].rankAbilities;
        // The saved indices point into rank 0's abilities; with ability 2 left out, Shove and Ward
        // remain.
        Assert.Equal("Shove Ward", abilities[boyle.firstAbility].ability.abilityName + " " + abilities[boyle.secondAbility].ability.abilityName);
        Assert.Empty(EngineLoop.Errors);
    }
}
