/*
 * Drives whole runs through the game's text commands to check its cinematics and story scenes: the
 * intro, the bad easy ending, the hard ending with its credits, the spared boss and the
 * good-ending overworld. The helpers build on each other in order. NewRunToTheBossRoom boots past
 * the tutorial and seeds the random generator, EnterTheBossRoom walks the current zone's pile, and
 * RunToTheLastBoss wins the first boss fight and walks again. Tests then read saves, achievement
 * flags and the FMOD event instances created so far, and each one ends by asserting the engine
 * loop logged no errors.
 */
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Xunit;

public class CinematicsTests
{
    /// <summary>
    /// This is a property, so each use calls SceneKit.Asset again rather than keeping one result
    /// across the reboots the tests make.
    /// </summary>
    static GameInformationHolder Holder => SceneKit.Asset<GameInformationHolder>();
    /// <summary>
    /// Runs the commands in the given order and joins their screens with newlines, so one Contains
    /// can check any of them. The lazy Select is only enumerated inside string.Join, which is when
    /// the commands actually run.
    /// </summary>
    static string Do(params string[] commands) => string.Join("\n", commands.Select(Program.Command));

    /// <summary>Spares the fight's enemy: each turn is only ended, past Bosch's combat tips, until the fight is over.</summary>
    static string SpareTheFight()
    {
        // Capped at eight turns so a fight that doesn't end can't hold the loop forever; the loop
        // also stops as soon as combat is over.
        for (int turn = 0; turn < 8 && GameTest.InCombat; turn++)
        {
            GameTest.PlayerTurn();
            // InCombat is checked again because the player's turn may itself end the fight, so End
            // Turn is pressed only while combat is still on.
            if (GameTest.InCombat) Program.Command("press End Turn");
        }
        return GameTest.Leave();
    }

    /// <summary>The zone's boss room, entered as a player reaches it: through the rooms ahead of it in its pile.</summary>
    static void EnterTheBossRoom()
    {
        var zone = Holder.Run.CurrentZoneData;
        // First throws if the zone has no boss card, so this walk only works in zones that have
        // one.
        var boss = zone.ZoneCards.First(c => c.CardType == CardType.Boss);
        // A local function re-evaluated on every call: it finds the pile holding the boss and
        // returns that pile's first unsolved card, which changes as rooms are solved.
        Card Ahead() => zone.ZonePiles.First(p => p.Cards.Contains(boss)).GetFirstUnsolvedCard();
        // At most four rooms are pressed, each followed by Bosch; if the boss is still not first
        // after that, the boss is pressed below anyway.
        for (int i = 0; i < 4 && Ahead() != boss; i++) Do("press " + GameTest.Label(Ahead()), "press Bosch");
        Do("press " + GameTest.Label(boss), "click BossPortal");
    }

    /// <summary>A new run (hard mode on in the options, if asked; Start, Boyle, Embark), the same every time, walked
    /// to its first zone's boss room.</summary>
    internal static void NewRunToTheBossRoom(bool hardMode = false)
    {
        GameTest.BootAfterTutorial();
        if (hardMode)
        {
            SaveManager.TryUnlockHardMode();   // as the good ending leaves it
            // Booted again after the unlock; opening and closing the options then has to show the
            // toggle as on.
            Program.Boot();
            Assert.Contains("[toggle Hard Mode: on]", Do("press Options", "press Back"));
        }
        // Seeding Unity's random generator with 1 just before the run starts makes each run
        // identical, so the boss types asserted below repeat.
        Random.InitState(1);
        Do("press Start", "press Boyle", "press Embark", "wait 240");
        EnterTheBossRoom();
    }

    /// <summary>A run played to the last zone's boss room: the first zone's boss fought, its loot taken, its zone
    /// portal, then the last zone's boss room.</summary>
    static void RunToTheLastBoss(bool hardMode = false)
    {
        NewRunToTheBossRoom(hardMode);
        GameTest.Fight("Slap");
        // Continue leaves the loot screen and the zone portal moves on before the walk to the next
        // boss room.
        Do("press Continue", "click ZonePortal", "wait 240");
        EnterTheBossRoom();
    }

    /// <summary>
    /// Asks the achievements data whether the achievement is flagged as unlocked offline.
    /// </summary>
    static bool Unlocked(Achievement a) => SceneKit.Asset<SteamAchievementsManagerData>().IsAchievementOfflineUnlocked(a);

    /// <summary>
    /// All is true for an empty set, so a path with no created instance also counts as stopped; the
    /// tutorial test asserts the intro's instance exists before it checks this.
    /// </summary>
    static bool Stopped(string path) => RuntimeManager.CreatedInstances.Where(i => i.Path == path)
        .All(i => { i.getPlaybackState(out var s); return s == PLAYBACK_STATE.STOPPED; });

    [Fact]
    public void TheTutorialButtonPreparesATutorialRunWhoseIntroPlaysOnceThenOffersSkip()
    {
        // With saves cleared the intro counts as unseen, which is why the first press offers no
        // Skip.
        GameTest.ClearSaves();
        Program.Boot();
        string intro = Program.Command("press Play Tutorial");
        Assert.Contains("[scene Intro]", intro);
        Assert.Equal("Intro", Program.Command("scene"));
        Assert.True(Holder.IsATutorialRun);
        Assert.Equal(new[] { "Burnout_CH" }, Holder.Run.playerData.CharactersInParty.Select(c => c.Character.name));
        Assert.DoesNotContain("[button Skip]", intro);
        Assert.Contains(RuntimeManager.CreatedInstances, i => i.Path == "event:/Music/Cinematics/Intro");

        // 600 frames carry the intro through to the tutorial overworld; by then the seen flag is
        // saved and the intro music has stopped.
        Assert.Contains("[scene TutorialOWBG_Scene]", Program.Command("wait 600"));
        Assert.True(SaveManager.LoadHasSeenIntroData());
        Assert.True(Stopped("event:/Music/Cinematics/Intro"));

        Program.Boot();
        // The fresh boot reads the saved seen flag, so the same button now offers Skip.
        Assert.Contains("[button Skip]", Program.Command("press Play Tutorial"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void KillingTheLastBossFeedsThePartyToTheSlimesThenPlaysToTheMainMenu()
    {
        RunToTheLastBoss();
        // With seed 1 in normal mode the last boss is PitifulCorpse; the hard-mode test meets
        // Heaven instead.
        Assert.Equal(BossType.PitifulCorpse, Holder.CombatData.enemyBundle.BossType);
        string ending = GameTest.Fight("Slap");
        Assert.Contains("[scene EasyEnding]", ending);
        Assert.True(Unlocked(Achievement.ACH_Ending_Easy_CorpseKill));
        Assert.True(SaveManager.LoadBadEasyEndingExperience());

        Program.Command("wait 300");
        // After 300 frames the slime's sprite must be the very sprite of Boyle's character from
        // the combat's party data.
        var boyle = Holder.CombatData.CharactersData.First(c => c.Character.characterName == "Boyle");
        Assert.Same(boyle.Character.characterSprite, Program.Find("Slime1").GetComponentInChildren<SpriteRenderer>().sprite);
        Assert.Contains(RuntimeManager.CreatedInstances, i => i.Path == "event:/SFX/Cinematics/SlimeEat");

        Assert.Contains("[scene MainMenu_Scene]", Program.Command("wait 240"));
        Assert.True(Stopped("event:/Music/Cinematics/BadEasyEnding"));
        // No run is saved to continue once the ending has played.
        Assert.Null(SaveManager.LoadRunData(false));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void BeatingTheLastBossInHardModeGoesOnToTheCreditsWhichSkipToTheMainMenu()
    {
        RunToTheLastBoss(hardMode: true);
        Assert.Equal(BossType.Heaven, Holder.CombatData.enemyBundle.BossType);
        string ending = GameTest.Fight("Slap");
        Assert.Contains("[scene HardEnding]", ending);
        Assert.True(Unlocked(Achievement.ACH_Ending_Hard));
        // 720 frames bring the hard ending to the credits, and Skip goes straight to the main
        // menu.
        Assert.Contains("[scene Credits]", Program.Command("wait 720"));
        Assert.Contains("[scene MainMenu_Scene]", Program.Command("press Skip"));
        Assert.True(Stopped("event:/Music/Cinematics/HardEnding") && Stopped("event:/Music/Cinematics/Credits"));
        Program.Boot(); // its unlocks and achievements were saved
        Assert.True(Unlocked(Achievement.ACH_Misc_Speedrun));
        Assert.Contains("CursedRing_TW", Holder.Game.UnlockedItems);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SparingTheLastBossTalksOnceAVisitAndTheMainMenuContinuesTheStory()
    {
        RunToTheLastBoss();
        // The screen is appended so the talk shown after the fight is part of the checked text.
        string ending = SpareTheFight() + Program.Screen(true);
        Assert.Contains("You spared me. Why?", ending);
        Assert.True(Unlocked(Achievement.ACH_Ending_Easy_EnterHardmode));
        // The first talk has already moved the saved state on to SecondTalk, ready for the next
        // visit.
        Assert.Equal(GoodEasyEndingState.SecondTalk, SaveManager.LoadGoodEasyEndingState());
        Assert.Contains("Rest now. The run is over.", Program.Command("press Continue"));
        Assert.Contains(RuntimeManager.CreatedInstances, i => i.Path == "event:/SFX/Combat/DeadlyDamage");
        string menu = Program.Command("press Continue");
        Assert.Contains("[scene MainMenu_Scene]", menu);
        Assert.Contains("[button Continue Story]", menu);

        // After a reboot, Continue Story plays the next talk and moves the saved state on to
        // ThirdTalk.
        Program.Boot();
        Assert.Contains("You came back.", Program.Command("press Continue Story"));
        Assert.Equal(GoodEasyEndingState.ThirdTalk, SaveManager.LoadGoodEasyEndingState());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheMainMenusContinueStoryGoesOnOnTheGoodEndingOverworldUntilItsFarewell()
    {
        GameTest.BootAfterTutorial();
        // Saved before the boot, so the menu the boot returns is already built for the good-ending
        // overworld.
        SaveManager.SaveGoodEasyEndingState(GoodEasyEndingState.OnOverworld);
        string menu = Program.Boot();
        Assert.Contains("[button Continue Story]", menu);
        Assert.DoesNotContain("[button Start]", menu);   // in place of a new run
        string start = Program.Command("press Continue Story");
        Assert.Contains("[scene GoodEndingOWBG_Scene]", start);
        Assert.Equal("GoodEndingOWBG_Scene", Program.Command("scene"));
        Assert.Contains("Bosch: The way is open.", start);

        string farewell = Do("press Continue", "press Stranger", "click Stranger");
        Assert.Contains("Bosch: This is where the story ends.", farewell);
        Assert.Contains("[scene MainMenu_Scene]", Program.Command("press Continue"));
        // The farewell resets the saved state to NoState.
        Assert.Equal(GoodEasyEndingState.NoState, SaveManager.LoadGoodEasyEndingState());
        Assert.Empty(EngineLoop.Errors);
    }
}
