// The example host: starts the game on a save file, then reads commands from standard input,
// one a line (see README.md), printing the game's log as it runs.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Start(Path.GetFullPath(args.Length > 0 ? args[0] : "save.txt"));
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                string output = Host.Do(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }
}
