// The levels of the game's build, made in code (scenes are not written): 0 boot, 1 menu, 2 tutorial, 3 play level.
using UnityEngine;

public static class Levels
{
    public const int Boot = 0, Menu = 1, Tutorial = 2, Play = 3;

    public static void Load(int level)
    {
        switch (level)
        {
            case Boot:
                Part.Activate(Part.Add<LoadMainMenu>(Part.New("LoadMainMenu"), l => { l.tutorialID = Tutorial; l.hiResID = Menu; }).gameObject);
                break;
            case Menu: MenuParts.BuildMenuLevel(); break;
            case Tutorial: EndParts.BuildTutorialLevel(); break;
            default:
                PlayerParts.AddToPlayLevel();
                EnemyParts.AddToPlayLevel();
                EndParts.AddToPlayLevel();
                WorldParts.AddToPlayLevel();
                break;
        }
    }
}
