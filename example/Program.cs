// The start: a console host that does the Unity player's part for the game (loads its levels, runs the frame
// loop, turns typed lines into the phone's input) and no more.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        EngineLoop.Reset();
        EngineLoop.LevelLoader = Levels.Load;
        Levels.Load(Levels.Boot);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "wait") EngineLoop.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
            Console.WriteLine("level " + Application.loadedLevel);
        }
    }
}
