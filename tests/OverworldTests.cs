/*
 * Each test starts a fresh run with NewRun, which boots a save past the first tutorial and embarks
 * with Boyle. It then plays rooms by pressing portal signs, clicking room objects and answering
 * dialogues, and checks the screen text along with the run's data and save files. Enter reaches a
 * room that sits behind another in its pile by visiting the room ahead first. Prices are checked
 * by giving the player a known amount of currency and reading what is left.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// "OWBG_Scene" (OverworldManagerBG): zone start, moving, combat rooms, shop, fools, chests, rank up, party menus,
// talking entities, pause and timer, on typed input.
public class OverworldTests
{
    /// <summary>
    /// The run and its player data are read anew on each use, so they follow whatever the last boot
    /// or scene loaded.
    /// </summary>
    static GameInformationHolder Holder => SceneKit.Asset<GameInformationHolder>();
    static RunDataSO Run => Holder.Run;
    static PlayerInGameData Player => Run.playerData;

    // A new run from the main menu, as a player who has done the first tutorial starts it: Start, Boyle, Embark.
    static string NewRun()
    {
        GameTest.BootAfterTutorial();
        // The final wait gives the overworld time to settle before its screen is read.
        Do("press Start", "press Boyle", "press Embark", "wait 240");
        return Program.Screen(true);
    }

    static string Do(params string[] commands) => string.Join("\n", commands.Select(Program.Command));

    /// <summary>
    /// The first card of the given type in the current zone; a zone without one makes First throw.
    /// </summary>
    static Card CardOf(CardType type) => Run.CurrentZoneData.ZoneCards.First(c => c.CardType == type);

    // Enters a card's room as a player reaches it: through the (non-combat) room ahead of it in its pile, then Bosch.
    static string Enter(Card card)
    {
        // Piles are ordered by the card's position in them, with 99 for piles that lack it. The
        // first pile is the one holding the card nearest its front: for a card at index 1 in one
        // pile and absent from the others, that pile sorts first with key 1.
        var pile = Run.CurrentZoneData.ZonePiles.OrderBy(p => System.Array.IndexOf(p.Cards, card) < 0 ? 99 : System.Array.IndexOf(p.Cards, card)).First();
        var ahead = pile.GetFirstUnsolvedCard();
        // Only one room ahead is visited, so the card is expected to be its pile's first or second
        // unsolved room.
        if (ahead != card) Do("press " + GameTest.Label(ahead), "press Bosch");
        return Program.Command("press " + GameTest.Label(card));
    }

    [Fact]
    public void ZoneStartShowsTheRoomsAndThePartyAndSavesTheRun()
    {
        string screen = NewRun();

        Assert.Contains("[scene OWBG_Scene]", screen);
        foreach (var room in new[] { "Shop", "Prize", "Coins", "Stranger", "Bonfire" })
            Assert.Contains($"[button {room}]", screen);
        Assert.Contains("Burnout_OW", screen);
        Assert.Contains("Boyle_OW", screen);
        // The save holds one entry per card of the first zone, so the run was written when the
        // zone started.
        Assert.Equal(Run.CurrentZoneData.CardCount, SaveManager.LoadRunData(false).zoneDeckData[0].zoneCards.Length);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ChoosingACardEntersItsRoomAndBoschShowsTheNextCards()
    {
        NewRun();
        var prize = CardOf(CardType.EventPrize);
        string room = Program.Command("press Prize");
        // Pressing the prize sign enters its room and marks it solved; Bosch then reveals the card
        // behind it in the same pile.
        string next = Program.Command("press Bosch");

        Assert.Contains("Chest", room);
        Assert.Equal(prize.CardID, Run.CurrentCardID);
        Assert.True(Run.IsCurrentCardSolved());
        var behind = Run.CurrentZoneData.ZonePiles.First(p => p.Cards[0] == prize).GetFirstUnsolvedCard();
        Assert.Contains($"[button {GameTest.Label(behind)}]", next);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AnEnemyRoomFillsTheCombatDataAndLoadsTheCombatScene()
    {
        NewRun();
        Enter(CardOf(CardType.EnemyEasy));
        // Clicking the enemy starts the fight: the combat data records the overworld to return to,
        // the encounter's enemies and the party, and the run is set to reload into combat.
        string screen = Program.Command("click Enemy");

        var combat = Holder.CombatData;
        Assert.Contains("[scene CombatScene]", screen);
        Assert.Equal("OWBG_Scene", combat.owSceneName);
        Assert.Equal(new[] { "Mung", "Keko" }, combat.enemyBundle.Enemies.Select(e => e.enemy.enemyName));
        Assert.Equal(Player.CharactersInParty, combat.CharactersData);
        Assert.Equal(ZoneLoadingType.Combat, Run.zoneLoadingType);
    }

    [Fact]
    public void ABossBeatenInCombatGivesItsLootUnlocksItsAchievementAndOpensTheZonePortal()
    {
        // The run is brought to the boss room by the cinematics tests, and every member uses Slap.
        CinematicsTests.NewRunToTheBossRoom();
        var boss = Holder.CombatData.enemyBundle.BossType;
        string loot = GameTest.Fight("Slap");
        Program.Command("press Continue");

        Assert.Contains(Player.ItemListData[0].Item.wearableName, loot);
        // Only the text after the last return to the overworld is searched, split into lines, so
        // the first enemy's name must appear as a whole line.
        Assert.Contains(Holder.CombatData.enemyBundle.Enemies[0].enemy.enemyName, loot[loot.LastIndexOf("[scene OWBG_Scene]")..].Split(System.Environment.NewLine)); // the fallen are listed beside the loot
        Assert.True(Run.IsCurrentCardSolved());
        // The zone portal leads to the next zone, whose rooms include a Coins room.
        Assert.Contains("[button Coins]", Program.Command("click ZonePortal")); // the next zone
        Assert.Equal(ZoneType.Orpheum, Run.CurrentZoneDB.ZoneName);
        Program.Boot();
        // After a fresh boot, the offline achievement for whichever boss type was fought still
        // reads as unlocked.
        Assert.True(SceneKit.Asset<SteamAchievementsManagerData>().IsAchievementOfflineUnlocked(boss == BossType.Roids ? Achievement.ACH_Boss_Roids : Achievement.ACH_Boss_Hickory));
    }

    [Fact]
    public void TheShopSellsAnItemForItsPrice()
    {
        NewRun();
        // Five coins buy the Pocket Watch and leave one, so its price is 4; Brass Knuckles is only
        // checked as listed.
        Player.AddCurrency(5);
        string shop = Do("press Shop", "click Shopkeeper");
        Do("press Pocket Watch", "press Yes");

        Assert.Contains("[button Pocket Watch]", shop);
        Assert.Contains("[button Brass Knuckles]", shop);
        Assert.Equal(1, Player.PlayerCurrency);
        Assert.Equal("Pocket Watch", Player.ItemListData[0].Item.wearableName);
    }

    [Fact]
    public void TheShopRefusesAnItemShortOfCurrency()
    {
        NewRun();
        Do("press Shop", "click Shopkeeper");

        // With no coins the item's button is not pressable, the command reports that, and no item
        // is added.
        Assert.Equal("\"Pocket Watch\" can't be pressed now.", Program.Command("press Pocket Watch"));
        Assert.Equal(0, Player.PlayerItemCount);
    }

    [Fact]
    public void AFoolIsHiredForItsPrice()
    {
        NewRun();
        // Ten coins leave three after hiring, a price of 7; the fool's name comes from the zone
        // data, so the test follows whichever fool the zone holds.
        Player.AddCurrency(10);
        string fool = Run.CurrentZoneData.FoolsDataArray[0].fools[0].character.characterName;
        Enter(CardOf(CardType.EventFools));
        Do("click Fools", "press " + fool, "press Yes");

        Assert.Equal(3, Player.PlayerCurrency);
        Assert.Contains(Player.CharacterListData, c => c != null && c.Character.characterName == fool);
    }

    [Fact]
    public void TheFoolsRefuseACharacterShortOfCurrency()
    {
        NewRun();
        string fool = Run.CurrentZoneData.FoolsDataArray[0].fools[0].character.characterName;
        Enter(CardOf(CardType.EventFools));
        Program.Command("click Fools");

        // List slots can be null, hence the null checks before reading a character's name.
        Assert.Equal($"\"{fool}\" can't be pressed now.", Program.Command("press " + fool));
        Assert.DoesNotContain(Player.CharacterListData, c => c != null && c.Character.characterName == fool);
    }

    [Fact]
    public void AFreeFoolJoinsThroughItsDialogue()
    {
        NewRun();
        var card = CardOf(CardType.EventFreeFool);
        // The free fool's name is its card's sign icon name, which also names the dialogue option
        // that takes it along.
        string fool = card.SignIconType.ToString();
        int members = Player.CharacterCount;
        Enter(card);
        string line = Program.Command("click Stranger");
        Do("press Continue", $"press Take {fool} along", "press Continue");

        Assert.Contains(fool + ":", line);
        Assert.Equal(members + 1, Player.CharacterCount);
    }

    [Fact]
    public void ChestsGiveTheirItemAndTheirCoins()
    {
        NewRun();
        // The coins chest's amount is read from the zone data, and the player's currency must
        // equal it afterwards, so the run starts with no coins.
        string prize = Do("press Prize", "click Chest", "press Continue");
        int coins = Run.CurrentZoneData.MoneyChestDataArray[0].money;
        string money = Do("press Bosch", "press Coins", "click Chest", "press Continue");

        Assert.Contains("Golden Idol", prize);
        Assert.Equal("Golden Idol", Player.ItemListData[0].Item.wearableName);
        Assert.Contains($"{coins} coins!", money);
        Assert.Equal(coins, Player.PlayerCurrency);
    }

    [Fact]
    public void TheBonfireRanksACharacterUpForItsPriceAndRefusesItShort()
    {
        NewRun();
        Do("press Bonfire", "click Bonfire", "press Member 1");
        Assert.Equal("\"Rank Up\" can't be pressed now.", Program.Command("press Rank Up"));

        // Twelve coins, then Rank Up, leave two: a price of 10, with the first member at rank 1
        // afterwards.
        Player.AddCurrency(12);
        Do("press Member 1", "press Rank Up");

        Assert.Equal(1, Player.CharacterListData[0].Rank);
        Assert.Equal(2, Player.PlayerCurrency);
    }

    [Fact]
    public void AMembersInformationShowsInThePartyMenuAndAtTheBonfireWithItsNextRank()
    {
        NewRun();
        // Party menu slots are numbered from 1, so the main character's zero-based party slot is
        // offset by one.
        string party = Do("press Party", "click Party" + (Player.CharacterListData[0].PartySlot + 1)); // Burnout, the main character

        Assert.Contains("Character: Burnout_Front, Burnout, 14 / 14", party);
        Assert.Contains("Ability 1: Scorch_Icon, Scorch", party);
        Assert.Contains("Passive 1: Focus_Icon", party);
        Assert.Contains("After taking damage equal to its maximum health, this unit becomes Focused.", Program.Command("point Passive 1"));

        string rank = Do("press Close", "press Bonfire", "click Bonfire", "press Member 1");
        // The bonfire shows the current and the next rank's stats: maximum health 14 now and 16
        // after ranking, plus a second ability.
        Assert.Contains("Rank: 1, 2", rank);
        Assert.Contains("Character: Burnout_Front, Burnout, 14 / 14", rank);
        Assert.Contains("Next Rank Character: Burnout_Front, Burnout, 16 / 16", rank);
        Assert.Contains("Next Rank Ability 2: Sap_Icon, Sap", rank);
        Assert.Contains("Deal 2 damage to the opposing enemy and produce 2 pigment.", Program.Command("point Next Rank Ability 2"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ItemsAndMembersMovedInThePartyMenuStayMoved()
    {
        NewRun();
        Do("press Prize", "click Chest", "press Continue");
        int boyleSlot = Player.CharacterListData[1].PartySlot;
        // The idol is given to the first member, then that member is dragged onto Boyle's party
        // slot; both changes must remain in the player data after the menus close.
        Do("press Items", "drag Item1 Member1", "press Close", "press Party", "drag Member1 Party" + (boyleSlot + 1), "press Close");

        Assert.Equal("Golden Idol", Player.CharacterListData[0].AttachedItem.wearableName);
        Assert.Equal(boyleSlot, Player.CharacterListData[0].PartySlot);
        Assert.Contains("GoldenIdol_TW_Image", Do("press Items"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AMemberSwappedInTheCharacterExchangeMenuStaysSwapped()
    {
        NewRun();
        int boyleSlot = Player.CharacterListData[1].PartySlot;
        Do("press Prize", "click Chest", "press Continue", "press Continue", "press Items", "drag Item1 Member2", "press Close"); // Boyle holds the idol
        // The exchange menu offers Hans, who is dragged onto the second exchange slot in place of
        // Boyle.
        Assert.Contains("Hans_Front", Program.Command("press Exchange"));
        Do("drag Hans_Front Exchange2", "press Done", "press Yes");

        var hans = Player.CharacterListData[1];
        Assert.Equal("Hans", hans.Character.characterName);
        // Hans takes Boyle's list entry and party slot, while the idol Boyle held goes back to the
        // inventory.
        Assert.Equal(boyleSlot, hans.PartySlot);
        Assert.DoesNotContain(Player.CharacterListData, c => c != null && c.Character.characterName == "Boyle");
        Assert.Contains("Hans_OW", Program.Screen(true));
        Program.Command("press Items");
        Assert.Single(Program.Screen(true).Split('\n'), "GoldenIdol_TW_Image"); // back in the inventory; Hans holds nothing
        // After Hans's slot is dragged onto the first member slot, the count of screen lines that
        // are a member's name must equal the party count.
        Do("press Close", "press Party", $"drag Party{boyleSlot + 1} Member1"); // Hans leaves the party: his slot shows no name
        Assert.Equal(Player.CharactersInPartyCount, Program.Screen(true).Split('\n').Count(l => Player.CharacterListData.Any(c => c?.Character.characterName == l)));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void LootThatDoesNotFitIsSwappedInTheItemExchangeMenu()
    {
        NewRun();
        var knife = LoadedAssetsHandler.GetWearable("RustyKnife_SW");
        // The inventory is filled with knives up to its maximum, so the chest's idol has no room
        // and the exchange menu opens.
        for (int i = 0; i < Player.MaxItems; i++) Player.AddNewItem(knife);
        Assert.Contains("but you don't have space", Do("press Prize", "click Chest"));
        // Dragging the idol onto the first slot swaps it in, so the item count stays at the
        // maximum and the first item becomes the idol.
        Do("press Continue", "drag GoldenIdol_TW_Image Slot1", "press Done", "press Yes");

        Assert.Equal("Golden Idol", Player.ItemListData[0].Item.wearableName);
        Assert.Equal(Player.MaxItems, Player.PlayerItemCount);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TalkingToAStrangerRunsTheRoomsDialogueThenItsOverworldTutorialOnlyTheFirstTime()
    {
        NewRun();
        string line = Do("press Stranger", "click Stranger");

        Assert.Contains("Anton: Hello, traveller.", line);
        Assert.Contains("[button Refuse]", Program.Command("press Continue"));
        Assert.Contains("Anton: Then go on your way, and mind the crows.", Program.Command("press Refuse"));
        Assert.Contains("Bosch: Not everyone out here wants to fight.", Program.Command("press Continue"));   // the first talk's tutorial
        Assert.Contains("[button Bosch]", Program.Screen(true));
        Program.Command("press Continue");

        // Only the flavour tutorial's ID is saved; after a boot the tutorial data no longer
        // triggers it but still triggers the first item tutorial.
        Assert.Equal(new[] { (int)OverworldTutorialID.FirstFlavourNPC }, SaveManager.LoadOWTutorialSaveData());
        Program.Boot();
        var tutorials = Object.FindObjectOfType<SaveDataHandler>().OWTutorialData;
        Assert.Null(tutorials.TryTriggerTutorial(OverworldTutorialID.FirstFlavourNPC, Tools.NtfUtils.notifications));
        Assert.NotNull(tutorials.TryTriggerTutorial(OverworldTutorialID.FirstItem, Tools.NtfUtils.notifications));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void BronzosDialogueUnlocksSwapsTheNextBossSavesAndGivesAPresent()
    {
        NewRun();
        Enter(CardOf(CardType.Quest));
        // The quest room is entered through the room ahead of it; the opening line counts zero
        // deeds.
        Assert.Contains("Bronzo: 0 deeds to your name", Program.Command("click Bronzo"));
        string line = Do("press Continue", "press Take a present from another time");

        Assert.Contains("Bronzo: That makes 1.", line);   // <<Unlock Bronzo>>: its quest and achievement
        Assert.True(Holder.Game.DidCompleteQuest(QuestIDs.BronzoQuest1));
        Assert.True(SceneKit.Asset<SteamAchievementsManagerData>().IsAchievementOfflineUnlocked(Achievement.ACH_NPC_Bronzo));
        Assert.Equal(BossType.Hickory, Run.zoneData[1].BossBundleArray[0].BossType);   // <<SwapNextZoneBoss Hickory>>
        Assert.Equal((int)BossType.Hickory, SaveManager.LoadRunData(false).zoneDeckData[1].zoneBossBundles[0].vsPresentationType);   // <<SaveProgress>>

        Assert.Contains("Bronzo gave you", Program.Command("press Continue"));   // <<GenerateBronzoPresent>>
        Program.Command("press Continue");
        // Either an item or coins passes this check, since only the sum of both has to be above
        // zero.
        Assert.True(Player.PlayerItemCount + Player.PlayerCurrency > 0);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ThePauseMenuResumesOpensSettingsAndGlossaryAndGoesBackToTheMainMenu()
    {
        NewRun();
        Assert.Contains("[button Resume]", Program.Command("press Esc"));
        Assert.Contains("[toggle Timer: off]", Program.Command("press Settings"));
        // With the timer on, the screen shows the run timer as minutes and seconds.
        Assert.Matches(@"\n\d+:\d\d", Do("set Music 50", "click Timer"));   // the HUD's run timer
        string sounds = Program.Command("sounds");
        foreach (var sound in new[] { "event:/Music/Zone01", "event:/Ambience/Zones", "bus:/Music volume 0.5" })
            Assert.Contains(sound, sounds);
        Assert.Contains("[button Passives]", Do("press Back", "press Glossary"));   // its entries: see MainMenuTests' glossary
        Do("press Close", "press Resume");
        Assert.DoesNotContain("[button Resume]", Program.Screen(true));

        // Going back to the main menu keeps the saved run, and the next boot reads back the music
        // and timer settings changed in the pause menu.
        Assert.Contains("[scene MainMenu_Scene]", Do("press Esc", "press Main Menu"));
        Assert.NotNull(SaveManager.LoadRunData(false));
        Program.Boot();
        string options = Program.Command("press Options");
        Assert.Contains("[slider Music: 50]", options);
        Assert.Contains("[toggle Timer: on]", options);
    }

    [Fact]
    public void TheRunTimerCounts()
    {
        NewRun();
        float before = Run.Timer;
        Program.Command("wait 120");

        // Waiting 120 is expected to add two seconds to the run timer, compared to one decimal
        // place.
        Assert.Equal(before + 2f, Run.Timer, 1);
    }

    [Fact]
    public void TheMainMenusContinueResumesTheSavedRunInItsRoom()
    {
        NewRun();
        // The prize room is solved and the coins room entered; its card ID is kept so the resumed
        // run can be compared with it.
        Do("press Prize", "click Chest", "press Continue", "press Bosch", "press Coins");
        int card = Run.CurrentCardID;

        Assert.Contains("[button Continue]", Program.Boot());
        string screen = Program.Command("press Continue");
        Assert.Contains("[scene OWBG_Scene]", screen);

        // After Continue the run is back on the same card, with its room's chest on screen and the
        // idol still in the inventory.
        Assert.Equal(card, Run.CurrentCardID);
        Assert.Contains("Chest", screen);
        Assert.Equal("Golden Idol", Player.ItemListData[0].Item.wearableName);
        Assert.Empty(EngineLoop.Errors);
    }
}
