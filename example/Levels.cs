// The levels of the game's build, made in code (scenes are not written): 0 boot, 1 menu, 2 tutorial, 3 play level,
// 4 loading level (it loads the next one), 5 the second play level.
using UnityEngine;

public static class Levels
{
    public const int Boot = 0, Menu = 1, Tutorial = 2, Play = 3, Loading = 4, Play2 = 5;

    /// <summary>How many levels have been built, so that the host knows a level loaded, even the same one again.</summary>
    public static int Loads;

    public static void Load(int level)
    {
        Loads++;
        switch (level)
        {
            case Boot:
                Part.Activate(Part.Add<LoadMainMenu>(Part.New("LoadMainMenu"), l => { l.tutorialID = Tutorial; l.hiResID = Menu; }).gameObject);
                break;
            case Menu: MenuParts.BuildMenuLevel(); break;
            case Tutorial: EndParts.BuildTutorialLevel(); break;
            case Loading: Part.Activate(Part.Add<LoadNextScene>(Part.New("LoadNextScene")).gameObject); break;
            default:
                PlayerParts.AddToPlayLevel();
                EnemyParts.AddToPlayLevel(level == Play2);
                EndParts.AddToPlayLevel();
                WorldParts.AddToPlayLevel();
                break;
        }
    }
}
