using System.IO;
using System.Text;
using Host;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Starts the game as the host does, in a player-prefs folder of the test's own.</summary>
	public static class Harness
	{
		public static string prefsFolder;

		/// <summary>A fresh player: no objects, no time, the given prefs folder (a new one by default).</summary>
		public static void launch(string folder = null, int seed = 1)
		{
			Engine.reset();
			Debug.toConsole = false;
			Advertisement.setTestAnswer(true, ShowResult.Finished);
			prefsFolder = folder ?? Directory.CreateTempSubdirectory("prefs").FullName;
			PlayerPrefs.folder = prefsFolder;
			UnityEngine.Random.InitState(seed);
			Scenes.launch();
			Engine.settle();
		}

		/// <summary>Runs typed commands as the host does and returns what they print.</summary>
		public static string run(params string[] lines)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string line in lines) sb.Append(Commands.run(line));
			return sb.ToString();
		}

		public static GameObject find(string nameOrId) { return Commands.find(nameOrId); }

		public static string text(string name) { return find(name).GetComponent<UnityEngine.UI.Text>().text; }
	}
}
