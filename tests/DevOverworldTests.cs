/*
 * Exercises the developer test menu and overworld by command. Runs are started from the menu's
 * buttons, mini-map rooms are walked one at a time to the first enemy room with a stop at the
 * bonfire, and fights are played through with GameTest.Fight("Slap"). Start clears saves and boots
 * before loading the menu, so each test begins fresh. The refund test borrows the run setup of
 * PlaythroughTests, hooks a member before the fight and checks the coins against the same price
 * and rounding the assertion computes.
 */
using System;
using System.Linq;
using Tools;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// "TestMenu" (TestMenuManager) into "OW_Scene" (OverworldNewManager): a run prepared, its rooms on the mini map,
// travel between them and a combat entered; "OW_Scene" loaded without a run; a fallen ranked member's refund.
public class DevOverworldTests
{
    static GameInformationHolder Holder => SceneKit.Asset<GameInformationHolder>();

    static string Fight() => GameTest.Fight("Slap");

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

        string shop = Program.Command("click Shopkeeper"); // the first room's shop lists its items and closes
        // Every ShopItemData in the first shop must appear as a button; OfType skips entries of
        // any other type.
        Assert.All(run.CurrentZoneData.ShopDataArray[0].shopItems.OfType<ShopItemData>(), s => Assert.Contains("[button " + s.item.wearableName, shop));
        Assert.Contains("[button Close]", shop);
        Program.Command("press Close");
        Assert.DoesNotContain("[button Close]", Program.Screen(true));

        int enemyRoom = run.CurrentZoneData.RoomsData.First(r => r.RoomType == RoomType.Enemy).RoomID;
        int bonfire = run.CurrentZoneData.RoomsData.First(r => r.RoomPrefabName == "BonfireRoom").RoomID; // on the way, every roll
        // Room ids are clicked from 1 up to the enemy room, so travel passes each room between;
        // only the bonfire room opens its menu.
        for (int i = 1; i <= enemyRoom; i++)
        {
            Program.Command("click MiniMapRoom_" + i);
            if (i != bonfire) continue;
            Assert.Contains("[button Close]", Program.Command("click Bonfire")); // the rank-up menu: the members' slots, a member's next rank price
            // Both sides are wrapped in newlines so the price must match a whole line; a price of
            // 20 would otherwise also match inside 120.
            Assert.Contains("\n" + CharacterRankUtils.GetRankPrice(run.playerData.CharacterListData[0].Rank + 1) + "\n", "\n" + Program.Command("press Member 1") + "\n");
            Program.Command("press Close");
            Assert.DoesNotContain("[button Member 1]", Program.Screen(true));
        }
        Assert.Equal(enemyRoom, run.CurrentCardID);
        Assert.Null(Program.Find("MiniMapRoom_" + (enemyRoom + 1))); // beyond a room not won yet

        screen = Program.Command("click Enemy");
        var combat = Holder.CombatData;
        Assert.Contains("[scene CombatScene]", screen);
        Assert.Equal("OW_Scene", combat.owSceneName);
        Assert.Equal("Default_CombatEnv", combat.combatEnvironmentPrefabName);
        Assert.Equal(new[] { "Mung", "Keko" }, combat.enemyBundle.Enemies.Select(e => e.enemy.enemyName));
        // Equal compares element by element, so the combat's party must be the run's members in
        // the same order.
        Assert.Equal(run.playerData.CharactersInParty, combat.CharactersData);

        Assert.Contains("[button Continue]", Fight()); // won: the loot screen, then the map
        Program.Command("press Continue");
        Assert.DoesNotContain("[button Continue]", Program.Screen(true));

        int last = run.CurrentZoneData.RoomsData.Length - 1;
        Assert.Null(Program.Find("MiniMapRoom_" + last));
        Program.Command("press Unlock Map"); // the developer's button: every room shows, and can be travelled to
        Program.Command("click MiniMapRoom_" + last);
        Assert.Equal(last, run.CurrentCardID);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void RandomStartTakesTwoOfTheUnlockedCharacters()
    {
        Assert.Contains("[scene OW_Scene]", Start("Random Start"));
        var names = Holder.Run.playerData.CharactersInParty.Select(c => c.Character.characterName).ToArray();
        // Two distinct names mean two different members, each one of the three listed.
        Assert.Equal(2, names.Distinct().Count());
        Assert.All(names, n => Assert.Contains(n, new[] { "Boyle", "Hans", "Nowak" }));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void OWSceneWithoutARunStartsOneAndSoDoesWinningAnAudioGymFight()
    {
        GameTest.ClearSaves();
        Program.Boot();
        Assert.Contains("Shop room", Program.Command("load OW_Scene"));
        // The manager's own startingCharacters are the pool the random pair must come from.
        var starting = Object.FindObjectOfType<OverworldNewManager>().startingCharacters.Select(c => c.characterName);
        var names = Holder.Run.playerData.CharactersInParty.Select(c => c.Character.characterName).ToArray();
        Assert.Equal(2, names.Distinct().Count());
        Assert.All(names, n => Assert.Contains(n, starting));

        // After a fresh boot, winning the audio gym's Roids fight lands in OW_Scene with a new
        // two-member run.
        Program.Boot();
        Program.Command("load AudioGymMenu");
        Program.Command("press Roids");
        string screen = Fight();
        Assert.Contains("[scene OW_Scene]", screen);
        Assert.Contains("Shop room", screen);
        Assert.Equal(2, Holder.Run.playerData.CharactersInParty.Count());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ARankedMemberWhoFallsInAWonFightRefundsPartOfItsRankPrice()
    {
        // the first member but the main one, ranked up as the rank menu does, comes to the fight with 1 health
        PlayerInGameData player = null;
        CharacterInGameData ranked = null;
        int coins = 0;
        PlaythroughTests.NewRunToTheEnemyRoom(member =>
        {
            // Only the first non-main member is ranked; later calls return early once ranked is
            // set.
            if (member.IsMainCharacter || ranked != null) return;
            player = Holder.Run.playerData;
            // ranked is assigned inside the IndexOf call, so the index found is that member's; it
            // pays the rank-1 price.
            player.RankUpCharacter(Array.IndexOf(player.CharacterListData, ranked = member), CharacterRankUtils.GetRankPrice(1));
            ranked.SetCurrentHealth(1);
            // Coins are read after paying, so the final check compares against the balance the
            // fight starts with.
            coins = player.PlayerCurrency;
        });
        string loot = Fight();

        // The refund is the rank-1 price times the recovery share, rounded up: a price of 10 and a
        // share of 0.25 would give 3.
        int refund = Mathf.CeilToInt(CharacterRankUtils.GetRankPrice(1) * CharacterRankUtils.expDeathRecoveryPercentage);
        // The expected gain is an easy bundle's loot for this zone plus the refund.
        int gained = Holder.Run.CurrentZoneDB.CalculateBundleLoot(BundleDifficulty.Easy) + refund;
        Assert.Contains("[scene OWBG_Scene]", loot);
        Assert.Contains(ranked.Character.characterName, loot);
        // The fallen member is removed from the player's list.
        Assert.DoesNotContain(ranked, player.CharacterListData);
        Assert.Contains("\n" + gained + "\n", Program.Screen(true));
        Assert.Equal(coins + gained, player.PlayerCurrency);
        Assert.Empty(EngineLoop.Errors);
    }
}
