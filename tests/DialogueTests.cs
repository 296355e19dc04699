using System.Collections;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DialogueTests
{
    // The overworld's dialogue parts in a scene of their own; the handler gets the run and game data as OverworldManagerBG gives them.
    static DialogueHandler Overworld(out RunDataSO run, out InGameDataSO game)
    {
        GameTest.ClearSaves();
        Program.Boot();
        NtfUtils.InitializeNotifications();
        DialogueHandler handler = null;
        EngineLoop.Build(() => { SceneKit.NewScene(); handler = DialogueParts.BuildOverworld(null); });
        var holder = SceneKit.Asset<GameInformationHolder>();
        game = holder.Game;
        run = ScriptableObject.CreateInstance<RunDataSO>();
        run.InitializeRun(game, new InitialCharacter[] { new InitialCharacter(LoadedAssetsHandler.GetCharacter("Boyle_CH"), 0, 0, true) }, new string[0]);
        run.playerData.AddCurrency(25);
        holder.PrepareGameRun(run);
        var manager = new GameObject("Overworld");
        manager.SetActive(false);
        var overworld = manager.AddComponent<OverworldManagerBG>();
        SceneKit.Set(overworld, "_informationHolder", holder);
        handler.DataInitialization(overworld, game, run, run.playerData, run.inGameData);
        return handler;
    }

    static DialogueHolderUILayout Panel(Component handler) => (DialogueHolderUILayout)SceneKit.Get(handler, "_dialoguePanel");

    [Fact]
    public void TalkingToAntonShowsHisLinesAndPayingHimRunsTheGamesCommands()
    {
        var handler = Overworld(out var run, out var game);

        Assert.True(handler.TryStartConversation("Stranger_Dialogue"));
        Assert.Contains("Anton: Hello, traveller. Could you spare 10 coins for an old man?", Program.Command("wait 120"));
        Assert.Equal("Anton", Panel(handler).LeftSpeaker.CurrentData.speakerName);
        Program.Command("press Continue");
        string paid = Program.Command("press Pay him 10 coins");

        Assert.Contains("Anton: Bless you! I will remember this.", paid);
        Assert.Equal("Anton_Happy", Panel(handler).LeftSpeaker.CurrentBundle.portrait.name);
        Assert.Equal(10, game.GetIntData(DataUtils.antonPayedVar));
        Assert.Equal(15, run.playerData.PlayerCurrency);
        Assert.Equal(10, SaveManager.LoadGameData(false).intGameData[DataUtils.antonPayedVar]);
        Assert.Equal("Boyle", Panel(handler).RightSpeaker.CurrentData.speakerName);
        Program.Command("press Continue");
        Assert.True(run.inGameData.ContainsVisitedNode("Anton_Paid"));
        Assert.Null(Program.FindButton("Continue"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void RefusingAntonLeadsToTheRefusedNodeAndLeavesTheCoins()
    {
        var handler = Overworld(out var run, out var game);
        handler.TryStartConversation("Stranger_Dialogue");
        Program.Command("wait 120");
        Program.Command("press Continue");

        string refused = Program.Command("press Refuse");

        Assert.Contains("Anton: Then go on your way, and mind the crows.", refused);
        Assert.DoesNotContain("Bless you", refused);
        Assert.Equal(0, game.GetIntData(DataUtils.antonPayedVar));
        Assert.Equal(25, run.playerData.PlayerCurrency);
        Assert.True(run.inGameData.GetDialogueVariable("$refusedAnton").AsBool);
    }

    [Fact]
    public void CombatDialogueRunsUntilItsLastLine()
    {
        Program.Boot();
        NtfUtils.InitializeNotifications();
        CombatDialogueHandler handler = null;
        EngineLoop.Build(() => { SceneKit.NewScene(); handler = DialogueParts.BuildCombat(null); });
        bool done = false;
        var action = new PlayDialogueUIAction(handler.program, handler.startNode);
        handler.StartCoroutine(Run(action.Execute(new CombatStats { dialogue = handler }), () => done = true));

        Assert.Contains("Boyle: Stay behind me!", Program.Command("wait 120"));
        Assert.Equal("Boyle", Panel(handler).LeftSpeaker.CurrentData.speakerName);
        Assert.Contains("Hans: I have your back.", Program.Command("press Continue"));
        Program.Command("press Continue");
        Assert.True(done);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GameOverShowsBoschsLineForTheBossThenEnds()
    {
        Program.Boot();
        NtfUtils.InitializeNotifications();
        GameOverDialogueHandler handler = null;
        EngineLoop.Build(() => { SceneKit.NewScene(); DialogueParts.BuildCombat(null); handler = SceneKit.One<GameOverDialogueHandler>(); });
        bool done = false;
        handler.StartCoroutine(Run(handler.ProcessGameOver(BossType.Roids), () => done = true));

        Assert.Contains("Bosch: Roids was too much for you, was it?", Program.Command("wait 120"));
        Assert.Contains("Bosch: Back to the start with you.", Program.Command("press Continue"));
        Program.Command("press Continue");
        Assert.True(done);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void DialogueTestingRunsItsTestDialogueAndTheTrackerRemembersItsNode()
    {
        Program.Boot();
        SceneManager.LoadScene("DialogueTesting");
        Program.Command("wait 2");
        Program.Command("press Change $brave");

        string first = Program.Command("press Test Conversation");
        Assert.Contains("Anton", first);
        Assert.Contains("Nice to meet you, stranger.", first);
        Assert.Contains("I feel brave today!", Program.Command("press Continue"));
        Assert.Contains("Boyle", Program.Screen(true));
        Program.Command("press Continue");
        Program.Command("press Leave");

        Assert.Contains("We have met before, I remember you.", Program.Command("press Test Conversation"));
        Assert.Empty(EngineLoop.Errors);
    }

    static IEnumerator Run(IEnumerator routine, System.Action then)
    {
        yield return routine;
        then();
    }
}
