// Scene parts: PlayerParts.
using UnityEngine;

public static class PlayerParts
{
    public static void AddToPlayLevel() { }
}
