using System.Linq;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CinematicsTests
{
    /// <summary>A run as the game holds it when its boss falls: the main menu's run (through the tutorial button), the
    /// party and boss the overworld handed to the combat, the combat's results and the overworld's notifications.</summary>
    public static GameInformationHolder RunAfterBoss()
    {
        GameTest.ClearSaves();
        Program.Boot();
        Program.Command("press Play Tutorial");
        var info = SceneKit.Asset<GameInformationHolder>();
        var combat = info.CombatData;
        combat.enemyBundle = Resources.Load<SpecificEnemyBundleSO>("EnemyBundles/Bundle_IdolBoss").GetEnemyBundle(BundleDifficulty.Boss, "");
        combat.CharactersData = info.Run.playerData.CharactersInParty;
        combat.CombatResults = new PostCombatResults();
        Tools.NtfUtils.InitializeNotifications();
        return info;
    }

    static bool Stopped(string path) => RuntimeManager.CreatedInstances.Where(i => i.Path == path)
        .All(i => { i.getPlaybackState(out var s); return s == PLAYBACK_STATE.STOPPED; });

    [Fact]
    public void IntroPlaysOnceFromTheTutorialButtonThenOffersSkip()
    {
        GameTest.ClearSaves();
        Program.Boot();
        string intro = Program.Command("press Play Tutorial");
        Assert.Contains("[scene Intro]", intro);
        Assert.DoesNotContain("[button Skip]", intro);
        Assert.Contains(RuntimeManager.CreatedInstances, i => i.Path == "event:/Music/Cinematics/Intro");

        Assert.Contains("[scene TutorialOWBG_Scene]", Program.Command("wait 600"));
        Assert.True(SaveManager.LoadHasSeenIntroData());
        Assert.True(Stopped("event:/Music/Cinematics/Intro"));

        Program.Boot();
        Assert.Contains("[button Skip]", Program.Command("press Play Tutorial"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void BadEasyEndingFeedsThePartyToTheSlimesThenPlaysToTheMainMenu()
    {
        var combat = RunAfterBoss().CombatData;
        var boyle = new CharacterInGameData(Resources.Load<CharacterInGameDataSO>("DevScenes/Boyle_Template"));
        combat.CharactersData = combat.CharactersData.Append(boyle).ToArray();
        SceneManager.LoadScene("EasyEnding");
        Assert.Contains("[scene EasyEnding]", Program.Command("wait 2"));
        Assert.True(SaveManager.LoadBadEasyEndingExperience());

        Program.Command("wait 540");
        var slime = Program.Find("Slime1");
        Assert.NotNull(boyle.Character.characterSprite);
        Assert.Same(boyle.Character.characterSprite, slime.GetComponentInChildren<SpriteRenderer>().sprite);
        Assert.Null(Program.Find("Slime0"));
        Assert.Single(RuntimeManager.CreatedInstances, i => i.Path == "event:/SFX/Cinematics/SlimeEat");

        Assert.Contains("[scene MainMenu_Scene]", Program.Command("wait 240"));
        Assert.True(Stopped("event:/Music/Cinematics/BadEasyEnding"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void HardEndingGoesOnToTheCreditsWhichSkipToTheMainMenu()
    {
        RunAfterBoss();
        SceneManager.LoadScene("HardEnding");
        Assert.Contains("[scene HardEnding]", Program.Command("wait 2"));
        Assert.Contains("[scene Credits]", Program.Command("wait 720"));
        Assert.Contains("[scene MainMenu_Scene]", Program.Command("press Skip"));
        Assert.True(Stopped("event:/Music/Cinematics/HardEnding") && Stopped("event:/Music/Cinematics/Credits"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GoodEndingTalksOnceAVisitAndTheMainMenuContinuesTheStory()
    {
        RunAfterBoss();
        SceneManager.LoadScene("GoodEndingDialog_Scene");
        Assert.Contains("You spared me. Why?", Program.Command("wait 60"));
        Assert.Equal(GoodEasyEndingState.SecondTalk, SaveManager.LoadGoodEasyEndingState());
        Assert.Contains("Rest now. The run is over.", Program.Command("press Continue"));
        Assert.Contains(RuntimeManager.CreatedInstances, i => i.Path == "event:/SFX/Combat/DeadlyDamage");
        string menu = Program.Command("press Continue");
        Assert.Contains("[scene MainMenu_Scene]", menu);
        Assert.Contains("[button Continue Story]", menu);

        Program.Boot();
        Assert.Contains("You came back.", Program.Command("press Continue Story"));
        Assert.Equal(GoodEasyEndingState.ThirdTalk, SaveManager.LoadGoodEasyEndingState());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheStoryContinuesOnTheGoodEndingOverworldUntilItsFarewell()
    {
        GameTest.ClearSaves();
        Program.Boot();
        SaveManager.SaveGoodEasyEndingState(GoodEasyEndingState.OnOverworld);
        Program.Boot();
        string start = Program.Command("press Continue Story");
        Assert.Contains("[scene GoodEndingOWBG_Scene]", start);
        Assert.Contains("Bosch: The way is open.", start);

        string farewell = string.Join("\n", new[] { "press Continue", "press Stranger", "click Stranger" }.Select(Program.Command));
        Assert.Contains("Bosch: This is where the story ends.", farewell);
        Assert.Contains("[scene MainMenu_Scene]", Program.Command("press Continue"));
        Assert.Equal(GoodEasyEndingState.NoState, SaveManager.LoadGoodEasyEndingState());
        Assert.Empty(EngineLoop.Errors);
    }
}
