using System.Linq;
using UnityEngine;
using Xunit;

// A run played through its scenes as typed: main menu → overworld → an enemy room's fight in "CombatScene", played
// turn by turn → back to the overworld with the results, or, the fight lost, game over → main menu without the run.
public class PlaythroughTests
{
    static GameInformationHolder Holder => SceneKit.Asset<GameInformationHolder>();
    static PlayerInGameData Player => Holder.Run.playerData;
    /// <summary>
    /// Read anew on every use, because each combat scene has its own CombatManager.
    /// </summary>
    static CombatStats Stats => (CombatStats)SceneKit.Get(Object.FindObjectOfType<CombatManager>(), "_stats");

    static string Do(params string[] commands) => string.Join("\n", commands.Select(Program.Command));

    // A new run (Start, Boyle, Embark), then the zone's easy enemy room, through the room ahead of it in its pile.
    internal static void NewRunToTheEnemyRoom(System.Action<CharacterInGameData> party = null)
    {
        GameTest.BootAfterTutorial();
        // Seeded after the boot, so how earlier tests used the generator doesn't change this run's
        // rolls.
        Random.InitState(1); // the same party, deck and enemy turns every time
        Do("press Start", "press Boyle", "press Embark", "wait 240");
        // Empty slots are skipped, and the hook runs for each member before the fight.
        foreach (var member in Player.CharacterListData.OfType<CharacterInGameData>()) party?.Invoke(member);
        var zone = Holder.Run.CurrentZoneData;
        var enemy = zone.ZoneCards.First(c => c.CardType == CardType.EnemyEasy);
        // The first pile holding the enemy. First throws if no pile holds it.
        var ahead = zone.ZonePiles.First(p => p.Cards.Contains(enemy)).GetFirstUnsolvedCard();
        if (ahead != enemy) Do("press " + GameTest.Label(ahead), "press Bosch");
        Do("press " + GameTest.Label(enemy), "click Enemy");
    }

    [Fact]
    public void AnEnemyRoomsFightPlayedToAWinReturnsToTheOverworldWithItsResults()
    {
        NewRunToTheEnemyRoom();
        int coins = Player.PlayerCurrency;
        var members = Stats.Characters.Values.ToList();   // their health is what the fight leaves them
        string fight = GameTest.Fight("Slap");
        Assert.Contains("[scene OWBG_Scene]", fight);
        // Only the screen after the last scene change is searched, so fight text that came earlier
        // can't match.
        string loot = fight[fight.LastIndexOf("[scene OWBG_Scene]")..];   // the overworld's screen after the fight
        Program.Command("press Continue");

        // The overworld shows the new currency.
        Assert.Contains(Player.PlayerCurrency.ToString(), loot);
        Assert.True(Player.PlayerCurrency > coins);
        // the fallen are gone, the others keep the health the fight left them
        Assert.Equal(members.Where(c => c.CurrentHealth > 0).OrderBy(c => c.Name).Select(c => $"{c.Name} {c.CurrentHealth}"),
            Player.CharacterListData.OfType<CharacterInGameData>().Select(c => $"{c.Character.characterName} {c.CurrentHealth}").OrderBy(h => h));
        Assert.True(Holder.Run.IsCurrentCardSolved());
        // The saved run already holds the new currency.
        Assert.Equal(Player.PlayerCurrency, SaveManager.LoadRunData(false).playerSaveData.currency);
        Assert.Contains("[button Bosch]", Program.Screen(true));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AnEnemyRoomsFightLostEndsTheRunAndGoesBackToTheMainMenu()
    {
        // Every member starts the fight at 1 health, so the fight is lost.
        NewRunToTheEnemyRoom(member => member.SetCurrentHealth(1));
        Assert.NotNull(SaveManager.LoadRunData(false));
        // At most 8 turns, so the loop ends even if the fight doesn't.
        for (int turn = 0; turn < 8 && GameTest.InCombat && Stats.InCombat; turn++)
        {
            GameTest.PlayerTurn();
            // PlayerTurn also returns when the fight is over, so this check comes before any move.
            if (!Stats.InCombat) break;
            // a member out of reach steps before an enemy that faces no one, then the enemies act
            var free = Stats.EnemiesOnField.Values.Where(e => e.IsAlive).Select(e => e.SlotID)
                .FirstOrDefault(s => !Stats.CharactersOnField.Values.Any(c => c.IsAlive && c.SlotID == s), -1);
            // free is -1 when every living enemy already faces a member. idle is a living member
            // that faces no enemy.
            var idle = Stats.CharactersOnField.Values.FirstOrDefault(c => c.IsAlive && !Stats.EnemiesOnField.Values.Any(e => e.IsAlive && e.SlotID == c.SlotID));
            // The member moves only when both exist, putting it in reach of an enemy.
            if (free >= 0 && idle != null) Program.Command($"drag Character{idle.SlotID} Position{free}");
            Program.Command("press End Turn");
        }
        // Walks through Bosch's game-over lines to the main menu.
        string over = GameTest.Leave();
        Assert.Contains("Bosch:", over);
        Assert.Contains("[scene MainMenu_Scene]", over);
        Assert.Contains("[button Continue (disabled)]", over);
        // The lost run is deleted, so Continue is disabled.
        Assert.Null(SaveManager.LoadRunData(false));
        Assert.Empty(EngineLoop.Errors);
    }
}
