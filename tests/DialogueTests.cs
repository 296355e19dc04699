using System.Collections;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DialogueTests
{
    static DialogueHolderUILayout Panel(Component handler) => (DialogueHolderUILayout)SceneKit.Get(handler, "_dialoguePanel");

    [Fact]
    public void CombatDialogueRunsUntilItsLastLine()
    {
        GameTest.ClearSaves(); // no saved run: the main menu's Continue is then not the dialogue's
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
