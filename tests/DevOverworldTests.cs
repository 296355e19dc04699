using System.Linq;
using UnityEngine;
using Xunit;

// "TestMenu" (TestMenuManager) into "OW_Scene" (OverworldNewManager): a run prepared, its rooms on the mini map,
// travel between them and a combat entered.
public class DevOverworldTests
{
    static GameInformationHolder Holder => SceneKit.Asset<GameInformationHolder>();

    static string Start(string button)
    {
        GameTest.ClearSaves();
        Program.Boot();
        Program.Command("load TestMenu");
        return Program.Command("press " + button);
    }

    [Fact]
    public void StartReachesTheOverworldWhoseRoomsLeadToACombat()
    {
        string screen = Start("Start");
        var run = Holder.Run;
        Assert.Contains("[scene OW_Scene]", screen);
        Assert.Contains("Shop room", screen);
        Assert.Equal(new[] { "Boyle", "Burnout" }, run.playerData.CharactersInParty.Select(c => c.Character.characterName).OrderBy(n => n));

        int enemyRoom = run.CurrentZoneData.RoomsData.First(r => r.RoomType == RoomType.Enemy).RoomID;
        for (int i = 1; i <= enemyRoom; i++) Program.Command("click MiniMapRoom_" + i);
        Assert.Equal(enemyRoom, run.CurrentCardID);
        Assert.Null(Program.Find("MiniMapRoom_" + (enemyRoom + 1))); // beyond a room not won yet

        screen = Program.Command("click Enemy");
        var combat = Holder.CombatData;
        Assert.Contains("[scene CombatScene]", screen);
        Assert.Equal("OW_Scene", combat.owSceneName);
        Assert.Equal("Default_CombatEnv", combat.combatEnvironmentPrefabName);
        Assert.Equal(new[] { "Mung", "Keko" }, combat.enemyBundle.Enemies.Select(e => e.enemy.enemyName));
        Assert.Equal(run.playerData.CharactersInParty, combat.CharactersData);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void RandomStartTakesTwoOfTheUnlockedCharacters()
    {
        Assert.Contains("[scene OW_Scene]", Start("Random Start"));
        var names = Holder.Run.playerData.CharactersInParty.Select(c => c.Character.characterName).ToArray();
        Assert.Equal(2, names.Distinct().Count());
        Assert.All(names, n => Assert.Contains(n, new[] { "Boyle", "Hans", "Nowak" }));
        Assert.Empty(EngineLoop.Errors);
    }
}
