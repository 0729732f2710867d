// Scene parts: end of level and tutorial.
using UnityEngine;

public static class EndParts
{
    public static void AddToPlayLevel() { }
    public static void BuildTutorialLevel() { }
}
