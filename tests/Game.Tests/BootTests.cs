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

        // The level screen's button to the loading level, whose LoadNextScene loads the next level on its first frame.
        Part.Tap(GameObject.Find("PlayButton"));
        Part.Tap(GameObject.Find("Level_Play2"));
        EngineLoop.Frame();
        Assert.Equal(Levels.Loading, Application.loadedLevel);
        EngineLoop.Frame();
        Assert.Equal(Levels.Play2, Application.loadedLevel);
        Assert.Empty(EngineLoop.Errors);
    }
}
