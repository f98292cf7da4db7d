// Starts the game and reads one command a line from standard input until "quit" or its end.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string save = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save");
		Game.Start(save);
		Console.WriteLine("Started; save folder " + save + ". Commands: see README.md.");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try { if (!Game.Run(line)) break; }
			catch (InvalidOperationException e) { Console.WriteLine(e.Message); }
		}
		if (!UnityEngine.EngineHost.QuitRequested) UnityEngine.EngineHost.Quit();
		return 0;
	}
}
