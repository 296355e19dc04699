/*
 * Checks that saved state survives a restart through Program.Boot: a run, game data, options and
 * tutorial data saved through SaveManager; a save file overwritten with unparsable text; and game
 * data stamped with version 0. Each test first boots past the tutorial, then reboots and reads the
 * result through the GameInformationHolder asset and the scene's SaveDataHandler.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests
{
    static GameInformationHolder Holder => SceneKit.Asset<GameInformationHolder>();
    /// <summary>
    /// Looked up on every access, so after a reboot it yields the new scene's handler.
    /// </summary>
    static SaveDataHandler Saves => Object.FindObjectOfType<SaveDataHandler>();

    [Fact]
    public void RunGameOptionsAndTutorialDataAreReadBackAfterARestart()
    {
        GameTest.BootAfterTutorial();
        Program.Command("press Start");
        Program.Command("press Embark");
        var run = Holder.Run;
        run.playerData.AddCurrency(7);
        SaveManager.FullSaveRunData(run);
        Holder.Game.TryUnlockItem("RustyKnife_SW");
        SaveManager.FullSaveGameData(Holder.Game);
        Holder.OptionsData.UpdateSoundPercentage(30);
        Holder.OptionsData.UpdateTimerToggle(true);
        Holder.MainTutorialData.OverflowTutorial.hasTriggered = true;
        SaveManager.FullSaveTutorialData(Holder.MainTutorialData);

        // Rebooting reloads from the save files; NotSame below shows the loaded run is a fresh
        // object, not the one saved.
        Program.Boot();
        var loaded = Saves.SavedRunData;
        Assert.NotSame(run, loaded);
        Assert.Equal(run.playerData.CharactersInParty.Select(c => c.Character.name), loaded.playerData.CharactersInParty.Select(c => c.Character.name));
        Assert.Equal(run.playerData.PlayerCurrency, loaded.playerData.PlayerCurrency);
        // Zones match when each one's name joined with its card count matches, in order.
        Assert.Equal(run.zoneData.Select(z => z.ZoneDBName + z.CardCount), loaded.zoneData.Select(z => z.ZoneDBName + z.CardCount));
        Assert.Contains("RustyKnife_SW", Holder.Game.UnlockedItems);
        Assert.Equal(new[] { "Boyle_CH", "Hans_CH", "Nowak_CH" }, Holder.Game.UnlockedCharacters.OrderBy(c => c));
        Assert.Equal(30, Holder.OptionsData.SoundPercentage);
        Assert.True(Holder.OptionsData.TimerActive);
        Assert.True(Saves.TutorialData.OverflowTutorial.hasTriggered);
        Assert.False(Saves.TutorialData.DeathTutorial.hasTriggered);
        Assert.Equal("Tutorial_Death", Saves.TutorialData.DeathTutorial.startNode);
    }

    [Fact]
    public void AnUnreadableSaveIsDeletedAndTheGameStartsAfresh()
    {
        GameTest.BootAfterTutorial();
        // Single fails the test unless exactly one .es3 file exists.
        var file = Directory.GetFiles(GameTest.SaveFolder, "*.es3").Single();
        File.WriteAllText(file, "not a save {");

        string screen = Program.Boot();
        Assert.Contains("[button Play Tutorial]", screen);
        Assert.False(Saves.HasSavedRun);
        Assert.False(Saves.RunCorrupted);
        Assert.Equal(new[] { "Nowak_CH" }, Holder.Game.UnlockedCharacters);
        Assert.Equal(100, Holder.OptionsData.MusicPercentage);
        Assert.DoesNotContain("not a save", File.ReadAllText(file));
    }

    [Fact]
    public void GameDataOfAnOlderVersionIsDropped()
    {
        GameTest.BootAfterTutorial();
        // Stamping version 0 makes the boot drop the game data, back to only Nowak_CH, and rewrite
        // the version as 1.
        SaveManager.UpdateGameVersionSaveData(0);

        Program.Boot();
        Assert.Equal(new[] { "Nowak_CH" }, Holder.Game.UnlockedCharacters);
        Assert.Equal(1, SaveManager.LoadGameSaveDataVersion());
    }
}
