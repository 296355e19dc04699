using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A run played through its scenes as typed: main menu → overworld → an enemy room's fight in "CombatScene", played
// turn by turn → back to the overworld with the results, or, the fight lost, game over → main menu without the run.
public class PlaythroughTests
{
    static GameInformationHolder Holder => SceneKit.Asset<GameInformationHolder>();
    static PlayerInGameData Player => Holder.Run.playerData;
    static CombatStats Stats => (CombatStats)SceneKit.Get(Object.FindObjectOfType<CombatManager>(), "_stats");
    static bool InCombat => SceneManager.GetActiveScene().name == "CombatScene";

    static string Do(params string[] commands) => string.Join("\n", commands.Select(Program.Command));

    // A new run (Start, Boyle, Embark), then the zone's easy enemy room, through the room ahead of it in its pile.
    internal static void NewRunToTheEnemyRoom(System.Action<CharacterInGameData> party = null)
    {
        MainMenuTests.BootAfterTutorial();
        Random.InitState(1); // the same party, deck and enemy turns every time
        Do("press Start", "press Boyle", "press Embark", "wait 240");
        foreach (var member in Player.CharacterListData.OfType<CharacterInGameData>()) party?.Invoke(member);
        var zone = Holder.Run.CurrentZoneData;
        var enemy = zone.ZoneCards.First(c => c.CardType == CardType.EnemyEasy);
        var ahead = zone.ZonePiles.First(p => p.Cards.Contains(enemy)).GetFirstUnsolvedCard();
        string Label(Card card) => SceneKit.Asset<PortalSignsDataBaseSO>().TryGetSignIcon(card.SignIconType).name;
        if (ahead != enemy) Do("press " + Label(ahead), "press Bosch");
        Do("press " + Label(enemy), "click Enemy");
    }

    [Fact]
    public void AnEnemyRoomsFightPlayedToAWinReturnsToTheOverworldWithItsResults()
    {
        NewRunToTheEnemyRoom();
        int coins = Player.PlayerCurrency;
        var health = Stats.Characters.Values.ToDictionary(c => c.Name, c => c.CurrentHealth);
        for (int turn = 0; turn < 6 && InCombat && Stats.InCombat; turn++)
        {
            // each member in turn steps before the weakest enemy and slaps it
            for (int i = 0; i < 3 && Stats.InCombat; i++)
            {
                GameTest.PlayerTurn();
                var foe = Stats.EnemiesOnField.Values.Where(e => e.IsAlive).OrderBy(e => e.CurrentHealth).FirstOrDefault();
                if (foe == null) break;
                var member = Stats.CharactersOnField.Values.FirstOrDefault(c => c.FieldID == i);
                if (member != null) Do($"drag Character{member.SlotID} Position{foe.SlotID}", $"click Character{foe.SlotID}", "click Slap", "press Fill All", "press Perform Ability");
                health = Stats.Characters.Values.ToDictionary(c => c.Name, c => c.CurrentHealth);
            }
            if (Stats.InCombat) { GameTest.PlayerTurn(); Program.Command("press End Turn"); }
        }
        EngineLoop.RunUntil(() => !InCombat, 3000);
        string loot = Program.Command("wait 240");
        Program.Command("press Continue");

        Assert.Contains("[scene OWBG_Scene]", loot);
        Assert.Contains(Player.PlayerCurrency.ToString(), loot);
        Assert.True(Player.PlayerCurrency > coins);
        // the fallen are gone, the others keep the health the fight left them
        Assert.Equal(health.Where(h => h.Value > 0).OrderBy(h => h.Key).Select(h => $"{h.Key} {h.Value}"),
            Player.CharacterListData.OfType<CharacterInGameData>().Select(c => $"{c.Character.characterName} {c.CurrentHealth}").OrderBy(h => h));
        Assert.True(Holder.Run.IsCurrentCardSolved());
        Assert.Equal(Player.PlayerCurrency, SaveManager.LoadRunData(false).playerSaveData.currency);
        Assert.Contains("[button Bosch]", Program.Screen(true));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AnEnemyRoomsFightLostEndsTheRunAndGoesBackToTheMainMenu()
    {
        NewRunToTheEnemyRoom(member => member.SetCurrentHealth(1));
        Assert.NotNull(SaveManager.LoadRunData(false));
        for (int turn = 0; turn < 8 && InCombat && Stats.InCombat; turn++)
        {
            GameTest.PlayerTurn();
            if (!Stats.InCombat) break;
            // a member out of reach steps before an enemy that faces no one, then the enemies act
            var free = Stats.EnemiesOnField.Values.Where(e => e.IsAlive).Select(e => e.SlotID)
                .FirstOrDefault(s => !Stats.CharactersOnField.Values.Any(c => c.IsAlive && c.SlotID == s), -1);
            var idle = Stats.CharactersOnField.Values.FirstOrDefault(c => c.IsAlive && !Stats.EnemiesOnField.Values.Any(e => e.IsAlive && e.SlotID == c.SlotID));
            if (free >= 0 && idle != null) Program.Command($"drag Character{idle.SlotID} Position{free}");
            Program.Command("press End Turn");
        }
        string over = GameTest.Leave();
        Assert.Contains("Bosch:", over);
        Assert.Contains("[scene MainMenu_Scene]", over);
        Assert.Contains("[button Continue (disabled)]", over);
        Assert.Null(SaveManager.LoadRunData(false));
        Assert.Empty(EngineLoop.Errors);
    }
}
