/*
 * Drives the dialogue testing scene with typed presses. Once the brave flag is changed, the
 * conversation takes its brave branch. Started a second time, it opens with a remembered line
 * instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DialogueTests
{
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

        // Started again after Leave, the same conversation opens at the node the tracker stored.
        Assert.Contains("We have met before, I remember you.", Program.Command("press Test Conversation"));
        Assert.Empty(EngineLoop.Errors);
    }
}
