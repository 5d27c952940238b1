// The start: dotnet run --project example [--platform Android|IPhonePlayer] [--data DIR] [--server-down]
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // Without --data, game data goes to a folder under the system temp directory.
        string data = Path.Combine(Path.GetTempPath(), "example-gamedata");
        RuntimePlatform? platform = null;
        bool serverDown = false;
        for (int i = 0; i < args.Length; i++)
        {
            // A flag given as the last argument without its value is skipped; the platform name is
            // matched ignoring case, and an unknown name makes Enum.Parse throw.
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--platform" && i + 1 < args.Length) platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
            else if (args[i] == "--server-down") serverDown = true;
        }
        // Creating a directory that already exists leaves it as it is.
        Directory.CreateDirectory(data);
        GameStart.Boot(data, platform, serverDown);
        Console.WriteLine("MenuScene is running on " + Application.platform + ", data in " + data + ". Commands: click NAME, toggle NAME, type NAME TEXT, stick X Y, hold NAME, release NAME, drag DX DY, pinch D, key NAME, wait SECONDS, screen, pause, resume, quit.");
        string line;
        // The loop stops on a game quit, an engine quit request or the end of input.
        while (!GameStart.Quitting && !EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Piped commands are echoed so the output reads as a transcript.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            Console.WriteLine(GameStart.Do(line));
        }
    }
}
