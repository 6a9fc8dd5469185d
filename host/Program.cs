/*
 * Reads the prefs folder, platform and screen size from environment variables and lets flag pairs
 * override them. It then launches the game and prints each standard-input line, prefixed with ">
 * ", before that command's output, until input ends.
 */
using System;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start: sets the stand-in's settings, creates the global objects, then plays the typed
	/// commands from standard input until it ends.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefs = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
			string platform = Environment.GetEnvironmentVariable("GAME_PLATFORM");
			string screen = Environment.GetEnvironmentVariable("GAME_SCREEN");
			// Arguments are taken in pairs, so a lone trailing argument is skipped. Any unknown
			// flag prints the usage line and exits with code 2.
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--prefs") prefs = args[i + 1];
				else if (args[i] == "--platform") platform = args[i + 1];
				else if (args[i] == "--screen") screen = args[i + 1];
				else { Console.Error.WriteLine("usage: host [--prefs DIR] [--platform NAME] [--screen WIDTHxHEIGHT]"); return 2; }
			}
			if (prefs != null) PlayerPrefs.folder = prefs;
			if (platform != null) Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform, true);
			if (screen != null)
			{
				// The value is split on 'x', so "1080x1920" gives width 1080 and height 1920.
				string[] size = screen.Split('x');
				Screen.width = int.Parse(size[0]);
				Screen.height = int.Parse(size[1]);
			}

			Console.WriteLine(Commands.HELP);
			Console.Write(Commands.passing(() => { Scenes.launch(); Engine.settle(); }));
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				Console.Write(Commands.run(line));
			}
			return 0;
		}
	}
}
