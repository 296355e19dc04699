using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Helpers shared by the test classes. They all act on the one static world, so each caller starts
/// from a boot.
/// </summary>
public static class GameTest
{
    /// <summary>Saves of the test run go to a folder of its own.</summary>
    public static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Runs once when the test assembly loads, before any test, so the save folder and the seed are
    /// in place for the first boot.
    /// </summary>
    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
        UnityEngine.Random.InitState(0); // the same rolls every run of the suite
        // Removes the temporary save folder when the test process ends.
        AppDomain.CurrentDomain.ProcessExit += (sender, args) => ClearSaves();
    }

    /// <summary>A first run: no save files.</summary>
    public static void ClearSaves()
    {
        // Deletes recursively, with the files inside. A missing folder already counts as a first
        // run.
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }

    /// <summary>A player who has done the first tutorial: versions written by a first boot, then the game's saves.</summary>
    public static string BootAfterTutorial()
    {
        // A boot on empty saves writes what a first boot writes. The tutorial flag and default
        // game data are then saved, and the second boot starts from them and returns its screen.
        ClearSaves();
        Program.Boot();
        SaveManager.SaveFirstTutorialState(true);
        SaveManager.FullSaveGameData(null);   // the game's default unlocks: Nowak, Boyle and Hans
        return Program.Boot();
    }

    /// <summary>The sign a card's portal shows in the overworld: the button pressed to travel to its room.</summary>
    public static string Label(Card card) => SceneKit.Asset<PortalSignsDataBaseSO>().TryGetSignIcon(card.SignIconType).name;

    /// <summary>
    /// Read anew on every use, because each combat scene has its own CombatManager.
    /// </summary>
    static CombatStats Stats => (CombatStats)SceneKit.Get(UnityEngine.Object.FindObjectOfType<CombatManager>(), "_stats");
    public static bool InCombat => SceneManager.GetActiveScene().name == "CombatScene";

    /// <summary>Until the player can act (past Bosch's combat tips, which it returns) or the fight is over.</summary>
    public static string PlayerTurn()
    {
        string tips = "";
        while (true)
        {
            // Stops once the scene is left, the fight ends, input unlocks, or a Continue button
            // shows.
            EngineLoop.RunUntil(() => !InCombat || !Stats.InCombat || !Stats.PlayerInputLocked || Program.FindButton("Continue") != null, 3000);
            // Only a Continue button, meaning a tip, keeps the loop going. Anything else means the
            // player can act or the fight is over.
            if (!InCombat || !Stats.InCombat || Program.FindButton("Continue") == null) return tips;
            tips += Program.Command("press Continue");
        }
    }

    /// <summary>Plays the fight to its end as typed: each turn every member steps before the weakest enemy and uses
    /// the first of these abilities its pigment pays for; returns what the screen showed, up to the scene after.</summary>
    public static string Fight(params string[] abilities)
    {
        string log = "";
        // At most 12 turns, so a fight that never ends still returns; Leave then runs either way.
        for (int turn = 0; turn < 12 && InCombat; turn++)
        {
            // Copied, because the field can change while the members act.
            foreach (var member in Stats.CharactersOnField.Values.ToList())
            {
                log += PlayerTurn();
                if (!InCombat || !Stats.InCombat) break;
                // The weakest foe is the living enemy with the lowest current health, or null once
                // none is left.
                var foe = Stats.EnemiesOnField.Values.Where(e => e.IsAlive).OrderBy(e => e.CurrentHealth).FirstOrDefault();
                // A fallen member, or no target, skips only this member's move.
                if (!member.IsAlive || foe == null) continue;
                log += Program.Command($"drag Character{member.SlotID} Position{foe.SlotID}");
                log += Program.Command($"click Character{member.SlotID}");
                foreach (var ability in abilities)
                {
                    // Abilities are tried in the order given. The first one that brings up Perform
                    // Ability is kept.
                    log += Program.Command("click " + ability) + Program.Command("press Fill All");
                    if (Program.FindButton("Perform Ability") != null) break;
                }
                log += Program.Command("press PerformAbility");
            }
            log += PlayerTurn();
            // End Turn is pressed only while the fight is still running.
            if (InCombat && Stats.InCombat) log += Program.Command("press End Turn");
        }
        return log + Leave();
    }

    /// <summary>Out of the fight that has ended, past what it still shows (tips, the game over's lines); returns it all.</summary>
    public static string Leave()
    {
        string log = "";
        // At most 8 Continue presses, so a screen that keeps showing Continue can't hold the loop
        // forever.
        for (int i = 0; i < 8 && InCombat; i++)
        {
            EngineLoop.RunUntil(() => !InCombat || Program.FindButton("Continue") != null, 3000);
            if (InCombat) log += Program.Command("press Continue");
        }
        // Lets the scene after the fight load before its screen is read.
        return log + Program.Command("wait 240");
    }
}
