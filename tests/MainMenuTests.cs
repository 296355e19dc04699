/*
 * Checks the main menu through typed commands and the objects it leaves in the scene: the first
 * boot's tutorial state, starting a run with a chosen character, options kept across boots, the
 * unlocks and achievements lists, the glossary, and the developer and exit buttons. Each test
 * begins with its own boot, mostly after clearing saves, so only what a test writes itself carries
 * into its checks. Private fields are read through SceneKit.Get and shared assets through
 * SceneKit.Asset.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    static GameInformationHolder Holder => SceneKit.Asset<GameInformationHolder>();
    static MainMenuController Menu => Object.FindObjectOfType<MainMenuController>();

    /// <summary>
    /// Names of the characters in the current run's party, read from the run data the holder keeps,
    /// so a test can check who a new run starts with.
    /// </summary>
    static string[] Party() => Holder.Run.playerData.CharactersInParty.Select(c => c.Character.name).ToArray();

    [Fact]
    public void FirstBootShowsTheTutorialMenuWithContinueDisabled()
    {
        GameTest.ClearSaves();
        string screen = Program.Boot();

        Assert.Contains("[button Play Tutorial]", screen);
        Assert.DoesNotContain("[button Start]", screen);
        // With no saved run the continue button exists but is not interactable, and of the three
        // selectable characters only the first is owned.
        Assert.False(((Button)SceneKit.Get(Menu, "_continueButton")).interactable);
        var characters = SceneKit.Asset<SelectableCharactersSO>().Characters;
        Assert.Equal(new[] { true, false, false }, characters.Select(c => c.HasCharacter));
        Assert.False(((BlackScreenHandler)SceneKit.Get(Menu, "_blackScreen")).IsFadeActive);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void NewRunTakesTheChosenCharacterAndAsksForTheOverworld()
    {
        string screen = GameTest.BootAfterTutorial();
        Assert.Contains("[button Continue (disabled)]", screen);
        Assert.Contains("[button Boyle]", Program.Command("press Start"));

        string boyle = Program.Command("press Boyle");
        Assert.Contains("Boyle", boyle);
        Assert.Contains("Basic Ability: Slap_Icon", boyle);   // the abilities' images, but the one left out (the first, until another is chosen)
        Assert.Contains("Ability 3: Ward_Icon", boyle);
        Assert.DoesNotContain("Ability 1:", boyle);
        Program.Command("press Embark");
        Assert.Equal("OWBG_Scene", Program.Command("scene"));

        // Three members: the chosen one and Burnout are checked by name, the third is not.
        var party = Party();
        Assert.Equal(3, party.Length);
        Assert.Contains("Burnout_CH", party);
        Assert.Contains("Boyle_CH", party);
        Assert.False(Holder.IsATutorialRun);
    }

    [Fact]
    public void OptionsChangeAndAreReadBackAtTheNextBoot()
    {
        GameTest.ClearSaves();
        Program.Boot();
        Program.Command("press Options");
        // Three sliders are set and three toggles flipped; the second boot below must show every
        // value, so the options have to outlast the boot.
        foreach (var command in new[] { "set Music 40", "set Sound 55", "set Ambience 10", "click Fullscreen", "click Timer", "click Attack Animations" })
            Program.Command(command);

        string sounds = Program.Command("sounds");
        Assert.Contains("event:/Music/MainMenuTheme", sounds);
        // A slider value of 40 reaches the music bus as a volume of 0.4.
        Assert.Contains("bus:/Music volume 0.4", sounds);

        Program.Boot();
        string options = Program.Command("press Options");
        foreach (var shown in new[] { "[slider Music: 40]", "[slider Sound: 55]", "[slider Ambience: 10]", "[toggle Fullscreen: off]", "[toggle Timer: on]", "[toggle Attack Animations: off]" })
            Assert.Contains(shown, options);
        Assert.Equal(40, SceneKit.Asset<OptionsDataManager>().MusicPercentage);
    }

    [Fact]
    public void UnlocksListUnlockedAndLockedEntriesAndShowNewOnes()
    {
        GameTest.ClearSaves();
        Program.Boot();
        // Unlocking the Orpheum content and saving the game data, with the tutorial marked done,
        // gives the next boot unlocks to announce.
        Holder.UnlockableManager.TryUnlockContentFromID(UnlockableID.Orpheum);   // Hans, the Rusty Knife and the Orpheum achievement
        SaveManager.FullSaveGameData(Holder.Game);
        SaveManager.SaveFirstTutorialState(true);

        // The boot announces the unlocked character first; each OK moves to the next notice, and
        // after the second no OK button is left.
        Assert.Contains("Hans", Program.Boot());
        Assert.Contains("Rusty Knife", Program.Command("press OK"));
        Program.Command("press OK");
        Assert.DoesNotContain("[button OK]", Program.Screen(true));

        Program.Command("press Items");
        Assert.Contains("Rusty Knife", Program.Command("point Shop Item 2"));
        Assert.Contains("Allegro", Program.Command("point Treasure Item 2"));   // locked: the achievement that unlocks it
        Program.Command("press Close");
        Program.Command("press Achievements");
        Assert.Contains("Orpheum", Program.Command("point Areas 2"));
        // The second area entry shows its achievement image, while the first, not yet earned,
        // shows the locked image.
        Assert.Equal(new[] { "Ach_Area2", "LockedAchievement" }, new[] { "Areas 2", "Areas 1" }.Select(n => Program.Find(n).GetComponentInChildren<Image>().sprite.name));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GlossaryListsEntriesFromItsDatabaseWithTheirTexts()
    {
        GameTest.BootAfterTutorial();
        Program.Command("press Glossary");
        // Each section opens from the glossary's index and Back returns to it; pointing at an
        // entry shows its text.
        Program.Command("press Passives");
        Assert.Contains("The damage this unit takes is split among the other living units of its side, when there are any.", Program.Command("point Passive 2"));
        Program.Command("press Back");
        Program.Command("press Status and Field Effects");
        Assert.Contains("Ruptured", Program.Command("point Status 1"));
        Assert.Contains("Shield", Program.Command("point Field 1"));
        Program.Command("press Back");
        string keywords = Program.Command("press Keywords");
        Assert.Contains("Overflow", keywords);
        Assert.Contains("The coloured mana that pays for abilities.", Program.Command("point Keyword 1"));
    }

    [Fact]
    public void TheDeveloperButtonsDeleteTheSavesUnlockEveryCharacterAndStartWithTheCheaterCharacter()
    {
        GameTest.BootAfterTutorial();
        Program.Command("press Start");
        Program.Command("press Embark");   // a saved run
        // With a saved run, the next boot enables Continue.
        Assert.Contains("[button Continue]", Program.Boot());

        // Delete Save removes the saved run and the unlocks beyond those of a first boot, so
        // Boyle's button is disabled again.
        Assert.Contains("[button Continue (disabled)]", Program.Command("press Delete Save"));
        Assert.Null(SaveManager.LoadRunData(false));
        Assert.DoesNotContain("Boyle_CH", SaveManager.LoadGameData(false).unlockedCharacters);
        Assert.Contains("[button Boyle (disabled)]", Program.Command("press Start"));

        Program.Command("press Back");
        // After Unlock Characters, all three selection buttons appear without the disabled mark.
        Program.Command("press Unlock Characters");
        string selection = Program.Command("press Start");
        Assert.All(new[] { "Nowak", "Boyle", "Hans" }, name => Assert.Contains($"[button {name}]", selection));

        Program.Command("press Back");
        // Cheater Start skips the selection and goes straight to the overworld with Hans as the
        // main character.
        Assert.Contains("[scene OWBG_Scene]", Program.Command("press Cheater Start"));
        Assert.Equal("Hans_CH", Holder.Run.playerData.CharactersInParty.First(c => c.IsMainCharacter).Character.name);
    }

    [Fact]
    public void DiscordAndQuitDoWhatTheirHandlersSay()
    {
        GameTest.BootAfterTutorial();
        Assert.Contains("[opened https://community.example/invite]", Program.Command("press Discord"));
        Program.Command("press Quit");
        // Quit is observed through the engine loop's quit flag.
        Assert.True(EngineLoop.QuitRequested);
    }
}
