using System.Collections.Generic;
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
		public static List<string> exceptions = new List<string>();
		public static List<string> logs = new List<string>();

		static Harness()
		{
			Application.logMessageReceived += (message, stackTrace, type) => { logs.Add(message); if (type == LogType.Exception) exceptions.Add(message + stackTrace); };
		}

		/// <summary>
		/// A fresh player: no objects, no time, the given prefs folder (a new one by default); with
		/// settle false, no frame has run yet.
		/// </summary>
		public static void launch(string folder = null, int seed = 1, bool settle = true)
		{
			Engine.reset();
			exceptions.Clear();
			logs.Clear();
			Debug.toConsole = false;
			Advertisement.setTestAnswer(true, ShowResult.Finished);
			prefsFolder = folder ?? Directory.CreateTempSubdirectory("prefs").FullName;
			PlayerPrefs.folder = prefsFolder;
			UnityEngine.Random.InitState(seed);
			Scenes.launch();
			if (settle) Engine.settle();
		}

		/// <summary>Runs typed commands as the host does and returns what they print.</summary>
		public static string run(params string[] lines)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string line in lines) sb.Append(Commands.run(line));
			Assert.Empty(exceptions);
			return sb.ToString();
		}

		/// <summary>A launch past the tutorial, with these player prefs, the fox's hint closed.</summary>
		public static void launchAtStart(int seed = 1, string saveState = "", params (string key, int value)[] ints)
		{
			string folder = Directory.CreateTempSubdirectory("prefs").FullName;
			PlayerPrefs.folder = folder;
			PlayerPrefs.SetInt("tutorialShown", 1);
			PlayerPrefs.SetString("saveState", saveState);
			foreach (var kv in ints) PlayerPrefs.SetInt(kv.key, kv.value);
			PlayerPrefs.Save();
			launch(folder, seed);
			run("tap ClearButton");
		}

		public static GameObject find(string nameOrId) { return Commands.find(nameOrId); }

		public static string text(string name) { return find(name).GetComponent<UnityEngine.UI.Text>().text; }
	}
}
namespace Tests
{
	using System.Collections.Generic;
	using Main;

	/// <summary>Plays a level as a player would: taps found by what the screen shows.</summary>
	public static class Player
	{
		/// <summary>From the start screen: taps the level's square and Play.</summary>
		public static void openLevel(int levelNum)
		{
			Harness.run("tap GridSquare" + levelNum, "tap PlayButton");
		}

		/// <summary>The card on the board that shows this face.</summary>
		public static GameObject cardObject(string cardStr)
		{
			foreach (CardSprite c in Harness.find("CardContainer").GetComponentsInChildren<CardSprite>())
			{
				if (c.GetComponent<SpriteRenderer>().sprite.name == cardStr) return c.gameObject;
			}
			return null;
		}

		public static string tapCard(Card card)
		{
			return Harness.run("tap " + cardObject(card.cardStr).GetInstanceID());
		}

		public static List<Card> legalMoves()
		{
			Main.Model m = Main.Model.getInstance();
			return TableauUtil.getLegalMoves(m.cards, m.activeCardActualStr);
		}

		/// <summary>Plays a legal card, else draws, else salvages with a video, until the board is clear.</summary>
		public static void clearBoard(int maxSteps = 400)
		{
			Main.Model m = Main.Model.getInstance();
			for (int i = 0; i < maxSteps && TableauUtil.getTableauCardsRemaining(m.cards) > 0; i++)
			{
				List<Card> legal = legalMoves();
				if (legal.Count > 0) tapCard(legal[0]);
				else if (Global.Model.getInstance().stockCardsRemaining > 0) Harness.run("tap StockPile");
				else Harness.run("tap SalvageButton", "tap VideoButton");
			}
		}
	}
}
