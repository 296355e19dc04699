// The program's start: plays Unity's part for the game's scripts. It builds the scenes the code asks for,
// runs the frames of the UnityEngine stand-in and reads the player's input as typed lines.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        EngineLoop.SceneBuilder = name => false;
        Console.WriteLine("No scene can be built yet.");
        return 0;
    }
}
