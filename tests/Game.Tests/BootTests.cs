using UnityEngine;
using Xunit;

public class BootTests : TestBase
{
    [Fact]
    public void J1_FirstLaunchLoadsTutorial_ThenMenuOnceTutorialDone()
    {
        Levels.Load(Levels.Boot);
        EngineLoop.Frame();
        Assert.Equal(Levels.Tutorial, Application.loadedLevel);

        PlayerPrefs.SetInt("tutorial_done", 1);
        Application.LoadLevel(Levels.Boot);
        EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.Equal(Levels.Menu, Application.loadedLevel);
    }
}
