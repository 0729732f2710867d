// Scene parts: MenuParts.
using UnityEngine;

public static class MenuParts
{
    public static void BuildMenuLevel() { }
}
