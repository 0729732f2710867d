// Scene parts: EnemyParts.
using UnityEngine;

public static class EnemyParts
{
    public static void AddToPlayLevel() { }
}
