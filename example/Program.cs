using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start of the game: the player loads "Main", then runs the commands read from standard
/// input, or from the file named by the first argument (see README).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Runner.Boot();
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            try
            {
                if (!Runner.Execute(line, Console.Out))
                {
                    break;
                }
            }
            // As Unity's console does, an error is printed and the next command runs.
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        EngineHost.Broadcast("OnApplicationQuit");
        PlayerPrefs.Save();
        return 0;
    }
}
