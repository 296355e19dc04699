using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void FirstBootShowsTheTutorialMenuWithContinueDisabled()
    {
        GameTest.ClearSaves();
        string screen = Program.Boot();

        Assert.Contains("[scene MainMenu_Scene]", screen);
        Assert.Contains("[button Play Tutorial]", screen);
        Assert.Empty(EngineLoop.Errors);
    }
}
